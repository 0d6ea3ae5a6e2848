/*
 * Holds the one JWT string the service returns, marked not null.
 */
using System.Diagnostics.CodeAnalysis;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel;

public record ZenvevelJwtResponse([DisallowNull] string Jwt);

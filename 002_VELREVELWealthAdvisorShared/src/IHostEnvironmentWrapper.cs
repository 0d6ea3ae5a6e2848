/*
 * Exposes the current environment name and two checks, one for development and one for production.
 */
namespace VELREVEL.WealthAdvisor.Shared;

public interface IHostEnvironmentWrapper
{
    string Environment { get; }

    bool IsDevelopment();

    bool IsProduction();
}

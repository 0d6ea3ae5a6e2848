/*
 * Immutable configuration holding optional Docupace login and integrity-image URLs.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.AldaLor;

public record DocupaceConfig
{
    public string? LoginUrl { get; init; }
    public string? IntegrityImageUrl { get; init; }
}

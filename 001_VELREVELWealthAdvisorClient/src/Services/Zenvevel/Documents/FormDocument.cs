/*
 * Immutable record for one downloadable form, holding its category, subcategory and a file name
 * built from its title.
 */
namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

public record FormDocument
{
    public int DocumentId { get; init; }

    public string? Title { get; init; }

    public string? Description { get; init; }

    public string? Category { get; init; }

    public string? SubCategory { get; init; }

    public string? DocumentName { get; init; }
}

/*
 * Three optional text filters on category, subcategory and document title.
 */
namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

public record DocumentFilterCriteria
{
    public string Category { get; set; }

    public string SubCategory { get; set; }

    public string DocumentTitle { get; set; }
}

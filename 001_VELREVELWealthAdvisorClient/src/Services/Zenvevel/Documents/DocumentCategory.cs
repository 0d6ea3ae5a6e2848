/*
 * Tree node for document categories: a title and child categories, with the child list starting
 * empty rather than null.
 */
namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

using System.Collections.Generic;

public record DocumentCategory
{
    public string Title { get; set; }
    public List<DocumentCategory> SubCategories { get; set; }

    public DocumentCategory()
    {
        this.SubCategories = new List<DocumentCategory>();
    }
}

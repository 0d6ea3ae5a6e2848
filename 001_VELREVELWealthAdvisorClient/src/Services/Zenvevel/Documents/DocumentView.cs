/*
 * Pairs a category tree with a flat document list; both start as empty lists, so consumers can add
 * or enumerate without null checks.
 */
namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

using System.Collections.Generic;

public record DocumentView
{
    public List<DocumentCategory> Categories { get; set; }

    public List<FormDocument> Documents { get; set; }


    public DocumentView()
    {
        this.Categories = new List<DocumentCategory>();
        this.Documents = new List<FormDocument>();
    }
}

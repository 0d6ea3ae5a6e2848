/*
 * Turns a flat list of form tree items into form documents and filter criteria, reading the tree
 * as three levels below the root item with Id 1: categories whose ParentId is 1, their
 * subcategories, and the documents under each subcategory. ParseDocuments builds the full document
 * list and category menu, GetFilterCriteria maps a selected tree node to criteria, and
 * FilterDocuments applies those criteria to a document list. GetDocumentsByCategory reads the
 * documents of one named subcategory directly. Every method is static, keeps no state and works
 * only on the lists passed in.
 */
using System.Text.RegularExpressions;
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;

namespace VELREVEL.WealthAdvisor.Client.Services.Zenvevel.Documents;

public static class ZenvevelDocumentService
{
    public static List<FormDocument> GetDocumentsByCategory(List<FormTreeItemDto> items, string category,
        string subcategory)
    {
        var documents = new List<FormDocument>();

        // SingleOrDefault throws if two categories share the same text, while no match returns the
        // empty list.
        var categoryItem = items.SingleOrDefault(i => i.ParentId == 1 && i.Text == category);
        if (categoryItem == null)
        {
            return documents;
        }

        var subCategoryItem = items.SingleOrDefault(i => i.ParentId == categoryItem.Id && i.Text == subcategory);
        if (subCategoryItem == null)
        {
            return documents;
        }

        // DocumentName keeps only the ASCII letters and digits of the title and appends the
        // lowercased Icon as an extension, so title "Tax Form (A)" with Icon "PDF" gives
        // "TaxFormA.pdf".
        documents.AddRange(items.Where(i => i.ParentId == subCategoryItem.Id).Select(document => new FormDocument
        {
            DocumentId = document.ZenvevelId,
            Category = category,
            SubCategory = subcategory,
            Title = document.Text,
            Description = document.Description,
            DocumentName = Regex.Replace(document.Text, "[^a-zA-Z0-9]", string.Empty) + "." +
                           document.Icon.ToLowerInvariant()
        }));

        return documents;
    }

    public static DocumentFilterCriteria GetFilterCriteria(FormTreeItemDto item, List<FormTreeItemDto> items)
    {
        // Selecting the root yields criteria with every field empty, which FilterDocuments treats
        // as a request for all documents.
        if (item.Id == 1)
        {
            return new DocumentFilterCriteria();
        }

        // Searches each category, then its subcategories, then their documents, returning at the
        // first Id match; the deeper the matched node, the more fields the criteria carry.
        foreach (var cat in items.Where(i => i.ParentId == 1))
        {
            if (item.Id == cat.Id)
            {
                return new DocumentFilterCriteria
                {
                    Category = cat.Text
                };
            }

            foreach (var subCat in items.Where(i => i.ParentId == cat.Id))
            {
                if (item.Id == subCat.Id)
                {
                    return new DocumentFilterCriteria
                    {
                        Category = cat.Text,
                        SubCategory = subCat.Text
                    };
                }

                foreach (var i in items.Where(i => i.ParentId == subCat.Id))
                {
                    if (i.Id == item.Id)
                    {
                        return new DocumentFilterCriteria
                        {
                            DocumentTitle = i.Text,
                            Category = cat.Text,
                            SubCategory = subCat.Text
                        };
                    }
                }
            }
        }

        // Reached when the item is neither the root nor found at any of the three levels below it.
        throw new Exception("Unknown Document");
    }

    public static DocumentView ParseDocuments(List<FormTreeItemDto> items)
    {
        var documents = new List<FormDocument>();

        var categories = new List<DocumentCategory>();

        foreach (var item in items.Where(i => i.ParentId == 1))
        {
            var category = new DocumentCategory
            {
                Title = item.Text
            };

            var subCategories = new List<DocumentCategory>();

            // Subcategories stay in input order and get no nested list of their own; only their
            // titles are recorded for the menu.
            foreach (var subCategory in items.Where(i => i.ParentId == item.Id))
            {
                documents.AddRange(items.Where(i => i.ParentId == subCategory.Id).Select(d => new FormDocument
                {
                    DocumentId = d.ZenvevelId,
                    Category = category.Title,
                    SubCategory = subCategory.Text,
                    Title = d.Text,
                    Description = d.Description,
                    DocumentName = Regex.Replace(d.Text, "[^a-zA-Z0-9]", string.Empty) + "." +
                                   d.Icon.ToLowerInvariant()
                }).ToList());

                subCategories.Add(new DocumentCategory {Title = subCategory.Text});
            }

            category.SubCategories = subCategories;

            categories.Add(category);
        }

        // Documents and top-level categories are each sorted by title with the default string
        // comparer.
        return new DocumentView
        {
            Documents = documents.OrderBy(d => d.Title).ToList(),
            Categories = categories.OrderBy(c => c.Title).ToList()
        };
    }


    public static List<FormDocument> FilterDocuments(DocumentFilterCriteria criteria,
        List<FormDocument> documents)
    {
        var categoryIsEmpty = string.IsNullOrEmpty(criteria.Category);
        var subCategoryIsEmpty = string.IsNullOrEmpty(criteria.SubCategory);
        var documentTitleIsEmpty = string.IsNullOrEmpty(criteria.DocumentTitle);

        // With no criteria set, the whole input is returned as a new list sorted by title rather
        // than as the same instance.
        if (categoryIsEmpty && subCategoryIsEmpty && documentTitleIsEmpty)
        {
            return documents.OrderBy(d => d.Title).ToList();
        }

        // Each field that is set adds an exact, case-sensitive equality filter, so the criteria
        // combine as AND, and none of the filters runs until ToList.
        var filteredDocuments = documents.AsEnumerable();

        if (!categoryIsEmpty)
        {
            filteredDocuments = filteredDocuments.Where(d => d.Category == criteria.Category);
        }

        if (!subCategoryIsEmpty)
        {
            filteredDocuments = filteredDocuments.Where(d => d.SubCategory == criteria.SubCategory);
        }

        if (!documentTitleIsEmpty)
        {
            filteredDocuments = filteredDocuments.Where(d => d.Title == criteria.DocumentTitle);
        }

        return filteredDocuments.OrderBy(d => d.Title).ToList();
    }
}

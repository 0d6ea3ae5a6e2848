/*
 * Holds two tree node records: one for a form library tree, built by a factory for folders and
 * files, and one for guided support buttons with their group, type and prompts.
 */
using System.ComponentModel.DataAnnotations.Schema;

namespace VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;

public record FormTreeItemDto
{
    public int Id { get; set; }
    public string? Text { get; set; }
    public int? ParentId { get; set; }
    public bool HasChildren { get; set; }
    public string? Icon { get; set; }
    public bool Expanded { get; set; }
    public DateTime? LastModified { get; set; }
    public string? Description { get; set; }
    public int ZenvevelId { get; set; }
    /// <summary>
    /// Folders get the folder icon and start expanded with children; other items get the pdf icon
    /// and stay collapsed. Title Tax gives Description Tax Description; LastModified and ZenvevelId
    /// keep their defaults, null and 0.
    /// </summary>
    public static FormTreeItemDto CreateItem(
    int id, int? parentId, string title, bool isFolder)
    {
        return new FormTreeItemDto
        {
            Id = id,
            ParentId = parentId,
            Text = title,
            Description = title + " Description",
            Icon = isFolder ? "folder" : "pdf",
            HasChildren = isFolder,
            Expanded = isFolder
        };
    }
}
/// <summary>
/// Unlike FormTreeItemDto, its properties are init-only, so a node cannot be changed after it is
/// created.
/// </summary>
public record GuidedSupportTreeItemDto
{
    public int Id { get; init; }
    public string? ButtonCaption { get; init; }
    public string? ButtonDescription { get; init; }
    public int? ParentId { get; init; }
    public string? ZenvevelGroupName { get; init; }
    public int? ZenvevelGroupId { get; init; }
    public string? ZenvevelTypeName { get; init; }
    public int? ZenvevelTypeId { get; init; }
    public string? SelectAccount { get; init; }
    public string? SelectClient { get; init; }
    public string? UploadDocument { get; init; }
    public int SortOrder { get; init; }
    public string? Instructions { get; init; }
}

/*
 * Carries a card's thumbnail blob, display name and URL, all null by default.
 */
namespace VELREVEL.WealthAdvisor.Shared;

public class CardDocument
{
    public string ThumbnailBlob { get; set; }
    public string DisplayName { get; set; }
    public string Url { get; set; }
}

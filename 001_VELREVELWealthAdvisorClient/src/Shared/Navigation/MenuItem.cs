/*
 * Plain data node for a navigation menu, nested through its own Items list.
 */
namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public class MenuItem
    {
        public string? Text { get; set; }
        public string? IconClass { get; set; }
        public string? Url { get; set; }
        public bool Disabled { get; set; }
        /// <summary>
        /// Child entries; null or empty means a leaf item.
        /// </summary>
        public List<MenuItem>? Items { get; set; }
    }
}

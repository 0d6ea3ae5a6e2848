/*
 * Init-only record of a caption, a clickable flag and a GuidedSupportTreeItemDto menu item.
 */
using VELREVEL.WealthAdvisor.Shared.Services.Zenvevel.Form;

namespace VELREVEL.WealthAdvisor.Client.Pages.AldaLor.ServiceRequest
{
    public class ZenvevelBreadCrumb
    {
        public string Caption { get; init; }
        public bool IsClickable { get; init; }
        public GuidedSupportTreeItemDto MenuItem { get; init; }
    }
}

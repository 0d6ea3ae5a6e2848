/*
 * Code-behind for a collapsible menu entry: the parent supplies label, icon, child content and
 * whether the submenu is open, and ExpandIcon maps that flag to the plus markup when closed and
 * the minus markup when open.
 */
using Microsoft.AspNetCore.Components;

namespace VELREVEL.WealthAdvisor.Client.Shared.Navigation
{
    public partial class ExpandableMenu
    {
        [Parameter]
        public bool ExpandSubMenu { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string Icon { get; set; } = string.Empty;

        [Parameter]
        public string Label { get; set; } = string.Empty;

        private string ExpandIcon
        {
            get
            {
                if (!ExpandSubMenu) return WealthAdvisorIcons.PlusIcon;

                return WealthAdvisorIcons.MinusIcon;
            }
        }
    }
}

// Stand-in for Telerik UI for Blazor: the enums the client names, AddTelerikBlazor, and the
// namespaces the client imports without using anything from them.

namespace Telerik.Blazor
{
    public enum ButtonType { Submit, Button, Reset }
    public enum RenderingMode { Svg, Canvas }
    public enum ChartSeriesType { Line, Column, Bar, Area, Pie }
    public enum GridFilterMode { None, FilterRow, FilterMenu }
    public enum GridScrollMode { Scrollable, Virtual }
    public enum GridEditMode { None, Incell, Inline, Popup }
    public enum TabPosition { Top, Bottom, Left, Right }
}

namespace Telerik.Blazor.Components
{
    public enum TreeViewSelectionMode { None, Single, Multiple }
    public enum LoaderType { Pulsing, InfiniteSpinner, ConvergingSpinner }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class TelerikServiceCollectionExtensions
    {
        // Nothing to register: dialogs are cascaded by TelerikRootComponent, uploads make their own HttpClient.
        public static IServiceCollection AddTelerikBlazor(this IServiceCollection services) => services;
    }
}

// Imported by the client but nothing from them is used; a namespace exists only through a type.
namespace Telerik.SvgIcons { internal static class NamespaceMarker { } }
namespace Telerik.DataSource.Extensions { internal static class NamespaceMarker { } }
namespace Telerik.Blazor.Components.Upload { internal static class NamespaceMarker { } }

// Stand-ins for Syncfusion namespaces that the app imports with `using` but takes no type from:
// Syncfusion.DataSource (Syncfusion.DataSource.Portable), Syncfusion.Data.Extensions (Syncfusion.Data.Portable),
// Syncfusion.SfBackdrop.XForms and Syncfusion.XForms.NavigationDrawer. A namespace exists once it holds a type; an internal one is enough.
namespace Syncfusion.DataSource { internal static class NamespaceMarker { } }
namespace Syncfusion.Data.Extensions { internal static class NamespaceMarker { } }
namespace Syncfusion.XForms.NavigationDrawer { internal static class NamespaceMarker { } }
namespace Syncfusion.SfBackdrop.XForms { internal static class NamespaceMarker { } }

// Stand-ins for Syncfusion namespaces that the app imports with `using` but takes no type from yet:
// Syncfusion.DataSource (Syncfusion.DataSource.Portable), Syncfusion.ListView.XForms (Syncfusion.SfListView.XForms)
// and Syncfusion.XForms.NavigationDrawer. A namespace exists once it holds a type; an internal one is enough.
namespace Syncfusion.DataSource { internal static class NamespaceMarker { } }
namespace Syncfusion.ListView.XForms { internal static class NamespaceMarker { } }
namespace Syncfusion.XForms.NavigationDrawer { internal static class NamespaceMarker { } }

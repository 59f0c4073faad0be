// Stand-in for Xamarin.Forms.DataGrid: DataGridComponent.Init(). The DataGrid control comes with the pages that use it.
namespace Xamarin.Forms.DataGrid
{
    public static class DataGridComponent
    {
        // On Android this only keeps the library from being linked away; there is nothing to set up.
        public static void Init() { }
    }
}

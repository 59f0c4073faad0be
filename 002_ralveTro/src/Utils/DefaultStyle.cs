using Syncfusion.SfDataGrid.XForms;

namespace ralveTro.Utils
{
    // The report grids' style (<local:DefaultStyle x:Key="customStyle"/>): the data grid's default look.
    public class DefaultStyle : DataGridStyle
    {
    }
}

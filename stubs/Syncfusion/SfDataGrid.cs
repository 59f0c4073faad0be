// Stand-in for Syncfusion SfDataGrid (Syncfusion.SfDataGrid.XForms).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer { None, Auto }

    // Base of the grid's styles (the app derives its own, e.g. ralveTro.Utils.DefaultStyle).
    public class DataGridStyle
    {
    }

    public class Columns : ObservableCollection<GridColumn>
    {
    }

    public class GridColumn : BindableObject
    {
        public static readonly BindableProperty HeaderCellTextSizeProperty =
            BindableProperty.Create(nameof(HeaderCellTextSize), typeof(double), typeof(GridColumn), 14.0);

        public string HeaderText { get; set; }
        public string MappingName { get; set; }

        public double HeaderCellTextSize
        {
            get => (double)GetValue(HeaderCellTextSizeProperty);
            set => SetValue(HeaderCellTextSizeProperty, value);
        }

        internal string ShownHeader => HeaderText ?? MappingName;
    }

    public class GridTextColumnBase : GridColumn
    {
    }

    public class GridTextColumn : GridTextColumnBase
    {
    }

    public class SfDataGrid : View
    {
        public static readonly BindableProperty GridStyleProperty =
            BindableProperty.Create(nameof(GridStyle), typeof(DataGridStyle), typeof(SfDataGrid), null);

        public object ItemsSource { get; set; }
        public Columns Columns { get; set; } = new Columns();
        public bool AutoGenerateColumns { get; set; } = true;
        public ColumnSizer ColumnSizer { get; set; }
        public double HeaderRowHeight { get; set; }

        public DataGridStyle GridStyle
        {
            get => (DataGridStyle)GetValue(GridStyleProperty);
            set => SetValue(GridStyleProperty, value);
        }

        // The report: a header line with the columns' header texts, then one line per row with the
        // value of each column's MappingName read from the row.
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfDataGrid") + ": " + string.Join(" | ", Columns.Select(c => c.ShownHeader));
            if (!(ItemsSource is IEnumerable rows)) yield break;
            int index = 0;
            foreach (var row in rows)
                yield return "  [" + index++ + "] " +
                    string.Join(" | ", Columns.Select(c => PhoneShow.Text(PhoneShow.Read(row, c.MappingName))));
        }
    }
}

// Stand-in for Syncfusion SfDataGrid (Syncfusion.SfDataGrid.XForms).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfDataGrid.XForms
{
    public enum ColumnSizer { Auto, SizeToHeader, Star, AutoWithLastColumnFill }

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
        public string Format { get; set; }
        public TextAlignment TextAlignment { get; set; }

        public double HeaderCellTextSize
        {
            get => (double)GetValue(HeaderCellTextSizeProperty);
            set => SetValue(HeaderCellTextSizeProperty, value);
        }

        internal string ShownHeader => HeaderText ?? MappingName;

        // The cell text of a row: the MappingName value, shown through Format when one is set.
        internal virtual string CellText(object row)
        {
            var value = PhoneShow.Read(row, MappingName);
            if (!string.IsNullOrEmpty(Format) && value is IFormattable f) return f.ToString(Format, CultureInfo.InvariantCulture);
            return PhoneShow.Text(value);
        }
    }

    public class GridTextColumnBase : GridColumn
    {
    }

    public class GridTextColumn : GridTextColumnBase
    {
    }

    // Numbers (also numbers held as text, as JSON reports deliver them) shown through Format, e.g. "N" = 1,234.50.
    public class GridNumericColumn : GridTextColumnBase
    {
        internal override string CellText(object row)
        {
            var value = PhoneShow.Read(row, MappingName);
            if (value is string s && decimal.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out var d)) value = d;
            if (value == null || value is string || string.IsNullOrEmpty(Format) || !(value is IFormattable f)) return PhoneShow.Text(value);
            return f.ToString(Format, CultureInfo.InvariantCulture);
        }
    }

    // Dates (also dates held as text) shown through Format, e.g. "MMM-dd-yyyy".
    public class GridDateTimeColumn : GridTextColumnBase
    {
        internal override string CellText(object row)
        {
            var value = PhoneShow.Read(row, MappingName);
            if (value is string s && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) value = d;
            if (value is DateTime date) return date.ToString(string.IsNullOrEmpty(Format) ? "d" : Format, CultureInfo.InvariantCulture);
            return PhoneShow.Text(value);
        }
    }

    public class RowStyle
    {
        public Color ForegroundColor { get; set; }
        public Color BackgroundColor { get; set; }
    }

    public class QueryRowStyleEventArgs : EventArgs
    {
        internal QueryRowStyleEventArgs(object rowData) { RowData = rowData; }
        public object RowData { get; }
        public RowStyle Style { get; set; } = new RowStyle();
        public bool Handled { get; set; }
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

        // Raised for each data row as it is drawn; a handled style colours the row.
        public event EventHandler<QueryRowStyleEventArgs> QueryRowStyle;

        // The report: a header line with the columns' header texts, then one line per row with each
        // column's cell text; a row styled through QueryRowStyle shows its colours.
        public override IEnumerable<string> PhoneLines()
        {
            yield return PhoneHead("SfDataGrid") + ": " + string.Join(" | ", Columns.Select(c => c.ShownHeader));
            if (!(ItemsSource is IEnumerable rows)) yield break;
            int index = 0;
            foreach (var row in rows)
            {
                string style = "";
                if (QueryRowStyle != null)
                {
                    var args = new QueryRowStyleEventArgs(row);
                    QueryRowStyle(this, args);
                    if (args.Handled && args.Style != null && !(args.Style.ForegroundColor.IsDefault && args.Style.BackgroundColor.IsDefault))
                        style = " {" + PhoneShow.Hex(args.Style.ForegroundColor) + " on " + PhoneShow.Hex(args.Style.BackgroundColor) + "}";
                }
                yield return "  [" + index++ + "] " + string.Join(" | ", Columns.Select(c => c.CellText(row))) + style;
            }
        }
    }
}

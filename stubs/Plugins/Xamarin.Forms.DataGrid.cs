// Stand-in for Xamarin.Forms.DataGrid: DataGridComponent.Init(), the DataGrid control (its ItemsSource shown as a table of
// its Columns, each reading its PropertyName from the row), DataGridColumn and PaletteCollection. The looks the XAML sets
// are kept as set. With SelectionEnabled the phone's `row` command selects a row.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Xamarin.Forms.DataGrid
{
    public static class DataGridComponent
    {
        // On Android this only keeps the library from being linked away; there is nothing to set up.
        public static void Init() { }
    }

    public class DataGridColumn
    {
        public string Title { get; set; }
        public string PropertyName { get; set; }
        public GridLength Width { get; set; } = GridLength.Star;
    }

    public class ColumnCollection : List<DataGridColumn> { }

    // The rows' background colours, used in turn.
    public class PaletteCollection : List<Color> { }

    public class DataGrid : View
    {
        IEnumerable itemsSource;
        object selectedItem;

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            set { itemsSource = value; selectedItem = null; }
        }

        public ColumnCollection Columns { get; set; } = new ColumnCollection();
        public PaletteCollection RowsBackgroundColorPalette { get; set; } = new PaletteCollection();
        public bool SelectionEnabled { get; set; } = true;
        public int RowHeight { get; set; } = 40;
        public int HeaderHeight { get; set; } = 40;
        public double HeaderFontSize { get; set; } = 14;
        public Color BorderColor { get; set; }
        public Color HeaderBackground { get; set; }
        public Color ActiveRowColor { get; set; }

        List<object> Rows => itemsSource?.Cast<object>().ToList() ?? new List<object>();

        // Header with the column titles, then a line per row (the selected one marked with '>').
        public override IEnumerable<string> PhoneLines()
        {
            var lines = new List<string> { PhoneHead("DataGrid") + ": " + string.Join(" | ", Columns.Select(c => c.Title ?? c.PropertyName)) };
            var rows = Rows;
            for (int i = 0; i < rows.Count; i++)
                lines.Add((rows[i] == selectedItem ? "> [" : "  [") + i + "] " + string.Join(" | ", Columns.Select(c => Cell(rows[i], c.PropertyName))));
            return lines;
        }

        public override bool PhoneRow(int index)
        {
            var rows = Rows;
            if (!SelectionEnabled || index < 0 || index >= rows.Count) return false;
            selectedItem = rows[index];
            return true;
        }

        static string Cell(object row, string property)
        {
            if (row == null || string.IsNullOrEmpty(property)) return "";
            var value = row.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance)?.GetValue(row);
            return value == null ? "" : System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

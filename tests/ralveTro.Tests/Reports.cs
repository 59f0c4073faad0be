// The manager's report pages as the report tests read them: a grid's rows, and cases run from the drawer.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ralveTro.Tests
{
    /// <summary>
    /// Shared by the report tests; the screen text is the phone's dump, one control per line.
    /// </summary>
    static class Reports
    {
        // The rows of a grid on the screen, their cells joined by " | ", without colours.
        internal static string[] Rows(string screen, string grid) =>
            screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => !Regex.IsMatch(l, "DataGrid " + grid + ":")).Skip(1)
                .TakeWhile(l => l.StartsWith("[")).Select(l => Regex.Replace(l.Substring(l.IndexOf(']') + 2), @" \{#\w+ on #\w+\}$", "")).ToArray();

        // One column's cells of the rows of the report's dataGrid, then the grid's Total row.
        internal static (string[] Column, string Total) ColumnAndTotal(string screen, int column)
        {
            var rows = Rows(screen, "dataGrid");
            // Single throws unless exactly one row contains "Total:" with the colon, so a grid
            // whose total row reads "Total" fails here.
            var total = rows.Single(r => r.Contains("Total:"));
            // The total row is dropped by value, and the column index counts from zero across the
            // " | " cells.
            return (rows.Where(r => r != total).Select(r => r.Split(" | ")[column]).ToArray(), total);
        }

        // Cases with no lines to see on the way.
        internal static void Check((string Report, string[] Filter, string[] Then, string Grid, string[] Rows)[] cases) =>
            Check(cases.Select(c => (c.Report, c.Filter, c.Then, c.Grid, c.Rows, new string[0])).ToArray());

        // The manager logged in, each case from the drawer: its filter, Show, then its taps; the rows of its grids (names
        // separated by spaces) must be the case's, and the lines it shows must be among the screens on the way.
        // A Summary page is left with back.
        internal static void Check((string Report, string[] Filter, string[] Then, string Grid, string[] Rows, string[] Shows)[] cases)
        {
            // One phone for every case, disposed when the cases are done.
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");

            // Each case starts from the state the previous one left, which is why Summary pages
            // are closed at the end.
            foreach (var (report, filter, then, grid, rows, shows) in cases)
            {
                phone.OpenFromDrawer(report);
                foreach (var command in filter) phone.Run(command);
                // The grids are read from the last screen only, while every screen on the way is
                // kept for the Shows lines.
                var screen = phone.Run("tap Show");
                var seen = screen;
                // The assignment runs first, so seen gains each new screen and screen ends as the
                // last one.
                foreach (var command in then) seen += screen = phone.Run(command);

                // The report and its commands prefix both sides, so a failed Equal names the case
                // that broke.
                string Case(string[] r) => report + " / " + string.Join(", ", filter.Concat(then)) + ":\n" + string.Join("\n", r);
                // Several grid names are read in the order given, their rows concatenated; row
                // order and exact cell text both count.
                Assert.Equal(Case(rows), Case(grid.Split(' ').SelectMany(g => Rows(screen, g)).ToArray()));
                Assert.All(shows, line => Assert.Contains(line, seen));
                // Back leaves the Summary page before the next case opens the drawer.
                if (then.Contains("tap Summary")) phone.Run("back");
            }
        }
    }
}

/*
 * Checks the manager's register and status reports against fixed expected rows. Each case in Cases
 * is driven by Reports.Check through the drawer, its filter commands, Show and any further taps.
 * The expected rows are built from D and Jan1, so their dates follow today's date. One test stops
 * the server before Show and expects the load-failure alert on three reports. Another edits single
 * amounts in phone.Data before the phone starts, then checks that the rows and Totals of five
 * reports carry the large figure with its cents.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using ralveTro.Server;
using Xunit;

namespace ralveTro.Tests
{
    // Issue 8, job 14: the registers and status reports (manager), each from the drawer through the report filter → Show,
    // with the default filter (company Trading, 1 January to today) unless a case says otherwise. Figures from
    // stubs/Server/data.json: salesregister, salesorderregister, salesorderlines, purchaseregister, dispatchlines and
    // dispatchorderstatus (their company 1 rows, in the file's order).
    public class SalesReportTests
    {
        /// <summary>
        /// An empty command list for cases with no filter or taps; it is shared by several cases
        /// and never changed.
        /// </summary>
        static readonly string[] None = { };
        // From 9 days ago: the orders, purchases and dispatches of the last days, also in early January.
        internal static readonly string[] Recent = { "tap startDate", "answer " + D(-9) };

        // today + days as the grids show it
        internal static string D(int days, string format = "yyyy-MM-dd") =>
            DateTime.Today.AddDays(days).ToString(format, CultureInfo.InvariantCulture);

        /// <summary>
        /// The first of January of the current year in the grids' date format. Sales Register runs
        /// with no filter, so its default range starts here and its rows dated Jan1 appear.
        /// </summary>
        internal static readonly string Jan1 = new DateTime(DateTime.Today.Year, 1, 1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

        // n empty cells before a row's last cells
        internal static string Blanks(int n) => string.Concat(Enumerable.Repeat(" | ", n));

        // salesorderlines SO-2026-0101, 0102 and 0104 (not delivered: 3,700, 10,600 and 15,900 ordered), 0103 (delivered)
        static readonly string So0101 = $"{D(0, "MMM-dd-yyyy")} | SO-2026-0101 | LPO-5001 | Al Noor Building Materials | Open |  | Rashid Khan | Dubai | Al Quoz Warehouse | Cement OPC 50kg | 200.00 | BAG | 18.50 | 3,700.00 | 3,885.00 | 0.00 | 0.00 | 0.00 | 200.00 | BAG | 3,700.00 | 3,700.00 | Not Delivered";
        /// <summary>
        /// The status columns follow from the order line: 4 TON at 2,650.00 is 10,600.00 gross, and
        /// 11,130.00 with the 5% VAT. Of these, 2 TON are invoiced (5,300.00 / 5,565.00), leaving 2
        /// TON and 5,300.00 as the balance.
        /// </summary>
        static readonly string So0102 = $"{D(-3, "MMM-dd-yyyy")} | SO-2026-0102 | LPO-5002 | Gulf Star Contracting | Blocked | Overdue beyond 90 days | Rashid Khan | Dubai | Al Quoz Warehouse | Steel Rebar 12mm | 4.00 | TON | 2,650.00 | 10,600.00 | 11,130.00 | 2.00 | 5,300.00 | 5,565.00 | 2.00 | TON | 5,300.00 | 5,300.00 | Partially Delivered";
        /// <summary>
        /// Nothing is invoiced, so the balance is the whole order: 6 TON and 15,900.00.
        /// </summary>
        static readonly string So0104 = $"{D(-2, "MMM-dd-yyyy")} | SO-2026-0104 | LPO-5004 | Emirates Steel Works | Open |  | Omar Haddad | Sharjah | Sharjah Warehouse | Steel Rebar 12mm | 6.00 | TON | 2,650.00 | 15,900.00 | 16,695.00 | 0.00 | 0.00 | 0.00 | 6.00 | TON | 15,900.00 | 15,900.00 | Not Delivered";
        /// <summary>
        /// The order is fully invoiced, so its balance columns are zero. This row appears only once
        /// the delivered tap is made.
        /// </summary>
        static readonly string So0103 = $"{D(-6, "MMM-dd-yyyy")} | SO-2026-0103 | LPO-5003 | Desert Rose Trading | Blocked | Cash customer with outstanding | Rashid Khan | Dubai | Al Quoz Warehouse | Tile Adhesive 20kg | 150.00 | BAG | 22.00 | 3,300.00 | 3,465.00 | 150.00 | 3,300.00 | 3,465.00 | 0.00 | BAG | 0.00 | 0.00 | Fully Delivered";

        // dispatchorderstatus DP-2026-0501, 0502 and 0504 (not fully delivered), 0503 (delivered); no Total row
        static readonly string Dp0501 = $"{D(0)} | DP-2026-0501 | Arabian Cement Co | DXB-44871 | Imran Ali | Direct | Cement OPC 50kg | OPC | 0.00 | BAG | 18.50 | 0.00 | 0.00 | {D(0)} | SO-2026-0101 | LPO-5001 | Al Noor Building Materials |  | Rashid Khan | Dubai | Al Quoz Warehouse | Cement OPC 50kg | 200.00 | BAG | 18.50 | 3,700.00 | 3,885.00 |  |  | 0.00 | 18.50 | 0.00 | 0.00 | 200.00 | 3700.00 | 3700.00 | Not Delivered | ";
        /// <summary>
        /// The trailing amount cells of these rows have no thousands separators (5300.00, not
        /// 5,300.00), and each row ends with an empty cell after " | ". Rows are compared as exact
        /// strings, so both details must match the grid.
        /// </summary>
        static readonly string Dp0502 = $"{D(-3)} | DP-2026-0502 | Gulf Steel Mills | DXB-44871 | Imran Ali | Direct | Steel Rebar 12mm |  | 2.00 | TON | 2,650.00 | 5,300.00 | 5,565.00 | {D(-3)} | SO-2026-0102 | LPO-5002 | Gulf Star Contracting |  | Rashid Khan | Dubai | Al Quoz Warehouse | Steel Rebar 12mm | 4.00 | TON | 2,650.00 | 10,600.00 | 11,130.00 | {D(-3)} | SI-2026-0102 | 2.00 | 2650.00 | 5300.00 | 5565.00 | 2.00 | 5300.00 | 5300.00 | Partially Delivered | ";
        static readonly string Dp0503 = $"{D(-6)} | DP-2026-0503 | Gulf Steel Mills | DXB-44871 | Imran Ali | Direct | Tile Adhesive 20kg |  | 150.00 | BAG | 22.00 | 3,300.00 | 3,465.00 | {D(-6)} | SO-2026-0103 | LPO-5003 | Desert Rose Trading |  | Rashid Khan | Dubai | Al Quoz Warehouse | Tile Adhesive 20kg | 150.00 | BAG | 22.00 | 3,300.00 | 3,465.00 | {D(-6)} | SI-2026-0103 | 150.00 | 22.00 | 3300.00 | 3465.00 | 0.00 | 0.00 | 0.00 | Fully Delivered | ";
        /// <summary>
        /// Like Dp0501, there is no invoice yet, so the invoice date and number cells are empty and
        /// the balance is the full 6 TON and 15,900.00.
        /// </summary>
        static readonly string Dp0504 = $"{D(-2)} | DP-2026-0504 | Gulf Steel Mills | DXB-44871 | Imran Ali | Direct | Steel Rebar 12mm |  | 0.00 | TON | 2,650.00 | 0.00 | 0.00 | {D(-2)} | SO-2026-0104 | LPO-5004 | Emirates Steel Works |  | Omar Haddad | Sharjah | Sharjah Warehouse | Steel Rebar 12mm | 6.00 | TON | 2,650.00 | 15,900.00 | 16,695.00 |  |  | 0.00 | 2650.00 | 0.00 | 0.00 | 6.00 | 15900.00 | 15900.00 | Not Delivered | ";

        /// <summary>
        /// Each case gives its report, its filter commands, the taps after Show, its grid names
        /// separated by spaces, and its expected rows in the grid's order. Recent starts the range
        /// 9 days back, and the blocked order dated D(-9) still shows, so the start day counts. A
        /// net figure is gross − 2% discount + 5% VAT: 3,700.00 − 74.00 = 3,626.00, plus 181.30
        /// gives 3,807.30. Purchase Register's Total cell reads "Total" without a colon, and
        /// Dispatch Entry Register has no Total row.
        /// </summary>
        static readonly (string Report, string[] Filter, string[] Then, string Grid, string[] Rows)[] Cases =
        {
            // the seven sales lines of company 1; Total: Σ qty, Σ rate (as the page sums it), Σ gross, discount, VAT, net
            ("Sales Register", None, None, "dataGrid", new[] {
                $"{D(0)} | SI-2026-0101 | Rashid Khan | Dubai | Al Noor Building Materials | Cement OPC 50kg | 200.00 | BAG | 18.50 | 3,700.00 | 74.00 | 181.30 | 3,807.30 |",
                $"{D(0)} | SI-2026-0102 | Rashid Khan | Dubai | Gulf Star Contracting | Steel Rebar 12mm | 4.00 | TON | 2,650.00 | 10,600.00 | 212.00 | 519.40 | 10,907.40 |",
                $"{D(0)} | SI-2026-0103 | Rashid Khan | Dubai | Desert Rose Trading | Tile Adhesive 20kg | 150.00 | BAG | 22.00 | 3,300.00 | 66.00 | 161.70 | 3,395.70 |",
                $"{D(0)} | SI-2026-0104 | Omar Haddad | Sharjah | Emirates Steel Works | Steel Rebar 12mm | 6.00 | TON | 2,650.00 | 15,900.00 | 318.00 | 779.10 | 16,361.10 |",
                $"{Jan1} | SI-2026-0105 | Rashid Khan | Dubai | Al Noor Building Materials | Tile Adhesive 20kg | 80.00 | BAG | 22.00 | 1,760.00 | 35.20 | 86.24 | 1,811.04 |",
                $"{Jan1} | SI-2026-0001 | Omar Haddad | Sharjah | Emirates Steel Works | Cement OPC 50kg | 100.00 | BAG | 18.50 | 1,850.00 | 37.00 | 90.65 | 1,903.65 |",
                $"{Jan1} | SI-2026-0002 | Rashid Khan | Dubai | Gulf Star Contracting | Cement OPC 50kg | 300.00 | BAG | 18.50 | 5,550.00 | 111.00 | 271.95 | 5,710.95 |",
                Blanks(5) + "Total: | 840.00 |  | 5,399.50 | 42,660.00 | 853.20 | 2,090.34 | 43,897.14 |" }),
            // order type 1 (active): SO-2026-0101..0104
            ("Sales Order Register", Recent, None, "dataGrid", new[] {
                $"{D(0)} | SO-2026-0101 | Rashid Khan | Dubai | Al Quoz Warehouse | Al Noor Building Materials | Cement OPC 50kg | 200.00 | BAG | 18.50 | 3,700.00 | 74.00 | 181.30 | 3,807.30",
                $"{D(-3)} | SO-2026-0102 | Rashid Khan | Dubai | Al Quoz Warehouse | Gulf Star Contracting | Steel Rebar 12mm | 4.00 | TON | 2,650.00 | 10,600.00 | 212.00 | 519.40 | 10,907.40",
                $"{D(-6)} | SO-2026-0103 | Rashid Khan | Dubai | Al Quoz Warehouse | Desert Rose Trading | Tile Adhesive 20kg | 150.00 | BAG | 22.00 | 3,300.00 | 66.00 | 161.70 | 3,395.70",
                $"{D(-2)} | SO-2026-0104 | Omar Haddad | Sharjah | Sharjah Warehouse | Emirates Steel Works | Steel Rebar 12mm | 6.00 | TON | 2,650.00 | 15,900.00 | 318.00 | 779.10 | 16,361.10",
                Blanks(6) + "Total: | 360.00 |  | 5,340.50 | 33,500.00 | 670.00 | 1,641.50 | 34,471.50" }),
            // order type 2 (blocked): SO-2026-0105 only
            ("Sales Order Register", Recent, new[] { "tap blocked" }, "dataGrid", new[] {
                $"{D(-9)} | SO-2026-0105 | Rashid Khan | Dubai | Al Quoz Warehouse | Al Noor Building Materials | Tile Adhesive 20kg | 80.00 | BAG | 22.00 | 1,760.00 | 35.20 | 86.24 | 1,811.04",
                Blanks(6) + "Total: | 80.00 |  | 22.00 | 1,760.00 | 35.20 | 86.24 | 1,811.04" }),
            // Total: Σ ordered qty, gross and net, invoiced qty, gross and net, balance qty, amount and gross
            ("Sales Order Status", Recent, None, "dataGrid", new[] { So0101, So0102, So0104,
                Blanks(9) + "Total:  | 210.00 |  |  | 30,200.00 | 31,710.00 | 2.00 | 5,300.00 | 5,565.00 | 208.00 |  | 24,900.00 | 24,900.00 |" }),
            ("Sales Order Status", Recent, new[] { "tap delivered" }, "dataGrid", new[] { So0103,
                Blanks(9) + "Total:  | 150.00 |  |  | 3,300.00 | 3,465.00 | 150.00 | 3,300.00 | 3,465.00 | 0.00 |  | 0.00 | 0.00 |" }),
            // bills PB-7781 (yesterday) and PB-7782 (today); Total: Σ qty, rate, gross, discount, VAT, net
            ("Purchase Register Details", Recent, None, "dataGrid", new[] {
                $"{D(-1)} | Arabian Cement Co | Cement OPC 50kg | Dubai | Al Quoz Warehouse | Admin User | PB-7781 | DN-5521 | PO-2026-044 |  |  | {D(-1)} | BAG | 2000.00 | 14.20 | 28,400.00 | 0.00 | 1,420.00 | 29,820.00",
                $"{D(0)} | Gulf Steel Mills | Steel Rebar 12mm | Sharjah | Sharjah Warehouse | Admin User | PB-7782 | DN-9012 | PO-2026-045 | TR-311 | {D(30)} | {D(0)} | TON | 25.00 | 2,310.00 | 57,750.00 | 500.00 | 2,862.50 | 60,112.50",
                Blanks(12) + "Total | 2,025.00 | 2,324.20 | 86,150.00 | 500.00 | 4,282.50 | 89,932.50" }),
            // the three dispatch lines, quantities without decimals
            ("Dispatch Entry Register", Recent, None, "dataGrid", new[] {
                $"{D(0)} | Arabian Cement Co | Cement OPC 50kg | Dubai | Al Quoz Warehouse | DXB-44871 | Imran Ali | Direct | BAG | 800 | 14.20 | 11,360.00 | 568.00 | 11,928.00 | Site delivery Al Noor | Admin User",
                $"{D(-2)} | Gulf Steel Mills | Steel Rebar 12mm | Sharjah | Sharjah Warehouse | SHJ-12093 | Suresh Kumar | Via Warehouse | TON | 6 | 2,310.00 | 13,860.00 | 693.00 | 14,553.00 |  | Admin User",
                $"{D(-1)} | Arabian Cement Co | Cement OPC 50kg | Sharjah | Sharjah Warehouse | SHJ-30571 | Suresh Kumar | Direct | BAG | 400 | 14.20 | 5,680.00 | 284.00 | 5,964.00 | Site delivery Emirates Steel | Admin User" }),
            ("Dispatch Order Status Report", Recent, None, "dataGrid", new[] { Dp0501, Dp0502, Dp0503, Dp0504 }),
            ("Dispatch Order Status Report", Recent, new[] { "tap UnDelivered" }, "dataGrid", new[] { Dp0501, Dp0502, Dp0504 }),
            ("Dispatch Order Status Report", Recent, new[] { "tap Delivered" }, "dataGrid", new[] { Dp0503 }),
        };

        /// <summary>
        /// Every case runs in one phone session with one login and in the order listed. The first
        /// mismatch fails the test and leaves the later cases unchecked.
        /// </summary>
        [Fact]
        public void Every_register_and_status_report_lists_the_rows_of_its_filter_and_their_Total() => Reports.Check(Cases);

        // The server gone when the user taps Show: the register says the load failed.
        [Fact]
        public void A_register_says_so_when_its_server_is_gone()
        {
            // The login happens while the server is still up; only the report loads after it meet
            // the stopped server.
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");
            phone.StopServer();

            foreach (var report in new[] { "Purchase Register Details", "Sales Order Register", "Expense Report" })
            {
                phone.OpenFromDrawer(report);
                // Each of the three reports must show the same alert on Show.
                Assert.Contains("[alert] Alert: Something went wrong.Please try again", phone.Run("tap Show"));
                // Dismissing the alert lets the next report be opened from the drawer.
                phone.Run("answer Ok");
            }
        }

        // One line of each report at 1,234,567.89 in place of its amount: the row and the Total keep the cents.
        [Fact]
        public void Amounts_in_the_millions_show_their_cents_in_the_rows_and_the_Total()
        {
            using var phone = new Phone();
            // Finds the first row of a server table whose key cell reads the given text and sets
            // one column to "1234567.89" as a string. First throws if no row matches.
            void Million(string table, string key, string value, string column)
            {
                var rows = phone.Data.Get(table).AsArray();
                rows.OfType<JsonObject>().First(r => ServerData.Text(r, key) == value)[column] = "1234567.89";
                // The edited array is written back so the server's answers carry the changed
                // amount.
                phone.Data.Set(table, rows);
            }
            Million("salesregister", "VoucherNo", "SI-2026-0101", "NetAmount");
            Million("salesorderregister", "VoucherNo", "SO-2026-0101", "NetAmount");
            Million("receivables", "VoucherNo", "SI-2026-0061", "Balance");
            Million("expensemonthly", "VoucherNo", "EXP-0301", "ExpenseAmount");
            Million("collectiondetails", "Customer", "Al Noor Building Materials", "TotalCollection");
            // The five tables are edited before the phone starts, so every report below loads the
            // changed figures.
            phone.Start();
            phone.LogIn("admin", "admin123");
            // the report's rows, the line's amount among them, and its Total row
            (string[] Rows, string Total) Show(string report, params string[] filter)
            {
                phone.OpenFromDrawer(report);
                foreach (var command in filter) phone.Run(command);
                // The rows include the Total row; Single throws unless exactly one row contains
                // "Total:".
                var rows = Reports.Rows(phone.Run("tap Show"), "dataGrid");
                return (rows, rows.Single(r => r.Contains("Total:")));
            }
            // The expected expense and collection Totals depend on whether today falls in January,
            // as the figures below show.
            bool January = DateTime.Today.Month == 1;

            var sales = Show("Sales Register");
            var orders = Show("Sales Order Register", Recent);
            var exposure = Show("Customer Exposure Report");
            var expense = Show("Expense Report");
            // The collection report is set to the current month by its full month name before
            // Show.
            var collection = Show("Customer Collection Report", "pick month " + DateTime.Today.ToString("MMMM"));

            // Σ net 43,897.14 − 3,807.30 + 1,234,567.89
            Assert.Contains(sales.Rows, r => r.Contains("SI-2026-0101") && r.EndsWith("| 1,234,567.89 |"));
            // Only the net cell changes: 43,897.14 − 3,807.30 = 40,089.84, and 40,089.84 +
            // 1,234,567.89 = 1,274,657.73. Sales Register rows end in " |", so the expected
            // endings keep that pipe.
            Assert.EndsWith("| 1,274,657.73 |", sales.Total);
            // Σ net 34,471.50 − 3,807.30 + 1,234,567.89
            Assert.Contains(orders.Rows, r => r.Contains("SO-2026-0101") && r.EndsWith("| 1,234,567.89"));
            // 34,471.50 − 3,807.30 = 30,664.20, and adding 1,234,567.89 gives 1,265,232.09. Order
            // register rows have no trailing pipe.
            Assert.EndsWith("| 1,265,232.09", orders.Total);
            // Al Noor's balance 1,234,567.89 + 4,000; Σ balance 124,900 − 8,500 + 1,234,567.89, exposure 12,500 more
            Assert.Contains(exposure.Rows, r => r.StartsWith("Al Noor") && r.Contains("| 1,238,567.89 | 2,500.00 | 1,241,067.89 |"));
            // The row's last column is balance plus the middle one: 1,238,567.89 + 2,500.00 =
            // 1,241,067.89. The Total's balance is 116,400 + 1,234,567.89, and adding 12,500 gives
            // 1,363,467.89.
            Assert.Contains("| 1,350,967.89 | 12,500.00 | 1,363,467.89 |", exposure.Total);
            // 1,234,567.89 + 3,200 (+ 12,000 in January)
            Assert.Contains(expense.Rows, r => r.EndsWith("| EXP-0301 | Fuel | 1,234,567.89"));
            // 1,234,567.89 + 3,200 = 1,237,767.89 in other months, and with the further 12,000 in
            // January it is 1,249,767.89.
            Assert.EndsWith(January ? "| 1,249,767.89" : "| 1,237,767.89", expense.Total);
            // Σ 46,400 (69,600 in January) − 6,000 + 1,234,567.89
            Assert.Contains(collection.Rows, r => r.StartsWith("Al Noor") && r.Contains("| 1,234,567.89 |"));
            // 46,400 − 6,000 + 1,234,567.89 = 1,274,967.89 in other months; in January, 69,600 −
            // 6,000 + 1,234,567.89 = 1,298,167.89.
            Assert.Contains(January ? "| 1,298,167.89 |" : "| 1,274,967.89 |", collection.Total);
        }
    }
}

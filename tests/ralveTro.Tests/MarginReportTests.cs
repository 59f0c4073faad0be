using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using static ralveTro.Tests.SalesReportTests;

namespace ralveTro.Tests
{
    // Issue 8, job 15: the five margin analyses and the five monthly ones (manager), rows and Total for the default
    // filter (company Trading, 1 January to today) and, where ReportSummaryTests doesn't narrow them yet, for one
    // narrower filter. Figures from stubs/Server/data.json, saleslines of company 1 (revenue, cost of goods):
    //   today:     SI-2026-0101 Al Noor, cement 3,700 / 3,200      SI-2026-0102 Gulf Star, steel 10,600 / 9,540
    //              SI-2026-0103 Desert Rose, tiles 3,300 / 2,640   SI-2026-0104 Emirates (Sharjah, Omar), steel 15,900 / 14,310
    //   1 January: SI-2026-0105 Al Noor, tiles 1,760 / 1,408      SI-2026-0001 Emirates, cement 1,850 / 1,600
    //              SI-2026-0002 Gulf Star, cement 5,550 / 4,800
    // Rashid Khan sells in Dubai (sales type Outdoor), Omar Haddad in Sharjah (Front Office); Gulf Star and Desert Rose
    // are blocked customers. Margin % = margin / revenue; Average = revenue / lines; the Total row sums the averages.
    public class MarginReportTests
    {
        /// <summary>
        /// No filter steps: the default filter.
        /// </summary>
        static readonly string[] None = { };
        /// <summary>
        /// Two grid names in one string, split on the space wherever both are read.
        /// </summary>
        const string Monthly = "dataGridMonth dataGridMonthSummary";

        // A monthly row: January's and this month's sales, then their Total (in January the two are one column).
        static string Months(string label, double jan, double now) => label + " | "
            + (DateTime.Today.Month == 1 ? N(jan + now) : N(jan) + " | " + N(now)) + " | " + N(jan + now);

        /// <summary>
        /// Invariant culture keeps the expected strings in comma thousands and dot decimals
        /// whatever the machine's culture; the German test converts them afterwards.
        /// </summary>
        static string N(double value) => value.ToString("N2", CultureInfo.InvariantCulture);

        /// <summary>
        /// Shared by the unfiltered case and the Steel one.
        /// </summary>
        static readonly string Item0102 = $"{D(0)} | SI-2026-0102 | Gulf Star Contracting | Rashid Khan | Dubai | Steel | Rebar | Steel Rebar 12mm | Steel | Dubai | TON | 4 | 2,650.00 | 10,600.00 | 2,385.00 | 9,540.00 | 1,060.00 | 1,060.00 | 10.00% | LPO-5002";
        static readonly string Item0104 = $"{D(0)} | SI-2026-0104 | Emirates Steel Works | Omar Haddad | Sharjah | Steel | Rebar | Steel Rebar 12mm | Steel | Sharjah | TON | 6 | 2,650.00 | 15,900.00 | 2,385.00 | 14,310.00 | 1,590.00 | 1,590.00 | 10.00% | LPO-5004";

        /// <summary>
        /// Worked numbers: the item Total's quantity 840 = 200 + 4 + 150 + 6 + 80 + 100 + 300 and
        /// 12.10% = 5,162 / 42,660; Al Noor's average 5,460 / 2 lines = 2,730, the customers' Total
        /// 22,980 = 2,730 + 8,075 + 3,300 + 8,875; Dubai 24,910 / 5 = 4,982. Monthly cement in
        /// January 1,850 + 5,550 = 7,400; every Total 9,160 + 33,500 = 42,660.
        /// </summary>
        static readonly (string Report, string[] Filter, string[] Then, string Grid, string[] Rows)[] Cases =
        {
            // a row per line; Total: Σ qty, selling price, revenue, last purchase price, cost, profit; 5,162 / 42,660
            ("Item Wise Margin Analysis", None, None, "dataGrid", new[] {
                $"{D(0)} | SI-2026-0101 | Al Noor Building Materials | Rashid Khan | Dubai | Cement | OPC Cement | Cement OPC 50kg | Cement | Dubai | BAG | 200 | 18.50 | 3,700.00 | 16.00 | 3,200.00 | 500.00 | 500.00 | 13.51% | LPO-5001",
                Item0102,
                $"{D(0)} | SI-2026-0103 | Desert Rose Trading | Rashid Khan | Dubai | Tiles & Adhesives | Adhesives | Tile Adhesive 20kg | Tiles & Adhesives | Dubai | BAG | 150 | 22.00 | 3,300.00 | 17.60 | 2,640.00 | 660.00 | 660.00 | 20.00% | LPO-5003",
                Item0104,
                $"{Jan1} | SI-2026-0105 | Al Noor Building Materials | Rashid Khan | Dubai | Tiles & Adhesives | Adhesives | Tile Adhesive 20kg | Tiles & Adhesives | Dubai | BAG | 80 | 22.00 | 1,760.00 | 17.60 | 1,408.00 | 352.00 | 352.00 | 20.00% | LPO-5001",
                $"{Jan1} | SI-2026-0001 | Emirates Steel Works | Omar Haddad | Sharjah | Cement | OPC Cement | Cement OPC 50kg | Cement | Sharjah | BAG | 100 | 18.50 | 1,850.00 | 16.00 | 1,600.00 | 250.00 | 250.00 | 13.51% | LPO-5004",
                $"{Jan1} | SI-2026-0002 | Gulf Star Contracting | Rashid Khan | Dubai | Cement | OPC Cement | Cement OPC 50kg | Cement | Dubai | BAG | 300 | 18.50 | 5,550.00 | 16.00 | 4,800.00 | 750.00 | 750.00 | 13.51% | LPO-5002",
                Blanks(7) + "Total |  |  |  | 840 | 5,399.50 | 42,660.00 | 4,853.20 | 37,498.00 | 5,162.00 | 5,162.00 | 12.10% |" }),
            // category Steel: the two steel lines, 2,650 / 26,500
            ("Item Wise Margin Analysis", new[] { "type sfCategories St", "pick sfCategories Steel" }, None, "dataGrid", new[] { Item0102, Item0104,
                Blanks(7) + "Total |  |  |  | 10 | 5,300.00 | 26,500.00 | 4,770.00 | 23,850.00 | 2,650.00 | 2,650.00 | 10.00% |" }),
            ("Customer Wise Margin Analysis", None, None, "dataGrid", new[] {
                "Al Noor Building Materials | Rashid Khan | Credit | 2,730.00 | 5,460.00 | 4,608.00 | 852.00 | 15.60%",
                "Gulf Star Contracting | Rashid Khan | Credit | 8,075.00 | 16,150.00 | 14,340.00 | 1,810.00 | 11.21%",
                "Desert Rose Trading | Rashid Khan | Cash | 3,300.00 | 3,300.00 | 2,640.00 | 660.00 | 20.00%",
                "Emirates Steel Works | Omar Haddad | Credit | 8,875.00 | 17,750.00 | 15,910.00 | 1,840.00 | 10.37%",
                "Total |  |  | 22,980.00 | 42,660.00 | 37,498.00 | 5,162.00 | 12.10%" }),
            // Dubai: five lines of 24,910
            ("Branch Wise Margin Analysis", None, None, "dataGrid", new[] { "Dubai | 4,982.00 | 24,910.00 | 21,588.00 | 3,322.00 | 13.34%",
                "Sharjah | 8,875.00 | 17,750.00 | 15,910.00 | 1,840.00 | 10.37%", "Total | 13,857.00 | 42,660.00 | 37,498.00 | 5,162.00 | 12.10%" }),
            ("Sales Man Wise Margin Analysis", None, None, "dataGrid", new[] { "Rashid Khan | 4,982.00 | 24,910.00 | 21,588.00 | 3,322.00 | 13.34%",
                "Omar Haddad | 8,875.00 | 17,750.00 | 15,910.00 | 1,840.00 | 10.37%", "Total | 13,857.00 | 42,660.00 | 37,498.00 | 5,162.00 | 12.10%" }),
            ("Category Wise Margin Analysis", None, None, "dataGrid", new[] { "Cement | 11,100.00 | 9,600.00 | 1,500.00 | 13.51%",
                "Steel | 26,500.00 | 23,850.00 | 2,650.00 | 10.00%", "Tiles & Adhesives | 5,060.00 | 4,048.00 | 1,012.00 | 20.00%",
                "Total | 42,660.00 | 37,498.00 | 5,162.00 | 12.10%" }),
            // the monthly grid, then its summary row
            ("Monthly Item Wise Margin Analysis", None, None, Monthly, new[] { Months("Cement OPC 50kg", 7400, 3700),
                Months("Steel Rebar 12mm", 0, 26500), Months("Tile Adhesive 20kg", 1760, 3300), Months("Total", 9160, 33500) }),
            ("Monthly Category Wise Margin Analysis", None, None, Monthly, new[] { Months("Cement", 7400, 3700),
                Months("Steel", 0, 26500), Months("Tiles & Adhesives", 1760, 3300), Months("Total", 9160, 33500) }),
            ("Monthly Branch Wise Margin Analysis", None, None, Monthly, new[] { Months("Dubai", 7310, 17600),
                Months("Sharjah", 1850, 15900), Months("Total", 9160, 33500) }),
            ("Monthly Customer Wise Margin Analysis", None, None, Monthly, new[] { Months("Al Noor Building Materials", 1760, 3700),
                Months("Gulf Star Contracting", 5550, 10600), Months("Desert Rose Trading", 0, 3300), Months("Emirates Steel Works", 1850, 15900),
                Months("Total", 9160, 33500) }),
            // customer status Blocked: Gulf Star and Desert Rose
            ("Monthly Customer Wise Margin Analysis", new[] { "pick sfCustStatus Blocked" }, None, Monthly, new[] {
                Months("Gulf Star Contracting", 5550, 10600), Months("Desert Rose Trading", 0, 3300), Months("Total", 5550, 13900) }),
            ("Monthly Salesman Wise Margin Analysis", None, None, Monthly, new[] { Months("Rashid Khan", 7310, 17600),
                Months("Omar Haddad", 1850, 15900), Months("Total", 9160, 33500) }),
            // sales type Front Office: Omar Haddad's lines only
            ("Monthly Salesman Wise Margin Analysis", new[] { "pick sfSalesType Front Office" }, None, Monthly, new[] {
                Months("Omar Haddad", 1850, 15900), Months("Total", 1850, 15900) }),
        };

        [Fact]
        public void Every_margin_and_monthly_analysis_lists_the_rows_of_its_filter_and_their_Total() => Reports.Check(Cases);

        // Issue 11, part 1: Summary runs the analysis again for the From Day / To Day picked (today's day: today's lines, in
        // one month column; on the 1st of a month the 1 January lines as well); a new Show from the filter brings the
        // boxes back to the filter dates' days (1 and today's).
        [Fact]
        public void Summary_counts_the_days_picked_and_a_new_Show_resets_them()
        {
            // Off the 1st, a row reads e.g. "Dubai | 17,600.00 | 17,600.00": the one month column
            // and its equal Total.
            string Day(string label, double jan, double now) => DateTime.Today.Day == 1 ? Months(label, jan, now) : label + " | " + N(now) + " | " + N(now);
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");
            foreach (var (report, rows) in new[] {
                ("Monthly Branch Wise Margin Analysis", new[] { Day("Dubai", 7310, 17600), Day("Sharjah", 1850, 15900), Day("Total", 9160, 33500) }),
                ("Monthly Category Wise Margin Analysis", new[] { Day("Cement", 7400, 3700), Day("Steel", 0, 26500), Day("Tiles & Adhesives", 1760, 3300),
                    Day("Total", 9160, 33500) }),
                ("Monthly Customer Wise Margin Analysis", new[] { Day("Al Noor Building Materials", 1760, 3700), Day("Gulf Star Contracting", 5550, 10600),
                    Day("Desert Rose Trading", 0, 3300), Day("Emirates Steel Works", 1850, 15900), Day("Total", 9160, 33500) }),
                ("Monthly Salesman Wise Margin Analysis", new[] { Day("Rashid Khan", 7310, 17600), Day("Omar Haddad", 1850, 15900), Day("Total", 9160, 33500) }) })
            {
                phone.OpenFromDrawer(report);
                // Show first loads the analysis; the day boxes are picked afterwards and Summary
                // reruns it.
                phone.Run("tap Show");
                phone.Run("pick fromDay " + DateTime.Today.Day);
                // From Day and To Day are both today.
                phone.Run("pick toDay " + DateTime.Today.Day);
                var screen = phone.Run("tap Summary");
                // Rows of the monthly grid, then of its summary, in the order of Monthly.
                Assert.Equal(rows, Monthly.Split(' ').SelectMany(g => Reports.Rows(screen, g)));
                phone.Run("tap Filter");
                screen = phone.Run("tap Show");
                // The trailing space keeps 1 from matching the start of 10 to 19 or 31.
                Assert.Matches(@"fromDay[^:\n]*: 1 ", screen);
            }
        }

        // The server gone when the manager taps Show: the analysis says that something went wrong.
        [Fact]
        public void A_margin_analysis_that_cannot_reach_the_server_says_so()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");
            // Stopped after the login, so only Show meets the missing server.
            phone.StopServer();
            foreach (var report in new[] { "Customer Wise Margin Analysis", "Sales Man Wise Margin Analysis", "Category Wise Margin Analysis",
                "Branch Wise Margin Analysis" })
            {
                phone.OpenFromDrawer(report);
                Assert.Contains("[alert] Alert: Something went wrong.Please try again", phone.Run("tap Show"));
                // The alert is dismissed before the next report opens from the drawer.
                phone.Run("answer Ok");
            }
        }

        // A phone set to German (comma decimals) reads the server's dot decimals as they are, and shows the amounts in German.
        [Fact]
        public void A_comma_decimal_phone_shows_the_margin_analyses_amounts()
        {
            Phone.InGerman(() =>
            {
                // Each dot-decimal figure is read invariantly and rewritten with "N" in the German
                // culture: "2,650.00" becomes "2.650,00", "13.51%" becomes "13,51%". Whole numbers
                // such as the quantity 840 have no dot and stay as they are.
                string German(string row) => Regex.Replace(row, @"\d[\d,]*\.\d+", m => double.Parse(m.Value, CultureInfo.InvariantCulture).ToString("N"));
                // Only dataGrid cases, and of each report only the first, its unfiltered one.
                Reports.Check(Cases.Where(c => c.Grid == "dataGrid").GroupBy(c => c.Report).Select(g => g.First())
                    .Select(c => (c.Report, c.Filter, c.Then, c.Grid, c.Rows.Select(German).ToArray())).ToArray());
            });
        }

        // A filter without lines after one with lines: both monthly grids empty, the old summary gone.
        [Fact]
        public void A_monthly_analysis_of_a_filter_without_lines_shows_no_rows()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");
            foreach (var report in new[] { "Monthly Item Wise Margin Analysis", "Monthly Category Wise Margin Analysis", "Monthly Branch Wise Margin Analysis",
                "Monthly Customer Wise Margin Analysis", "Monthly Salesman Wise Margin Analysis" })
            {
                phone.OpenFromDrawer(report);
                // A first Show with lines fills both grids, so the empty result must also clear
                // them.
                phone.Run("tap Show");
                phone.Run("tap Filter");
                // Division Norsazo has no sales lines.
                phone.Run("pick sfDivision Norsazo");
                var screen = phone.Run("tap Show");
                // An empty result raises no alert.
                Assert.DoesNotContain("[alert]", screen);
                Assert.Empty(Monthly.Split(' ').SelectMany(g => Reports.Rows(screen, g)));
            }
        }
    }
}

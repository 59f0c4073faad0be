using System;
using System.Linq;
using Xunit;

namespace ralveTro.Tests
{
    // Issue 6, job 4: every summary and per-group figure follows a filter that changes its detail rows.
    // Figures from data.json: the sales lines SI-2026-0101..0105, 0001, 0002 (revenue and cost), the receivables
    // (balances, dates and credit days), the cheques received and payment reminders (followups), the sales-order lines and
    // the dispatch lines.
    public class ReportSummaryTests
    {
        /// <summary>
        /// Empty, so it serves both as "no filter", which keeps the default filter, and as "no taps
        /// after Show".
        /// </summary>
        static readonly string[] All = { };
        /// <summary>
        /// Each picker is filled by typing the first letters and then picking the full name from
        /// the suggestions.
        /// </summary>
        static readonly string[] Sharjah = { "type sfBranch Sh", "pick sfBranch Sharjah" };
        static readonly string[] GulfStar = { "type sfCustomer Gu", "pick sfCustomer Gulf Star Contracting" };
        static readonly string[] DesertRose = { "type sfCustomer De", "pick sfCustomer Desert Rose Trading" };
        /// <summary>
        /// January 2020 comes before every sample line, so grids show only their Total row or no
        /// rows at all.
        /// </summary>
        static readonly string[] NoSales = { "tap startDate", "answer 2020-01-01", "tap endDate", "answer 2020-01-31" };
        /// <summary>
        /// Reports.Check presses back after any case whose taps include "tap Summary".
        /// </summary>
        static readonly string[] Summary = { "tap Summary" };
        // From 9 days ago: the orders and dispatches of the last days, also in early January.
        static readonly string[] Recent = SalesReportTests.Recent;

        // The drawer entry, the filter, what the user taps after Show, and the grid's rows.
        static readonly (string Report, string[] Filter, string[] Then, string Grid, string[] Rows)[] Cases =
        {
            // Gulf Star: 10,600 of steel today and 5,550 of cement on 1 January, all in Dubai (Rashid Khan); the five margin analyses agree
            ("Branch Wise Margin Analysis", GulfStar, All, "dataGrid",
                new[] { "Dubai | 8,075.00 | 16,150.00 | 14,340.00 | 1,810.00 | 11.21%", "Total | 8,075.00 | 16,150.00 | 14,340.00 | 1,810.00 | 11.21%" }),
            ("Sales Man Wise Margin Analysis", GulfStar, All, "dataGrid",
                new[] { "Rashid Khan | 8,075.00 | 16,150.00 | 14,340.00 | 1,810.00 | 11.21%", "Total | 8,075.00 | 16,150.00 | 14,340.00 | 1,810.00 | 11.21%" }),
            ("Category Wise Margin Analysis", GulfStar, All, "dataGrid", new[] { "Steel | 10,600.00 | 9,540.00 | 1,060.00 | 10.00%",
                "Cement | 5,550.00 | 4,800.00 | 750.00 | 13.51%", "Total | 16,150.00 | 14,340.00 | 1,810.00 | 11.21%" }),
            // Sharjah: Emirates Steel Works, 15,900 + 1,850
            ("Customer Wise Margin Analysis", Sharjah, All, "dataGrid", new[] { "Emirates Steel Works | Omar Haddad | Credit | 8,875.00 | 17,750.00 | 15,910.00 | 1,840.00 | 10.37%",
                "Total |  |  | 8,875.00 | 17,750.00 | 15,910.00 | 1,840.00 | 10.37%" }),
            ("Branch Wise Margin Analysis", NoSales, All, "dataGrid", new[] { "Total |  |  |  |  |" }),
            // Desert Rose: 3,300 today only, so one month column
            ("Monthly Branch Wise Margin Analysis", DesertRose, All, "dataGridMonthSummary", new[] { "Total | 3,300.00 | 3,300.00" }),
            ("Monthly Item Wise Margin Analysis", DesertRose, All, "dataGridMonthSummary", new[] { "Total | 3,300.00 | 3,300.00" }),
            ("Monthly Category Wise Margin Analysis", NoSales, All, "dataGridMonthSummary", new string[0]),
            // a row per customer: Al Noor's two lines are one row
            ("Customer Wise Sales Summary", All, All, "dataGrid", new[] {
                "Al Noor Building Materials | Rashid Khan | Dubai | 280.00 | 5,460.00 | 109.20 | 5,618.34",
                "Gulf Star Contracting | Rashid Khan | Dubai | 304.00 | 16,150.00 | 323.00 | 16,618.35",
                "Desert Rose Trading | Rashid Khan | Dubai | 150.00 | 3,300.00 | 66.00 | 3,395.70",
                "Emirates Steel Works | Omar Haddad | Sharjah | 106.00 | 17,750.00 | 355.00 | 18,264.75" }),
            // cheques on hand (chequesreceived still PDC, received by the as-on date: Al Noor's RV-2026-0901 today, Emirates Steel's
            // RV-2026-0903 yesterday; Gulf Star's RV-2026-0902 is deposited) and the amounts the followups expect (Gulf Star's PDC;
            // Desert Rose's reminder expects nothing, so no row)
            ("Customer Collection Forecast", All, new[] { "tap ChequeOnHand/Expected" }, "dataGridExpected", new[] {
                "Al Noor Building Materials | Rashid Khan | 2,500.00 | 0.00 | 0.00", "Gulf Star Contracting | Rashid Khan | 0.00 | 15,000.00 | 0.00",
                "Emirates Steel Works | Omar Haddad | 10,000.00 | 0.00 | 0.00" }),
            ("Customer Collection Forecast", new[] { "type sfSalesman Om", "pick sfSalesman Omar Haddad" }, new[] { "tap ChequeOnHand/Expected" },
                "dataGridExpected", new[] { "Emirates Steel Works | Omar Haddad | 10,000.00 | 0.00 | 0.00" }),
            // as on two days ago neither PDC had been received
            ("Customer Collection Forecast", new[] { "tap endDate", "answer " + DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd") },
                new[] { "tap ChequeOnHand/Expected" }, "dataGridExpected", new[] { "Gulf Star Contracting | Rashid Khan | 0.00 | 15,000.00 | 0.00" }),
            // undelivered sales-order lines: Al Noor (open) 3,700, Gulf Star (blocked) 5,300, Emirates (open, Sharjah) 15,900
            ("Sales Order Status", Recent, Summary, "gvCustStatus", new[] { "Open | 2 | 19,600.00", "Blocked | 1 | 5,300.00", "Total:  | 3.00 | 24,900.00" }),
            ("Sales Order Status", Sharjah.Concat(Recent).ToArray(), Summary, "gvCustStatus", new[] { "Open | 1 | 15,900.00", "Total:  | 1.00 | 15,900.00" }),
            ("Sales Order Status", GulfStar.Concat(Recent).ToArray(), new[] { "tap Summary", "tap Salesman Customer Status" }, "gvSalesManWise",
                new[] { "Rashid Khan | 1 | 0 | 1 | 5,300.00 | 0.00 | 5,300.00", "Total:  | 1.00 | 0.00 | 1.00 | 5,300.00 | 0.00 | 5,300.00" }),
            // dispatch lines: 800 + 400 bags of cement (40 + 20 tons), 6 tons of rebar
            ("Dispatch Entry Register", Sharjah.Concat(Recent).ToArray(), Summary, "dataGrid",
                new[] { "Arabian Cement Co | Cement OPC 50kg | 400.00 | 20 | 5,680.00", "Gulf Steel Mills | Steel Rebar 12mm | 6.00 | 6 | 13,860.00" }),
            ("Dispatch Entry Register", NoSales, Summary, "dataGrid", new string[0]),
            // Gulf Star's invoices 5, 40, 75 and 96 days old
            ("Ageing Details", GulfStar, new[] { "tap Summary", "tap Salbwise" }, "slab",
                new[] { "0-30 | 9,000.00", "31-60 | 25,000.00", "61-90 | 20,000.00", "91-120 | 10,000.00" }),
        };

        /// <summary>
        /// All cases run in one phone session, in order. A margin percentage is margin over
        /// revenue: 1,810 / 16,150 = 11.21%, and 1,840 / 17,750 = 10.37%.
        /// </summary>
        [Fact]
        public void Every_summary_and_group_row_follows_the_filter() => Reports.Check(Cases);

        // Ageing Details as on a day before every invoice: no rows, and the Summary's tabs still show their totals.
        [Fact]
        public void The_Ageing_Summary_of_no_receivables_shows_its_totals() => Reports.Check(new[] {
            ("Ageing Details", new[] { "tap endDate", "answer 2020-01-31" }, Summary, "monthly", new string[0],
                new[] { "Label mntlyageingTBalance: 0\n", "Label mntlyageingNetBalance: 0.00" }) });
    }
}

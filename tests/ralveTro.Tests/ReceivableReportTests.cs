using System;
using System.Globalization;
using System.Linq;
using Xunit;

namespace ralveTro.Tests
{
    // Issue 8, job 13 (manager): the receivable and collection reports, each from the drawer through the report filter → Show.
    // Figures from data.json. receivables: Al Noor's invoices 34 and 12 days old (30 credit days), Gulf Star's 96, 75, 40
    // and 5 (45), Desert Rose's 12 (cash, a bad case), Emirates Steel's 61 and 20 (60, Omar Haddad, Sharjah); an invoice
    // older than its credit days is overdue and collected in the as-on month, else in the month it falls due.
    public class ReceivableReportTests
    {
        /// <summary>
        /// Read once per run. Every expected date is a number of days from it, as the invoices in
        /// data.json are aged by days.
        /// </summary>
        static readonly DateTime Today = DateTime.Today;
        /// <summary>
        /// Invariant culture, so a test run in de-DE does not change the month names or digits of
        /// the expected text.
        /// </summary>
        static string D(int days) => Today.AddDays(days).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        static string M(int days) => Today.AddDays(days).ToString("MMM-yyyy", CultureInfo.InvariantCulture);
        // the eight slab cells (0-30 … >365) with the amount in slab i
        static string Slab(int i, string amount) => string.Join(" | ", Enumerable.Range(0, 8).Select(k => k == i ? amount : "0.00"));

        /// <summary>
        /// The same empty array serves for no filter steps, nothing to tap after Show and no extra
        /// lines to see.
        /// </summary>
        static readonly string[] All = { };
        static readonly string[] Omar = { "type sfSalesman Om", "pick sfSalesman Omar Haddad" };
        static readonly string[] Sharjah = { "type sfBranch Sh", "pick sfBranch Sharjah" };

        // The drawer entry, the filter, what the user taps after Show, the grid, its rows, and lines the user sees on the way.
        static readonly (string Report, string[] Filter, string[] Then, string Grid, string[] Rows, string[] Shows)[] Ageing =
        {
            // slab view: a row per invoice, by customer and date, then the per-slab Total
            ("Ageing Details", All, All, "dataGrid", new[] {
                $"{D(-34)} | SI-2026-0061 | {Slab(1, "8,500.00")} | 8,500.00 | 34 | {M(0)} | Over Due",
                $"{D(-12)} | SI-2026-0088 | {Slab(0, "4,000.00")} | 4,000.00 | 12 | {M(18)} | Due",
                $"{D(-96)} | SI-2026-0031 | {Slab(3, "10,000.00")} | 10,000.00 | 96 | {M(0)} | Over Due",
                $"{D(-75)} | SI-2026-0042 | {Slab(2, "20,000.00")} | 20,000.00 | 75 | {M(0)} | Over Due",
                $"{D(-40)} | SI-2026-0066 | {Slab(1, "25,000.00")} | 25,000.00 | 40 | {M(5)} | Due",
                $"{D(-5)} | SI-2026-0095 | {Slab(0, "9,000.00")} | 9,000.00 | 5 | {M(40)} | Due",
                $"{D(-12)} | SI-2026-0089 | {Slab(0, "3,400.00")} | 3,400.00 | 12 | {M(0)} | Over Due",
                $"{D(-61)} | SI-2026-0055 | {Slab(2, "30,000.00")} | 30,000.00 | 61 | {M(0)} | Over Due",
                $"{D(-20)} | SI-2026-0079 | {Slab(0, "15,000.00")} | 15,000.00 | 20 | {M(40)} | Due",
                "Total | : | 31,400.00 | 33,500.00 | 50,000.00 | 10,000.00 | 0.00 | 0.00 | 0.00 | 0.00 | 124,900.00 |  |  |" }, All),
            // month view: Omar's customer with a column per invoice month
            ("Ageing Details", Omar, new[] { "tap Month Wise" }, "dataGridMonth",
                new[] { "Emirates Steel Works | Omar Haddad | 30,000.00 | 15,000.00 | 45,000.00" },
                new[] { $"SfDataGrid dataGridMonth: CustomerName | SalesMan | {M(-61)} | {M(-20)} | NetBalance" }),
            // Summary tabs for Sharjah: per invoice month, and per collection month (overdue 30,000 now, 15,000 in 40 days)
            ("Ageing Details", Sharjah, new[] { "tap Summary", "tap Monthly Ageing" }, "monthly",
                new[] { $"{M(-61)} | 30,000.00", $"{M(-20)} | 15,000.00" }, new[] { "Label mntlyageingNetBalance: 45,000.00" }),
            ("Ageing Details", Sharjah, new[] { "tap Summary", "tap Monthly Collection" }, "collection",
                new[] { $"{M(0)} | 30,000.00", $"{M(40)} | 15,000.00" }, All),
        };

        /// <summary>
        /// Customer Collection Total outside January: 2,500 + 9,000 + 6,000 = 17,500 cash. Sales
        /// Summary: 10,600 - 212 = 10,388, and with 5% VAT that is 10,907.40.
        /// </summary>
        static readonly (string Report, string[] Filter, string[] Then, string Grid, string[] Rows, string[] Shows)[] Collections =
        {
            // chequesreceived: received 3 days ago (Gulf Star) and yesterday (Emirates Steel); the third today
            ("PDC Received", new[] { "tap startDate", "answer " + D(-3), "tap endDate", "answer " + D(-1) }, All, "dataGrid", new[] {
                $"Gulf Star Contracting | {D(-3)} | {D(-1)} | {D(-1)} | 45 | Rashid Khan | Dubai | RV-2026-0902 | 15,000.00 | 118830 | ADCB | Deposited |",
                $"Emirates Steel Works | {D(-1)} | {D(40)} | {D(40)} | 60 | Omar Haddad | Sharjah | RV-2026-0903 | 10,000.00 | 771204 | Mashreq | PDC |",
                " |  |  |  |  |  |  | Total | 25,000.00 |  |  |  |" }, All),
            // none received then; Show searches again, by the cheque dates picked (Gulf Star's cheque of yesterday)
            ("PDC Received", new[] { "tap startDate", "answer 2020-01-01", "tap endDate", "answer 2020-01-31" },
                new[] { "answer Ok", "tap startDatestk", "answer " + D(-1), "tap endDatestk", "answer " + D(-1), "tap Show" }, "dataGrid", new[] {
                $"Gulf Star Contracting | {D(-3)} | {D(-1)} | {D(-1)} | 45 | Rashid Khan | Dubai | RV-2026-0902 | 15,000.00 | 118830 | ADCB | Deposited |",
                " |  |  |  |  |  |  | Total | 15,000.00 |  |  |  |" }, new[] { "[alert] PDC Received: No data found <Ok>" }),
            // collectiondetails of this month: Gulf Star's collections shared 60/40 between the assignees Rashid and Omar; in
            // January, January's rows as well
            ("Customer Collection Report", new[] { "pick month " + Today.ToString("MMMM") }, All, "dataGrid", new[] {
                "Al Noor Building Materials | Rashid Khan | Dubai | 2,500.00 | 3,000.00 | 500.00 | 6,000.00 | 100",
                "Gulf Star Contracting | Rashid Khan | Dubai | 9,000.00 | 6,000.00 | 0.00 | 15,000.00 | 60",
                "Gulf Star Contracting | Rashid Khan | Dubai | 6,000.00 | 4,000.00 | 0.00 | 10,000.00 | 40",
                "Desert Rose Trading | Rashid Khan | Dubai | 0.00 | 0.00 | 3,400.00 | 3,400.00 | 100",
                "Emirates Steel Works | Omar Haddad | Sharjah | 0.00 | 12,000.00 | 0.00 | 12,000.00 | 100" }.Concat(Today.Month == 1 ? new[] {
                "Al Noor Building Materials | Rashid Khan | Dubai | 1,250.00 | 1,500.00 | 250.00 | 3,000.00 | 100",
                "Gulf Star Contracting | Rashid Khan | Dubai | 7,500.00 | 5,000.00 | 0.00 | 12,500.00 | 100",
                "Desert Rose Trading | Rashid Khan | Dubai | 0.00 | 0.00 | 1,700.00 | 1,700.00 | 100",
                "Emirates Steel Works | Omar Haddad | Sharjah | 0.00 | 6,000.00 | 0.00 | 6,000.00 | 100",
                "Total: |  |  | 26,250.00 | 37,500.00 | 5,850.00 | 69,600.00 | 100%" } : new[] {
                "Total: |  |  | 17,500.00 | 25,000.00 | 3,900.00 | 46,400.00 | 100%" }).ToArray(), All),
            // as on 30 days ago: the invoices up to then, expected their average credit days after their date, in weeks from the
            // as-on date (Al Noor's 34-day-old one 21 days after: week 3; Gulf Star's 40-day-old one 37, Emirates Steel's 27: week 4)
            ("Customer Collection Forecast", new[] { "tap endDate", "answer " + D(-30) }, All, "dataGrid", new[] {
                "Al Noor Building Materials | Rashid Khan | Dubai | 28 | 25 | 30 | 8,500.00 | 0.00 | 0.00 | 8,500.00 | 0.00",
                "Gulf Star Contracting | Rashid Khan | Dubai | 50 | 47 | 45 | 55,000.00 | 30,000.00 | 0.00 | 0.00 | 25,000.00",
                "Emirates Steel Works | Omar Haddad | Sharjah | 62 | 58 | 60 | 30,000.00 | 0.00 | 0.00 | 0.00 | 30,000.00" }, All),
            // saleslines of category Steel: quantity, gross, discount, gross - discount + VAT
            ("Customer Wise Sales Summary", new[] { "type sfCategories St", "pick sfCategories Steel" }, All, "dataGrid", new[] {
                "Gulf Star Contracting | Rashid Khan | Dubai | 4.00 | 10,600.00 | 212.00 | 10,907.40",
                "Emirates Steel Works | Omar Haddad | Sharjah | 6.00 | 15,900.00 | 318.00 | 16,361.10" }, All),
        };

        /// <summary>
        /// The Ageing cases run in table order against one set of data.json figures.
        /// </summary>
        [Fact]
        public void Ageing_Details_shows_each_invoice_by_slab_and_month_and_its_Summary_by_invoice_and_collection_month() => Reports.Check(Ageing);

        [Fact]
        public void PDC_Received_Customer_Collection_Collection_Forecast_and_Sales_Summary_show_the_rows_of_their_filter() => Reports.Check(Collections);
    }
}

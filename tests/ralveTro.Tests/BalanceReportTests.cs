using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ralveTro.Tests
{
    // Issue 8, jobs 13/14: Customer Exposure, Customer Blocked Status (All, Active), Sales Register Summary, Expense Report and
    // Expense Summary, as the manager reads them. Figures from data.json: the customers' receivables, PDC cheques still held
    // (chequesreceived) and undelivered sales-order lines; the sales register's lines; the expense vouchers (expensemonthly).
    public class BalanceReportTests
    {
        static readonly string Today = DateTime.Today.ToString("yyyy-MM-dd");
        /// <summary>
        /// The current year followed by "-01-", to which the rows append the day of January.
        /// </summary>
        static readonly string Jan = DateTime.Today.Year + "-01-";
        /// <summary>
        /// Invariant culture keeps the month abbreviation in English; the German test reformats
        /// only amounts, so these months stay English there too.
        /// </summary>
        static string Month(DateTime day) => day.ToString("MMM-yyyy", CultureInfo.InvariantCulture);

        // Customer Blocked Status rows (bad cases left out, so not Desert Rose): balances 8,500 + 4,000 (4,000 within its 30 days),
        // 10,000 + 20,000 + 25,000 + 9,000 (the last two within 45 days), 30,000 + 15,000 (15,000 within 60 days) and none;
        // available = limit − balance; exposure = balance + PDC in hand (2,500 Al Noor, 10,000 Emirates).
        static readonly string AlNoor = "Rashid Khan | Al Noor Building Materials | Dubai | 30 | 31 | 50,000.00 | 12,500.00 | 37,500.00 | 55,000.00 | 0.00 | 4,000.00 | Open |  | 3,700.00 | 8,200.00 | " + Month(DateTime.Today) + " | 2,500.00 | 15,000.00";
        static readonly string GulfStar = "Rashid Khan | Gulf Star Contracting | Dubai | 45 | 52 | 80,000.00 | 64,000.00 | 16,000.00 | 88,000.00 | 0.00 | 34,000.00 | Blocked | Overdue beyond 90 days | 5,300.00 | 15,400.00 | " + Month(DateTime.Today) + " | 0.00 | 64,000.00";
        static readonly string Emirates = "Omar Haddad | Emirates Steel Works | Sharjah | 60 | 58 | 120,000.00 | 45,000.00 | 75,000.00 | 132,000.00 | 0.00 | 15,000.00 | Open |  | 15,900.00 | 21,000.00 | " + Month(DateTime.Today) + " | 10,000.00 | 55,000.00";
        /// <summary>
        /// 200 days before 1 January of this year, so Palm Coast's month always falls in the
        /// previous year.
        /// </summary>
        static readonly string PalmCoast = "Omar Haddad | Palm Coast Interiors | Sharjah | 0 | 0 | 0.00 | 0.00 | 0.00 | 0.00 | 0.00 | 0.00 | Open |  | 0.00 | 0.00 | " + Month(new DateTime(DateTime.Today.Year, 1, 1).AddDays(-200)) + " | 0.00 | 0.00";
        /// <summary>
        /// 121,500.00 = 12,500 + 64,000 + 45,000, and 134,000.00 = 15,000 + 64,000 + 55,000. Palm
        /// Coast adds only zeros, so the Active case shares this total.
        /// </summary>
        const string BlockedTotal = " |  |  |  | Total: | 250,000.00 | 121,500.00 | 128,500.00 | 275,000.00 | 0.00 | 53,000.00 |  |  | 24,900.00 | 44,600.00 |  | 12,500.00 | 134,000.00";

        // The drawer entry, the filter, what the user taps after Show, the grid and its rows.
        static readonly (string Report, string[] Filter, string[] Then, string Grid, string[] Rows)[] Cases =
        {
            ("Customer Exposure Report", new string[0], new string[0], "dataGrid", new[] {
                "Al Noor Building Materials | Rashid Khan | Rashid Khan | 30 | 50,000.00 | 55,000.00 | 12,500.00 | 2,500.00 | 15,000.00 | Within Limit | 3,700.00",
                "Gulf Star Contracting | Rashid Khan | Rashid Khan | 45 | 80,000.00 | 88,000.00 | 64,000.00 | 0.00 | 64,000.00 | Exceeded | 5,300.00",
                "Desert Rose Trading | Rashid Khan | Rashid Khan | 0 | 0.00 | 0.00 | 3,400.00 | 0.00 | 3,400.00 | Exceeded | 0.00",
                "Emirates Steel Works | Omar Haddad | Omar Haddad | 60 | 120,000.00 | 132,000.00 | 45,000.00 | 10,000.00 | 55,000.00 | Within Limit | 15,900.00",
                " |  | Total: |  |  |  | 124,900.00 | 12,500.00 | 137,400.00 |  | 24,900.00" }),
            ("Customer Blocked Status Report", new string[0], new string[0], "dataGrid", new[] { AlNoor, GulfStar, Emirates, PalmCoast, BlockedTotal }),
            // Palm Coast Interiors is inactive
            ("Customer Blocked Status Report", new string[0], new[] { "tap activetype", "tap Search" }, "dataGrid", new[] { AlNoor, GulfStar, Emirates, BlockedTotal }),
            // Sharjah's invoices, one line each
            ("Sales Register Summary", new[] { "type sfBranch Sh", "pick sfBranch Sharjah" }, new string[0], "dataGrid", new[] {
                Today + " | SI-2026-0104 | Omar Haddad | Sharjah | Emirates Steel Works | 15,900.00 | 318.00 | 779.10 | 16,361.10 | 0.00 | Pending",
                Jan + "01 | SI-2026-0001 | Omar Haddad | Sharjah | Emirates Steel Works | 1,850.00 | 37.00 | 90.65 | 1,903.65 | 1,903.65 | Adjusted",
                " |  |  |  | Total | 17,750.00 | 355.00 | 869.75 | 18,264.75 | 1,903.65 |" }),
            // January, the filter's default month: the two vouchers of 1 January, and in January today's as well
            ("Expense Report", new string[0], new string[0], "dataGrid", new[] {
                Jan + "01 | EXP-0301 | Fuel | 1,850.00", Jan + "01 | EXP-0302 | Vehicle Maintenance | 3,200.00" }.Concat(DateTime.Today.Month == 1
                ? new[] { Today + " | EXP-0303 | Warehouse Rent | 12,000.00", " |  | Total: | 17,050.00" } : new[] { " |  | Total: | 5,050.00" }).ToArray()),
            // 1 January to today: the three vouchers (1 January and today), each with 5% VAT
            ("Expense Summary Report", new string[0], new string[0], "dataGridExpenseSummary", new[] {
                "Fuel | 1,850.00 | 92.50 | 1,942.50", "Vehicle Maintenance | 3,200.00 | 160.00 | 3,360.00", "Warehouse Rent | 12,000.00 | 600.00 | 12,600.00" }),
        };

        /// <summary>
        /// Exposure total 137,400.00 = 15,000 + 64,000 + 3,400 + 55,000; Desert Rose appears there
        /// but not in Blocked Status. Sales register net 16,361.10 = 15,900.00 − 318.00 + 779.10,
        /// where 779.10 is 5 % of 15,582.00. Expense total 5,050.00 = 1,850 + 3,200, or 17,050.00
        /// with January's 12,000.
        /// </summary>
        [Fact]
        public void The_balance_register_and_expense_reports_show_the_rows_and_totals_of_their_detail_rows() => Reports.Check(Cases);

        // A phone set to German (decimal comma) reads the server's dot-decimal amounts at their value and shows them its way
        // (the reports of the app's own grid text; Expense Summary's grid formats its numbers itself).
        [Fact]
        public void On_a_German_phone_the_reports_show_the_same_amounts_in_German_format()
        {
            var german = new CultureInfo("de-DE");
            // The pattern takes only amounts with two decimals after a dot, e.g. "17,050.00"
            // becomes "17.050,00"; dates and voucher numbers have no dot and stay as they are.
            string German(string row) => Regex.Replace(row, @"\d[\d,]*\.\d\d", m => decimal.Parse(m.Value, NumberStyles.Number, CultureInfo.InvariantCulture).ToString("N", german));
            // Only the dataGrid cases, so Expense Summary keeps its own format.
            Phone.InGerman(() => Reports.Check(Cases.Where(c => c.Grid == "dataGrid").Select(c => (c.Report, c.Filter, c.Then, c.Grid, c.Rows.Select(German).ToArray())).ToArray()));
        }
    }
}

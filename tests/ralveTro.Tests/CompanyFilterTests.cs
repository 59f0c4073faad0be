using Xunit;

namespace ralveTro.Tests
{
    // Issue 7, job 6: a manager with two company types (data.json: admin's Sales Register Details menus of ctype 1 and 3)
    // gets the company the filter shows first, Trading, from its default; Tyres once he picks it.
    public class CompanyFilterTests
    {
        // data.json salesregister, all dated today or 1 January (within the filter's default dates): company 1's seven invoices,
        // company 3's two.
        static readonly string[] Trading = { "SI-2026-0101", "SI-2026-0102", "SI-2026-0103", "SI-2026-0104", "SI-2026-0105", "SI-2026-0001", "SI-2026-0002" };
        /// <summary>
        /// Running total: 14,714.70, 18,110.40, 34,471.50, 36,282.54, 38,186.19, then 43,897.14.
        /// </summary>
        const string TradingNet = "43,897.14";   // 3,807.30 + 10,907.40 + 3,395.70 + 16,361.10 + 1,811.04 + 1,903.65 + 5,710.95
        static readonly string[] Tyres = { "TS-2026-0011", "TS-2026-0012" };
        const string TyresNet = "16,695.00";     // 7,980.00 + 8,715.00

        [Fact]
        public void The_default_filter_lists_Tradings_rows_and_picking_Tyres_lists_the_Tyres_rows()
        {
            using var phone = new Phone();
            var filter = phone.LogInAndOpen("admin", "admin123", "Sales Register");
            // the Voucher No of each row of the grid, then its Total row
            var trading = Reports.ColumnAndTotal(phone.Run("tap Show"), 1);
            // The filter icon reopens the filter so that a different company can be picked.
            phone.Run("tap filternew.png");
            phone.Run("pick sfCompany Tyres");
            var tyres = Reports.ColumnAndTotal(phone.Run("tap Show"), 1);

            Assert.Contains("SfAutoComplete sfCompany: Trading  (options: Trading | Tyres)", filter);
            // Equal compares in order: today's invoices come before those of 1 January, as the
            // grid lists them.
            Assert.Equal(Trading, trading.Column);
            Assert.Contains("| " + TradingNet + " |", trading.Total);
            Assert.Equal(Tyres, tyres.Column);
            Assert.Contains("| " + TyresNet + " |", tyres.Total);
        }
    }
}

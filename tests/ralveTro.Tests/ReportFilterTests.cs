using System.Linq;
using Xunit;

namespace ralveTro.Tests
{
    public class ReportFilterTests
    {
        // stubs/Server/data.json, customerexposure: the four customers of company 1, all in division 1; Σ their receivables' Balance.
        static readonly string[] ExposureCustomers = { "Al Noor Building Materials", "Gulf Star Contracting", "Desert Rose Trading", "Emirates Steel Works" };
        const string ExposureNetBalance = "124,900.00";

        // collectiondetails of January (the filter's default month) this year: three customers assigned to Rashid Khan
        // (3,000 + 12,500 + 1,700) and one to Omar Haddad (6,000).
        static readonly string[] JanuaryCollections = { "Al Noor Building Materials", "Gulf Star Contracting", "Desert Rose Trading", "Emirates Steel Works" };
        const string JanuaryTotal = "23,200.00";
        static readonly string[] OmarsJanuaryCollections = { "Emirates Steel Works" };
        const string OmarsJanuaryTotal = "6,000.00";

        // The first cell of each row of the report's grid, then the grid's Total row.
        static (string[] Rows, string Total) Report(string screen)
        {
            var rows = screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => !l.StartsWith("SfDataGrid dataGrid:")).Skip(1)
                .TakeWhile(l => l.StartsWith("[")).Select(l => l.Substring(l.IndexOf("] ") + 2)).ToList();
            var total = rows.Single(r => r.Contains("Total:"));
            return (rows.Where(r => r != total).Select(r => r.Split(" | ")[0]).ToArray(), total);
        }

        [Fact]
        public void A_report_filter_opens_on_All_and_its_report_lists_every_row_whatever_an_earlier_report_chose()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");
            phone.Run("tap hamburgerButton");
            phone.Run("tap Ageing Details");
            phone.Run("pick sfDivision Norsazo");
            phone.Run("tap Show");
            phone.Run("back");
            phone.Run("tap Customer Collection Report");
            phone.Run("type sfAsignee Om");
            phone.Run("pick sfAsignee Omar Haddad");
            var omars = Report(phone.Run("tap Show"));
            phone.Run("back");

            var exposureFilter = phone.Run("tap Customer Exposure Report");
            var exposure = Report(phone.Run("tap Show"));
            phone.Run("back");
            var collectionFilter = phone.Run("tap Customer Collection Report");
            var collections = Report(phone.Run("tap Show"));

            Assert.Equal(OmarsJanuaryCollections, omars.Rows);
            Assert.Contains("| " + OmarsJanuaryTotal + " |", omars.Total);
            Assert.Contains("SfAutoComplete sfDivision: All ", exposureFilter);
            Assert.Equal(ExposureCustomers, exposure.Rows);
            Assert.Contains("| " + ExposureNetBalance + " |", exposure.Total);
            Assert.Contains("SfAutoComplete sfAsignee: All ", collectionFilter);
            Assert.Equal(JanuaryCollections, collections.Rows);
            Assert.Contains("| " + JanuaryTotal + " |", collections.Total);
        }
    }
}

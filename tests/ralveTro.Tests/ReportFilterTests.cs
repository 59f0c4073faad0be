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
        // (3,000 + 12,500 + 1,700) and one to Omar Haddad (6,000). In January this month's rows come first: 46,400, of
        // them Omar's Gulf Star 10,000 and Emirates Steel 12,000.
        static readonly bool January = System.DateTime.Today.Month == 1;
        static readonly string[] JanuaryCollections = (January ? new[] { "Al Noor Building Materials", "Gulf Star Contracting", "Gulf Star Contracting",
            "Desert Rose Trading", "Emirates Steel Works" } : new string[0])
            .Concat(new[] { "Al Noor Building Materials", "Gulf Star Contracting", "Desert Rose Trading", "Emirates Steel Works" }).ToArray();
        /// <summary>
        /// Outside January 3,000 + 12,500 + 1,700 + 6,000 = 23,200. In January this month's 46,400
        /// is added: 69,600.
        /// </summary>
        static readonly string JanuaryTotal = January ? "69,600.00" : "23,200.00";
        static readonly string[] OmarsJanuaryCollections = January
            ? new[] { "Gulf Star Contracting", "Emirates Steel Works", "Emirates Steel Works" } : new[] { "Emirates Steel Works" };
        /// <summary>
        /// In January 10,000 + 12,000 + 6,000 = 28,000. Otherwise only the 6,000.
        /// </summary>
        static readonly string OmarsJanuaryTotal = January ? "28,000.00" : "6,000.00";

        [Fact]
        public void A_report_filter_opens_on_All_and_its_report_lists_every_row_whatever_an_earlier_report_chose()
        {
            using var phone = new Phone();
            phone.LogInAndOpen("admin", "admin123", "Ageing Details");
            // A division and an assignee are chosen in earlier reports, so the later filters show
            // whether they open on All again.
            phone.Run("pick sfDivision Norsazo");
            phone.Run("tap Show");
            phone.Run("back");
            phone.Run("tap Customer Collection Report");
            phone.Run("type sfAsignee Om");
            phone.Run("pick sfAsignee Omar Haddad");
            // the first cell of each row of the grid, then its Total row
            var omars = Reports.ColumnAndTotal(phone.Run("tap Show"), 0);
            phone.Run("back");

            var exposureFilter = phone.Run("tap Customer Exposure Report");
            var exposure = Reports.ColumnAndTotal(phone.Run("tap Show"), 0);
            phone.Run("back");
            var collectionFilter = phone.Run("tap Customer Collection Report");
            var collections = Reports.ColumnAndTotal(phone.Run("tap Show"), 0);

            // The assignee filter keeps only the rows assigned to the chosen name.
            Assert.Equal(OmarsJanuaryCollections, omars.Column);
            Assert.Contains("| " + OmarsJanuaryTotal + " |", omars.Total);
            Assert.Contains("SfAutoComplete sfDivision: All ", exposureFilter);
            Assert.Equal(ExposureCustomers, exposure.Column);
            Assert.Contains("| " + ExposureNetBalance + " |", exposure.Total);
            Assert.Contains("SfAutoComplete sfAsignee: All ", collectionFilter);
            Assert.Equal(JanuaryCollections, collections.Column);
            Assert.Contains("| " + JanuaryTotal + " |", collections.Total);
        }
    }
}

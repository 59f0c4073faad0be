/*
 * Checks the manager's report filter: which fields each report family shows, and how a pick in one
 * list narrows the next. Manager logs in as admin and opens the drawer, and each test taps report
 * entries by their drawer text. The field check pulls the shown labels out of each screen with a
 * regex. The cascade check types two letters, picks an item, and reads the dependent list's value
 * and its typed options.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ralveTro.Tests
{
    // Issue 8, job 12 (manager): the report filter, opened from the drawer.
    public class FilterFieldTests
    {
        /// <summary>
        /// Shared field lists reused by several families below; Sales also gets Customer Status
        /// inserted after Sales Type by Replace for one family.
        /// </summary>
        const string Sales = "From Date, To Date, Company, Division, Branch, Sales Type, Salesman, Customer, Category, Sub Category, Product, Include Inter Branch";
        const string Ageing = "Company, Division, Branch, Warehouse, Sales Type, Salesman, Customer, Payment Mode, Prepared By, Include Inter Branch";
        const string Purchase = "From Date, To Date, Company, Division, Branch, Warehouse, Supplier, Payment Mode, Category, Sub Category, Product";

        // A report of each family (the page's menu value) and the fields its filter shows, as ReportFilter's
        // enableDisableFields leaves them visible (in the order of ReportFilter.xaml), with their hints.
        static readonly (string Report, string Fields)[] Families =
        {
            ("Sales Order Status", "From Date, To Date, Company, Division, Branch, Warehouse, Sales Type, Customer Status, Salesman, Customer, Payment Mode, Category, Sub Category, Product, Prepared By, Include Inter Branch"),
            ("Ageing Details", "Aa On, " + Ageing),
            ("PDC Received", "PDC from, PDC To, " + Ageing),
            ("Customer Wise Sales Summary", Sales),
            ("Customer Exposure Report", "Company, Division, Salesman, Customer"),
            ("Customer Collection Report", "Month, Year, Company, Division, Sales Type, Salesman, Assignee, Customer"),
            ("Customer Collection Forecast", "Aa On, " + Ageing),
            ("Sales Register", "From Date, To Date, Company, Division, Branch, Warehouse, Sales Type, Salesman, Customer, Payment Mode, Category, Sub Category, Product, Prepared By, Include Inter Branch"),
            ("Customer Blocked Status Report", "Company, Division, Branch, Warehouse, Sales Type, Salesman, Customer, Payment Mode"),
            ("Sales Register Summary", "From Date, To Date, " + Ageing),
            ("Purchase Register Details", Purchase),
            ("Expense Report", "Month, Year, Company, Division, Branch, Expense"),
            ("Expense Summary Report", "From Date, To Date, Company, Division, Branch, Expense"),
            ("Dispatch Entry Register", Purchase),
            ("Branch Wise Margin Analysis", Sales),
            ("Monthly Item Wise Margin Analysis", Sales),
            ("Monthly Customer Wise Margin Analysis", Sales.Replace("Sales Type", "Sales Type, Customer Status")),
            ("Dispatch Order Status Report", Purchase + ", Include Inter Branch"),
        };

        // A pick, then the list that follows it: its value (the earlier choice cleared) and the options it loads when the user types.
        // data.json: the warehouses of each branch, the sub-categories of each category, the products of each sub-category.
        static readonly (string Field, string Item, string List, string Options)[] Cascade =
        {
            ("sfBranch", "Sharjah", "sfWarehouse", "Sharjah Warehouse"),
            ("sfBranch", "Dubai", "sfWarehouse", "Al Quoz Warehouse"),
            ("sfCategories", "Steel", "sfSubCategories", "Rebar"),
            ("sfSubCategories", "Rebar", "sfProduct", "Steel Rebar 12mm"),
            ("sfCategories", "Cement", "sfSubCategories", "OPC Cement"),
            ("sfSubCategories", "OPC Cement", "sfProduct", "Cement OPC 50kg"),
        };

        static Phone Manager()
        {
            // The drawer is left open, so the first tap in a test hits a drawer entry; the caller
            // disposes the Phone.
            var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");
            phone.Run("tap hamburgerButton");
            return phone;
        }

        [Fact]
        public void Each_report_family_filter_shows_its_fields()
        {
            using var phone = Manager();

            foreach (var (report, fields) in Families)
            {
                var screen = phone.Run("tap " + report);
                // back leaves the filter so the next report can be tapped from the drawer.
                phone.Run("back");

                // The first alternative captures a text input's label, the second the inter-branch
                // checkbox's label whether ticked or not; Groups[1].Success tells which one
                // matched, and the matches keep screen order.
                var shown = Regex.Matches(screen, @"SfTextInputLayout \w+: (.*)|SfCheckBox interBranch: \[.\] (.*)")
                    .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value);
                // The report name is on both sides so that a failing family is named in the
                // message.
                Assert.Equal(report + ": " + fields, report + ": " + string.Join(", ", shown));
            }
        }

        [Fact]
        public void A_branch_lists_its_warehouses_and_a_category_its_subcategories_and_they_their_products()
        {
            using var phone = Manager();
            phone.Run("tap Sales Register");

            foreach (var (field, item, list, options) in Cascade)
            {
                // The first two letters are typed before each pick, for example Sh for Sharjah, so
                // the list has options to pick from.
                phone.Run("type " + field + " " + item.Substring(0, 2));
                var picked = phone.Run("pick " + field + " " + item);
                // Typing into the dependent list loads its options; the value left on it by the
                // parent pick comes from the earlier screen.
                var typed = phone.Run("type " + list + " " + options.Substring(0, 2));
                phone.Run("pick " + list + " " + options);

                // Group 1 is the list's current value, expected to be All once the parent pick
                // clears the earlier choice; group 2 is its options.
                Match List(string screen) => Regex.Match(screen, "SfAutoComplete " + list + @": (.*?)  \(options: (.*)\)");
                // One string per step puts the item and the list into any failure message.
                Assert.Equal($"{item} → {list}: All / {options}", $"{item} → {list}: {List(picked).Groups[1].Value} / {List(typed).Groups[2].Value}");
            }
        }
    }
}

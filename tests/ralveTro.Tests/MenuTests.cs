/*
 * Checks the navigation drawer that is built from the logged-in user's downloaded menu rows, along
 * with the pages its entries open. Drawer pulls the drawer's group and entry lines out of a screen
 * dump. The manager test compares those lines with ManagerMenu and then taps each entry in turn,
 * checking the page it opens and the GeneralUrls.MenuValue it leaves. Other tests cover the
 * salesman's shorter drawer, Sync All downloading newly added server rows again, and Log Out from
 * a report page.
 */
using System.Linq;
using System.Text.Json.Nodes;
using ralveTro.Modal;
using ralveTro.Utils;
using Xunit;

namespace ralveTro.Tests
{
    public class MenuTests
    {
        // Every entry of the manager's drawer: the page it opens and the MenuValue it sets (-1: left as it was).
        static readonly (string Title, string Page, int MenuValue)[] ManagerMenu =
        {
            ("Synchronize", "Synchronize", -1), ("Block/Unblock", "BookingBlockUnblockMaster", -1),
            ("Ageing Details", "AgeingDetails", 1), ("PDC Received", "PdcCdcRecieved", 2),
            ("Customer Exposure Report", "CustomerExposureReport", 4), ("Customer Collection Report", "CustomerWiseCollection", 5),
            ("Customer Collection Forecast", "CustomerCollectionForcast", 6), ("Purchase Register Details", "PurchaseRegister", 10),
            ("Expense Report", "ExpenseReports", 11), ("Expense Summary Report", "ExpenseSummary", 12),
            ("Dispatch Entry Register", "DispatchEntryRegister", 13), ("Dispatch Order Status Report", "DispatchOrderStatusReport", 17),
            ("Sales Register", "SalesRegister", 7), ("Sales Order Register", "SalesOrderRegister", 7),
            ("Sales Order Status", "SalesOrderStatus", 0), ("Customer Wise Sales Summary", "CustomerWiseSalesSummary", 3),
            ("Customer Blocked Status Report", "CustomerBlockedStatus", 8), ("Sales Register Summary", "SalesOrderRegisterSummary", 9),
            ("Item Wise Margin Analysis", "ItemWiseMarginAnalysis", 14), ("Customer Wise Margin Analysis", "CustomerWiseMarginAnalysis", 14),
            ("Branch Wise Margin Analysis", "BranchWiseMarginAnalysis", 14), ("Sales Man Wise Margin Analysis", "SalesmanWiseMarginAnalysis", 14),
            ("Category Wise Margin Analysis", "CategoryWiseMarginAnalysis", 14), ("Monthly Item Wise Margin Analysis", "MonthlyItemWiseMarginAnalysis", 15),
            ("Monthly Category Wise Margin Analysis", "MonthlyCategoryWiseMarginAnalysis", 15),
            ("Monthly Branch Wise Margin Analysis", "MonthlyBranchWiseMarginAnalysis", 15),
            ("Monthly Customer Wise Margin Analysis", "MonthlyCustomerWiseMarginAnalysis", 16),
            ("Monthly Salesman Wise Margin Analysis", "MonthlySalesManWiseMarginAnalysis", 15),
            ("Home", "SalesHome", -1),
        };

        /// <summary>
        /// Lines are trimmed because the dump indents them. The list starts after the "ListView
        /// listView" header, which Skip(1) drops, and ends at the first line that is neither a
        /// group nor an entry. If the header is missing, the result is empty.
        /// </summary>
        static string[] Drawer(string screen) =>
            screen.Split('\n').Select(l => l.Trim()).SkipWhile(l => l != "ListView listView").Skip(1)
                .TakeWhile(l => l.StartsWith("Group: ") || l.StartsWith("Label: ")).ToArray();

        [Fact]
        public void The_managers_drawer_lists_his_groups_and_every_entry_opens_its_page()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("admin", "admin123");

            var drawer = Drawer(phone.Run("tap hamburgerButton"));

            // The groups must appear in exactly this order.
            Assert.Equal(new[] { "Group: Home", "Group: Admin", "Group: Reports", "Group: Sales Reports", "Group: Profitability Reports" },
                drawer.Where(l => l.StartsWith("Group: ")));
            // The drawer lists Home first, while ManagerMenu keeps Home last so the loop visits it
            // after the reports. Its last item is therefore left out here and "Home" is put in
            // front. Substring(7) removes "Label: ".
            Assert.Equal(new[] { "Home" }.Concat(ManagerMenu.Take(ManagerMenu.Length - 1).Select(m => m.Title)),
                drawer.Where(l => l.StartsWith("Label: ")).Select(l => l.Substring(7)));
            foreach (var (title, page, menuValue) in ManagerMenu)
            {
                // Resetting to -1 lets entries that leave MenuValue untouched show -1, rather than
                // the value the previous entry set.
                GeneralUrls.MenuValue = -1;
                // The drawer is reopened only when the screen dump does not already show it open.
                if (!phone.Run("screen").Contains("navigationDrawer: open")) phone.Run("tap hamburgerButton");

                var screen = phone.Run("tap " + title);

                // The space after the page name stops a shorter name from matching a longer one,
                // such as SalesOrderRegister against SalesOrderRegisterSummary.
                Assert.StartsWith($"== {page} ", screen);
                // The title is part of the tuple so that a failure message names the entry.
                Assert.Equal((title, menuValue), (title, GeneralUrls.MenuValue));
                // Going back returns to the previous page before the next entry is tried.
                phone.Run("back");
            }
        }

        [Fact]
        public void The_salesmans_drawer_holds_only_his_entries_and_no_Admin_group()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("rashid", "rashid123");

            var drawer = Drawer(phone.Run("tap hamburgerButton"));

            // The whole sequence is compared exactly, so any extra, missing or reordered entry
            // fails, including an Admin group.
            Assert.Equal(new[] { "Group: Home", "Label: Home", "Label: Synchronize", "Group: Employee Self Service", "Label: My Customer",
                "Label: My Daily Customer", "Label: Unsynchronized Orders", "Label: TDS & MSDS", "Group: Reports", "Label: Ageing Details",
                "Label: PDC Received", "Label: Customer Exposure Report", "Label: Notifications", "Group: Sales Reports",
                "Label: Sales Register", "Label: Sales Order Status" }, drawer);
            // My Customer opens the page named Dashboard.
            Assert.StartsWith("== Dashboard ", phone.Run("tap My Customer"));
        }

        [Fact]
        public void Sync_All_downloads_again_what_the_first_login_of_the_day_downloads()
        {
            using var phone = new Phone();
            phone.Start();
            phone.LogIn("rashid", "rashid123");
            // A new customer is added on the server only after the login, so the first download
            // could not have included it.
            var customer = (JsonObject)phone.Data.Get("customers")[0].DeepClone();
            customer["CustomerId"] = "5099";
            customer["Customer"] = "New Customer LLC";
            phone.Data.Add("customers", customer);
            // The clone is taken from the last menu row of user 102, the id this salesman gets at
            // login, so the renamed row belongs to him.
            var menu = (JsonObject)phone.Data.Get("menus").AsArray().Last(m => (string)m["UserId"] == "102").DeepClone();
            menu["MenuName"] = "Expense Report";
            phone.Data.Add("menus", menu);
            phone.Run("tap hamburgerButton");
            Assert.StartsWith("== Synchronize ", phone.Run("tap Synchronize"));

            phone.Run("tap Sync All");

            using var db = phone.Database();
            // Downloaded customers end up in the SalesVisitHeaderData table.
            Assert.Contains(db.Table<SalesVisitHeaderData>().ToList(), c => c.CustomerId == "5099" && c.Customer == "New Customer LLC");
            Assert.Contains(db.Table<MenuItems>().ToList(), m => m.MenuName == "Expense Report");
        }

        [Fact]
        public void Log_Out_in_a_report_pages_drawer_returns_to_the_login_page()
        {
            using var phone = new Phone();
            Assert.StartsWith("== AgeingDetails ", phone.LogInAndOpen("admin", "admin123", "Ageing Details"));
            // Show runs the report first, so Log Out is tried from a page that has loaded its
            // data.
            phone.Run("tap Show");
            phone.Run("tap hamburgerButton");

            var screen = phone.Run("tap Log Out");

            Assert.StartsWith("== MainPage ", screen);
            // After logging out, the login page still holds the user name that was used.
            Assert.Contains("Entry UnameEntry [Username]: admin", screen);
        }
    }
}

/*
 * Builds the app's grouped side menu from the MenuItems and UserRoles tables in the local SQLite
 * database, and turns a chosen menu title into page navigation. The constructor starts with a
 * fixed Home group. It adds an Admin group when a stored role id matches a fixed value, then walks
 * every stored menu row and sorts recognised report names into three lists: general reports, sales
 * reports and profitability reports. While doing so it appends characters to the static
 * GeneralUrls.MenuMode and MenuCType strings, which stay set after construction for other code to
 * read. HandleSelectedItem reads the title held in GeneralUrls.GetSelectedItem, sets
 * GeneralUrls.MenuValue for report pages and pushes the matching page, so the titles it compares
 * must stay identical to those the constructor adds.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.Views;
using SQLite;
using System;
using System.Linq;
using System.Net.Http;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using Xamarin.Forms;
using Matcha.BackgroundService;
using HttpMethod = System.Net.Http.HttpMethod;
using Newtonsoft.Json;
using Acr.UserDialogs;

namespace ralveTro.ViewModal
{
    /// <summary>
    /// The whole menu is built once in the constructor. Each new instance rereads the database and
    /// rewrites the shared GeneralUrls menu strings, so creating one has effects beyond this
    /// object.
    /// </summary>
    class MenuViewModal
    {
        #region "Collections properties"
        /// <summary>
        /// Groups in insertion order: Home, the optional Admin group, any Employee Self Service
        /// groups, Reports, then Sales Reports and Profitability Reports when they have entries. As
        /// an ObservableCollection, any later Add would notify a bound view.
        /// </summary>
        public ObservableCollection<MenuGroup> MenuItems { get; set; }
        #endregion

        /// <summary>
        /// Entries for the Reports group. The group is built from ToArray at the end of the
        /// constructor, which copies the list, so entries added to this list afterwards would not
        /// appear in the group.
        /// </summary>
        List<CommonMenu> rptCmnMenu = new List<CommonMenu>();
        /// <summary>
        /// Entries for the Sales Reports group, which is added only if this list ends up non-empty.
        /// </summary>
        List<CommonMenu> rptSalesMenu = new List<CommonMenu>();
        /// <summary>
        /// Entries for the Profitability Reports group, added under the same non-empty rule as the
        /// sales list.
        /// </summary>
        List<CommonMenu> rptProfitability = new List<CommonMenu>();
        public MenuViewModal()
        {
            // Holds the stored menu rows. With no rows the loop below does nothing, and the result
            // is Home, possibly Admin, and an empty Reports group.
            List<MenuItems> dbMenu = new List<MenuItems>();
            MenuItems = new ObservableCollection<MenuGroup>();
            // Home and Synchronize are present whatever the database holds, and their titles are
            // matched in HandleSelectedItem.
            MenuItems.Add(new MenuGroup("Home", new[] {
                new CommonMenu() { Title = "Home", Image = "home.png" },
                new CommonMenu() { Image = "sync.png", Title = "Synchronize" }
            }));
            // The using block closes the connection once both tables are read, before the loop
            // runs; the loop works only on the rows already in memory.
            using (SQLiteConnection conn = new SQLiteConnection(App.DatabasePath))
            {
                // CreateTable creates the table when it is missing, so the select on a fresh
                // database returns no rows instead of failing; the same applies to UserRoles
                // below.
                conn.CreateTable<MenuItems>();
                dbMenu = conn.Query<MenuItems>("Select * from MenuItems").ToList();
                conn.CreateTable<UserRoles>();
                List<UserRoles> dbRollMtch = conn.Query<UserRoles>("Select * from UserRoles").ToList();
                // The stored role id is uppercased before comparison with an uppercase constant,
                // so stored letter case does not matter. One matching row is enough to add the
                // Admin group.
                if (dbRollMtch.ToList().Any(p => p.Roleid.ToUpper() == "D0DED334-78C7-4EF1-8489-65046BB0D518"))
                {
                    // Added right after Home, so it sits above every report group.
                    MenuItems.Add(new MenuGroup("Admin", new[] {
                        new CommonMenu() { Image = "invoiceitem.png", Title = "Block/Unblock" },
                    }));
                }
            }
            // MenuMode is cleared before the loop so it holds only characters from this build.
            // MenuCType is not cleared here and is only appended to.
            GeneralUrls.MenuMode = "";
            // Rows are handled in query order. That order sets the order of characters appended to
            // MenuMode and MenuCType and the order of entries within each report list. Names are
            // compared with Equals, which is exact and case-sensitive, so a name differing in case
            // or spacing matches no branch.
            foreach (MenuItems dbmenu in dbMenu)
            {
                // This branch has no duplicate check, unlike the report branches, so each row
                // named My Customers adds another Employee Self Service group.
                if (dbmenu.MenuName.Equals("My Customers"))
                {
                    MenuItems.Add(new MenuGroup("Employee Self Service",
                    new[] {
                        new CommonMenu() { Image = "customer.png", Title = "My Customer"},
                        new CommonMenu() { Image = "dailycust.png", Title = "My Daily Customer" },
                        new CommonMenu() { Image = "notsync.png", Title = "Unsynchronized Orders" },
                        new CommonMenu() { Image = "tdss.png", Title = "TDS & MSDS" },
                    }));
                }
                else if (dbmenu.MenuName.Equals("My Ageing Details") ||
                     dbmenu.MenuName.Equals("Ageing Details") || dbmenu.MenuName.Equals("Ageing Details Report"))
                {
                    // Searched before adding so that several rows mapping to one title, such as My
                    // Ageing Details and Ageing Details Report, give a single menu entry. Each of
                    // those rows still appends its own characters below. This lookup, append, then
                    // add-if-absent pattern repeats in every report branch.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Ageing Details");
                    // A null URL is replaced with an empty string before calling
                    // GetDataList.After, and only the first character of a non-empty result is
                    // kept.
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        // Example: if two matched rows give results starting with 'A' and then
                        // 'B', MenuMode ends as "AB". A row whose result is null or empty adds
                        // nothing, so the string can be shorter than the number of matched rows.
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        // MenuCType is built the same way from the ctype= marker, independently of
                        // MenuMode, so one row can add to one string and not the other.
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        // This title must equal the title searched above and the one tested in
                        // HandleSelectedItem; otherwise duplicates appear or the entry opens
                        // nothing.
                        rptCmnMenu.Add(new CommonMenu() { Image = "ageingdet.png", Title = "Ageing Details" });
                    }
                }
                else if (dbmenu.MenuName.Equals("My Sales Register Details") || dbmenu.MenuName.Equals("Sales Register Details"))
                {
                    // Sales Register goes to the sales list, so its duplicate check searches
                    // rptSalesMenu rather than the general list.
                    CommonMenu cmt = rptSalesMenu.FirstOrDefault(x => x.Title == "Sales Register");
                    var sopt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(sopt))
                    { GeneralUrls.MenuMode += sopt[0]; }
                    var sstype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(sstype))
                    {
                        GeneralUrls.MenuCType += sstype[0];
                    }
                    if (cmt == null)
                    {
                        rptSalesMenu.Add(new CommonMenu() { Image = "invoice.png", Title = "Sales Register" });
                    }
                }
                else if (dbmenu.MenuName.Equals("My Sales Order Register") || dbmenu.MenuName.Equals("Sales Order Register"))
                {
                    // Both spellings of the order register collapse into one Sales Order Register
                    // entry in the sales list.
                    CommonMenu cmt = rptSalesMenu.FirstOrDefault(x => x.Title == "Sales Order Register");
                    var sopt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(sopt))
                    { GeneralUrls.MenuMode += sopt[0]; }
                    var sstype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(sstype))
                    {
                        GeneralUrls.MenuCType += sstype[0];
                    }
                    if (cmt == null)
                    {
                        rptSalesMenu.Add(new CommonMenu() { Image = "invoiceitem.png", Title = "Sales Order Register" });
                    }
                }
                else if (dbmenu.MenuName.Equals("My Sales Order Status") || dbmenu.MenuName.Equals("Sales Order Status"))
                {
                    // Sales Order Status follows the same sales-list pattern, and on selection
                    // HandleSelectedItem sets MenuValue to 0 for it.
                    CommonMenu cmt = rptSalesMenu.FirstOrDefault(x => x.Title == "Sales Order Status");
                    var sopt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(sopt))
                    { GeneralUrls.MenuMode += sopt[0]; }
                    var sstype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(sstype))
                    {
                        GeneralUrls.MenuCType += sstype[0];
                    }
                    if (cmt == null)
                    {
                        rptSalesMenu.Add(new CommonMenu() { Image = "salesostatus.png", Title = "Sales Order Status" });
                    }
                }
                else if (dbmenu.MenuName.Equals("My PDC Received") ||
                    dbmenu.MenuName.Equals("PDC Received") || dbmenu.MenuName.Equals("PDC Received Report"))
                {
                    // Three source names map to one PDC Received entry in the general Reports
                    // list.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "PDC Received");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "cheque.png", Title = "PDC Received" });
                    }
                }
                else if (dbmenu.MenuName.Equals("My Customer Wise Exposure Report") ||
                    dbmenu.MenuName.Equals("Customer Exposure Report"))
                {
                    // The displayed title differs from both source names. The lookup and
                    // HandleSelectedItem both use the displayed title Customer Exposure Report.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Customer Exposure Report");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "exposure.png", Title = "Customer Exposure Report" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Customer Wise Collection Report"))
                {
                    // Only the exact name Customer Wise Collection Report matches, and the entry
                    // is titled Customer Collection Report.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Customer Collection Report");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "collection.png", Title = "Customer Collection Report" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Customer Wise Collection Forecast"))
                {
                    // The title searched, the title added and the title handled on selection are
                    // all Customer Collection Forecast.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Customer Collection Forecast");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "forcast.png", Title = "Customer Collection Forecast" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Customer Wise Sales Summary Report") ||
                    dbmenu.MenuName.Equals("My Customer Wise Sales Summary Report"))
                {
                    // Both source names land in the sales list as one Customer Wise Sales Summary
                    // entry.
                    CommonMenu cmt = rptSalesMenu.FirstOrDefault(x => x.Title == "Customer Wise Sales Summary");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptSalesMenu.Add(new CommonMenu() { Image = "summary.png", Title = "Customer Wise Sales Summary" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Quick Follow Up Customers") || dbmenu.MenuName.Equals("My Quick Follow Up Customers"))
                {
                    // This branch reads no URL and appends nothing to MenuMode or MenuCType.
                    // Notifications is added only when GeneralUrls.LogSalesManId converts to a
                    // nonzero integer, so for a zero id these rows add nothing. Convert.ToInt32
                    // throws if the value cannot be converted.
                    if (Convert.ToInt32(GeneralUrls.LogSalesManId) != 0)
                    {
                        CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Notifications");
                        if (cmt == null)
                        {
                            rptCmnMenu.Add(new CommonMenu() { Image = "noti.png", Title = "Notifications" });
                        }
                    }
                }
                else if (dbmenu.MenuName.Equals("Customer Blocked Status Report") ||
                   dbmenu.MenuName.Equals("My Customer Blocked Status Report"))
                {
                    // The blocked status report belongs to the sales list, so its duplicate lookup
                    // searches rptSalesMenu.
                    CommonMenu cmt = rptSalesMenu.FirstOrDefault(x => x.Title == "Customer Blocked Status Report");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptSalesMenu.Add(new CommonMenu() { Image = "userblocked.png", Title = "Customer Blocked Status Report" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Sales Register Summary") || dbmenu.MenuName.Equals("My Sales Register Summary"))
                {
                    // The Sales Register Summary entry in the sales list; on selection it sets
                    // MenuValue to 9.
                    CommonMenu cmt = rptSalesMenu.FirstOrDefault(x => x.Title == "Sales Register Summary");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptSalesMenu.Add(new CommonMenu() { Image = "report.png", Title = "Sales Register Summary" });
                    }

                }
                else if (dbmenu.MenuName.Equals("Purchase Register Details Report"))
                {
                    // Purchase register rows go to the general list under the shorter title
                    // Purchase Register Details.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Purchase Register Details");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "product.png", Title = "Purchase Register Details" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Expense Report"))
                {
                    // The source name and the displayed title are the same string here.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Expense Report");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "expenses.png", Title = "Expense Report" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Expense Summary Report"))
                {
                    // This title also matches its source name. It and Expense Report are separate
                    // entries because their titles differ.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Expense Summary Report");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "analysis.png", Title = "Expense Summary Report" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Dispatch Entry Register Report"))
                {
                    // Shares its icon with Dispatch Order Status Report but stays a separate
                    // entry, because the duplicate check compares titles only.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Dispatch Entry Register");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "deliverynote.png", Title = "Dispatch Entry Register" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Item Wise Margin Analysis"))
                {
                    // From here on, margin-analysis names go to rptProfitability, so they appear
                    // under Profitability Reports, and that group exists only when at least one of
                    // them matches.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Item Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "itemwise.png", Title = "Item Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Customer Wise Margin Analysis"))
                {
                    // On selection this entry shares MenuValue 14 with the other non-monthly
                    // margin pages.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Customer Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "custwise.png", Title = "Customer Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Branch Wise Margin Analysis"))
                {
                    // Deduplicated within the profitability list by its own title, so Branch and
                    // Monthly Branch entries never collide.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Branch Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "branchwise.png", Title = "Branch Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Sales Man Wise Margin Analysis"))
                {
                    // The title is spelled Sales Man, which HandleSelectedItem matches exactly;
                    // the monthly variant below is spelled Salesman.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Sales Man Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "salesmanwise.png", Title = "Sales Man Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Category Wise Margin Analysis"))
                {
                    // Uses the same icon as its monthly variant but a different title, so both can
                    // appear together.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Category Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "category.png", Title = "Category Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Monthly Summary - Item Wise Margin Analysis"))
                {
                    // The source name carries a Monthly Summary prefix while the displayed title
                    // begins with Monthly, so the lookup must use the displayed title.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Monthly Item Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "itemwise.png", Title = "Monthly Item Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Monthly Summary - Category Wise Margin Analysis"))
                {
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Monthly Category Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "category.png", Title = "Monthly Category Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Monthly Summary - Branch Wise Margin Analysis"))
                {
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Monthly Branch Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "branchwise.png", Title = "Monthly Branch Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Monthly Summary - Customer Wise Margin Analysis"))
                {
                    // On selection this entry sets MenuValue to 16, while the other monthly
                    // entries set 15.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Monthly Customer Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "custwise.png", Title = "Monthly Customer Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Monthly Summary - Salesman Wise Margin Analysis"))
                {
                    // Spelled Salesman here, and HandleSelectedItem matches this exact spelling.
                    CommonMenu cmt = rptProfitability.FirstOrDefault(x => x.Title == "Monthly Salesman Wise Margin Analysis");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptProfitability.Add(new CommonMenu() { Image = "salesmanwise.png", Title = "Monthly Salesman Wise Margin Analysis" });
                    }
                }
                else if (dbmenu.MenuName.Equals("Dispatch Order Status Report"))
                {
                    // This is the last recognised name. Rows with any other name fall through
                    // every branch and add nothing.
                    CommonMenu cmt = rptCmnMenu.FirstOrDefault(x => x.Title == "Dispatch Order Status Report");
                    var opt = GetDataList.After(dbmenu.URL ?? "", "mode=");
                    if (!string.IsNullOrEmpty(opt))
                    {
                        GeneralUrls.MenuMode += opt[0];
                    }
                    var stype = GetDataList.After(dbmenu.URL ?? "", "ctype=");
                    if (!string.IsNullOrEmpty(stype))
                    {
                        GeneralUrls.MenuCType += stype[0];
                    }
                    if (cmt == null)
                    {
                        rptCmnMenu.Add(new CommonMenu() { Image = "deliverynote.png", Title = "Dispatch Order Status Report" });
                    }
                }
            }

            // Reports is added even when rptCmnMenu is empty, so the group can appear with no
            // entries.
            MenuItems.Add(new MenuGroup("Reports",
                     rptCmnMenu.ToArray()));
            // Sales and profitability groups come after Reports in a fixed order, whatever the
            // order of the database rows.
            if (rptSalesMenu.Count > 0)
            {
                MenuItems.Add(new MenuGroup("Sales Reports",
                         rptSalesMenu.ToArray()));
            }
            if (rptProfitability.Count > 0)
            {
                MenuItems.Add(new MenuGroup("Profitability Reports",
                         rptProfitability.ToArray()));
            }
        }

        /// <summary>
        /// Expects GeneralUrls.GetSelectedItem to hold the tapped entry's title before the call; a
        /// title with no branch does nothing. Each push is started without being awaited, so the
        /// method returns before navigation completes.
        /// </summary>
        public void HandleSelectedItem()
        {
            string selItem = GeneralUrls.GetSelectedItem;
            if (selItem == "Home")
            {
                Application.Current.MainPage.Navigation.PushAsync(new SalesHome());
            }
            else if (selItem == "My Customer")
            {
                // My Customer and My Daily Customer open the same Dashboard page, passing 2 and 1
                // respectively.
                Application.Current.MainPage.Navigation.PushAsync(new Dashboard(2));
            }
            else if (selItem == "My Daily Customer")
            {
                Application.Current.MainPage.Navigation.PushAsync(new Dashboard(1));
            }
            else if (selItem == "Ageing Details")
            {
                // MenuValue is written before the page is constructed, so a page reading it while
                // being built sees this value. Branches with no assignment leave whatever value
                // was last set.
                GeneralUrls.MenuValue = 1;
                Application.Current.MainPage.Navigation.PushAsync(new AgeingDetails());
            }
            else if (selItem == "Synchronize")
            {
                Application.Current.MainPage.Navigation.PushAsync(new Synchronize());
            }
            else if (selItem =="Block/Unblock")
            {
                // This branch responds to the Block/Unblock title without checking roles; the role
                // check happens only when the constructor builds the menu.
                Application.Current.MainPage.Navigation.PushAsync(new BookingBlockUnblockMaster());
            }
            else if (selItem == "Unsynchronized Orders")
            {
                Application.Current.MainPage.Navigation.PushAsync(new MyOrders());
            }
            else if (selItem == "Sales Register")
            {
                // Sales Register and Sales Order Register both set 7, so MenuValue alone does not
                // tell those two pages apart.
                GeneralUrls.MenuValue = 7;
                Application.Current.MainPage.Navigation.PushAsync(new SalesRegister());
            }
            else if (selItem == "Sales Order Register")
            {
                GeneralUrls.MenuValue = 7;
                Application.Current.MainPage.Navigation.PushAsync(new SalesOrderRegister());
            }
            else if (selItem == "Sales Order Status")
            {
                // Setting 0 replaces any value left by an earlier report selection.
                GeneralUrls.MenuValue = 0;
                Application.Current.MainPage.Navigation.PushAsync(new SalesOrderStatus());
            }
            else if (selItem == "TDS & MSDS")
            {
                Application.Current.MainPage.Navigation.PushAsync(new TdsMsds());
            }
            else if (selItem == "Notifications")
            {
                Application.Current.MainPage.Navigation.PushAsync(new Notifications());
            }
            else if (selItem == "PDC Received") 
            {
                // The general Reports entries use 1, 2, 4, 5, 6, 10 to 13 and 17; the sales
                // entries use 0, 3, 7, 8 and 9.
                GeneralUrls.MenuValue = 2;
                Application.Current.MainPage.Navigation.PushAsync(new PdcCdcRecieved());
            }
            else if (selItem == "Customer Exposure Report")
            {
                GeneralUrls.MenuValue = 4;
                Application.Current.MainPage.Navigation.PushAsync(new CustomerExposureReport());
            }
            else if (selItem == "Customer Collection Report")
            {
                GeneralUrls.MenuValue = 5;
                Application.Current.MainPage.Navigation.PushAsync(new CustomerWiseCollection());
            }
            else if (selItem == "Customer Collection Forecast")
            {
                GeneralUrls.MenuValue = 6;
                Application.Current.MainPage.Navigation.PushAsync(new CustomerCollectionForcast());
            }
            else if (selItem == "Customer Wise Sales Summary")
            {
                GeneralUrls.MenuValue = 3;
                Application.Current.MainPage.Navigation.PushAsync(new CustomerWiseSalesSummary());
            }
            else if (selItem == "Customer Blocked Status Report")
            {
                GeneralUrls.MenuValue = 8;
                Application.Current.MainPage.Navigation.PushAsync(new CustomerBlockedStatus());
            }
            else if (selItem == "Sales Register Summary")
            {
                GeneralUrls.MenuValue = 9;
                Application.Current.MainPage.Navigation.PushAsync(new SalesOrderRegisterSummary());
            }
            else if (selItem == "Purchase Register Details")
            {
                GeneralUrls.MenuValue = 10;
                Application.Current.MainPage.Navigation.PushAsync(new PurchaseRegister());
            }
            else if (selItem == "Expense Report")
            {
                GeneralUrls.MenuValue = 11;
                Application.Current.MainPage.Navigation.PushAsync(new ExpenseReports());
            }
            else if (selItem == "Expense Summary Report")
            {
                GeneralUrls.MenuValue = 12;
                Application.Current.MainPage.Navigation.PushAsync(new ExpenseSummary());
            }
            else if (selItem == "Dispatch Entry Register")
            {
                GeneralUrls.MenuValue = 13;
                Application.Current.MainPage.Navigation.PushAsync(new DispatchEntryRegister());
            }
            else if (selItem == "Item Wise Margin Analysis")
            {
                // All five non-monthly margin pages set 14.
                GeneralUrls.MenuValue = 14;
                Application.Current.MainPage.Navigation.PushAsync(new ItemWiseMarginAnalysis());
            }
            else if (selItem == "Category Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 14;
                Application.Current.MainPage.Navigation.PushAsync(new CategoryWiseMarginAnalysis());
            }
            else if (selItem == "Customer Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 14;
                Application.Current.MainPage.Navigation.PushAsync(new CustomerWiseMarginAnalysis());
            }
            else if (selItem == "Branch Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 14;
                Application.Current.MainPage.Navigation.PushAsync(new BranchWiseMarginAnalysis());
            }
            else if (selItem == "Sales Man Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 14;
                Application.Current.MainPage.Navigation.PushAsync(new SalesmanWiseMarginAnalysis());
            }
            else if (selItem == "Monthly Item Wise Margin Analysis")
            {
                // The monthly item, category, branch and salesman pages set 15, while the monthly
                // customer page sets 16.
                GeneralUrls.MenuValue = 15;
                Application.Current.MainPage.Navigation.PushAsync(new MonthlyItemWiseMarginAnalysis());
            }
            else if (selItem == "Monthly Category Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 15;
                Application.Current.MainPage.Navigation.PushAsync(new MonthlyCategoryWiseMarginAnalysis());
            }
            else if (selItem == "Monthly Branch Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 15;
                Application.Current.MainPage.Navigation.PushAsync(new MonthlyBranchWiseMarginAnalysis());
            }
            else if (selItem == "Monthly Customer Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 16;
                Application.Current.MainPage.Navigation.PushAsync(new MonthlyCustomerWiseMarginAnalysis());
            }
            else if (selItem == "Monthly Salesman Wise Margin Analysis")
            {
                GeneralUrls.MenuValue = 15;
                Application.Current.MainPage.Navigation.PushAsync(new MonthlySalesManWiseMarginAnalysis());
            }
            else if (selItem == "Dispatch Order Status Report")
            {
                // The last handled title; any selection not matched above leaves both the page
                // stack and MenuValue unchanged.
                GeneralUrls.MenuValue = 17;
                Application.Current.MainPage.Navigation.PushAsync(new DispatchOrderStatusReport());
            }
        }
    }
}

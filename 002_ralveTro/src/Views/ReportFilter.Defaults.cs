/*
 * Sets up the report filter panel. enableDisableFields first makes every filter row visible and
 * restores the date hints. It then hides the rows that do not apply to the report chosen by
 * GeneralUrls.MenuValue, and fills the year and month pickers for menu values 5 and 11. Each
 * setDefault method gives one picker a fresh list, selects its first entry and usually writes the
 * matching id into a static GeneralUrls field, which is shared state other code reads as the
 * current filter. Those methods catch and ignore any exception, so a failure part way through
 * leaves whatever was already assigned.
 */
using ralveTro.Utils;
using ralveTro.ViewModels;
using Newtonsoft.Json;
using SQLite;
using Syncfusion.SfNavigationDrawer.XForms;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    public partial class ReportFilter : ContentView
    {
        /// <summary>
        /// Every row is switched on before any hiding, so the result depends only on the current
        /// MenuValue and not on what an earlier call hid. The blocks below compare MenuValue for
        /// equality, so at most one runs; a value with no block, such as 18, leaves every row
        /// visible. Hiding an outer lay or stk container also hides the picker inside it, so the sf
        /// controls only need switching on here.
        /// </summary>
        void enableDisableFields()
        {
            layCompany.IsVisible = true;
            sfCompany.IsVisible = true;

            layDivision.IsVisible = true;
            sfDivision.IsVisible = true;

            layBranch.IsVisible = true;
            sfBranch.IsVisible = true;

            layWarehouse.IsVisible = true;
            sfWarehouse.IsVisible = true;

            layExpense.IsVisible = true;
            sfExpense.IsVisible = true;

            laySalestype.IsVisible = true;
            sfSalesType.IsVisible = true;

            laySalesman.IsVisible = true;
            sfSalesman.IsVisible = true;

            layAsignee.IsVisible = true;
            sfAsignee.IsVisible = true;

            layCustomer.IsVisible = true;
            sfCustomer.IsVisible = true;

            laySupplier.IsVisible = true;
            sfSupplier.IsVisible = true;

            layPaymode.IsVisible = true;
            sfPaymentMode.IsVisible = true;

            layCategory.IsVisible = true;
            sfCategories.IsVisible = true;

            laySubCategory.IsVisible = true;
            sfSubCategories.IsVisible = true;

            layProduct.IsVisible = true;
            sfProduct.IsVisible = true;

            layPreparedBy.IsVisible = true;
            sfPreparedby.IsVisible = true;

            // The hints are reset because menus 1, 2 and 6 relabel them, and without this the old
            // label would carry over to the next report.
            stkFromDate.IsVisible = true;
            layFromDate.IsVisible = true;
            startDate.IsVisible = true;
            layFromDate.Hint = "From Date";

            stkToDate.IsVisible = true;
            layToDate.IsVisible = true;
            layToDate.Hint = "To Date";

            // The month and year rows are shown here but only filled by BindYear and BindMonth in
            // menus 5 and 11; every other matched menu hides them again.
            stkMonth.IsVisible = true;
            layMonth.IsVisible = true;


            stkYear.IsVisible = true;
            layYear.IsVisible = true;

            layCustStatus.IsVisible = true;
            sfCustStatus.IsVisible = true;

            interBranch.IsVisible = true;

            //Bank Balance
            if (GeneralUrls.MenuValue == 1)
            {
                // Menu 1 drops the from-date so only one date remains, and relabels the to-date
                // hint for it.
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                stkFromDate.IsVisible = false;
                layCustStatus.IsVisible = false;
                layToDate.Hint = "Aa On";
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Cheque Status
            if (GeneralUrls.MenuValue == 2)
            {
                // Menu 2 keeps both date fields but gives them their own hints.
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                layCustStatus.IsVisible = false;
                layFromDate.Hint = "PDC from";
                layToDate.Hint = "PDC To";
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Cus Balance
            if (GeneralUrls.MenuValue == 3)
            {
                // Menu 3 keeps the date range along with category, subcategory and product, unlike
                // menus 1 and 6.
                layWarehouse.IsVisible = false;
                layPaymode.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layCustStatus.IsVisible = false;
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Item Profitability
            if (GeneralUrls.MenuValue == 4)
            {
                // Menu 4 hides the most rows: of all the filters, only company, division, salesman
                // and customer stay visible, and there is no date range.
                layBranch.IsVisible = false;
                layWarehouse.IsVisible = false;
                laySalestype.IsVisible = false;
                layPaymode.IsVisible = false;
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                layPreparedBy.IsVisible = false;
                stkFromDate.IsVisible = false;
                stkToDate.IsVisible = false;
                interBranch.IsVisible = false;
                layCustStatus.IsVisible = false;
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;

            }
            //Salesman/Customer Balance
            if (GeneralUrls.MenuValue == 6)
            {
                // Menu 6 hides exactly the same rows as menu 1 and uses the same single-date hint.
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                stkFromDate.IsVisible = false;
                layCustStatus.IsVisible = false;
                layAsignee.IsVisible = false;
                layToDate.Hint = "Aa On";
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Payment Terms
            if (GeneralUrls.MenuValue == 0)
            {
                // Menu 0 hides the fewest rows, and customer status stays visible, unlike menu 7.
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Customer List
            if (GeneralUrls.MenuValue == 7)
            {
                // Menu 7 matches menu 0 except that customer status is also hidden.
                layCustStatus.IsVisible = false;
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Sales Analysis
            if (GeneralUrls.MenuValue == 5)
            {
                // Menu 5 swaps the date range for year and month. It is the only matched menu that
                // leaves the assignee row visible. The two Bind calls also write
                // GeneralUrls.YearValue and MonthValue, so those defaults are set as soon as this
                // menu is chosen.
                layBranch.IsVisible = false;
                layWarehouse.IsVisible = false;
                layPaymode.IsVisible = false;
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                layPreparedBy.IsVisible = false;
                stkFromDate.IsVisible = false;
                stkToDate.IsVisible = false;
                interBranch.IsVisible = false;
                layCustStatus.IsVisible = false;
                laySupplier.IsVisible = false;
                BindYear();
                BindMonth();
                layExpense.IsVisible = false;
            }
            //Daily Expense
            if (GeneralUrls.MenuValue == 8)
            {
                // Menu 8 leaves company, division, branch, warehouse, sales type, salesman,
                // customer and payment mode; both dates and the expense row are hidden.
                layExpense.IsVisible = false;
                laySupplier.IsVisible = false;
                layAsignee.IsVisible = false;
                layPreparedBy.IsVisible = false;
                stkFromDate.IsVisible = false;
                stkToDate.IsVisible = false;
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                layCustStatus.IsVisible = false;
                interBranch.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
            }
            //Salesman Wise Analysis
            if (GeneralUrls.MenuValue == 9)
            {
                // Menu 9 keeps the date range together with branch, warehouse, payment mode and
                // prepared-by.
                layCustStatus.IsVisible = false;
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                layAsignee.IsVisible = false;
                laySupplier.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Overdue report
            if (GeneralUrls.MenuValue == 10)
            {
                // Menu 10 removes the customer-side filters (sales type, salesman, customer,
                // status) but keeps supplier, the product rows and the dates.
                laySalestype.IsVisible = false;
                layCustStatus.IsVisible = false;
                laySalesman.IsVisible = false;
                layCustomer.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                layExpense.IsVisible = false;
                interBranch.IsVisible = false;
            }
            //LC Report
            if (GeneralUrls.MenuValue == 11)
            {
                // Menu 11 replaces dates with year and month and binds both lists. It and menu 12
                // are the only matched menus that leave the expense row visible.
                layWarehouse.IsVisible = false;
                laySalestype.IsVisible = false;
                layCustStatus.IsVisible = false;
                laySalesman.IsVisible = false;
                layCustomer.IsVisible = false;
                layPaymode.IsVisible = false;
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                stkFromDate.IsVisible = false;
                stkToDate.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                laySupplier.IsVisible = false;
                interBranch.IsVisible = false;
                BindYear();
                BindMonth();
            }
            //Sales ORder
            if (GeneralUrls.MenuValue == 12)
            {
                // Menu 12 keeps the date range and expense row; month and year are hidden without
                // being bound.
                layWarehouse.IsVisible = false;
                laySalestype.IsVisible = false;
                layCustStatus.IsVisible = false;
                laySalesman.IsVisible = false;
                layCustomer.IsVisible = false;
                layPaymode.IsVisible = false;
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                laySupplier.IsVisible = false;
                interBranch.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
            }
            //Stock
            if (GeneralUrls.MenuValue == 13)
            {
                // Menu 13 keeps warehouse, supplier, category, subcategory, product, payment mode
                // and dates.
                laySalestype.IsVisible = false;
                layCustStatus.IsVisible = false;
                laySalesman.IsVisible = false;
                layCustomer.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                interBranch.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
                layExpense.IsVisible = false;
            }
            //Stock By Invoice
            if (GeneralUrls.MenuValue == 14)
            {
                // Menu 14 hides the same rows as menu 15.
                layWarehouse.IsVisible = false;
                laySupplier.IsVisible = false;
                layCustStatus.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
                layExpense.IsVisible = false;
                layPaymode.IsVisible = false;
            }
            //Stock Transfer
            if (GeneralUrls.MenuValue == 15)
            {
                // Menu 15 hides the same rows as menu 14.
                layWarehouse.IsVisible = false;
                laySupplier.IsVisible = false;
                layCustStatus.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
                layExpense.IsVisible = false;
                layPaymode.IsVisible = false;
            }

            if (GeneralUrls.MenuValue == 16)
            {
                // Menu 16 hides the same rows as menus 14 and 15, except that customer status
                // stays visible here.
                layWarehouse.IsVisible = false;
                laySupplier.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
                layExpense.IsVisible = false;
                layPaymode.IsVisible = false;
            }

            if (GeneralUrls.MenuValue == 17)
            {
                // Menu 17 keeps supplier, warehouse, payment mode and the product rows but removes
                // salesman and customer.
                laySalestype.IsVisible = false;
                layCustStatus.IsVisible = false;
                laySalesman.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
                layExpense.IsVisible = false;
                layCustomer.IsVisible = false;
            }
        }

        /// <summary>
        /// Builds a two-entry year list, reusing PaymentTerms as an item/value pair. If the clock
        /// year is N, the entries are N-1 and N.
        /// </summary>
        void BindYear()
        {
            int thisYear = System.DateTime.Now.Year;
            List<Modal.PaymentTerms> YearList = new List<Modal.PaymentTerms>()
            {
          new Modal.PaymentTerms{ Item = (thisYear-1).ToString(),Value=thisYear-1},
              new Modal.PaymentTerms{ Item = (thisYear).ToString(),Value=thisYear },

            };
            year.DataSource = YearList;
            // Index 1 is the current year, so that is the default, and YearValue is stored as its
            // string, e.g. "N".
            year.SelectedItem = YearList[1];
            GeneralUrls.YearValue = YearList[1].Value.ToString();
        }
        /// <summary>
        /// Fills the month picker in the device culture's language, while the stored Value is
        /// always the month number 1 to 12.
        /// </summary>
        void BindMonth()
        {
            string[] monthNames = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.MonthNames;
            List<Modal.PaymentTerms> MonthList = new List<Modal.PaymentTerms>();

            // MonthNames in .NET has 13 slots (the last is empty for twelve-month calendars), so
            // only the first 12 are taken.
            for (int i = 0; i < 12; i++)
            {
                // Value is the index plus one, so index 0 gives month 1 and index 11 gives month
                // 12.
                MonthList.Add(new Modal.PaymentTerms { Item = monthNames[i], Value = i + 1 });
            }
            month.DataSource = MonthList;
            month.SelectedItem = MonthList[0];
            // The first month is the default, so MonthValue starts as "1" whatever the current
            // month is.
            GeneralUrls.MonthValue = MonthList[0].Value.ToString();
        }
        /// <summary>
        /// Builds the company list from the characters found in GeneralUrls.MenuCType using
        /// substring Contains checks. Several checks can match and add several entries.
        /// </summary>
        void setDefaultCompany()
        {
            try
            {
                List<Modal.Companies> source = new List<Modal.Companies>();

                // Any of "1", "2" or "6" maps to the single Trading entry with value 1.
                if (GeneralUrls.MenuCType.Contains("1") ||
                    GeneralUrls.MenuCType.Contains("2") ||
                    GeneralUrls.MenuCType.Contains("6"))
                {
                    source.Add(new Modal.Companies { Item = "Trading", Value = 1 });
                    // Each match overwrites CompanyValue, so it ends as the last match while the
                    // picker selects the first entry. For example, with "1" and "4" present the
                    // list is Trading, Transport, the picker shows Trading and CompanyValue is 4.
                    GeneralUrls.CompanyValue = 1;
                }
                if (GeneralUrls.MenuCType.Contains("3"))
                {
                    source.Add(new Modal.Companies { Item = "Tyres", Value = 3 });
                    GeneralUrls.CompanyValue = 3;
                }
                if (GeneralUrls.MenuCType.Contains("4"))
                {
                    source.Add(new Modal.Companies { Item = "Transport", Value = 4 });
                    GeneralUrls.CompanyValue = 4;
                }
                // If nothing matched, the empty list is still bound, source[0] then throws inside
                // the try, and the row stays enabled.
                sfCompany.DataSource = source;
                sfCompany.SelectedItem = source[0];
                // When MenuMode has no "0", the company row is disabled so the default cannot be
                // changed.
                if (!GeneralUrls.MenuMode.Contains("0"))
                {
                    layCompany.IsEnabled = false;
                }
            }
            catch (Exception e)
            {
            }

        }
        /// <summary>
        /// Builds the division list. Unlike most setDefault methods, it writes no GeneralUrls
        /// field.
        /// </summary>
        void setDefaultDivisons()
        {

            try
            {
                List<Modal.Divission> source = new List<Modal.Divission>();
                // Only an exact LogCType of "6" gives the single division 6 entry. Any other value
                // gives four entries, with "All" (value 0) selected.
                if (GeneralUrls.LogCType == "6")
                {
                    source.Add(new Modal.Divission { Item = "Harbor Line Division", Value = 6 });
                }
                else
                {
                    source.Add(new Modal.Divission { Item = "All", Value = 0 });
                    source.Add(new Modal.Divission { Item = "Trading", Value = 1 });
                    source.Add(new Modal.Divission { Item = "Norsazo", Value = 2 });
                    source.Add(new Modal.Divission { Item = "Harbor Line Division", Value = 6 });
                }
                sfDivision.DataSource = source;
                sfDivision.SelectedItem = source[0];
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Branch, warehouse, expense, assignee, customer, supplier and payment mode all follow
        /// this pattern: one "All" placeholder with id 0 is bound and selected, and the matching
        /// GeneralUrls value is set to 0, so 0 stands for no restriction.
        /// </summary>
        void setDefaultBranch()
        {
            try
            {
                List<Modal.GetBranch> source = new List<Modal.GetBranch>();
                source.Add(new Modal.GetBranch { MasterID = 0, Name = "All" });
                sfBranch.DataSource = source;
                sfBranch.SelectedItem = source[0];
                GeneralUrls.BranchValue = 0;
            }
            catch (Exception e)
            {
            }
        }
        void setDefaultExpenses()
        {
            try
            {
                List<Modal.GetExpenses> source = new List<Modal.GetExpenses>();
                source.Add(new Modal.GetExpenses { MasterId = 0, Name = "All" });
                sfExpense.DataSource = source;
                sfExpense.SelectedItem = source[0];
                GeneralUrls.ExpensesValue = 0;
            }
            catch (Exception e)
            {
            }
        }
        void setDefaultWarehouse()
        {
            try
            {
                List<Modal.GetWarehouse> source = new List<Modal.GetWarehouse>();
                source.Add(new Modal.GetWarehouse { MasterID = 0, Name = "All" });
                sfWarehouse.DataSource = source;
                sfWarehouse.SelectedItem = source[0];
                GeneralUrls.WarehouseValue = 0;
            }
            catch (Exception e)
            {
            }
        }

        /// <summary>
        /// Offers All, Front Office and Outdoor with values 0 to 2, always selecting All.
        /// </summary>
        void setDefaultStype()
        {
            try
            {
                List<Modal.SalesType> source = new List<Modal.SalesType>();
                source.Add(new Modal.SalesType { Item = "All", Value = 0 });
                source.Add(new Modal.SalesType { Item = "Front Office", Value = 1 });
                source.Add(new Modal.SalesType { Item = "Outdoor", Value = 2 });
                sfSalesType.DataSource = source;
                sfSalesType.SelectedItem = source[0];
                // With no "0" in MenuMode the row is locked on All, and SalesTypeValue is still
                // reset to 0.
                if (!GeneralUrls.MenuMode.Contains("0"))
                {
                    laySalestype.IsEnabled = false;
                }
                GeneralUrls.SalesTypeValue = 0;
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Offers All, Blocked and Open with values 0 to 2 and resets CustStatus to the All value
        /// 0.
        /// </summary>
        void setDefaultCustStatus()
        {
            try
            {
                List<Modal.CustStatus> source = new List<Modal.CustStatus>();
                source.Add(new Modal.CustStatus { Item = "All", Value = 0 });
                source.Add(new Modal.CustStatus { Item = "Blocked", Value = 1 });
                source.Add(new Modal.CustStatus { Item = "Open", Value = 2 });
                sfCustStatus.DataSource = source;
                sfCustStatus.SelectedItem = source[0];
                GeneralUrls.CustStatus = 0;
            }
            catch (Exception e)
            {
            }
        }


        /// <summary>
        /// Starts with the "All"/0 default, then replaces it with the logged-in salesman when
        /// MenuMode has no "0".
        /// </summary>
        void setDefaultSalesman()
        {
            try
            {
                List<Modal.GetSalesMan> source = new List<Modal.GetSalesMan>();
                source.Add(new Modal.GetSalesMan { SalesManId = 0, Name = "All" });
                sfSalesman.DataSource = source;
                sfSalesman.SelectedItem = source[0];
                GeneralUrls.SalesmanValue = 0;
                if (!GeneralUrls.MenuMode.Contains("0"))
                {
                    // The connection is opened on App.DatabasePath and disposed when the block
                    // ends.
                    using (SQLiteConnection db = new SQLiteConnection(App.DatabasePath))
                    {
                        // In sqlite-net, CreateTable creates the table only if it is missing, so
                        // the read below works on a fresh database.
                        db.CreateTable<Modal.LoginUserData>();
                        var data = db.Table<Modal.LoginUserData>().ToList();
                        // The list is cleared before data[0] is read. If the table has no rows,
                        // the index throws after the clear, leaving the list already bound to the
                        // picker empty and SalesmanValue at 0.
                        source.Clear();
                        // The id comes from GeneralUrls.LogSalesManId, while the name is the first
                        // stored user's UserName in upper case; a non-numeric id makes
                        // Convert.ToInt32 throw.
                        source.Add(new Modal.GetSalesMan { SalesManId = Convert.ToInt32(GeneralUrls.LogSalesManId), Name = data[0].UserName.ToUpper() });
                        sfSalesman.DataSource = source;
                        sfSalesman.SelectedItem = source[0];
                        laySalesman.IsEnabled = false;
                        // SalesmanValue is set to the same id shown in the locked row, so the
                        // report is limited to that salesman.
                        GeneralUrls.SalesmanValue = Convert.ToInt32(GeneralUrls.LogSalesManId);
                    }
                }
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Binds a single "All" placeholder and resets AssigneeValue to 0.
        /// </summary>
        void setDefaultAssignee()
        {

            try
            {
                List<Modal.GetAssigneeData> source = new List<Modal.GetAssigneeData>();
                source.Add(new Modal.GetAssigneeData { MasterID = 0, Name = "All" });
                sfAsignee.DataSource = source;
                sfAsignee.SelectedItem = source[0];
                GeneralUrls.AssigneeValue = 0;
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Binds a single "All" placeholder and resets CustomerValue to 0.
        /// </summary>
        void setDefaultCustomer()
        {

            try
            {
                List<Modal.GetCustomer> source = new List<Modal.GetCustomer>();
                source.Add(new Modal.GetCustomer { MasterId = 0, Name = "All" });
                sfCustomer.DataSource = source;
                sfCustomer.SelectedItem = source[0];
                GeneralUrls.CustomerValue = 0;
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Binds a single "All" placeholder and resets SupplierValue to 0.
        /// </summary>
        void setDefaultSupplier()
        {

            try
            {
                List<Modal.GetSuppliers> source = new List<Modal.GetSuppliers>();
                source.Add(new Modal.GetSuppliers { MasterId = 0, Name = "All" });
                sfSupplier.DataSource = source;
                sfSupplier.SelectedItem = source[0];
                GeneralUrls.SupplierValue = 0;
            }
            catch (Exception e)
            {
            }
        }
        /// <summary>
        /// Binds a single "All" placeholder and resets PaymentModeValue to 0.
        /// </summary>
        void setDefaultPayMode()
        {

            try
            {
                List<Modal.GetPaymentMode> source = new List<Modal.GetPaymentMode>();
                source.Add(new Modal.GetPaymentMode { MasterId = 0, Name = "All" });
                sfPaymentMode.DataSource = source;
                sfPaymentMode.SelectedItem = source[0];
                GeneralUrls.PaymentModeValue = 0;
            }
            catch (Exception e)
            {
            }
        }
    }
}

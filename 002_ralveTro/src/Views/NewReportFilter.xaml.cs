/*
 * Builds a report filter form whose visible fields depend on the global GeneralUrls.MenuValue,
 * then preselects default company, division and branch entries. The constructor first settles
 * which fields show, then fills each of the three lists and selects its first item, writing
 * matching starting values into GeneralUrls. Visibility is decided once, at construction, so
 * MenuValue must already be set when the view is created. Fields start out visible and each menu
 * value then hides the ones it does not use.
 */
using ralveTro.Modal;
using ralveTro.Utils;
using ralveTro.ViewModels;
using Newtonsoft.Json;
using Syncfusion.XForms.Buttons;
using Syncfusion.XForms.EditControls;
using Syncfusion.XForms.TextInputLayout;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ralveTro.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewReportFilter : ContentView
    {

        /// <summary>
        /// Item sources for the company, division and branch pickers; the constructor reads index 0
        /// of each, so each must hold at least one item after its setDefault call or construction
        /// throws.
        /// </summary>
        List<Companies> companies;
        List<Divission> divisions;
        List<GetBranch> branches;

        /// <summary>
        /// Created by the field initializer, so a separate client exists for each instance of this
        /// view before the constructor body runs.
        /// </summary>
        readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        public NewReportFilter()
        {
            InitializeComponent();
            // Runs before the default selections, so for menu values 5 and 11 the year and month
            // lists are bound before any company, division or branch is chosen.
            enableDisableFields();
            setDefaultCompany();
            // Indexing assumes setDefaultCompany has filled companies; a null list throws
            // NullReferenceException and an empty one throws ArgumentOutOfRangeException.
            sfCompany.SelectedItem = companies[0];
            // Company starts at 1 while division and branch start at 0; these global values are
            // set whatever SelectedItem the picker actually ends up holding.
            GeneralUrls.CompanyValue = 1;
            setDefaultDivisons();
            sfDivision.SelectedItem = divisions[0];
            // Defaults are applied even when the menu value has hidden the matching field; menu
            // values 4 and 5 hide layBranch, yet branch is still selected and BranchValue reset to
            // 0.
            GeneralUrls.DivisionValue = 0;
            setDefaultBranch();
            sfBranch.SelectedItem = branches[0];
            GeneralUrls.BranchValue = 0;
        }

        /// <summary>
        /// Makes every field visible and restores the default date hints, then hides fields for the
        /// current MenuValue. Each value has its own if block and the values differ, so at most one
        /// block runs. A value with no block, such as 18 or -1, leaves the whole form visible,
        /// including year and month.
        /// </summary>
        private void enableDisableFields()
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
            stkFromDate.IsVisible = true;
            layFromDate.IsVisible = true;
            startDate.IsVisible = true;
            // Hints are reset here on every call, so a hint changed by a menu block never carries
            // over to another menu value.
            layFromDate.Hint = "From Date";
            stkToDate.IsVisible = true;
            layToDate.IsVisible = true;
            layToDate.Hint = "To Date";
            stkMonth.IsVisible = true;
            layMonth.IsVisible = true;
            stkYear.IsVisible = true;
            layYear.IsVisible = true;
            layCustStatus.IsVisible = true;
            sfCustStatus.IsVisible = true;
            interBranch.IsVisible = true;
            // Blocks mostly hide the lay and stk containers and leave the matching sf controls
            // flagged visible, so those controls depend on their container being shown.
            if (GeneralUrls.MenuValue == 1)
            {
                layCategory.IsVisible = false;
                laySubCategory.IsVisible = false;
                layProduct.IsVisible = false;
                stkFromDate.IsVisible = false;
                layCustStatus.IsVisible = false;
                // Together with hiding stkFromDate, this leaves a single date field, used as a
                // one-day cut-off instead of a range.
                layToDate.Hint = "Aa On";
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;

            }
            // Keeps both date fields but renames them, so the range is labelled as a PDC range
            // rather than a plain from/to range.
            if (GeneralUrls.MenuValue == 2)
            {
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

            // Keeps category, subcategory and product along with both dates; this is the first
            // block that leaves the product filters open.
            if (GeneralUrls.MenuValue == 3)
            {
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
            // Hides branch, both dates and inter-branch as well, leaving company, division,
            // salesman, customer and similar party filters with no date range.
            if (GeneralUrls.MenuValue == 4)
            {            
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

            // Hides the same fields and sets the same single-date hint as menu value 1.
            if (GeneralUrls.MenuValue == 6)
            {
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
            // Hides only the five fields that every other block except 5, 11 and 12 hides as well,
            // so menu value 0 shows the widest form of any listed value.
            if (GeneralUrls.MenuValue == 0)
            {
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }

            // Same as menu value 0 except that the customer status field is hidden as well.
            if (GeneralUrls.MenuValue == 7)
            {
                layCustStatus.IsVisible = false;
                layAsignee.IsVisible = false;
                stkYear.IsVisible = false;
                stkMonth.IsVisible = false;
                laySupplier.IsVisible = false;
                layExpense.IsVisible = false;
            }

            // One of only two blocks, with 11, that keeps stkYear and stkMonth visible; it also
            // keeps assignee, sales type and salesman, and drops every date-range field.
            if (GeneralUrls.MenuValue == 5) {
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
                // Year and month are bound only when those fields will show, so the two lists stay
                // unfilled for every other menu value.
                BindYear();
                BindMonth();
                layExpense.IsVisible = false;
            }

            // Hides both dates, inter-branch and the product filters but keeps warehouse, payment
            // mode, sales type and customer.
            if (GeneralUrls.MenuValue == 8)
            {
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

            // Like menu value 0 but also drops category, subcategory and product while keeping
            // customer status hidden.
            if (GeneralUrls.MenuValue == 9)
            {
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



            // Removes the customer-side filters (sales type, salesman, customer, customer status)
            // and keeps supplier, warehouse and the product filters, so this form is built around
            // suppliers.
            if (GeneralUrls.MenuValue == 10)
            {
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


            // Keeps expense, year and month but hides supplier, customer and both date ranges,
            // giving a month/year period form; unlike 5, assignee is hidden too.
            if (GeneralUrls.MenuValue == 11)
            {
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
                // Same binding step as menu value 5; both must be called after the block decides
                // year and month stay visible.
                BindYear();
                BindMonth();
            }
            // Differs from 11 in period choice: year and month are hidden while the from/to dates
            // stay, with expense still shown.
            if (GeneralUrls.MenuValue == 12)
            {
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


            // Keeps supplier, warehouse, payment mode and the product filters with a date range,
            // hiding the customer-side filters and expense.
            if (GeneralUrls.MenuValue == 13)
            {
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

            // Menu values 14 and 15 hide exactly the same fields, so they produce identical forms.
            if (GeneralUrls.MenuValue == 14)
            {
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
            // Identical field set to menu value 14; a change meant for both must be made in both
            // blocks.
            if (GeneralUrls.MenuValue == 15)
            {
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


            // Same as 14 and 15 except customer status stays visible.
            if (GeneralUrls.MenuValue == 16)
            {
                layWarehouse.IsVisible = false;
                laySupplier.IsVisible = false;
                layPreparedBy.IsVisible = false;
                layAsignee.IsVisible = false;
                stkMonth.IsVisible = false;
                stkYear.IsVisible = false;
                layExpense.IsVisible = false;
                layPaymode.IsVisible = false;
            }

            // Hides customer, salesman and sales type but, unlike 10, keeps customer status hidden
            // and leaves inter-branch, preparer-free date range and supplier visible.
            if (GeneralUrls.MenuValue == 17)
            {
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


    }
}

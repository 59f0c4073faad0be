/*
 * Keeps the server endpoints and the app-wide state that pages read and write, all as public
 * statics with no locking. Every endpoint is a get-only property that joins service_domain and an
 * operation name on each read, so assigning a new service_domain redirects every later call
 * without touching the endpoints. The remaining fields hold the logged-in user, the menu choice,
 * the report filter values and the current customer. They live for the whole process and keep
 * their values until code assigns them again; nothing in this class resets them.
 */
using System;

namespace ralveTro.Utils
{
    // Addresses of the server and the state the pages share (logged-in user, menu, report filter).
    // Each endpoint is service_domain + its operation name; members that the callers follow with
    // "/" + parameter have no trailing slash, the others end with "/".
    public static class GeneralUrls
    {
        /// <summary>
        /// Must end with "/" because each endpoint appends its name directly: with service_domain
        /// S, url is S + "Login/"; without the slash the operation name runs into the host part.
        /// </summary>
        public static string service_domain = "http://localhost:5080/";

        #region Login and synchronization
        /// <summary>
        /// These synchronization endpoints share their operation names with the result wrappers in
        /// ResultOutPuts.cs, e.g. region_url (GetEmirates) with Region.GetEmiratesResult and
        /// norsazo_product_url (GetSellingItems) with GetNorsazoProducts.
        /// </summary>
        public static string url => service_domain + "Login/";
        public static string get_masters_url => service_domain + "GetMasters/";
        public static string region_url => service_domain + "GetEmirates/";
        public static string area_url => service_domain + "GetAreas/";
        public static string rpregion_url => service_domain + "GetRpEmirates/";
        public static string rparea_url => service_domain + "GetRpAreas/";
        public static string get_userroles => service_domain + "GetUserRoles/";
        public static string get_subcategory => service_domain + "GetSalesManWiseSubCategory";
        public static string get_ctype_url => service_domain + "CTypeData";
        public static string cust_list_url => service_domain + "GetMyCustomersList/";
        public static string get_plan_exists_url => service_domain + "IsActivePlanExists/";
        public static string my_packages_url => service_domain + "GetMyPackages/";
        public static string norsazo_product_url => service_domain + "GetSellingItems/";
        public static string package_item_url => service_domain + "GetPackageItems";
        public static string get_followup_customer_url => service_domain + "GetQuickFollowupCustomersList/";
        public static string feedback_url => service_domain + "GetFeedbackMaster";
        public static string get_rpfeedback_url => service_domain + "GetRPFeedbackMaster";
        public static string get_my_menu_url => service_domain + "GetMyMenus";
        public static string get_cash_outstanding_url => service_domain + "CashOutstanding/";
        #endregion

        #region Visits, orders and customers
        /// <summary>
        /// The Create* endpoints have no trailing slash; CreateSalesVisitHeader's answer is read as
        /// CreateSalesHeaderDetails rows.
        /// </summary>
        public static string create_sales_visit_header_url => service_domain + "CreateSalesVisitHeader";
        public static string create_salesorder_url => service_domain + "CreateSalesOrder";
        public static string create_area_url => service_domain + "CreateArea";
        public static string create_rparea_url => service_domain + "CreateRpArea";
        public static string create_customer_url => service_domain + "CreateCustomer";
        public static string create_rpcustomer_url => service_domain + "CreateRpCustomer";
        #endregion

        #region Report filter lists
        public static string get_filter_branch_url => service_domain + "GetBranch/";
        public static string get_filter_warehouse_url => service_domain + "GetWarehouse/";
        public static string get_filter_salesman_url => service_domain + "GetSalesMan/";
        public static string get_filter_cust_url => service_domain + "GetCustomer/";
        public static string get_filter_assignee_url => service_domain + "GetAssigneeData/";
        public static string get_filter_expenses_url => service_domain + "GetExpenses/";
        public static string get_filter_supplier_url => service_domain + "GetSuppliers/";
        public static string get_filter_paymode_url => service_domain + "GetPaymentMode/";
        public static string get_filter_category_url => service_domain + "GetCategories/";
        public static string get_filter_subcategory_url => service_domain + "GetSubCategories/";
        public static string get_filter_product_url => service_domain + "GetProducts/";
        public static string get_filter_preparedby_url => service_domain + "GetPreparedBy/";
        #endregion

        #region Reports
        /// <summary>
        /// Property and operation names differ in places: get_pdc_cdc_recieved_url calls
        /// GetChequeReceivedSummary and get_collection_forcast_report_url calls GetAgeingSummary,
        /// so trace a report by its operation name.
        /// </summary>
        public static string get_ageing_url => service_domain + "GetAgeingDetailsFull/";
        public static string get_sales_order_status_url => service_domain + "GetSalesOrderStatusFull/";
        public static string get_pdc_cdc_recieved_url => service_domain + "GetChequeReceivedSummary/";
        public static string get_dispatch_entry_report_url => service_domain + "GetDispatchEntryDetails/";
        public static string get_dispatch_order_report_url => service_domain + "GetDispatchOrderStatus/";
        public static string get_customer_exposure_report_url => service_domain + "GetCustomerExposure/";
        public static string get_collection_details_report_url => service_domain + "GetCollectionDetails/";
        public static string get_collection_forcast_report_url => service_domain + "GetAgeingSummary/";
        public static string get_sales_summary_report_url => service_domain + "GetSalesDetails/";
        public static string get_blocked_customer_status_report_url => service_domain + "GetCustomerBlockedStatusDetails/";
        public static string get_sales_register_url => service_domain + "GetSalesRegister/";
        public static string get_sales_order_register_url => service_domain + "GetSalesOrderRegister/";
        public static string get_sales_reg_summary_report_url => service_domain + "GetSalesRegisterSummary/";
        public static string get_purchase_reg_report_url => service_domain + "GetPurchaseRegisterDetails/";
        public static string get_expense_report_url => service_domain + "GetExpenseMonthly/";
        public static string get_expense_summary_report_url => service_domain + "GetExpenseSummary/";
        public static string get_item_wise_margin_report_url => service_domain + "GetItemWiseMarginAnalysis/";
        public static string get_customer_wise_margin_report_url => service_domain + "GetCustomerWiseMarginAnalysis/";
        public static string get_branch_wise_margin_report_url => service_domain + "GetBranchWiseMarginAnalysis/";
        public static string get_sales_wise_margin_report_url => service_domain + "GetSalesmanWiseMarginAnalysis/";
        public static string get_category_wise_margin_report_url => service_domain + "GetCategoryWiseMarginAnalysis/";
        public static string get_item_wise_monthly_report_url => service_domain + "GetItemWiseMonthlyAnalysis/";
        public static string get_salesman_wise_monthly_report_url => service_domain + "GetSalesmanWiseMonthlyAnalysis/";
        public static string get_branch_wise_monthly_report_url => service_domain + "GetBranchWiseMonthlyAnalysis/";
        public static string get_category_wise_monthly_report_url => service_domain + "GetCategoryWiseMonthlyAnalysis/";
        public static string get_customer_wise_monthly_report_url => service_domain + "GetCustomerWiseMonthlyAnalysis/";
        /// <summary>
        /// gettdsmsds has no trailing slash; GetTdsMsdsOutput.GetTdsMsdsResult carries its answer.
        /// </summary>
        public static string gettdsmsds => service_domain + "GetTdsMsds";
        #endregion

        #region Dashboard
        public static string get_bind_sales_card_details_url => service_domain + "BindSalesCardDetails/";
        public static string get_sales_target_vs_acheive_url => service_domain + "SalesTargetVsAcheived/";
        public static string get_collection_vs_acheived_url => service_domain + "BindCollectionVsAcheived/";
        public static string get_year_wise_chart_url => service_domain + "BindMonthlyTotalSalesDetails/";
        #endregion

        #region Salesman block / unblock
        /// <summary>
        /// get_focus_companies and set_salesman_status end without a slash, while get_salesman and
        /// get_salesman_status end with one.
        /// </summary>
        public static string get_focus_companies => service_domain + "GetFocusCompany";
        public static string get_salesman => service_domain + "GetSalesManBot/";
        public static string get_salesman_status => service_domain + "GetSalesManStatus/";
        public static string set_salesman_status => service_domain + "SetSalesManStatus";
        #endregion

        #region Logged-in user (set at login)
        /// <summary>
        /// Null until login assigns them; concatenating one of these before then adds nothing,
        /// since string + null yields the other string unchanged.
        /// </summary>
        public static string LogUserId;
        public static string LogSalesManId;
        public static string LogBranchId;
        public static string LogCType;
        public static string PreparedById;
        /// <summary>
        /// Text, not a bool, starting as "False"; compare it as a string.
        /// </summary>
        public static string IsMDCheck = "False";
        #endregion

        #region Menu
        /// <summary>
        /// Empty and 0 until a menu is chosen; GetSelectedItem receives the chosen CommonMenu title
        /// from AgeingViewModal.SelectedMenuItem.
        /// </summary>
        public static string MenuMode = "";
        public static string MenuCType = "";
        public static int MenuValue = 0;
        public static string GetSelectedItem = "";
        #endregion

        #region Report filter (0 = All)
        /// <summary>
        /// These persist across reports: a branch chosen for one report is still set when another
        /// report reads BranchValue.
        /// </summary>
        public static int CompanyValue = 0;
        public static int DivisionValue = 0;
        public static int BranchValue = 0;
        public static int WarehouseValue = 0;
        public static int SalesTypeValue = 0;
        public static int CustStatus = 0;
        public static int SalesmanValue = 0;
        public static int CustomerValue = 0;
        public static int AssigneeValue = 0;
        public static int PaymentModeValue = 0;
        public static int CategoriesValue = 0;
        public static int SubCategoriesValue = 0;
        public static int ProductValue = 0;
        public static int PreparedbyValue = 0;
        public static int SupplierValue = 0;
        public static int ExpensesValue = 0;
        /// <summary>
        /// Computed once, when the class is first used: January 1 of the current year as
        /// "yyyy-MM-dd" (year-01-01). It does not move to the new year while the app keeps running.
        /// </summary>
        public static string StartDateValue = string.Format("{0:yyyy-MM-dd}", new DateTime(DateTime.Now.Year, 1, 1));
        /// <summary>
        /// Today's date at first use, in the same form; an app left running past midnight keeps the
        /// old day until something assigns a new one.
        /// </summary>
        public static string EndDateValue = string.Format("{0:yyyy-MM-dd}", DateTime.Now);
        /// <summary>
        /// Month and year as plain numbers: January gives "1", not "01".
        /// </summary>
        public static string MonthValue = DateTime.Now.Month.ToString();
        public static string YearValue = DateTime.Now.Year.ToString();
        /// <summary>
        /// Stored as ints starting at 0, while the similar IsChequeDateFilter is text starting as
        /// "false".
        /// </summary>
        public static int IsInterBranch = 0;
        public static int IncldBadCase = 0;
        public static string IsChequeDateFilter = "false";
        public static int LinkType = 0;
        #endregion

        #region Current customer
        /// <summary>
        /// Empty until a customer is chosen; CollectionTarget is numeric text starting at "0", so
        /// parse it before calculating.
        /// </summary>
        public static string CustomerId = "";
        public static string CollectionTarget = "0";
        public static string SalesManaBlockStatus = "";
        #endregion
    }
}

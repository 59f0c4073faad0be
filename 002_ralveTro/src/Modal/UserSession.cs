/*
 * Declares record types for a local SQLite store and plain data holders for customer creation,
 * document flags and sales dashboards. Classes with sqlite-net Table attributes map to the named
 * tables. Where Id is also marked PrimaryKey and AutoIncrement, SQLite assigns the key on insert,
 * while GetPaymentReminderOnApp and MenuItems declare Id without any key attribute. Most values
 * are strings, alongside a few int fields and one float total, so arithmetic, sorting and flag
 * tests need parsing first.
 */
using System;

namespace ralveTro.Modal
{
    /// <summary>
    /// Has the same columns as PaymentReminderOnApp except Status. Its Id has no PrimaryKey
    /// attribute, so sqlite-net treats it as an ordinary column and cannot update or delete rows
    /// from objects of this class.
    /// </summary>
    [SQLite.Table("GetPaymentReminderOnApp")]
    public class GetPaymentReminderOnApp
    {
        public Int32 Id { get; set; }
        public string CustomerName { get; set; }
        public string ExpectedAmount { get; set; }
        public string CustomerId { get; set; }
        public string CreditLimit { get; set; }
        public string CreditDays { get; set; }
        public string OutstandingAmount { get; set; }
        public string AvailableBalance { get; set; }
        public string AverageSales { get; set; }
        public string CollectionTarget { get; set; }
    }

    /// <summary>
    /// Rows of this table can be updated and deleted by object, because Id is its primary key.
    /// </summary>
    [SQLite.Table("PaymentReminderOnApp")]
    public class PaymentReminderOnApp
    {
        /// <summary>
        /// With AutoIncrement, SQLite picks the Id on insert and sqlite-net copies it back onto the
        /// inserted object, so a new instance can be inserted with Id left at 0.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string CustomerName { get; set; }
        public string ExpectedAmount { get; set; }
        public string CustomerId { get; set; }
        public string CreditLimit { get; set; }
        public string CreditDays { get; set; }
        public string OutstandingAmount { get; set; }
        public string AvailableBalance { get; set; }
        public string AverageSales { get; set; }
        public string CollectionTarget { get; set; }
        /// <summary>
        /// Status is an int here, unlike the string Status fields elsewhere in these files, and it
        /// is 0 on a new instance.
        /// </summary>
        public Int32 Status { get; set; }
    }

    /// <summary>
    /// Shares its SO-, INV- and Balance-named properties with GetDispatchOrderStatus, so a copy by
    /// property name carries those across. It has none of the DP fields and adds Id, BlockedStatus
    /// and BlockedReason.
    /// </summary>
    [SQLite.Table("SalesOrderStatusTable")]
    public class SalesOrderStatusTable
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string SOVoucherNo { get; set; }
        public string SalesOrderDate { get; set; }
        public string SalesMan { get; set; }
        public string Warehouse { get; set; }
        public string Branch { get; set; }
        public string CustomerName { get; set; }
        public string ProductName { get; set; }
        public string SOUnit { get; set; }
        public string SOTransQty { get; set; }
        public string SORate { get; set; }
        public string SOGross { get; set; }
        public string INVVoucherNo { get; set; }
        public string INVDate { get; set; }
        public string INVUnit { get; set; }
        public string INVQty { get; set; }
        public string INVRate { get; set; }
        public string INVGross { get; set; }
        public string BalanceQty { get; set; }
        public string BalanceUnit { get; set; }
        public string BalanceAmt { get; set; }
        public string IsPartial { get; set; }
        public string Linked { get; set; }
        public string Status { get; set; }
        public string GetStatus { get; set; }
        public string IsInterBranch { get; set; }
        public string LastUpdatedOn { get; set; }
        public string SONetAmount { get; set; }
        public string INVNetAmount { get; set; }
        public string LPONo { get; set; }
        public string BalanceGross { get; set; }
        public string BalanceNet { get; set; }
        /// <summary>
        /// BlockedStatus and BlockedReason are plain strings stored on each order row.
        /// </summary>
        public string BlockedStatus { get; set; }
        public string BlockedReason { get; set; }

    }

    /// <summary>
    /// Count and SOValue are text columns, so summing them needs a cast or parse, and ordering by
    /// them is lexical: "10" comes before "9".
    /// </summary>
    [SQLite.Table("CustomerStatusTable")]
    public class CustomerStatusTable
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string BlockedStatus { get; set; }
        public string Count { get; set; }
        public string SOValue { get; set; }
    }

    /// <summary>
    /// Total and TotalPendingSO are stored columns, and nothing here keeps Total equal to Blocked
    /// plus Open (for example, 3 and 4 giving 7).
    /// </summary>
    [SQLite.Table("SalesmanWiseCustomerStatusTable")]
    public class SalesmanWiseCustomerStatusTable
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string SalesMan { get; set; }
        public string Blocked { get; set; }
        public string Open { get; set; }
        public string Total { get; set; }
        public string BlockedSO { get; set; }
        public string OpenSO { get; set; }
        public string TotalPendingSO { get; set; }
    }

    /// <summary>
    /// BalanceAmount is stored alongside OrderedAmount, InvoicedAmount and ClosedAmount and is not
    /// derived from them in this class.
    /// </summary>
    [SQLite.Table("SalesOrderStatusSummaryTable")]
    public class SalesOrderStatusSummaryTable
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string SalesMan { get; set; }
        public string OrderedAmount { get; set; }
        public string InvoicedAmount { get; set; }
        public string ClosedAmount { get; set; }
        public string BalanceAmount { get; set; }
    }

    /// <summary>
    /// Stored as a table with an auto-increment key. CustomerId is an ordinary column, so the same
    /// customer can appear in more than one row.
    /// </summary>
    [SQLite.Table("GetQuickFollowupCustomers")]
    public class GetQuickFollowupCustomers
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string CustomerId { get; set; }
        public string Customer { get; set; }
        public string Branch { get; set; }
        public string CType { get; set; }
        public string CreditDays { get; set; }
        public string CreditLimit { get; set; }
        public string TotalOutstanding { get; set; }
        public string AvblBalance { get; set; }
        public string CollectionTarget { get; set; }
        /// <summary>
        /// IsVisited, IsVisitClosed and IsOpenSession are strings, so a flag test compares text
        /// rather than a bool.
        /// </summary>
        public string IsVisited { get; set; }
        public string SalesManID { get; set; }
        public string SalesMan { get; set; }
        public string AssigneeId { get; set; }
        public string Assignee { get; set; }
        public string VisitId { get; set; }
        public string IsVisitClosed { get; set; }
        public string Company { get; set; }
        public string ActivityDate { get; set; }
        /// <summary>
        /// ParentVisitId is a string like VisitId, and the table does not check that it names an
        /// existing visit.
        /// </summary>
        public string ParentVisitId { get; set; }
        public string IsOpenSession { get; set; }
        public string Status { get; set; }
        public string FollowUpBy { get; set; }
        public string FollowUpByName { get; set; }
        public string Remarks { get; set; }
        public string FeedbackId { get; set; }
        public string FeedbackName { get; set; }
        public string ReminderOn { get; set; }
        public string ChequeType { get; set; }
        public string ChequeTypeName { get; set; }
        public string ExpectedAmount { get; set; }
        public string BadCaseStatus { get; set; }
        public string RecordType { get; set; }
        /// <summary>
        /// UpdatedStatus is an int that is 0 on a new object and is separate from the string Status
        /// above.
        /// </summary>
        public int UpdatedStatus { get; set; }
    }

    /// <summary>
    /// Id has no PrimaryKey attribute here, so it is an ordinary column and sqlite-net cannot
    /// update or delete these rows by object.
    /// </summary>
    [SQLite.Table("MenuItems")]
    public class MenuItems
    {
        public int Id { get; set; }
        public string MenuName { get; set; }
        public string URL { get; set; }
    }


    [SQLite.Table("AgeingCustomer")]
    public class AgeingCustomer
    {
        /// <summary>
        /// Id is only the local row key. MasterId has no Unique attribute, so two rows may share
        /// it.
        /// </summary>
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// LastUpdated and AppVersion are free text stored per row.
        /// </summary>
        public string LastUpdated { get; set; }
        public string AppVersion { get; set; }
    }

    /// <summary>
    /// CType is an int here, while GetQuickFollowupCustomers.CType and RpCreateCustomer.Ctype are
    /// strings, so moving values between them needs parsing or formatting.
    /// </summary>
    [SQLite.Table("CTypeData")]
    public class CTypeData
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int Id { get; set; }
        public int CType { get; set; }
    }

    /// <summary>
    /// ReceivedDate, MaturityDate and ChequeDate are text columns, so ordering by them in SQL
    /// follows string order unless they share a sortable format.
    /// </summary>
    [SQLite.Table("GetChequeReceivedSummary")]
    public class GetChequeReceivedSummary
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public Int32 Id { get; set; }
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string SalesMan { get; set; }
        public string ReceivedDate { get; set; }
        public string VoucherNo { get; set; }
        public string ChequeAmount { get; set; }
        public string ChequeNo { get; set; }
        public string MaturityDate { get; set; }
        public string BankNameYH { get; set; }
        public string BankStatus { get; set; }
        /// <summary>
        /// VoucherNoOrg is a second voucher column next to VoucherNo, and both are kept as given.
        /// </summary>
        public string VoucherNoOrg { get; set; }
        public string CreditDays { get; set; }
        public string CompanyType { get; set; }
        public string Branch { get; set; }
        public string ChequeDate { get; set; }
        public string Narration { get; set; }
    }


    /// <summary>
    /// Not a mapped table. ddlWeekDay and ddlWeekDay1 each have a matching Value property, and the
    /// class does not tie either pair together.
    /// </summary>
    public class CreateCustomer
    {
        public string SalesManId { get; set; }
        public string CustomerName { get; set; }
        public string ContactPerson { get; set; }
        public string Email { get; set; }
        public string MobileNo { get; set; }
        public string TelePhone { get; set; }
        public string Fax { get; set; }
        public string EmirateID { get; set; }
        public string AreaID { get; set; }
        public string ddlWeekDay { get; set; }
        public string ddlWeekDayValue { get; set; }
        public string ddlWeekDay1 { get; set; }
        public string ddlWeekDay1Value { get; set; }
    }

    /// <summary>
    /// Holds two sets of name, number and email under the SAL_ prefix and two under COL_, each as
    /// its own property, so at most two of each fit, and the class does not check that any is
    /// filled.
    /// </summary>
    public class RpCreateCustomer
    {
        public string SalesManId { get; set; }
        public string CustomerName { get; set; }
        public string SAL_Name1YH { get; set; }
        public string SAL_Number1YH { get; set; }
        public string SAL_Email1YH { get; set; }
        public string SAL_Name2YH { get; set; }
        public string SAL_Number2YH { get; set; }
        public string SAL_Email2YH { get; set; }
        public string COL_Name1YH { get; set; }
        public string COL_Number1YH { get; set; }
        public string COL_Email1YH { get; set; }
        public string COL_Name2YH { get; set; }
        public string COL_Number2YH { get; set; }
        public string COL_Email2YH { get; set; }
        public string EmirateID { get; set; }
        public string AreaID { get; set; }
        public string ddlWeekDay { get; set; }
        public string ddlWeekDayValue { get; set; }
        public string ddlWeekDay1 { get; set; }
        public string ddlWeekDay1Value { get; set; }
        /// <summary>
        /// Ctype is a string, spelled with a lower-case t, unlike the int CType in CTypeData.
        /// </summary>
        public string Ctype { get; set; }
    }

    /// <summary>
    /// MasterId is a string here, unlike the int MasterId of the lookup classes, and the two Is
    /// flags are strings too.
    /// </summary>
    public class GetTdsMsds
    {
        public string MasterId { get; set; }
        public string TDSFileName { get; set; }
        public string IsTDSExists { get; set; }
        public string IsMSDSExists { get; set; }
    }

    /// <summary>
    /// MTDDiff and ProfitPercent are stored text and are not computed here from TotalMTD and
    /// TotalPreviousMTD.
    /// </summary>
    public class BindSalesCardDetails
    {
        public string TotalYTD { get; set; }
        public string TotalMTD { get; set; }
        public string TotalRevenueCompaniesYTD { get; set; }
        public string CustomerCount { get; set; }
        public string NewCustomerCount { get; set; }
        public string Profit { get; set; }
        public string MTDDiff { get; set; }
        public string ProfitPercent { get; set; }
        public string TotalPreviousMTD { get; set; }
        public string ETOAmount { get; set; }
    }

    /// <summary>
    /// SalesPercent, WSalesPercent and GTotalSalesPercent are kept as given. With a Target of 200
    /// and TotalSales of 150, the 75 percent figure has to be supplied, because this class does not
    /// derive it.
    /// </summary>
    public class SalesTargetVsAcheived
    {
        public string SalesmanId { get; set; }
        public string Salesman { get; set; }
        public string Target { get; set; }
        public string SalesIncome { get; set; }
        public string SalesReturn { get; set; }
        public string TotalSales { get; set; }
        public string WTarget { get; set; }
        public string WTotalSales { get; set; }
        public string TotalTarget { get; set; }
        public string GTotalSales { get; set; }
        public string SalesPercent { get; set; }
        public string WSalesPercent { get; set; }
        public string GTotalSalesPercent { get; set; }
        public string ETO { get; set; }
    }

    public class BindCollectionVsAcheived
    {
        public string Salesman { get; set; }
        public string CollectionTarget { get; set; }
        public string AchievedCollection { get; set; }
        public string ActualCollected { get; set; }
        public string BalanceTobeCollected { get; set; }
        public string CollectionAchievedPercent { get; set; }
    }

    /// <summary>
    /// TotalSales is a float, the only numeric sales total in these files. A float keeps about
    /// seven significant digits, so 12345678.9 is held as 12345679.
    /// </summary>
    public class BindBranchChart
    {
        public string BranchId { get; set; }
        public string Branch { get; set; }
        public string SalesMan { get; set; }
        public float TotalSales { get; set; }
    }

    /// <summary>
    /// Unlike BindBranchChart, TotalSales here is a string, so it has to be parsed before plotting.
    /// </summary>
    public class BindDoughnutChart
    {
        public string SalesManId { get; set; }
        public string SalesMan { get; set; }
        public string TotalSales { get; set; }
    }

    /// <summary>
    /// Month, YearValue and MonthId are separate strings, and ordering by MonthId as text puts "10"
    /// before "2".
    /// </summary>
    public class BindMonthlyTotalSalesDetails
    {
        public string Month { get; set; }
        public string YearValue { get; set; }
        public string MonthId { get; set; }
        public string TotalSales { get; set; }
        public string AvarageSale { get; set; }
        public string SalesMan { get; set; }
        public string TotalCustomers { get; set; }
        public string NewCustomers { get; set; }
        public string OldCustomers { get; set; }
    }

    /// <summary>
    /// Amount is a string, so ranking customers by it needs a numeric parse first.
    /// </summary>
    public class BindTopNCustomerDetails
    {
        public string CustomerId { get; set; }
        public string Customer { get; set; }
        public string Amount { get; set; }
    }

    /// <summary>
    /// Quantity and Amount are strings as well, and SalesMan is held as a name with no id beside
    /// it.
    /// </summary>
    public class BindTopNProductDetails
    {
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string Quantity { get; set; }
        public string Amount { get; set; }
        public string SalesMan { get; set; }
    }
}

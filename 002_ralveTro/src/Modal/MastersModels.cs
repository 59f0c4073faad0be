/*
 * Declares plain data-holder classes for customer exposure, collections, sales and purchase
 * registers, dispatch and margin reports, plus small key-and-name lookup types. None of the types
 * has behaviour, and each has only the implicit parameterless constructor, so any mapper that sets
 * public properties by name can fill them. Nearly every amount, date and flag is typed as string,
 * so callers must parse values before doing arithmetic or numeric sorting. Only DispatchEntry and
 * DispatchEntrySummaryTable carry sqlite-net Table attributes and can be stored in a local SQLite
 * database.
 */
namespace ralveTro.Modal
{
    /// <summary>
    /// Holds one customer's credit position as text, so comparing CreditLimit, ExposureLimit,
    /// NetBalance or TotalExposure as strings gives lexical order: "900" sorts after "1500".
    /// </summary>
    public class GetCustomerExposure
    {
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string SalesMan { get; set; }
        public string Assignee { get; set; }
        public string CreditDays { get; set; }
        public string CreditLimit { get; set; }
        public string ExposureLimit { get; set; }
        public string NetBalance { get; set; }
        public string PDCInHand { get; set; }
        public string TotalExposure { get; set; }
        public string CompanyType { get; set; }
        /// <summary>
        /// CreditStatus and CompanyType are free text, and the class does not limit them to any set
        /// of values.
        /// </summary>
        public string CreditStatus { get; set; }
        public string PendingSO { get; set; }
    }

    /// <summary>
    /// Each row carries ids (SalesManId, CustomerId, AssigneeId, DivisionId) beside display names,
    /// and Month and Year as separate strings, so filtering by period means checking both fields.
    /// </summary>
    public class GetCollectionDetails
    {
        public string SalesManId { get; set; }
        public string Salesman { get; set; }
        public string Branch { get; set; }
        public string CustomerId { get; set; }
        public string Customer { get; set; }
        /// <summary>
        /// The three ActualCollected values and TotalCollection are independent properties, and
        /// nothing here keeps TotalCollection equal to their sum.
        /// </summary>
        public string ActualCollectedCDC { get; set; }
        public string ActualCollectedPDC { get; set; }
        public string ActualCollectedCash { get; set; }
        public string TotalCollection { get; set; }
        public string CompanyType { get; set; }
        public string AssigneeId { get; set; }
        public string Month { get; set; }
        public string Year { get; set; }
        public string DivisionId { get; set; }
        public string IsIncludeInterBranch { get; set; }
        public string SharePercentage { get; set; }
    }

    /// <summary>
    /// The lookup types below share this int-key-plus-Name shape, but the key is spelled MasterID
    /// here and in GetWarehouse and GetAssigneeData, MasterId in most others, and SalesManId in
    /// GetSalesMan, so a case-sensitive mapper needs the exact spelling for each.
    /// </summary>
    public class GetBranch
    {
        /// <summary>
        /// An int key is 0 when the source gives none, so 0 cannot be told apart from a missing
        /// value.
        /// </summary>
        public int MasterID { get; set; }
        public string Name { get; set; }
    }

    public class GetWarehouse
    {
        public int MasterID { get; set; }
        public string Name { get; set; }
    }

    public class GetSalesMan
    {
        /// <summary>
        /// This key is an int, while the report classes in this file keep SalesManId as a string,
        /// so joining them needs a conversion.
        /// </summary>
        public int SalesManId { get; set; }
        public string Name { get; set; }
    }

    public class GetCustomer
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetSuppliers
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetPaymentMode
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetCategories
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }


    public class GetSubCategories
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetProducts
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetPreparedBy
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetAssigneeData
    {
        public int MasterID { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Status, BlockedReason and CustomerStatus are separate strings, and nothing in this class
    /// ties BlockedReason to any particular Status value.
    /// </summary>
    public class GetCustomerBlockedStatusDetails
    {
        public string SalesManId { get; set; }
        public string SalesMan { get; set; }
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string CreditDays { get; set; }
        /// <summary>
        /// CreditDays and ActualCreditDays are stored side by side, as are CreditLimit, NetBalance
        /// and AvailableLimit, and none of them is computed from the others here.
        /// </summary>
        public string ActualCreditDays { get; set; }
        public string CreditLimit { get; set; }
        public string NetBalance { get; set; }
        public string AvailableLimit { get; set; }
        public string MaxElapsedDays { get; set; }
        public string Status { get; set; }
        public string BlockedReason { get; set; }
        public string CompanyType { get; set; }
        public string Branch { get; set; }
        public string ExposureLimit { get; set; }
        public string DueAmount { get; set; }
        public string CrossedAmount { get; set; }
        public string PendingSOValue { get; set; }
        public string LastBilling { get; set; }
        public string AvgSale { get; set; }
        public string LastBilledMonth { get; set; }
        public string CustomerStatus { get; set; }
        public string PDCInHand { get; set; }
        public string Exposure { get; set; }
    }

    /// <summary>
    /// Gross, DiscAmt, VatValue, NetAmount and AdjustedAmt are stored as given and never
    /// reconciled, so NetAmount need not equal Gross minus DiscAmt plus VatValue.
    /// </summary>
    public class GetSalesRegisterSummary
    {
        public string CustomerName { get; set; }
        public string SalesMan { get; set; }
        public string Branch { get; set; }
        public string VoucherNo { get; set; }
        /// <summary>
        /// The casing of InVoiceDate is part of the property name and has to match exactly wherever
        /// fields are mapped by name.
        /// </summary>
        public string InVoiceDate { get; set; }
        public string Gross { get; set; }
        public string DiscAmt { get; set; }
        public string VatValue { get; set; }
        public string NetAmount { get; set; }
        public string AdjustedAmt { get; set; }
        public string Status { get; set; }
    }

    /// <summary>
    /// Date, TRExpiryDate and DateOfBooking are strings, so their text order is not date order:
    /// "10/01" sorts before "9/30".
    /// </summary>
    public class GetPurchaseRegisterDetails
    {
        public string Date { get; set; }
        public string Supplier { get; set; }
        public string Product { get; set; }
        public string Branch { get; set; }
        public string Warehouse { get; set; }
        public string PreparedBy { get; set; }
        public string BillNo { get; set; }
        public string SupplierDNNo { get; set; }
        public string LPONo { get; set; }
        public string LCTRNo { get; set; }
        public string TRExpiryDate { get; set; }
        public string DateOfBooking { get; set; }
        public string Unit { get; set; }
        /// <summary>
        /// For a Quantity of "2" and a Rate of "5.5", a caller has to parse both strings to get a
        /// gross of 11, because this class does no arithmetic.
        /// </summary>
        public string Quantity { get; set; }
        public string Rate { get; set; }
        public string Gross { get; set; }
        public string Discount { get; set; }
        public string VAT { get; set; }
        public string Net { get; set; }
    }

    public class GetExpenses
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    public class GetExpenseMonthly
    {
        /// <summary>
        /// ExpenseId is a string here, while the GetExpenses key above is an int, so matching the
        /// two needs a conversion.
        /// </summary>
        public string ExpenseDate { get; set; }
        public string VoucherNo { get; set; }
        public string ExpenseId { get; set; }
        public string Expense { get; set; }
        public string ExpenseAmount { get; set; }
    }

    /// <summary>
    /// Maps to the DispatchEntry table. Because no property has a PrimaryKey attribute, sqlite-net
    /// can insert and query rows but cannot update or delete a row from an object of this class.
    /// </summary>
    [SQLite.Table("DispatchEntry")]
    public class DispatchEntry
    {
        public string DispatchDate { get; set; }
        public string Supplier { get; set; }
        public string Product { get; set; }
        public string Branch { get; set; }
        public string Warehouse { get; set; }
        public string TruckNo { get; set; }
        public string DriverName { get; set; }
        public string DeliveryType { get; set; }
        public string Unit { get; set; }
        public string Quantity { get; set; }
        public string Rate { get; set; }
        public string Gross { get; set; }
        public string VATAmount { get; set; }
        public string NetAmount { get; set; }
        public string Narration { get; set; }
        public string PreparedBy { get; set; }
    }

    /// <summary>
    /// The table name DispatchEntrySummary differs from the class name, so raw SQL has to use the
    /// table name. Like DispatchEntry, this class has no primary key.
    /// </summary>
    [SQLite.Table("DispatchEntrySummary")]
    public class DispatchEntrySummaryTable
    {
        public string Supplier { get; set; }
        public string Product { get; set; }
        /// <summary>
        /// TotalQuantity and QtyTon are both stored, and nothing here converts one into the other.
        /// </summary>
        public string TotalQuantity { get; set; }
        public string QtyTon { get; set; }
        public string TotalGross { get; set; }
    }

    public class GetItemWiseMarginAnalysis
    {
        /// <summary>
        /// The invoice date is held twice, as InvoiceDateInt and InvoiceDate, both as strings, so
        /// any date ordering depends on parsing one of them.
        /// </summary>
        public string InvoiceDateInt { get; set; }
        public string InvoiceDate { get; set; }
        public string VoucherNo { get; set; }
        public string Customer { get; set; }
        public string Category { get; set; }
        public string SubCategory { get; set; }
        public string ProductId { get; set; }
        public string Product { get; set; }
        public string ProductGroup { get; set; }
        public string Branch { get; set; }
        public string SalesMan { get; set; }
        public string LPONo { get; set; }
        public string TransUnit { get; set; }
        /// <summary>
        /// Quantity and QuantityBase sit beside TransUnit, and this class does no unit conversion
        /// between them.
        /// </summary>
        public string Quantity { get; set; }
        public string QuantityBase { get; set; }
        public string SellingPrice { get; set; }
        public string Revenue { get; set; }
        public string AvgCost { get; set; }
        public string CostofGoods { get; set; }
        /// <summary>
        /// Profit, GrossProfit and ProfitMarginPercent are stored values and are not derived here
        /// from Revenue and CostofGoods.
        /// </summary>
        public string Profit { get; set; }
        public string GrossProfit { get; set; }
        public string ProfitMarginPercent { get; set; }
        public string CompanyType { get; set; }
        public string Region { get; set; }
    }

    /// <summary>
    /// Puts filter-style fields (the Id fields, StartDate, EndDate, IsIncludeInterBranch) and
    /// result figures in one type, so one instance can carry both the query inputs and the returned
    /// totals.
    /// </summary>
    public class GetCustomerWiseMarginAnalysis
    {
        public string CustomerId { get; set; }
        public string Customer { get; set; }
        public string DivisionId { get; set; }
        public string CategoryId { get; set; }
        public string SubCategoryId { get; set; }
        public string ProductId { get; set; }
        public string PaymentMode { get; set; }
        public string BranchId { get; set; }
        public string SalesManId { get; set; }
        public string SalesMan { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string IsIncludeInterBranch { get; set; }
        /// <summary>
        /// SalesManId1 is separate from SalesManId, and a name-based mapper fills each one only
        /// from a source field with that exact name.
        /// </summary>
        public string SalesManId1 { get; set; }
        public string Average { get; set; }
        public string TotalSales { get; set; }
        public string Cost { get; set; }
        public string Margin { get; set; }
        /// <summary>
        /// MarginPercent is stored text: with TotalSales 200 and Margin 30 the matching percent
        /// would be 15, but this class keeps whatever value it is given.
        /// </summary>
        public string MarginPercent { get; set; }
        public string CompanyType { get; set; }
    }

    /// <summary>
    /// Has the same inputs-plus-totals shape as the customer-wise class, keyed here by BranchId and
    /// Branch.
    /// </summary>
    public class GetBranchWiseMarginAnalysis
    {
        public string BranchId { get; set; }
        public string Branch { get; set; }
        public string CustomerId { get; set; }
        public string DivisionId { get; set; }
        public string CategoryId { get; set; }
        public string SubCategoryId { get; set; }
        public string ProductId { get; set; }
        public string SalesManId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string IsIncludeInterBranch { get; set; }
        public string Average { get; set; }
        public string TotalSales { get; set; }
        public string Cost { get; set; }
        public string Margin { get; set; }
        public string MarginPercent { get; set; }
        public string CompanyType { get; set; }
    }

    /// <summary>
    /// Has the same inputs-plus-totals shape, keyed here by SalesManId and SalesMan.
    /// </summary>
    public class GetSalesmanWiseMarginAnalysis
    {
        public string SalesManId { get; set; }
        public string SalesMan { get; set; }
        public string CustomerId { get; set; }
        public string BranchId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string DivisionId { get; set; }
        public string CategoryId { get; set; }
        public string SubCategoryId { get; set; }
        public string ProductId { get; set; }
        public string IsIncludeInterBranch { get; set; }
        public string Average { get; set; }
        public string TotalSales { get; set; }
        public string Cost { get; set; }
        public string Margin { get; set; }
        public string MarginPercent { get; set; }
        public string CompanyType { get; set; }
    }

    /// <summary>
    /// Has the same inputs-plus-totals shape keyed by category, but unlike the other three margin
    /// classes it has no Average property.
    /// </summary>
    public class GetCategoryWiseMarginAnalysis
    {
        public string CategoryId { get; set; }
        public string Category { get; set; }
        public string CustomerId { get; set; }
        public string BranchId { get; set; }
        public string SalesManId { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string DivisionId { get; set; }
        public string SubCategoryId { get; set; }
        public string ProductId { get; set; }
        public string IsIncludeInterBranch { get; set; }
        public string TotalSales { get; set; }
        public string Cost { get; set; }
        public string Margin { get; set; }
        public string MarginPercent { get; set; }
        public string CompanyType { get; set; }
    }

    /// <summary>
    /// Flattens related records into one row, keeping the DP-, SO- and INV-prefixed groups of
    /// quantity, unit, rate and gross as separate properties.
    /// </summary>
    public class GetDispatchOrderStatus
    {
        public string DPVoucherNo { get; set; }
        public string DispatchDate { get; set; }
        public string VendorName { get; set; }
        public string TruckNo { get; set; }
        public string DriverName { get; set; }
        public string DeliveryType { get; set; }
        public string DPTransQty { get; set; }
        public string DPUnit { get; set; }
        public string DPRate { get; set; }
        public string DPGross { get; set; }
        public string DPNetAmount { get; set; }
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
        /// <summary>
        /// BalanceQty, BalanceUnit, BalanceAmt, BalanceGross and BalanceNet are stored as given and
        /// are not computed here from the SO and INV figures.
        /// </summary>
        public string BalanceQty { get; set; }
        public string BalanceUnit { get; set; }
        public string BalanceAmt { get; set; }
        /// <summary>
        /// IsPartial, Linked, Status and GetStatus are all strings, so flag checks compare text.
        /// </summary>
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
        /// SOProductName is kept apart from ProductName, and nothing forces the two to match on a
        /// row.
        /// </summary>
        public string SOProductName { get; set; }
        public string SOLink { get; set; }
        public string RecNo { get; set; }
        public string CementCategory { get; set; }
        public string SONarration { get; set; }
        public string Remarks { get; set; }
    }
}

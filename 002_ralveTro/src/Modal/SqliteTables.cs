/*
 * Declares two kinds of plain data classes. The first group are wrappers that each hold one string
 * property, named after the call whose result they carry. The second group are sqlite-net table
 * classes: [Table] fixes the stored table name, [PrimaryKey] and [AutoIncrement] define row
 * identity, and [Ignore] keeps a property out of the schema. Most columns are strings, including
 * amounts, dates and flags, so callers must parse and compare them. One class,
 * NorsazoProductLists, is not a table; it raises change notifications for its Rate property so
 * bound views can follow edits.
 */
using ralveTro.Business_Logic_Layer;
using SQLite;
using System.Collections.Generic;

namespace ralveTro.Modal
{
    #region WebServiceOutput
    /// <summary>
    /// Wrapper for one result string. The property name is its only link to incoming data, so a
    /// serializer that matches member names fills it only while the name matches the key exactly;
    /// renaming the property leaves it null.
    /// </summary>
    public class CTypeDataResultOutPut
    {
        public string CTypeDataResult { get; set; }
    }
    public class GetChequeReceivedSummaryResultOutPut
    {
        public string GetChequeReceivedSummaryResult { get; set; }
    }
    public class GetCustomerExposureResultOutPut
    {
        public string GetCustomerExposureResult { get; set; }
    }
    public class GetCollectionDetailsResultOutPut
    {
        public string GetCollectionDetailsResult { get; set; }
    }
    public class GetAgeingSummaryResultOutPut
    {
        public string GetAgeingSummaryResult { get; set; }
    }
    public class GetSalesDetailsResultOutPut
    {
        public string GetSalesDetailsResult { get; set; }
    }

    /// <summary>
    /// Same single-string shape as the wrappers above. The string is kept as received, so any
    /// further parsing happens wherever the wrapper is read.
    /// </summary>
    public class GetBranchResultOutPut
    {
        public string GetBranchResult { get; set; }
    }

    public class GetWarehouseResultOutPut
    {
        public string GetWarehouseResult { get; set; }
    }

    public class GetSalesManResultOutPut
    {
        public string GetSalesManResult { get; set; }
    }
    public class GetCustomerResultOutPut
    {
        public string GetCustomerResult { get; set; }
    }
    public class GetSuppliersResultOutPut
    {
        public string GetSuppliersResult { get; set; }
    }
    public class GetPaymentModeResultOutPut
    {
        public string GetPaymentModeResult { get; set; }
    }
    public class GetCategoriesResultOutPut
    {
        public string GetCategoriesResult { get; set; }
    }

    public class GetSubCategoriesResultOutPut
    {
        public string GetSubCategoriesResult { get; set; }
    }
    public class GetProductsResultOutPut
    {
        public string GetProductsResult { get; set; }
    }

    public class GetPreparedByResultOutPut
    {
        public string GetPreparedByResult { get; set; }
    }

    public class GetAssigneeDataResultOutPut
    {
        public string GetAssigneeDataResult { get; set; }
    }
    /// <summary>
    /// The class name ends in OutPut without the word Result, but the property still carries the
    /// Result suffix, so the property name, not the class name, decides what gets bound.
    /// </summary>
    public class GetCustomerBlockedStatusDetailsOutPut
    {
        public string GetCustomerBlockedStatusDetailsResult { get; set; }
    }
    public class GetSalesRegisterSummaryResultOutPut
    {
        public string GetSalesRegisterSummaryResult { get; set; }
    }
    public class GetPurchaseRegisterDetailsOutPut
    {
        public string GetPurchaseRegisterDetailsResult { get; set; }
    }
    public class GetExpensesResultOutPut
    {
        public string GetExpensesResult { get; set; }
    }
    public class GetExpenseMonthlyOutPut
    {
        public string GetExpenseMonthlyResult { get; set; }
    }
    public class GetExpenseSummaryResultOutPut
    {
        public string GetExpenseSummaryResult { get; set; }
    }
    public class GetDispatchEntryDetailsOutPut
    {
        public string GetDispatchEntryDetailsResult { get; set; }
    }
    public class GetDispatchOrderStatusOutPut
    {
        public string GetDispatchOrderStatusResult { get; set; }
    }
    /// <summary>
    /// One of a family of margin and monthly analysis wrappers that differ only in their property
    /// name. Adding a new one means matching that name exactly.
    /// </summary>
    public class GetItemWiseMarginAnalysisOutPut
    {
        public string GetItemWiseMarginAnalysisResult { get; set; }
    }
    public class GetCustomerWiseMarginAnalysisOutPut
    {
        public string GetCustomerWiseMarginAnalysisResult { get; set; }
    }
    public class GetBranchWiseMarginAnalysisOutPut
    {
        public string GetBranchWiseMarginAnalysisResult { get; set; }
    }
    public class GetSalesmanWiseMarginAnalysisOutPut
    {
        public string GetSalesmanWiseMarginAnalysisResult { get; set; }
    }
    public class GetCategoryWiseMarginAnalysisOutPut
    {
        public string GetCategoryWiseMarginAnalysisResult { get; set; }
    }
    public class GetItemWiseMonthlyAnalysisOutPut
    {
        public string GetItemWiseMonthlyAnalysisResult { get; set; }
    }
    public class GetBranchWiseMonthlyAnalysisOutPut
    {
        public string GetBranchWiseMonthlyAnalysisResult { get; set; }
    }
    public class GetCustomerWiseMonthlyAnalysisOutPut
    {
        public string GetCustomerWiseMonthlyAnalysisResult { get; set; }
    }
    public class GetSalesmanWiseMonthlyAnalysisOutPut
    {
        public string GetSalesmanWiseMonthlyAnalysisResult { get; set; }
    }
    public class GetCategoryWiseMonthlyAnalysisOutPut
    {
        public string GetCategoryWiseMonthlyAnalysisResult { get; set; }
    }
    /// <summary>
    /// Same one-string shape as the wrappers, though the name has no OutPut suffix. It is separate
    /// from the FocusCompanies table further down, which stores parsed rows.
    /// </summary>
    public class GetFocusCompany
    {
        public string GetFocusCompanyResult { get; set; }
    }
    public class GetSalesManBot
    {
        public string GetSalesManBotResult { get; set; }
    }
    public class GetSalesManStatus
    {
        public string GetSalesManStatusResult { get; set; }
    }
    /// <summary>
    /// Unlike its neighbours, its single property is isSuccess rather than a name ending in Result,
    /// so it binds only to a field of that exact name.
    /// </summary>
    public class GetSalesManStatusDetails
    {
        public string isSuccess { get; set; }
    }
    public class GetUserRoles
    {
        public string GetUserRolesResult { get; set; }
    }
    #endregion

    #region Sqlite
    /// <summary>
    /// Has no members. The table classes after it are separate top-level types, not nested inside
    /// it.
    /// </summary>
    public class SqliteTables
    {

    }
    /// <summary>
    /// Table attribute fixes the stored name, so raw SQL must use LoginUserData whatever the class
    /// is renamed to.
    /// </summary>
    [Table("LoginUserData")]
    public class LoginUserData
    {
        /// <summary>
        /// With AutoIncrement, a row inserted with Id 0 gets its Id from SQLite, and sqlite-net
        /// writes the new value back to the object after Insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Success { get; set; }
        public string LogUserId { get; set; }
        public string LogSalesManID { get; set; }
        public string LogBranchId { get; set; }
        public string LogCType { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string PreparedById { get; set; }
        public string IsMD { get; set; }
    }
    /// <summary>
    /// Mostly string columns, with CompanyType, WeekNo, SyncStatus and CustType as int. Those four
    /// are the only ones that compare numerically in SQL; the rest compare as text.
    /// </summary>
    [Table("SalesVisitHeaderData")]
    public class SalesVisitHeaderData
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string VisitId { get; set; }
        public string SalesmanId { get; set; }
        public int CompanyType { get; set; }
        public string CustomerId { get; set; }
        public string IsPOSExists { get; set; }
        public string POSDocPath { get; set; }
        public string PaymentRemarks { get; set; }
        public string PaymentFeedback { get; set; }
        public string PaymentReminderOn { get; set; }
        public string SessionStartOn { get; set; }
        public string SessionEndOn { get; set; }
        public string ActivityDate { get; set; }
        public string PositionCoordinates { get; set; }
        public string RoutePlanId { get; set; }
        public string VisitType { get; set; }
        public string SalesPlanId { get; set; }
        public string ExpectedAmount { get; set; }
        public string ChequeType { get; set; }
        public string POSRemarks { get; set; }
        public string CreditLimit { get; set; }
        public string CreditDays { get; set; }
        public string TotalOutstanding { get; set; }
        public string AvblBalance { get; set; }
        public string AverageSales { get; set; }
        public string CollectionTarget { get; set; }
        public string CollectedAmount { get; set; }
        public string ReceiptNos { get; set; }
        public string IsVisitClosed { get; set; }
        public string ListType { get; set; }
        public string GMNotes { get; set; }
        public string FollowUpBy { get; set; }
        public string FollowUpType { get; set; }
        public string IsVisitRequired { get; set; }
        public string IsFollowUpClosed { get; set; }
        public string ParentVisitId { get; set; }
        public string AssigneeId { get; set; }
        public string IsSystemGenerated { get; set; }
        public int WeekNo { get; set; }
        public string IsBlocked { get; set; }
        /// <summary>
        /// Stored as an integer column, so queries can filter on it with numeric comparisons,
        /// unlike the string flags around it.
        /// </summary>
        public int SyncStatus { get; set; }
        public string Customer { get; set; }
        public string IsVisited { get; set; }
        public string SalesMan { get; set; }
        public string Area { get; set; }
        public string SalesTarget { get; set; }
        public string PendingSO { get; set; }
        public string IsOpenSession { get; set; }
        public string IsPlannedToday { get; set; }
        public int CustType { get; set; }
        public string Message { get; set; }
        public string LastUpdated { get; set; }
        public string DeviceType { get; set; }
        public string DeviceOSVersion { get; set; }
        public string AppVersion { get; set; }
        public string BlockSales { get; set; }
        public string SalesFeedback { get; set; }
    }
    /// <summary>
    /// Holds two parallel sets of thresholds: MinQty with MinQty2, SubCategoryId with
    /// SubCategoryId2, and Unit with Unit2. Here these are real numeric columns rather than
    /// strings.
    /// </summary>
    [Table("PackagesList")]
    public class PackagesList
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string PackageId { get; set; }
        public string PackageName { get; set; }
        public int PackageType { get; set; }
        /// <summary>
        /// sqlite-net stores bool as an integer, 1 or 0, and converts it back when reading.
        /// </summary>
        public bool BoolVal { get; set; }
        public double MinQty { get; set; }

        public double MinQty2 { get; set; }

        public double DiscountPercentage { get; set; }

        public int SubCategoryId { get; set; }

        public int SubCategoryId2 { get; set; }

        public string Unit { get; set; }

        public string Unit2 { get; set; }


    }
    /// <summary>
    /// Has no [PrimaryKey]. Rows can be inserted and queried, but sqlite-net's object-based Update
    /// and Delete need a key, so they cannot target a row of this table.
    /// </summary>
    [Table("FeedBack")]
    public class FeedBack
    {
        public string FeedbackId { get; set; }
        public string Feedback { get; set; }


    }
    /// <summary>
    /// No foreign key is declared. Any link to PackagesList through PackageId depends only on the
    /// values callers store in both tables.
    /// </summary>
    [Table("PackageItem")]
    public class PackageItem
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string PackageId { get; set; }
        public string PackageItemId { get; set; }
        public string ProductId { get; set; }
        public string ProductName { get; set; }
        public string BaseUnit { get; set; }
        /// <summary>
        /// Quantity, Rate, MinQty and MaxQty are strings, so an ORDER BY on them in SQL is textual.
        /// For example, "10" sorts before "9"; numeric work needs parsing first.
        /// </summary>
        public string Quantity { get; set; }
        public string Rate { get; set; }
        public string IsFOC { get; set; }
        public string ISActive { get; set; }
        public string IsPackage { get; set; }
        public string AvailableStock { get; set; }
        public string MinQty { get; set; }
        public string MaxQty { get; set; }
        public string SpecialRate { get; set; }
        public string PackageType { get; set; }

    }


    /// <summary>
    /// Stored product row. Uom and DiscountPercent are ignored, so after a read from the database
    /// only the mapped columns are filled, and the list of units must be attached by the caller.
    /// </summary>
    [Table("NorsazoProductList")]
    public class NorsazoProductList
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MasterId { get; set; }
        public string Name { get; set; }
        public string BaseUnit { get; set; }
        public string UnitId { get; set; }
        public string Rate { get; set; }
        public string OriginalRate { get; set; }
        public string AvailableStock { get; set; }
        public string Image { get; set; }
        public string Quantity { get; set; }
        public string Colors { get; set; }
        public string PackageType { get; set; }
        public string MinQty { get; set; }
        public string MaxQty { get; set; }
        public string PackageItemId { get; set; }
        public string SubCategoryId { get; set; }
        public int SubCategoryOrder { get; set; }
        public bool IsFiltered { get; set; }
        /// <summary>
        /// The default true applies only to objects created in code. Rows read back take the stored
        /// column value, which replaces the initializer.
        /// </summary>
        public bool IsRateEditable { get; set; } = true;
        /// <summary>
        /// Only this index is persisted; the list it indexes is not. For example, a stored UomIndex
        /// of 1 picks the second entry once Uom is set again.
        /// </summary>
        public int UomIndex { get; set; }
        /// <summary>
        /// Ignored because sqlite-net has no column mapping for List&lt;Uom&gt;; without this,
        /// creating the table would fail on the unsupported type.
        /// </summary>
        [Ignore]
        public List<Uom> Uom { get; set; }

        /// <summary>
        /// Ignored so sqlite-net neither creates a column for this get/set property nor calls its
        /// getter when inserting, which could throw before Uom is set.
        /// </summary>
        [Ignore]
        public Uom myValue
        {
            // Indexes Uom directly. A null Uom throws NullReferenceException, and an index past
            // the end throws ArgumentOutOfRangeException. For example, with two units, UomIndex 1
            // returns the second and UomIndex 2 throws.
            get
            {
                return Uom[UomIndex];
            }
            // The setter discards the value, so assigning here changes nothing. To select a unit,
            // set UomIndex instead.
            set { }
        }

        /// <summary>
        /// Not persisted, so a discount set here is lost when the row is saved and read again.
        /// </summary>
        [Ignore]
        public float DiscountPercent { get; set; }
        
    }

    /// <summary>
    /// Not a table, since it has no [Table]. It mirrors NorsazoProductList, but SubCategoryId is an
    /// int here, Discount is a string, and it has no Uom handling. Converting between the two means
    /// parsing SubCategoryId.
    /// </summary>
    public class NorsazoProductLists : System.ComponentModel.INotifyPropertyChanged
    {
        public int Id { get; set; }
        public string MasterId { get; set; }
        public string Name { get; set; }
        public string BaseUnit { get; set; }
        public string UnitId { get; set; }
        /// <summary>
        /// Backing field for Rate. It exists so the setter can raise a notification; writing it
        /// directly skips the notification.
        /// </summary>
        string rate;

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Rate is the only property that raises PropertyChanged. A view bound to Quantity or
        /// Discount is not told when those values change.
        /// </summary>
        public string Rate
        {
            get
            {
                return rate;
            }
            // Raises the event on every assignment, even when the new value equals the old one.
            set
            {
                rate = value;
                OnPropertyChanged("Rate");
            }
        }
        public string AvailableStock { get; set; }
        public string Image { get; set; }
        public string Quantity { get; set; }
        public string Colors { get; set; }
        public string PackageType { get; set; }
        public string MinQty { get; set; }
        public string MaxQty { get; set; }
        public string PackageItemId { get; set; }
        public string Discount { get; set; }
        public int SubCategoryOrder { get; set; }

        public int SubCategoryId { get; set; }

        /// <summary>
        /// Copies the delegate to a local before the null check, so a handler removed on another
        /// thread between the check and the call cannot cause a null invocation.
        /// </summary>
        protected void OnPropertyChanged(string propertyName)
        {
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
    /// <summary>
    /// A pending sales order row. Only Id is generated; SOId and the other identifiers are plain
    /// strings that callers supply.
    /// </summary>
    [Table("SODetails")]
    public class SODetails
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string SOId { get; set; }
        public string CustomerId { get; set; }
        public string SalesManId { get; set; }
        public string WarehouseId { get; set; }
        public string PreparedBy { get; set; }
        public string PaymentTerms { get; set; }
        public string Narration { get; set; }
        public string DeliveryNo { get; set; }
        public string SiteName { get; set; }
        public string LPONo { get; set; }
        public string CType { get; set; }
        /// <summary>
        /// Held as one text column, so the store keeps it as opaque text and its inner structure is
        /// handled entirely by callers.
        /// </summary>
        public string SOFullDetails { get; set; }
        public string VisitId { get; set; }
        public string AsOnPackageIds { get; set; }
        public string BranchId { get; set; }
        public string DivisionId { get; set; }
        public string SalesSegment { get; set; }
        public string PlaceofSupplyId { get; set; }
        public string PlaceOfJurisdictionId { get; set; }
        /// <summary>
        /// The "" default means new rows store an empty string rather than NULL, so queries testing
        /// for NULL on this column will not match objects created in code.
        /// </summary>
        public string FBDetails { get; set; } = "";
        /// <summary>
        /// Integer column, unlike most fields here, so it can be compared numerically in SQL.
        /// </summary>
        public int status { get; set; }
    }
    /// <summary>
    /// The class name differs from the table name AgeingDetails. sqlite-net queries use the
    /// attribute, so raw SQL must say AgeingDetails.
    /// </summary>
    [Table("AgeingDetails")]
    public class AgeingDetailsTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string CustomerId { get; set; }
        public string CustomerName { get; set; }
        public string SalesMan { get; set; }
        public string Branch { get; set; }
        public string WareHouse { get; set; }
        public string CreditDays { get; set; }
        public string ElapsedDays { get; set; }
        public string DueDays { get; set; }
        public string CollectionMonth { get; set; }
        public string Status { get; set; }
        public string CollCuttOffDate { get; set; }
        public string InvoiceDate { get; set; }
        public string VoucherNo { get; set; }
        public string LPONo { get; set; }
        /// <summary>
        /// One column per day-range bucket, all strings, so totals across buckets require parsing
        /// each value. An empty or non-numeric value has to be handled by the reader.
        /// </summary>
        public string ZeroToThirty { get; set; }
        public string ThirtyOneToSixty { get; set; }
        public string SixtyOneToNinty { get; set; }
        public string NintyOneToOneTwenty { get; set; }
        public string OneTwentyOneToOneFifty { get; set; }
        public string OneFiftyOneToOneEighty { get; set; }
        public string OneEightyOneToThreeSixtyFive { get; set; }
        public string GreaterThanThreeSixty { get; set; }
        public string NetAmount { get; set; }
        public string CompanyType { get; set; }
        public string CumulativeSum { get; set; }
        public string OnAccount { get; set; }
        public string UnAdjusted { get; set; }
        public string PDCInHand { get; set; }
        public string DueAmount { get; set; }
        public string OverDueAmount { get; set; }
        public string CollectionTarget { get; set; }

    }
    /// <summary>
    /// Stored as MonthlyAgeing. Column1 and Column2 are generic text columns whose use is set by
    /// whoever fills them.
    /// </summary>
    [Table("MonthlyAgeing")]
    public class MonthlyAgeingTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string RptPeriod { get; set; }
        public string NetBalance { get; set; }
        public string Column1 { get; set; }
        public string Column2 { get; set; }


    }
    /// <summary>
    /// Stored as SlabAgeing. Same RptPeriod and NetBalance pair as MonthlyAgeing, without the two
    /// extra columns.
    /// </summary>
    [Table("SlabAgeing")]
    public class SlabAgeingTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string RptPeriod { get; set; }
        public string NetBalance { get; set; }

    }
    /// <summary>
    /// Stored as MonthlyCollectionAgeing, with the amount kept as text beside its month.
    /// </summary>
    [Table("MonthlyCollectionAgeing")]
    public class MonthlyCollectionAgeingTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string DueMonth { get; set; }
        public string DueAmount { get; set; }

    }
    /// <summary>
    /// Stored as ProductAgeing, with one text balance per category value.
    /// </summary>
    [Table("ProductAgeing")]
    public class ProductAgeingTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string ProductCategory { get; set; }
        public string Balance { get; set; }

    }
    /// <summary>
    /// Stored as DueDataAgeing. Like AgeingDetails, its amounts are strings and need parsing before
    /// any arithmetic.
    /// </summary>
    [Table("DueDataAgeing")]
    public class DueDataAgeingTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string CustomerName { get; set; }
        public string CreditDays { get; set; }
        public string PaymentTerms { get; set; }
        public string SalesMan { get; set; }
        public string DueAmount { get; set; }
        public string OverDueAmount { get; set; }
        public string CollectionTarget { get; set; }
        public string CDCAmt { get; set; }
        public string PDCAmt { get; set; }
        public string PaymentMethod { get; set; }

    }
    /// <summary>
    /// IsExists is a string, so testing it means comparing text rather than reading a bool column.
    /// </summary>
    [Table("ActivePlanExists")]
    public class ActivePlanExists
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string IsExists { get; set; }
        public string PlanId { get; set; }


    }

    /// <summary>
    /// Holds two string columns under a generated Id.
    /// </summary>
    [Table("MasterTable")]
    public class MasterTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MyWarehouse { get; set; }
        public string PlaceOfSupply { get; set; }
    }
    /// <summary>
    /// MasterId here is a string, while EmiratesTable, SubCategoryTable and AreaTable use int, so
    /// comparing across those tables needs a conversion.
    /// </summary>
    [Table("CashOutstanding")]
    public class CashOutstanding
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string MasterId { get; set; }
        public string CustomerName { get; set; }
        public string VoucherNo { get; set; }
        public string InvoiceDate { get; set; }
        public string Balance { get; set; }
        public string ElapsedDays { get; set; }
        public string CreditDays { get; set; }
        public string LPONo { get; set; }

    }

    /// <summary>
    /// Same FeedbackId and Feedback pair as FeedBack, but with a Status column and a generated key,
    /// so its rows can be updated and deleted through sqlite-net.
    /// </summary>
    [Table("RPFeedbackMaster")]
    public class RPFeedbackMasterTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string FeedbackId { get; set; }
        public string Feedback { get; set; }
        public string Status { get; set; }
    }
    /// <summary>
    /// Stored rows for companies, separate from the GetFocusCompany wrapper that carries a single
    /// result string.
    /// </summary>
    [Table("FocusCompanies")]
    public class FocusCompanies
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string CompanyId { get; set; }
        public string CompanyName { get; set; }
    }
    [Table("SalesManBot")]
    public class SalesManBot
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string SalesManId { get; set; }
        public string Name { get; set; }
    }
    /// <summary>
    /// The attribute still applies to Id despite the blank line after it; C# attaches attributes to
    /// the next declaration.
    /// </summary>
    [Table("SalesManStatus")]
    public class SalesManStatus
    {
        [PrimaryKey, AutoIncrement]

        public int Id { get; set; }
        public string Status { get; set; }
        public string StatusId { get; set; }
        public string BlockedId { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// CreatedOn is a string, so sorting by it in SQL is textual and gives chronological order
        /// only if the text format sorts that way.
        /// </summary>
        public string CreatedOn { get; set; }
    }
    /// <summary>
    /// One role id per row, each with a generated Id.
    /// </summary>
    [Table("UserRoles")]
    public class UserRoles
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string Roleid { get; set; }
    }
    /// <summary>
    /// Same columns as SalesVisitHeaderData, but Id is [PrimaryKey] without AutoIncrement, so the
    /// caller supplies it. A second Insert with an Id already present, including two rows left at
    /// 0, fails on the key constraint, while InsertOrReplace overwrites the existing row. This also
    /// lets a row keep the Id of the SalesVisitHeaderData row it was copied from.
    /// </summary>
    [Table("SalesVisitHeaderOrderDetails")]
    public class SalesVisitHeaderOrderDetails
    {
        [PrimaryKey]
        public int Id { get; set; }
        public string VisitId { get; set; }
        public string SalesmanId { get; set; }
        public int CompanyType { get; set; }
        public string CustomerId { get; set; }
        public string IsPOSExists { get; set; }
        public string POSDocPath { get; set; }
        public string PaymentRemarks { get; set; }
        public string PaymentFeedback { get; set; }
        public string PaymentReminderOn { get; set; }
        public string SessionStartOn { get; set; }
        public string SessionEndOn { get; set; }
        public string ActivityDate { get; set; }
        public string PositionCoordinates { get; set; }
        public string RoutePlanId { get; set; }
        public string VisitType { get; set; }
        public string SalesPlanId { get; set; }
        public string ExpectedAmount { get; set; }
        public string ChequeType { get; set; }
        public string POSRemarks { get; set; }
        public string CreditLimit { get; set; }
        public string CreditDays { get; set; }
        public string TotalOutstanding { get; set; }
        public string AvblBalance { get; set; }
        public string AverageSales { get; set; }
        public string CollectionTarget { get; set; }
        public string CollectedAmount { get; set; }
        public string ReceiptNos { get; set; }
        public string IsVisitClosed { get; set; }
        public string ListType { get; set; }
        public string GMNotes { get; set; }
        public string FollowUpBy { get; set; }
        public string FollowUpType { get; set; }
        public string IsVisitRequired { get; set; }
        public string IsFollowUpClosed { get; set; }
        public string ParentVisitId { get; set; }
        public string AssigneeId { get; set; }
        public string IsSystemGenerated { get; set; }
        public int WeekNo { get; set; }
        public string IsBlocked { get; set; }
        public int SyncStatus { get; set; }
        public string Customer { get; set; }
        public string IsVisited { get; set; }
        public string SalesMan { get; set; }
        public string Area { get; set; }
        public string SalesTarget { get; set; }
        public string PendingSO { get; set; }
        public string IsOpenSession { get; set; }
        public string IsPlannedToday { get; set; }
        public int CustType { get; set; }
        public string Message { get; set; }
        public string LastUpdated { get; set; }
        public string DeviceType { get; set; }
        public string DeviceOSVersion { get; set; }
        public string AppVersion { get; set; }
        public string BlockSales { get; set; }
        public string SalesFeedback { get; set; }
    }

    /// <summary>
    /// No [Table], so it is a plain data holder. All fields are strings, so amounts such as Gross
    /// and NetAmount need parsing before arithmetic.
    /// </summary>
    public class SalesReport
    {
        public string InVoiceDate { get; set; }
        public string VoucherNo { get; set; }
        public string SalesMan { get; set; }
        public string Branch { get; set; }
        public string Warehouse { get; set; }
        public string CustomerName { get; set; }
        public string ProductName { get; set; }
        public string Quantity { get; set; }
        public string Unit { get; set; }
        public string Rate { get; set; }
        public string Gross { get; set; }
        public string DiscAmt { get; set; }
        public string VatValue { get; set; }
        public string NetAmount { get; set; }
        public string RemarksYH { get; set; }

    }

    /// <summary>
    /// Id is the local generated key, while MasterId is a separate int column filled from the
    /// incoming data. Lookups by source identifier should use MasterId.
    /// </summary>
    [Table("EmiratesTable")]
    public class EmiratesTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Same Id, MasterId and Name shape as EmiratesTable, stored in its own table.
    /// </summary>
    [Table("SubCategoryTable")]
    public class SubCategoryTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Same shape again. Each of these tables has its own auto-increment sequence, so their Ids
    /// overlap across tables.
    /// </summary>
    [Table("AreaTable")]
    public class AreaTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
    }


    /// <summary>
    /// Same columns as EmiratesTable but a separate table, so rows written to one are not visible
    /// when reading the other.
    /// </summary>
    [Table("RpEmiratesTable")]
    public class RpEmiratesTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Twin of AreaTable under a separate table name, with the same visibility split as the pair
    /// above.
    /// </summary>
    [Table("RpAreaTable")]
    public class RpAreaTable
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public int MasterId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Has no [Table] and one string Result, the same shape as the wrapper classes at the top.
    /// </summary>
    public class CreateArea
    {
        public string Result { get; set; }
    }
    #endregion
}

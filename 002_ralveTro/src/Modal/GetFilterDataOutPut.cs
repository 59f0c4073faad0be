/*
 * Data shapes for the report filter lists that come from the server. Each list arrives in two
 * layers. A *ResultOutPut wrapper has one string property that holds a JSON array as text, and
 * that text is parsed a second time into the matching item class; for example,
 * GetBranchResultOutPut.GetBranchResult becomes a List<GetBranch>. The item classes carry an id, a
 * display Name and parent ids that link them to a company, division, branch, supplier or category.
 */
namespace ralveTro.Modal
{
    public class GetBranchResultOutPut
    {
        /// <summary>
        /// Holds JSON text, not objects; the view parses this string again into a
        /// List&lt;GetBranch&gt; for the branch box.
        /// </summary>
        public string GetBranchResult { get; set; }
    }
    public class GetBranch
    {
        /// <summary>
        /// The view puts this id in the warehouse, payment mode and customer request paths and
        /// stores it as GeneralUrls.BranchValue.
        /// </summary>
        public int MasterID { get; set; }
        public string Name { get; set; }
        public string HQid { get; set; }
    }
    public class GetWarehouseResultOutPut
    {
        public string GetWarehouseResult { get; set; }
    }
    public class GetWarehouse
    {
        /// <summary>
        /// Copied into GeneralUrls.WarehouseValue when the warehouse box loses focus with an item
        /// chosen.
        /// </summary>
        public int MasterID { get; set; }
        public string Name { get; set; }
        public int BranchId { get; set; }
    }
    public class GetCustomerResultOutPut
    {
        public string GetCustomerResult { get; set; }
    }
    public class GetCustomer
    {
        /// <summary>
        /// Copied into GeneralUrls.CustomerValue when the customer box loses focus with an item
        /// chosen.
        /// </summary>
        public int MasterId { get; set; }
        public string Name { get; set; }
        public int Divission_MasterId { get; set; }
        public int Company_MasterID { get; set; }
        public int Salesman_MasterID { get; set; }

    }
    public class GetSalesManResultOutPut
    {
        public string GetSalesManResult { get; set; }
    }
    public class GetSalesMan
    {
        /// <summary>
        /// The id here is named SalesManId rather than MasterId. It goes into the customer and
        /// assignee request paths and into GeneralUrls.SalesmanValue.
        /// </summary>
        public int SalesManId { get; set; }
        public string Name { get; set; }
        public int Divission_MasterId { get; set; }
        public int Branch_MasterId { get; set; }


    }
    public class GetSuppliersResultOutPut
    {
        public string GetSuppliersResult { get; set; }
    }
    public class GetSuppliers
    {
        public int Sup_MasterId { get; set; }
        public string Sup_Name { get; set; }
        public int Divission_MasterId { get; set; }
        public int Sup_CompanyID { get; set; }
        public string Sup_Address { get; set; }
    }
    public class GetPaymentModeResultOutPut
    {
        public string GetPaymentModeResult { get; set; }
    }
    public class GetPaymentMode
    {
        /// <summary>
        /// Stored as GeneralUrls.PaymentModeValue when a payment mode is chosen.
        /// </summary>
        public int MasterId { get; set; }
        public string Name { get; set; }
        public int Branch_MasterId { get; set; }
    }
    public class GetCategoriesResultOutPut
    {
        public string GetCategoriesResult { get; set; }
    }
    public class GetCategories
    {
        /// <summary>
        /// The locally built "All" entry uses MasterId 0, and that 0 is also what gets stored for
        /// "no category chosen".
        /// </summary>
        public int MasterId { get; set; }
        public string Name { get; set; }
    }
    public class GetSubCategoriesResultOutPut
    {
        public string GetSubCategoriesResult { get; set; }
    }
    public class GetSubCategories
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
    }
    public class GetProductsResultOutPut
    {
        public string GetProductsResult { get; set; }
    }
    public class GetProducts
    {
        public int MasterId { get; set; }
        public string Name { get; set; }
        public int Category_MasterId { get; set; }
        public int Category_SubMasterId { get; set; }
    }
    public class GetAssigneeDataResultOutPut
    {
        public string GetAssigneeDataResult { get; set; }
    }
    public class GetAssigneeData
    {
        /// <summary>
        /// Stored as GeneralUrls.AssigneeValue when the assignee box loses focus with an item
        /// chosen.
        /// </summary>
        public int MasterID { get; set; }
        public string Name { get; set; }
        public int CompanyID { get; set; }
        public int SalesManGradeID { get; set; }
        public int BranchId { get; set; }
    }
    public class GetPreparedByResultOutPut
    {
        public string GetPreparedByResult { get; set; }
    }
    public class GetPreparedBy
    {
        /// <summary>
        /// MasterId 0 marks the local "All" entry; other ids come from the server list.
        /// </summary>
        public int MasterId { get; set; }
        public string Name { get; set; }
    }
    public class GetExpensesResultOutPut
    {
        public string GetExpensesResult { get; set; }
    }
    public class GetExpenses
    {
        public int Expno { get; set; }
        public string Name { get; set; }
        public int Sup_MasterId { get; set; }
        public int CompanyID { get; set; }
    }
}

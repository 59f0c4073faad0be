/*
 * Declares one wrapper class per server operation, each holding that operation's result text, plus
 * the row type of a created sales visit. Each property repeats the operation name that GeneralUrls
 * appends to service_domain, so GetEmiratesResult goes with region_url and GetSellingItemsResult
 * with norsazo_product_url. Renaming a property or an endpoint means keeping the other in step.
 */
namespace ralveTro.Modal
{
    // Server answers: each holds the <Op>Result string, a JSON array that is read again.
    #region WebServiceOutput
    public class UserDetails
    {
        public string LoginResult { get; set; }
    }
    /// <summary>
    /// Region and Area come from GetEmirates and GetAreas; the Rp classes below are a separate pair
    /// from GetRpEmirates and GetRpAreas.
    /// </summary>
    public class Region
    {
        public string GetEmiratesResult { get; set; }
    }
    public class Area
    {
        public string GetAreasResult { get; set; }
    }
    public class RpRegion
    {
        public string GetRpEmiratesResult { get; set; }
    }
    public class RpArea
    {
        public string GetRpAreasResult { get; set; }
    }
    public class SubCategoryClass
    {
        public string GetSalesManWiseSubCategoryResult { get; set; }
    }
    public class MasterTableDetails
    {
        public string GetMastersResult { get; set; }
    }
    public class CustomerList
    {
        public string GetMyCustomersListResult { get; set; }
    }
    public class IsActivePlanExistsDetails
    {
        public string IsActivePlanExistsResult { get; set; }
    }
    public class GetMyPackages
    {
        public string GetMyPackagesResult { get; set; }
    }
    /// <summary>
    /// The class name and the operation differ: GetNorsazoProducts carries GetSellingItems, and
    /// GetFeedbacks below carries GetFeedbackMaster.
    /// </summary>
    public class GetNorsazoProducts
    {
        public string GetSellingItemsResult { get; set; }
    }
    public class GetPackageItem
    {
        public string GetPackageItemsResult { get; set; }
    }
    public class GetQuickFollowupCustomersListOutPut
    {
        public string GetQuickFollowupCustomersListResult { get; set; }
    }
    public class GetFeedbacks
    {
        public string GetFeedbackMasterResult { get; set; }
    }
    public class RPFeedbackMaster
    {
        public string GetRPFeedbackMasterResult { get; set; }
    }
    public class GetMyMenusResultOutPut
    {
        public string GetMyMenusResult { get; set; }
    }
    public class CashOutstandingDetails
    {
        public string CashOutstandingResult { get; set; }
    }
    public class GetAgeingDetailsFull
    {
        public string GetAgeingDetailsFullResult { get; set; }
    }
    public class GetSalesOrderStatusFullOutPut
    {
        public string GetSalesOrderStatusFullResult { get; set; }
    }
    /// <summary>
    /// Its result text holds CreateSalesHeaderDetails rows, declared at the end of this file.
    /// </summary>
    public class CreateSalesVisitHeader
    {
        public string CreateSalesVisitHeaderResult { get; set; }
    }
    public class BindSalesCardDetailsOutPut
    {
        public string BindSalesCardDetailsResult { get; set; }
    }
    public class SalesTargetVsAcheivedOutPut
    {
        public string SalesTargetVsAcheivedResult { get; set; }
    }
    public class BindCollectionVsAcheivedOutPut
    {
        public string BindCollectionVsAcheivedResult { get; set; }
    }
    public class BindMonthlyTotalSalesDetailsOutPut
    {
        public string BindMonthlyTotalSalesDetailsResult { get; set; }
    }
    public class GetSalesRegister
    {
        public string GetSalesRegisterResult { get; set; }
    }
    public class GetSalesOrderRegister
    {
        public string GetSalesOrderRegisterResult { get; set; }
    }
    public class GetTdsMsdsOutput
    {
        public string GetTdsMsdsResult { get; set; }
    }
    /// <summary>
    /// The Create* answers come from endpoints that GeneralUrls declares without a trailing slash.
    /// </summary>
    public class CreateAreaOutput
    {
        public string CreateAreaResult { get; set; }
    }
    public class CreateRpAreaOutput
    {
        public string CreateRpAreaResult { get; set; }
    }
    public class CreateCustomerOutput
    {
        public string CreateCustomerResult { get; set; }
    }
    public class CreateRpCustomerOutput
    {
        public string CreateRpCustomerResult { get; set; }
    }
    /// <summary>
    /// Answer of set_salesman_status, the SetSalesManStatus operation.
    /// </summary>
    public class SetSalesManStatusResponse
    {
        public string SetSalesManStatusResult { get; set; }
    }
    #endregion

    // One row of CreateSalesVisitHeaderResult.
    public class CreateSalesHeaderDetails
    {
        /// <summary>
        /// Text, not a bool: compare it as a string.
        /// </summary>
        public string isSuccess { get; set; }
        /// <summary>
        /// VisitId is text; convert it before any numeric use.
        /// </summary>
        public string VisitId { get; set; }
    }
}

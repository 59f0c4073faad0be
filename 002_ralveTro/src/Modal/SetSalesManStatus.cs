/*
 * Plain data holder for a salesman status change, with every field, including IDs, stored as a
 * string.
 */
namespace ralveTro.Modal
{
    public class SetSalesManStatus
    {
        public string BlockedId { get; set; }
        public string CompanyId { get; set; }
        public string SalesManId { get; set; }
        public string StatusId { get; set; }
        public string Remarks { get; set; }
        public string CreatedBy { get; set; }
    }
}

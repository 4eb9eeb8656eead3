/*
 * Holds one billing address as plain settable properties with no logic, carrying SaveMode, UserId
 * and MachineName alongside the name, four address lines and phone.
 */
namespace DataStructs
{
    public class BillingAddress
    {
        public int Id { set; get; }
        public string BillName { set; get; }
        public string BillAdd1 { set; get; }
        public string BillAdd2 { set; get; }
        public string BillAdd3 { set; get; }
        public string BillAdd4 { set; get; }
        public string BillPh { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
}

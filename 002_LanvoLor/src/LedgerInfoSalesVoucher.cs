/*
 * Bundles a ledger's name, address, credit limits, pending-bill counts and price list into one
 * read-only-by-use snapshot, with public setters and no logic. It has no SaveMode, UserId or
 * MachineName.
 */
namespace DataStructs
{
    public class LedgerInfoSalesVoucher
    {
        /// <summary>
        /// LedgerStruct spells its key ledgerId in lower case, so copying by exact property name
        /// will not pair it with LedgerId.
        /// </summary>
        public int LedgerId { set; get; }
        public string LedgerName { set; get; }
        public string Address { set; get; }
        public string Tin { set; get; }
        /// <summary>
        /// These credit fields and the two bill series strings share names and types with
        /// LedgerStruct, so values map across one to one.
        /// </summary>
        public double BillWiseCreditLimit { set; get; }
        public int BillWiseCreditDays { set; get; }
        public double OverallCreditLimit { set; get; }
        public int MaxNoOfPendingBills { set; get; }
        public bool SeriesWiseBlocking { set; get; }
        public double BalAmt { set; get; }
        public int PriceListId { set; get; }
        public string PriceListName { set; get; }
        public int PendingBillCount { set; get; }
        public int PendingBillDayCount { set; get; }
        public double BillAmt { set; get; }
        public string SalesBillSeries { set; get; }
        public string PurchaseBillSeries { set; get; }
        public string CustomerEmail { set; get; }
    }
}

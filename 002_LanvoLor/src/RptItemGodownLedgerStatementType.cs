/*
 * Row model for an item's godown ledger statement. It holds the transaction date and name as
 * strings, Series and Vno, MRP, inward and outward quantities, a balance, IsFree and IsRpl flags,
 * and the transaction and transaction-type ids.
 */
namespace LanvoLor
{
    /// <summary>
    /// RptItemGodownLedgerStatementType  Model definition
    /// </summary>
    public class RptItemGodownLedgerStatementType
    {
        public string TranDate { get; set; }
        public string TranName { get; set; }
        public string Series { get; set; }
        public long Vno { get; set; }
        public decimal Mrp { get; set; }
        public decimal InwardQty { get; set; }
        public decimal OutwardQty { get; set; }
        public decimal Balance { get; set; }
        public bool IsFree { get; set; }
        public bool IsRpl { get; set; }
        public int TrnId { get; set; }
        public int TrnTypeId { get; set; }

    }
}

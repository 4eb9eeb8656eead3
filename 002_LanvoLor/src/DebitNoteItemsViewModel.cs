using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// One line of a debit note (purchase return); the Bill fields name the purchase it returns.
    /// </summary>
    public class DebitNoteItemsViewModel : VoucherItemsViewModel
    {
        /// <summary>
        /// The supplier's invoice number of the returned purchase.
        /// </summary>
        public string BillVno { get; set; } = string.Empty;
        public string BillDate { get; set; } = string.Empty;
        public double BillQty { get; set; }
        public double BillRate { get; set; }
        public double BillSchTot { get; set; }
        public bool IsDamaged { get; set; }
        public bool IsAffectInventory { get; set; }
    }

    public class DebitNoteItemsCollection : ObservableCollection<DebitNoteItemsViewModel>
    {
    }
}

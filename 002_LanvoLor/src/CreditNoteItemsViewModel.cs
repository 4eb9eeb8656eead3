using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// One line of a credit note (sales return); the Bill fields name the sales bill it returns.
    /// </summary>
    public class CreditNoteItemsViewModel : VoucherItemsViewModel
    {
        public string BillSeries { get; set; }
        public int BillVno { get; set; }
        public int BillFinYear { get; set; }
        public string BillDate { get; set; } = string.Empty;
        public double BillMrp { get; set; }
        public double BillQty { get; set; }
        public double BillRate { get; set; }
        public double BillSchTot { get; set; }
        public bool IsDamaged { get; set; }
        public bool IsAffectInventory { get; set; }
        public bool IsSelected { get; set; }
    }

    public class CreditNoteItemsCollection : ObservableCollection<CreditNoteItemsViewModel>
    {
    }
}

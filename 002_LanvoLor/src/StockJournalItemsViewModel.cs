using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// One line of a stock journal; IsSubtract takes the quantity out of stock, otherwise it is added.
    /// </summary>
    public class StockJournalItemsViewModel : VoucherItemsViewModel
    {
        public double SelRate { get; set; }
        public bool IsDamaged { get; set; }
        public bool IsSubtract { get; set; }
    }

    public class StockJournalItemsCollection : ObservableCollection<StockJournalItemsViewModel>
    {
    }
}

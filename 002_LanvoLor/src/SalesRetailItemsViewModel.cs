using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// One line of a retail bill: a sales line that may come from a pending sales-order line.
    /// </summary>
    public class SalesRetailItemsViewModel : SalesItemsViewModel
    {
        public int SalesOrderItemUID { get; set; }
        public int SaleOrderId { get; set; }
        public int SalesManId { get; set; }
        public int DelNoteItemUID { get; set; }
        public string AddlDiscription { get; set; } = string.Empty;

        /// <summary>
        /// A line drawn against an order that supplies more than was ordered.
        /// </summary>
        public bool ExcessSupply { get { return !string.IsNullOrEmpty(OrdSeries) && Qty > OrderQty; } }
        /// <summary>
        /// A line drawn against an order line that supplies less than was ordered.
        /// </summary>
        public bool PartialSupply { get { return SalesOrderItemUID != 0 && Qty < OrderQty; } }
        public bool MarginMismatch { get { return MarginOnMrp > 0 && CurrentMargin < MarginOnMrp; } }
    }

    public class SalesRetailItemsCollection : ObservableCollection<SalesRetailItemsViewModel>
    {
    }
}

/*
 * Holds the counted lines of a physical stock adjustment for binding. Each
 * PhysicalStkAdjItemsViewModel notifies a bound grid of changes to serial number, name, unit name,
 * MRP and quantity; the ids and AllowDecimalQty change without notice.
 * PhysicalStkAdjItemsCollection only names the ObservableCollection of lines.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LanvoLor
{
    /// <summary>
    /// One counted item of a physical stock adjustment: the quantity found for an item at an MRP.
    /// </summary>
    public class PhysicalStkAdjItemsViewModel : INotifyPropertyChanged
    {
        private int _Slno;
        private string _ItemName = string.Empty;
        private double _Qty;
        private string _ItemBaseUnitName;
        private double _MRP;
        /// <summary>
        /// Decimal quantities are allowed until this is cleared. Clearing it later does not
        /// truncate a Qty already stored, only the next assignment, so set it before Qty.
        /// </summary>
        private bool _AllowDecimalQty = true;

        public int Slno { get { return _Slno; } set { _Slno = value; OnPropertyChanged("Slno"); } }
        public int ItemId { get; set; }
        public string ItemName { get { return _ItemName; } set { _ItemName = value; OnPropertyChanged("ItemName"); } }
        public int ItemBaseUnitId { get; set; }
        public string ItemBaseUnitName { get { return _ItemBaseUnitName; } set { _ItemBaseUnitName = value; OnPropertyChanged("ItemBaseUnitName"); } }
        public double MRP { get { return _MRP; } set { _MRP = value; OnPropertyChanged("MRP"); } }
        public bool AllowDecimalQty { get { return _AllowDecimalQty; } set { _AllowDecimalQty = value; } }
        /// <summary>
        /// With AllowDecimalQty false, the cast truncates toward zero: 2.7 becomes 2 and -2.7
        /// becomes -2. The event fires even when the stored value does not change.
        /// </summary>
        public double Qty { get { return _Qty; } set { _Qty = _AllowDecimalQty ? value : (int)value; OnPropertyChanged("Qty"); } }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public class PhysicalStkAdjItemsCollection : ObservableCollection<PhysicalStkAdjItemsViewModel>
    {
    }
}

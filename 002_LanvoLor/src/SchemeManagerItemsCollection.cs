/*
 * Holds one grid line of scheme terms per item and the observable list the grid binds to. Only
 * FreeItemId and FreeItemName raise PropertyChanged, so setting those two from code after a free
 * item is picked refreshes the bound cells. Setting any of the other properties from code raises
 * no notification.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LanvoLor
{
    /// <summary>
    /// One item line of frmSchemeManager's grid with its scheme terms. The free item is set from
    /// code after it is picked, so those two properties notify the grid.
    /// </summary>
    public class SchemeManagerViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the two notifying properties. The name starts as an empty string
        /// rather than null.
        /// </summary>
        private int _FreeItemId;
        private string _FreeItemName = string.Empty;

        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public double Mrp { get; set; }
        public int CustCat { get; set; }
        public bool SchemeApplicable { get; set; }
        public bool OnQty { get; set; }
        public bool ApplySchemeInMultiples { get; set; }
        public double MinEligAmt { get; set; }
        public double MaxEligAmt { get; set; }
        public double MinEligQty { get; set; }
        public double MaxEligQty { get; set; }
        public double DiscPer { get; set; }
        public double DiscAmt { get; set; }
        public double DiscAmtPerUnit { get; set; }
        public double FreeQty { get; set; }
        public int FreeItemId
        {
            get { return _FreeItemId; }
            set { _FreeItemId = value; OnPropertyChanged("FreeItemId"); }
        }
        public string FreeItemName
        {
            get { return _FreeItemName; }
            set { _FreeItemName = value; OnPropertyChanged("FreeItemName"); }
        }
        public double SchQtyBudget { get; set; }
        public double SchAmtBudget { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the handler into a local before the null check means a subscriber that
            // detaches between the check and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    /// <summary>
    /// Adds nothing to ObservableCollection. It gives the grid's item source a named type that
    /// raises collection-change events on add and remove.
    /// </summary>
    public class SchemeManagerItemsCollection : ObservableCollection<SchemeManagerViewModel>
    {
    }
}

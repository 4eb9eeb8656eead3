/*
 * A row model for a list of bills: each wrapped property's setter stores the value and raises
 * PropertyChanged with that property's name, so a bound view refreshes. Each row also carries two
 * DataTables of bill items, one of them for the items after editing. LoadingUtilItemsCollection
 * holds these rows and notifies on adds and removals.
 */
using System.Collections.ObjectModel;
using System.Data;
using System.ComponentModel;

namespace LanvoLor
{
    public class LoadingUtilVchViewModel : INotifyPropertyChanged
    {
        private int _Slno;
        private double _BillAmount;
        private bool _CashOrCredit;
        private bool _Cancel;
        private bool _IsLoaded;
        private double _OutStanding;

        /// <summary>
        /// These identifier properties are auto-properties that raise no change notification, so a
        /// view bound to them will not refresh when they are set later.
        /// </summary>
        public long LedgerId { get; set; }
        public long SalesId { get; set; }
        public long CrnId { get; set; }
        public bool IsCreditNote { get; set; }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event fires on every assignment, even when the new value equals the old one.
        /// </summary>
        public int Slno
        {
            get { return _Slno; }
            set
            {
                _Slno = value;
                OnPropertyChanged("Slno");
            }
        }
        /// <summary>
        /// The backing field starts as an empty string, so a read before any set returns "" rather
        /// than null.
        /// </summary>
        public string BillNo
        {
            get { return _BillNo; }
            set
            {
                _BillNo = value;
                OnPropertyChanged("BillNo");
            }
        }
        public string PartyName
        {
            get { return _PartyName; }
            set
            {
                _PartyName = value;
                OnPropertyChanged("PartyName");
            }
        }
        public double BillAmount
        {
            get { return _BillAmount; }
            set
            {
                _BillAmount = value;
                OnPropertyChanged("BillAmount");
            }
        }
        public double OutStanding
        {
            get { return _OutStanding; }
            set
            {
                _OutStanding = value;
                OnPropertyChanged("OutStanding");
            }
        }
        public bool CashOrCredit
        {
            get { return _CashOrCredit; }
            set
            {
                _CashOrCredit = value;
                OnPropertyChanged("CashOrCredit");
            }
        }
        public bool IsLoaded
        {
            get { return _IsLoaded; }
            set
            {
                _IsLoaded = value;
                OnPropertyChanged("IsLoaded");
            }
        }
        public bool Cancel
        {
            get { return _Cancel; }
            set
            {
                _Cancel = value;
                OnPropertyChanged("Cancel");
            }
        }

        /// <summary>
        /// These are public fields, not properties, so replacing a table raises no notification.
        /// Both start empty, with no columns.
        /// </summary>
        public DataTable BillItems = new DataTable();
        public DataTable BillItemsAfterEdit = new DataTable();  // billitems after edit option

        /// <summary>
        /// Each row builds its own FetchData instance when it is constructed.
        /// </summary>
        FetchData GetData = new FetchData();
        private string _BillNo = string.Empty;
        private string _PartyName = string.Empty;
        /// <summary>
        /// The name passed in must match the property name exactly, or bindings on that property
        /// will not update. The handler is copied to a local so it cannot become null between the
        /// check and the call.
        /// </summary>
        protected void OnPropertyChanged(string name)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
        public LoadingUtilVchViewModel() { }

    }

    /// <summary>
    /// The collection signals adds and removals only. Edits to a row reach the view through that
    /// row's own PropertyChanged.
    /// </summary>
    public class LoadingUtilItemsCollection : ObservableCollection<LoadingUtilVchViewModel>
    {
        public LoadingUtilItemsCollection() { }
    }
}

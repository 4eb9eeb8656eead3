/*
 * Holds journal voucher lines for binding. Each JournalVchViewModel raises PropertyChanged when
 * its serial number, ledger name, side or amounts change, so a bound grid refreshes; LedgerId and
 * the two Update flags change without notice. JournalVchViewModelCollection adds nothing to
 * ObservableCollection and only names the line list.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LanvoLor
{
    /// <summary>
    /// One ledger line of a journal voucher: a debit or a credit amount on one ledger.
    /// </summary>
    public class JournalVchViewModel : INotifyPropertyChanged
    {
        private int _Slno;
        private string _LedgerName = string.Empty;
        private double _DebitAmount;
        private double _CreditAmount;
        /// <summary>
        /// New lines start on the debit side. IsDebit and the two amounts are independent
        /// properties, so changing IsDebit leaves both stored amounts as they were.
        /// </summary>
        private bool _IsDebit = true;

        public int Slno { get { return _Slno; } set { _Slno = value; OnPropertyChanged("Slno"); } }
        public int LedgerId { get; set; }
        public string LedgerName { get { return _LedgerName; } set { _LedgerName = value; OnPropertyChanged("LedgerName"); } }
        public bool IsDebit { get { return _IsDebit; } set { _IsDebit = value; OnPropertyChanged("IsDebit"); } }
        public double DebitAmount { get { return _DebitAmount; } set { _DebitAmount = value; OnPropertyChanged("DebitAmount"); } }
        public double CreditAmount { get { return _CreditAmount; } set { _CreditAmount = value; OnPropertyChanged("CreditAmount"); } }
        public bool UpdateRef { get; set; }
        public bool UpdateTaxRpt { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string name)
        {
            // Copying the event to a local first means a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }

    public class JournalVchViewModelCollection : ObservableCollection<JournalVchViewModel>
    {
    }
}

/*
 * Holds one voucher reference row for allocating an amount against its balance, and raises a
 * property-change notification on each write so a bound view refreshes. AdjAmt is the only
 * property with logic: it caps the adjusted amount at balance, keeps BalAmt equal to balance minus
 * the accepted amount, and is the only place that marks IsAdjusted.
 */
namespace LanvoLor
{
    public class VchRefAllocationViewModel : ViewModelBaseClass
    {
        string _Series = string.Empty;
        public string Series
        {
            get { return _Series; }
            set
            {
                _Series = value;
                OnPropertyChanged("Series");
            }
        }
        int _Vno;
        public int Vno
        {
            get { return _Vno; }
            set
            {
                _Vno = value;
                OnPropertyChanged("Vno");
            }
        }
        int _Finyear;
        public int Finyear
        {
            get { return _Finyear; }
            set
            {
                _Finyear = value;
                OnPropertyChanged("Finyear");
            }
        }
        int _Trn;
        public int Trn
        {
            get { return _Trn; }
            set
            {
                _Trn = value;
                OnPropertyChanged("Trn");
            }
        }
        int _ReferenceId;
        public int ReferenceId
        {
            get { return _ReferenceId; }
            set
            {
                _ReferenceId = value;
                OnPropertyChanged("ReferenceId");
            }
        }
        string _BillDate = string.Empty;
        public string BillDate
        {
            get { return _BillDate; }
            set
            {
                _BillDate = value;
                OnPropertyChanged("BillDate");
            }
        }
        double _balance;
        /// <summary>
        /// Changing balance does not recompute BalAmt or recheck AdjAmt, so balance should be set
        /// before AdjAmt.
        /// </summary>
        public double balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                OnPropertyChanged("balance");
            }
        }

        double _AdjAmt;
        public double AdjAmt
        {
            get { return _AdjAmt; }
            set
            {
                // Any value up to balance is accepted, including zero or a negative value. For
                // example, with balance 500, AdjAmt 200 gives BalAmt 300 and marks the row
                // adjusted, while AdjAmt 600 is rejected.
                if (value <= balance)
                {
                    _AdjAmt = value;
                    BalAmt = balance - AdjAmt;
                    _IsAdjusted = true;
                    OnPropertyChanged("AdjAmt");
                    // IsAdjusted has no setter, so its notification is raised here after the field
                    // is written directly.
                    OnPropertyChanged("IsAdjusted");
                }
                else
                {
                    // A rejected amount resets to zero and restores BalAmt to the full balance,
                    // leaving IsAdjusted as it was.
                    _AdjAmt = 0.0;
                    BalAmt = balance - AdjAmt;
                    OnPropertyChanged("AdjAmt");
                }
            }
        }

        double _BalAmt;
        /// <summary>
        /// The setter is public, but the next AdjAmt write overwrites any value set here.
        /// </summary>
        public double BalAmt
        {
            get { return _BalAmt; }
            set
            {
                _BalAmt = value;
                OnPropertyChanged("BalAmt");
            }
        }
        bool _IsAdjusted;
        public bool IsAdjusted
        {
            // Nothing in this class sets it back to false once an amount has been accepted.
            get { return _IsAdjusted; }

        }

        /// <summary>
        /// Empty, so no property change triggers any validation.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
}

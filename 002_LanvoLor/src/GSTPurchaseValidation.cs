/*
 * Holds one purchase-bill line's GST data, such as the party's GSTIN and state, the taxable amount
 * and the tax split, as properties that raise a change notification by name whenever they are set.
 * Setting TaxableAmt also recomputes ExpectedTaxTot from TaxPer, so TaxPer has to be assigned
 * first for that figure to be right. ValidateData recomputes the boolean flags VGSTIN, VTaxvalue
 * and VInterState from the current values, depending on which property name it receives. Those
 * flags start false and keep their last value until a matching property name is validated again.
 */
using System;

namespace LanvoLor
{
    /// <summary>
    /// Every setter stores the new value before raising its notification, so anything reacting to
    /// the notification already sees the updated value.
    /// </summary>
    public class GSTPurchaseValidation : ViewModelBaseClass
    {
        /// <summary>
        /// String fields start as empty rather than null, so comparisons and the GSTIN regex work
        /// before a caller assigns anything.
        /// </summary>
        private string _Series = string.Empty;
        public string Series
        {
            get { return _Series; }
            set
            {
                _Series = value;
                OnPropertyChanged("Series");
            }
        }
        private int _Vno;
        public int Vno
        {
            get { return _Vno; }
            set
            {
                _Vno = value;
                OnPropertyChanged("Vno");
            }
        }
        private string _BillDate = string.Empty;
        public string BillDate
        {
            get { return _BillDate; }
            set
            {
                _BillDate = value;
                OnPropertyChanged("BillDate");
            }
        }
        private string _LedgerName = string.Empty;
        public string LedgerName
        {
            get { return _LedgerName; }
            set
            {
                _LedgerName = value;
                OnPropertyChanged("LedgerName");
            }
        }
        private string _GSTIN = string.Empty;
        public string GSTIN
        {
            get { return _GSTIN; }
            set
            {
                _GSTIN = value;
                OnPropertyChanged("GSTIN");
            }
        }
        private string _StateName = string.Empty;
        public string StateName
        {
            get { return _StateName; }
            set
            {
                _StateName = value;
                OnPropertyChanged("StateName");
            }
        }
        private string _StateCode = string.Empty;
        public string StateCode
        {
            get { return _StateCode; }
            set
            {
                _StateCode = value;
                OnPropertyChanged("StateCode");
            }
        }
        private bool _IsInterState;
        public bool IsInterState
        {
            get { return _IsInterState; }
            set
            {
                _IsInterState = value;
                OnPropertyChanged("IsInterState");
            }
        }
        private double _BillTotal;
        public double BillTotal
        {
            get { return _BillTotal; }
            set
            {
                _BillTotal = value;
                OnPropertyChanged("BillTotal");
            }
        }
        private int _StateId;
        public int StateId
        {
            get { return _StateId; }
            set
            {
                _StateId = value;
                OnPropertyChanged("StateId");
            }
        }
        private int _PurchaseId;
        public int PurchaseId
        {
            get { return _PurchaseId; }
            set
            {
                _PurchaseId = value;
                OnPropertyChanged("PurchaseId");
            }
        }
        private string _ItemName = string.Empty;
        public string ItemName
        {
            get { return _ItemName; }
            set
            {
                _ItemName = value;
                OnPropertyChanged("ItemName");
            }
        }
        /// <summary>
        /// A whole-number percentage: 18 means 18 percent, because every formula here divides it by
        /// 100.
        /// </summary>
        private double _TaxPer;
        public double TaxPer
        {
            get { return _TaxPer; }
            set
            {
                _TaxPer = value;
                OnPropertyChanged("TaxPer");
            }
        }
        /// <summary>
        /// The tax total as entered on the bill, which ValidateData checks against the sum of the
        /// IGST, CGST and SGST amounts.
        /// </summary>
        private double _TaxTot;
        public double TaxTot
        {
            get { return _TaxTot; }
            set
            {
                _TaxTot = value;
                OnPropertyChanged("TaxTot");
            }
        }
        /// <summary>
        /// Only the TaxableAmt setter writes this, so changing TaxPer afterwards leaves it out of
        /// date until TaxableAmt is set again.
        /// </summary>
        private double _ExpectedTaxTot;
        public double ExpectedTaxTot
        {
            get { return _ExpectedTaxTot; }
            set
            {
                _ExpectedTaxTot = value;
                OnPropertyChanged("ExpectedTaxTot");
            }
        }
        private int _ItemSlno;
        public int ItemSlno
        {
            get { return _ItemSlno; }
            set { _ItemSlno = value; OnPropertyChanged("ItemSlno"); }
        }
        private int _ItemId;
        public int ItemId
        {
            get { return _ItemId; }
            set
            {
                _ItemId = value;
                OnPropertyChanged("ItemId");
            }
        }
        private string _UnitName = string.Empty;
        public string UnitName
        {
            get { return _UnitName; }
            set
            {
                _UnitName = value;
                OnPropertyChanged("UnitName");
            }
        }
        private string _UQCName = string.Empty;
        public string UQCName
        {
            get { return _UQCName; }
            set
            {
                _UQCName = value;
                OnPropertyChanged("UQCName");
            }
        }
        /// <summary>
        /// Chooses whether the GSTIN format check runs at all, so it should be set before GSTIN is
        /// validated.
        /// </summary>
        private bool _IsRegistered;
        public bool IsRegistered
        {
            get { return _IsRegistered; }
            set
            {
                _IsRegistered = value;
                OnPropertyChanged("IsRegistered");
            }
        }
        private string _HSNCode = string.Empty;
        public string HSNCode
        {
            get { return _HSNCode; }
            set { _HSNCode = value; OnPropertyChanged("HSNCode"); }
        }
        private double _TaxableAmt;
        public double TaxableAmt
        {
            get { return _TaxableAmt; }
            set
            {
                _TaxableAmt = value;
                // Uses TaxPer as it stands at this moment; for example, TaxPer 18 and TaxableAmt
                // 1234.56 give 1234.56 × 0.18 = 222.2208, stored as 222.22. The ExpectedTaxTot
                // notification fires before the TaxableAmt one.
                ExpectedTaxTot = Math.Round((TaxableAmt * (TaxPer / 100)), 2);
                OnPropertyChanged("TaxableAmt");
            }
        }
        private double _IGSTPer;
        public double IGSTPer
        {
            get { return _IGSTPer; }
            set
            {
                _IGSTPer = value;
                OnPropertyChanged("IGSTPer");
            }
        }
        private double _IGSTAmt;
        public double IGSTAmt
        {
            get { return _IGSTAmt; }
            set
            {
                _IGSTAmt = value;
                OnPropertyChanged("IGSTAmt");
            }
        }
        private double _CGSTPer;
        public double CGSTPer
        {
            get { return _CGSTPer; }
            set
            {
                _CGSTPer = value;
                OnPropertyChanged("CGSTPer");
            }
        }
        private double _CGSTAmt;
        public double CGSTAmt
        {
            get { return _CGSTAmt; }
            set
            {
                _CGSTAmt = value;
                OnPropertyChanged("CGSTAmt");
            }
        }
        private double _SGSTPer;
        public double SGSTPer
        {
            get { return _SGSTPer; }
            set
            {
                _SGSTPer = value;
                OnPropertyChanged("SGSTPer");
            }
        }
        private double _SGSTAmt;
        public double SGSTAmt
        {
            get { return _SGSTAmt; }
            set
            {
                _SGSTAmt = value;
                OnPropertyChanged("SGSTAmt");
            }
        }
        private double _CessPer;
        public double CessPer
        {
            get { return _CessPer; }
            set
            {
                _CessPer = value;
                OnPropertyChanged("CessPer");
            }
        }
        private double _CessAmt;
        public double CessAmt
        {
            get { return _CessAmt; }
            set
            {
                _CessAmt = value;
                OnPropertyChanged("CessAmt");
            }
        }
        /// <summary>
        /// Copies the company's state name once, when the object is created, so a later change to
        /// the company info does not reach existing instances.
        /// </summary>
        private string _CompState = HorizonMainClass.CompanyInfo.StateName;
        public string CompState
        {
            get { return _CompState; }
            set
            {
                _CompState = value;
                OnPropertyChanged("CompState");
            }
        }
        /// <summary>
        /// Result of the GSTIN check: true means the value passed, or that no check was needed.
        /// </summary>
        private bool _VGSTIN;
        public bool VGSTIN
        {
            get { return _VGSTIN; }
            set
            {
                _VGSTIN = value;
                OnPropertyChanged("VGSTIN");
            }
        }
        private bool _VTaxvalue;
        public bool VTaxvalue
        {
            get { return _VTaxvalue; }
            set
            {
                _VTaxvalue = value;
                OnPropertyChanged("VTaxvalue");
            }
        }
        /// <summary>
        /// Like VFormType and VHSN, this flag is never assigned by ValidateData, so it changes only
        /// when a caller sets it.
        /// </summary>
        private bool _VTaxType;
        public bool VTaxType
        {
            get { return _VTaxType; }
            set
            {
                _VTaxType = value;
                OnPropertyChanged("VTaxType");
            }
        }
        private bool _VInterState;
        public bool VInterState
        {
            get { return _VInterState; }
            set
            {
                _VInterState = value;
                OnPropertyChanged("VInterState");
            }
        }
        private bool _VFormType;
        public bool VFormType
        {
            get { return _VFormType; }
            set
            {
                _VFormType = value;
                OnPropertyChanged("VFormType");
            }
        }
        private bool _VHSN;
        public bool VHSN
        {
            get { return _VHSN; }
            set { _VHSN = value; OnPropertyChanged("VHSN"); }
        }
        /// <summary>
        /// Only four property names have a case here; any other name leaves every flag as it was.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
            switch (PropertyName)
            {
                case "GSTIN":
                    // An unregistered party needs no GSTIN, so the flag is set to true whatever
                    // the text is.
                    if (IsRegistered)
                    {
                        // Requires exactly 15 characters in this order: two digits, five uppercase
                        // letters, four digits, one uppercase letter, one character from 1 to 9 or
                        // A to Z, a literal Z, then one digit or uppercase letter. Matching is
                        // case-sensitive, so lowercase input fails, and an empty GSTIN fails as
                        // well.
                        System.Text.RegularExpressions.Regex re = new System.Text.RegularExpressions.Regex("^[0-9]{2}[A-Z]{5}[0-9]{4}[A-Z]{1}[1-9A-Z]{1}Z[0-9A-Z]{1}$");
                        System.Text.RegularExpressions.Match match = re.Match(GSTIN);
                        VGSTIN = match.Success;
                    }
                    else
                    {
                        VGSTIN = true;
                    }
                    break;
                case "TaxTot":
                    // Both sides are rounded to 2 decimals, so a sum such as 0.1 + 0.2 passes
                    // against a stored 0.3. Cess is not part of this sum.
                    VTaxvalue = Math.Round(TaxTot, 2) == Math.Round(IGSTAmt + CGSTAmt + SGSTAmt, 2);
                    break;
                case "TaxPer":
                    // Unlike the TaxTot case, both sides here are rounded to whole units with
                    // Math.Round's default to-even rule. For example, TaxableAmt 1000 at 18
                    // percent gives 180, and components of 90.4 and 90 sum to 180.4, which rounds
                    // to 180 and passes. The TaxTot and TaxPer cases both write VTaxvalue, so
                    // whichever ran last decides its value.
                    VTaxvalue = Math.Round(TaxableAmt * (TaxPer / 100)) == Math.Round(IGSTAmt + CGSTAmt + SGSTAmt);
                    break;
                case "IGSTAmt":
                    // When the party's state differs from CompState, TaxTot must equal IGSTAmt
                    // exactly, with no rounding, so 180 against 179.999 fails. When the states
                    // match, TaxTot must equal CGSTAmt plus SGSTAmt to 2 decimals, so 90 plus 90
                    // passes against 180. State names are compared by exact ordinal string
                    // comparison, and an empty StateName always yields false. The flag is
                    // recomputed only when IGSTAmt is validated, even though it also depends on
                    // TaxTot, StateName and the CGST and SGST amounts.
                    VInterState = (((CompState != StateName) && TaxTot == IGSTAmt) || ((CompState == StateName) && Math.Round(TaxTot, 2) == Math.Round(CGSTAmt + SGSTAmt, 2))) && StateName != "";
                    break;
            }
        }
    }
}

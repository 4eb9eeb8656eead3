/*
 * Holds one supplier invoice row: supplier identity, invoice details, tax paid under each head and
 * input tax credit availed. Each property wraps a private field, and its setter stores the value
 * and then calls OnPropertyChanged from ViewModelBaseClass with the property's name, so listeners
 * hear of every assignment, even one that leaves the value unchanged. No property checks, converts
 * or derives what it is given. Text fields start empty, amounts start at zero, and the eligibility
 * field starts at a fixed default.
 */
namespace LanvoLor
{
    /// <summary>
    ///  "GSTIN/UIN of Supplier",
    ///  "Invoice number",
    ///  "Invoice Date(DD/MM/YYYY)",
    ///  "Invoice Value",
    ///  "Place Of Supply",
    ///  "Reverse Charge(YES/NO)",
    ///  "Invoice Type",
    ///  "Rate",
    ///  "Taxable value",
    ///  "Integrated Tax Paid",
    ///  "Central Tax Paid",
    ///  "State/UT Tax Paid",
    ///  "Cess Paid",
    ///  "Eligiblity for ITC",
    ///  "Availed ITC Integrated Tax",
    ///  "Availed ITC Central Tax",
    ///  "Availed ITC State/UT Tax",
    ///  "Availed ITC Cess"
    /// </summary>

    public class B2BSuppliesData : ViewModelBaseClass
    {
        #region Variable Declaration
        private string _GSTINofSupplier = string.Empty;
        private string _InvoiceNumber = string.Empty;
        private string _Invoicedate = string.Empty;
        /// <summary>
        /// Amounts are binary doubles, so a value such as 0.1 is not stored exactly, and totals
        /// summed from many rows can be off by tiny fractions unless they are rounded.
        /// </summary>
        private double _InvoiceValue;
        private string _PartyName = string.Empty;
        private string _PlaceOfSupply = string.Empty;
        private string _ReverseCharge = string.Empty;
        private string _InvoiceType = string.Empty;
        private double _Rate;
        private double _TaxableValue;
        private double _IntegratedTaxPaid;
        private double _CentralTaxPaid;
        private double _StateUTTaxPaid;
        private double _CessPaid;
        /// <summary>
        /// Unlike the other text fields, this one starts as "Inputs", so a new row reports that
        /// eligibility until a caller sets another value.
        /// </summary>
        private string _EligibilityForITC = "Inputs";
        private double _AvailedITCIntegratedTax;
        private double _AvailedITCCentralTax;
        private double _AvailedITCStateUTTax;
        private double _AvailedITCCess;
        #endregion

        #region Property
        public string GSTINofSupplier
        {
            get
            {
                return _GSTINofSupplier;
            }
            set
            {
                _GSTINofSupplier = value;
                // The string passed here must match the property name exactly. If the property is
                // renamed and this string is not, listeners keep waiting on the old name. Every
                // setter below follows the same rule.
                OnPropertyChanged("GSTINofSupplier");
            }
        }
        /// <summary>
        /// Only this property carries CsvIgnore, and it is also the only property missing from the
        /// column list in the summary above.
        /// </summary>
        [CsvIgnore]
        public string PartyName
        {
            get
            {
                return _PartyName;
            }
            set
            {
                _PartyName = value;
                OnPropertyChanged("PartyName");
            }
        }
        public string InvoiceNumber
        {
            get
            {
                return _InvoiceNumber;
            }
            set
            {
                _InvoiceNumber = value;
                OnPropertyChanged("InvoiceNumber");
            }
        }
        public string Invoicedate
        {
            get
            {
                return _Invoicedate;
            }
            // The date is kept as text and never parsed, so a value in a format other than the
            // DD/MM/YYYY shown in the summary passes through unchanged.
            set
            {
                _Invoicedate = value;
                OnPropertyChanged("Invoicedate");
            }
        }
        public double InvoiceValue
        {
            get
            {
                return _InvoiceValue;
            }
            set
            {
                _InvoiceValue = value;
                OnPropertyChanged("InvoiceValue");
            }
        }
        public string PlaceOfSupply
        {
            get
            {
                return _PlaceOfSupply;
            }
            set
            {
                _PlaceOfSupply = value;
                OnPropertyChanged("PlaceOfSupply");
            }
        }
        public string ReverseCharge
        {
            get
            {
                return _ReverseCharge;
            }
            // Any string is accepted. Nothing limits it to the YES/NO form named in the summary,
            // and the case is not normalised.
            set
            {
                _ReverseCharge = value;
                OnPropertyChanged("ReverseCharge");
            }
        }
        public string InvoiceType
        {
            get
            {
                return _InvoiceType;
            }
            set
            {
                _InvoiceType = value;
                OnPropertyChanged("InvoiceType");
            }
        }
        /// <summary>
        /// Nothing in this class computes the tax fields from Rate and TaxableValue. Each is set on
        /// its own, so keeping them consistent is up to whoever fills the row.
        /// </summary>
        public double Rate
        {
            get
            {
                return _Rate;
            }
            set
            {
                _Rate = value;
                OnPropertyChanged("Rate");
            }
        }
        public double TaxableValue
        {
            get
            {
                return _TaxableValue;
            }
            set
            {
                _TaxableValue = value;
                OnPropertyChanged("TaxableValue");
            }
        }
        public double IntegratedTaxPaid
        {
            get
            {
                return _IntegratedTaxPaid;
            }
            set
            {
                _IntegratedTaxPaid = value;
                OnPropertyChanged("IntegratedTaxPaid");
            }
        }
        public double CentralTaxPaid
        {
            get
            {
                return _CentralTaxPaid;
            }
            set
            {
                _CentralTaxPaid = value;
                OnPropertyChanged("CentralTaxPaid");
            }
        }
        public double StateUTTaxPaid
        {
            get
            {
                return _StateUTTaxPaid;
            }
            set
            {
                _StateUTTaxPaid = value;
                OnPropertyChanged("StateUTTaxPaid");
            }
        }
        public double CessPaid
        {
            get
            {
                return _CessPaid;
            }
            set
            {
                _CessPaid = value;
                OnPropertyChanged("CessPaid");
            }
        }
        /// <summary>
        /// This field is free text with no check against a fixed set of values. Assigning an empty
        /// string replaces the "Inputs" default.
        /// </summary>
        public string EligibilityForITC
        {
            get
            {
                return _EligibilityForITC;
            }
            set
            {
                _EligibilityForITC = value;
                OnPropertyChanged("EligibilityForITC");
            }
        }
        /// <summary>
        /// The availed credit fields are set independently of the matching tax-paid fields. No rule
        /// here keeps an availed amount at or below what was paid, or ties it to EligibilityForITC.
        /// </summary>
        public double AvailedITCIntegratedTax
        {
            get
            {
                return _AvailedITCIntegratedTax;
            }
            set
            {
                _AvailedITCIntegratedTax = value;
                OnPropertyChanged("AvailedITCIntegratedTax");
            }
        }
        public double AvailedITCCentralTax
        {
            get
            {
                return _AvailedITCCentralTax;
            }
            set
            {
                _AvailedITCCentralTax = value;
                OnPropertyChanged("AvailedITCCentralTax");
            }
        }
        public double AvailedITCStateUTTax
        {
            get
            {
                return _AvailedITCStateUTTax;
            }
            set
            {
                _AvailedITCStateUTTax = value;
                OnPropertyChanged("AvailedITCStateUTTax");
            }
        }
        /// <summary>
        /// This is the last availed field, and it pairs with CessPaid in the same way that the
        /// other availed fields pair with their tax-paid fields.
        /// </summary>
        public double AvailedITCCess
        {
            get
            {
                return _AvailedITCCess;
            }
            set
            {
                _AvailedITCCess = value;
                OnPropertyChanged("AvailedITCCess");
            }
        }

        #endregion

        #region Method
        protected override void ValidateData(string PropertyName)
        {
        }
        #endregion
    }
}

/*
 * Holds bindable row objects for supply and sales tables, all derived from ViewModelBaseClass. In
 * every property the setter stores the new value in its backing field and then calls
 * OnPropertyChanged with the property's literal name. Five classes are plain value holders whose
 * ValidateData overrides do nothing, so they hold whatever callers assign. GSTSalesValidation also
 * keeps ExpectedTaxTot in step with TaxableAmt and TaxPer. Its ValidateData takes a property name
 * and recomputes one of the V-prefixed flags from the current field values, using the same literal
 * names that the setters raise.
 */
using System;
using System.Data.SQLite;

namespace LanvoLor
{
    /// <summary>
    /// One row of supplier invoice figures, with amounts stored as double and dates stored as plain
    /// strings that are never parsed. EligibilityForITC starts at "Inputs", and every other field
    /// starts empty or zero.
    /// </summary>
    public class B2BURSuppliesData : ViewModelBaseClass
    {
        string _SupplierName = string.Empty;
        public string SupplierName
        {
            get { return _SupplierName; }
            // The setter does not compare the new value with the old one, so assigning an
            // unchanged value still raises the change notification.
            set { _SupplierName = value; OnPropertyChanged("SupplierName"); }
        }
        string _InvoiceNumber = string.Empty;
        public string InvoiceNumber
        {
            get { return _InvoiceNumber; }
            set { _InvoiceNumber = value; OnPropertyChanged("InvoiceNumber"); }
        }
        /// <summary>
        /// The date is kept as free text, and nothing here checks its format, so any string a
        /// caller assigns is stored.
        /// </summary>
        string _Invoicedate = string.Empty;
        public string Invoicedate
        {
            get { return _Invoicedate; }
            set { _Invoicedate = value; OnPropertyChanged("Invoicedate"); }
        }
        /// <summary>
        /// InvoiceValue, TaxableValue and the four paid tax amounts are independent fields, and
        /// nothing in this class derives one from another or checks that they add up.
        /// </summary>
        double _InvoiceValue = 0;
        public double InvoiceValue
        {
            get { return _InvoiceValue; }
            set { _InvoiceValue = value; OnPropertyChanged("InvoiceValue"); }
        }
        string _PlaceOfSupply = string.Empty;
        public string PlaceOfSupply
        {
            get { return _PlaceOfSupply; }
            set { _PlaceOfSupply = value; OnPropertyChanged("PlaceOfSupply"); }
        }
        string _SupplyType = string.Empty;
        public string SupplyType
        {
            get { return _SupplyType; }
            set { _SupplyType = value; OnPropertyChanged("SupplyType"); }
        }
        double _Rate = 0;
        public double Rate
        {
            get { return _Rate; }
            set { _Rate = value; OnPropertyChanged("Rate"); }
        }
        double _TaxableValue = 0;
        public double TaxableValue
        {
            get { return _TaxableValue; }
            set { _TaxableValue = value; OnPropertyChanged("TaxableValue"); }
        }

        double _IntegratedTaxPaid = 0;
        public double IntegratedTaxPaid
        {
            get { return _IntegratedTaxPaid; }
            set { _IntegratedTaxPaid = value; OnPropertyChanged("IntegratedTaxPaid"); }
        }
        double _CentralTaxPaid = 0;
        public double CentralTaxPaid
        {
            get { return _CentralTaxPaid; }
            set { _CentralTaxPaid = value; OnPropertyChanged("CentralTaxPaid"); }
        }
        double _StateUTTaxPaid = 0;
        public double StateUTTaxPaid
        {
            get { return _StateUTTaxPaid; }
            set { _StateUTTaxPaid = value; OnPropertyChanged("StateUTTaxPaid"); }
        }
        double _CessPaid = 0;
        public double CessPaid
        {
            get { return _CessPaid; }
            set { _CessPaid = value; OnPropertyChanged("CessPaid"); }
        }
        /// <summary>
        /// This is the only field in the row that starts with a non-empty value, so a new row
        /// already carries "Inputs" before anything is assigned.
        /// </summary>
        string _EligibilityForITC = "Inputs";
        public string EligibilityForITC
        {
            get { return _EligibilityForITC; }
            set { _EligibilityForITC = value; OnPropertyChanged("EligibilityForITC"); }
        }
        double _AvailedITCIntegratedTax = 0;
        public double AvailedITCIntegratedTax
        {
            get { return _AvailedITCIntegratedTax; }
            set { _AvailedITCIntegratedTax = value; OnPropertyChanged("AvailedITCIntegratedTax"); }
        }
        double _AvailedITCCentralTax = 0;
        public double AvailedITCCentralTax
        {
            get { return _AvailedITCCentralTax; }
            set { _AvailedITCCentralTax = value; OnPropertyChanged("AvailedITCCentralTax"); }
        }
        double _AvailedITCStateUTTax = 0;
        public double AvailedITCStateUTTax
        {
            get { return _AvailedITCStateUTTax; }
            set { _AvailedITCStateUTTax = value; OnPropertyChanged("AvailedITCStateUTTax"); }
        }
        double _AvailedITCCess = 0;
        public double AvailedITCCess
        {
            get { return _AvailedITCCess; }
            set { _AvailedITCCess = value; OnPropertyChanged("AvailedITCCess"); }
        }
        /// <summary>
        /// The override is empty, so no property of this row is checked, and bad input stays as
        /// entered.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
    /// <summary>
    /// One note or refund voucher row that is linked to a supplier identified by GSTINofSupplier.
    /// Unlike GSTSalesValidation, this class does not run a pattern check on that value.
    /// </summary>
    public class CDNRSuppliesData : ViewModelBaseClass
    {
        string _GSTINofSupplier = string.Empty;
        public string GSTINofSupplier
        {
            get { return _GSTINofSupplier; }
            set { _GSTINofSupplier = value; OnPropertyChanged("GSTINofSupplier"); }
        }
        string _NoteRefundVoucherNumber = string.Empty;
        public string NoteRefundVoucherNumber
        {
            get { return _NoteRefundVoucherNumber; }
            set { _NoteRefundVoucherNumber = value; OnPropertyChanged("NoteRefundVoucherNumber"); }
        }
        string _NoteRefundVoucherdate = string.Empty;
        public string NoteRefundVoucherdate
        {
            get { return _NoteRefundVoucherdate; }
            set { _NoteRefundVoucherdate = value; OnPropertyChanged("NoteRefundVoucherdate"); }
        }
        string _InvoiceAdvancePaymentVoucherNumber = string.Empty;
        public string InvoiceAdvancePaymentVoucherNumber
        {
            get { return _InvoiceAdvancePaymentVoucherNumber; }
            set { _InvoiceAdvancePaymentVoucherNumber = value; OnPropertyChanged("InvoiceAdvancePaymentVoucherNumber"); }
        }
        string _InvoiceAdvancePaymentVoucherdate = string.Empty;
        public string InvoiceAdvancePaymentVoucherdate
        {
            get { return _InvoiceAdvancePaymentVoucherdate; }
            set { _InvoiceAdvancePaymentVoucherdate = value; OnPropertyChanged("InvoiceAdvancePaymentVoucherdate"); }
        }
        /// <summary>
        /// PreGST is a string rather than a bool, so whatever text the caller assigns is kept
        /// unchanged.
        /// </summary>
        string _PreGST = string.Empty;
        public string PreGST
        {
            get { return _PreGST; }
            set { _PreGST = value; OnPropertyChanged("PreGST"); }
        }
        string _DocumentType = string.Empty;
        public string DocumentType
        {
            get { return _DocumentType; }
            set { _DocumentType = value; OnPropertyChanged("DocumentType"); }
        }
        string _ReasonForIssuingdocument = string.Empty;
        public string ReasonForIssuingdocument
        {
            get { return _ReasonForIssuingdocument; }
            set { _ReasonForIssuingdocument = value; OnPropertyChanged("ReasonForIssuingdocument"); }
        }
        string _SupplyType = string.Empty;
        public string SupplyType
        {
            get { return _SupplyType; }
            set { _SupplyType = value; OnPropertyChanged("SupplyType"); }
        }
        /// <summary>
        /// The voucher value is kept separately from TaxableValue and the tax amounts, and no code
        /// here keeps them consistent with each other.
        /// </summary>
        double _NoteRefundVoucherValue = 0;
        public double NoteRefundVoucherValue
        {
            get { return _NoteRefundVoucherValue; }
            set { _NoteRefundVoucherValue = value; OnPropertyChanged("NoteRefundVoucherValue"); }
        }
        double _Rate = 0;
        public double Rate
        {
            get { return _Rate; }
            set { _Rate = value; OnPropertyChanged("Rate"); }
        }
        double _TaxableValue = 0;
        public double TaxableValue
        {
            get { return _TaxableValue; }
            set { _TaxableValue = value; OnPropertyChanged("TaxableValue"); }
        }

        double _IntegratedTaxPaid = 0;
        public double IntegratedTaxPaid
        {
            get { return _IntegratedTaxPaid; }
            set { _IntegratedTaxPaid = value; OnPropertyChanged("IntegratedTaxPaid"); }
        }
        double _CentralTaxPaid = 0;
        public double CentralTaxPaid
        {
            get { return _CentralTaxPaid; }
            set { _CentralTaxPaid = value; OnPropertyChanged("CentralTaxPaid"); }
        }
        double _StateUTTaxPaid = 0;
        public double StateUTTaxPaid
        {
            get { return _StateUTTaxPaid; }
            set { _StateUTTaxPaid = value; OnPropertyChanged("StateUTTaxPaid"); }
        }
        double _CessPaid = 0;
        public double CessPaid
        {
            get { return _CessPaid; }
            set { _CessPaid = value; OnPropertyChanged("CessPaid"); }
        }
        /// <summary>
        /// This defaults to "Inputs", the same default used by the other supply rows in the file.
        /// </summary>
        string _EligibilityForITC = "Inputs";
        public string EligibilityForITC
        {
            get { return _EligibilityForITC; }
            set { _EligibilityForITC = value; OnPropertyChanged("EligibilityForITC"); }
        }
        double _AvailedITCIntegratedTax = 0;
        public double AvailedITCIntegratedTax
        {
            get { return _AvailedITCIntegratedTax; }
            set { _AvailedITCIntegratedTax = value; OnPropertyChanged("AvailedITCIntegratedTax"); }
        }
        double _AvailedITCCentralTax = 0;
        public double AvailedITCCentralTax
        {
            get { return _AvailedITCCentralTax; }
            set { _AvailedITCCentralTax = value; OnPropertyChanged("AvailedITCCentralTax"); }
        }
        double _AvailedITCStateUTTax = 0;
        public double AvailedITCStateUTTax
        {
            get { return _AvailedITCStateUTTax; }
            set { _AvailedITCStateUTTax = value; OnPropertyChanged("AvailedITCStateUTTax"); }
        }
        double _AvailedITCCess = 0;
        public double AvailedITCCess
        {
            get { return _AvailedITCCess; }
            set { _AvailedITCCess = value; OnPropertyChanged("AvailedITCCess"); }
        }
        /// <summary>
        /// The override is empty, so none of this row's values are validated.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
    /// <summary>
    /// Has the same shape as CDNRSuppliesData without a supplier GSTIN field, and its voucher
    /// properties are named NoteVoucher... instead of NoteRefundVoucher....
    /// </summary>
    public class CDNRURSuppliesData : ViewModelBaseClass
    {
        string _NoteVoucherNumber = string.Empty;
        public string NoteVoucherNumber
        {
            get { return _NoteVoucherNumber; }
            set { _NoteVoucherNumber = value; OnPropertyChanged("NoteVoucherNumber"); }
        }
        string _NoteVoucherdate = string.Empty;
        public string NoteVoucherdate
        {
            get { return _NoteVoucherdate; }
            set { _NoteVoucherdate = value; OnPropertyChanged("NoteVoucherdate"); }
        }
        /// <summary>
        /// The property name ends in a lowercase "number", unlike
        /// InvoiceAdvancePaymentVoucherNumber in CDNRSuppliesData. Code or bindings that look
        /// properties up by name must use each class's own spelling.
        /// </summary>
        string _InvoiceAdvancePaymentVouchernumber = string.Empty;
        public string InvoiceAdvancePaymentVouchernumber
        {
            get { return _InvoiceAdvancePaymentVouchernumber; }
            set { _InvoiceAdvancePaymentVouchernumber = value; OnPropertyChanged("InvoiceAdvancePaymentVouchernumber"); }
        }
        string _InvoiceAdvancePaymentVoucherdate = string.Empty;
        public string InvoiceAdvancePaymentVoucherdate
        {
            get { return _InvoiceAdvancePaymentVoucherdate; }
            set { _InvoiceAdvancePaymentVoucherdate = value; OnPropertyChanged("InvoiceAdvancePaymentVoucherdate"); }
        }
        string _PreGST = string.Empty;
        public string PreGST
        {
            get { return _PreGST; }
            set { _PreGST = value; OnPropertyChanged("PreGST"); }
        }
        string _DocumentType = string.Empty;
        public string DocumentType
        {
            get { return _DocumentType; }
            set { _DocumentType = value; OnPropertyChanged("DocumentType"); }
        }
        string _ReasonForIssuingdocument = string.Empty;
        public string ReasonForIssuingdocument
        {
            get { return _ReasonForIssuingdocument; }
            set { _ReasonForIssuingdocument = value; OnPropertyChanged("ReasonForIssuingdocument"); }
        }
        string _SupplyType = string.Empty;
        public string SupplyType
        {
            get { return _SupplyType; }
            set { _SupplyType = value; OnPropertyChanged("SupplyType"); }
        }
        /// <summary>
        /// This value is independent of TaxableValue and the tax amounts, and nothing here
        /// recomputes it.
        /// </summary>
        double _NoteVoucherValue = 0;
        public double NoteVoucherValue
        {
            get { return _NoteVoucherValue; }
            set { _NoteVoucherValue = value; OnPropertyChanged("NoteVoucherValue"); }
        }
        double _Rate = 0;
        public double Rate
        {
            get { return _Rate; }
            set { _Rate = value; OnPropertyChanged("Rate"); }
        }
        double _TaxableValue = 0;
        public double TaxableValue
        {
            get { return _TaxableValue; }
            set { _TaxableValue = value; OnPropertyChanged("TaxableValue"); }
        }

        double _IntegratedTaxPaid = 0;
        public double IntegratedTaxPaid
        {
            get { return _IntegratedTaxPaid; }
            set { _IntegratedTaxPaid = value; OnPropertyChanged("IntegratedTaxPaid"); }
        }
        double _CentralTaxPaid = 0;
        public double CentralTaxPaid
        {
            get { return _CentralTaxPaid; }
            set { _CentralTaxPaid = value; OnPropertyChanged("CentralTaxPaid"); }
        }
        double _StateUTTaxPaid = 0;
        public double StateUTTaxPaid
        {
            get { return _StateUTTaxPaid; }
            set { _StateUTTaxPaid = value; OnPropertyChanged("StateUTTaxPaid"); }
        }
        double _CessPaid = 0;
        public double CessPaid
        {
            get { return _CessPaid; }
            set { _CessPaid = value; OnPropertyChanged("CessPaid"); }
        }
        /// <summary>
        /// This also defaults to "Inputs", so an untouched row reports that value.
        /// </summary>
        string _EligibilityForITC = "Inputs";
        public string EligibilityForITC
        {
            get { return _EligibilityForITC; }
            set { _EligibilityForITC = value; OnPropertyChanged("EligibilityForITC"); }
        }
        double _AvailedITCIntegratedTax = 0;
        public double AvailedITCIntegratedTax
        {
            get { return _AvailedITCIntegratedTax; }
            set { _AvailedITCIntegratedTax = value; OnPropertyChanged("AvailedITCIntegratedTax"); }
        }
        double _AvailedITCCentralTax = 0;
        public double AvailedITCCentralTax
        {
            get { return _AvailedITCCentralTax; }
            set { _AvailedITCCentralTax = value; OnPropertyChanged("AvailedITCCentralTax"); }
        }
        double _AvailedITCStateUTTax = 0;
        public double AvailedITCStateUTTax
        {
            get { return _AvailedITCStateUTTax; }
            set { _AvailedITCStateUTTax = value; OnPropertyChanged("AvailedITCStateUTTax"); }
        }
        double _AvailedITCCess = 0;
        public double AvailedITCCess
        {
            get { return _AvailedITCCess; }
            set { _AvailedITCCess = value; OnPropertyChanged("AvailedITCCess"); }
        }
        /// <summary>
        /// The override is empty, so nothing in this row is checked.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
    /// <summary>
    /// Holds a Description and four separate amounts. No total is derived from them, so any sum has
    /// to be computed by the code that reads the row.
    /// </summary>
    public class EXEMPSuppliesData : ViewModelBaseClass
    {
        string _Description = string.Empty;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; OnPropertyChanged("Description"); }
        }
        double _Compositiontaxableperson = 0;
        public double Compositiontaxableperson
        {
            get { return _Compositiontaxableperson; }
            set { _Compositiontaxableperson = value; OnPropertyChanged("Compositiontaxableperson"); }
        }
        double _NilRatedSupplies = 0;
        public double NilRatedSupplies
        {
            get { return _NilRatedSupplies; }
            set { _NilRatedSupplies = value; OnPropertyChanged("NilRatedSupplies"); }
        }
        double _Exempted = 0;
        public double Exempted
        {
            get { return _Exempted; }
            set { _Exempted = value; OnPropertyChanged("Exempted"); }
        }
        double _Non_GSTsupplies = 0;
        public double Non_GSTsupplies
        {
            get { return _Non_GSTsupplies; }
            set { _Non_GSTsupplies = value; OnPropertyChanged("Non_GSTsupplies"); }
        }
        /// <summary>
        /// The override is empty, so the amounts are not checked for sign or range.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
    /// <summary>
    /// One summary row per HSN value, with quantity, totals and four tax amounts all stored
    /// independently. Nothing here computes TotalValue from TaxableValue plus taxes.
    /// </summary>
    public class HSNSummarySupplies : ViewModelBaseClass
    {
        string _HSN = string.Empty;
        public string HSN
        {
            get { return _HSN; }
            set { _HSN = value; OnPropertyChanged("HSN"); }
        }
        string _Description = string.Empty;
        public string Description
        {
            get { return _Description; }
            set { _Description = value; OnPropertyChanged("Description"); }
        }
        /// <summary>
        /// The UQC text is stored as given and is not checked against any list.
        /// </summary>
        string _UQC = string.Empty;
        public string UQC
        {
            get { return _UQC; }
            set { _UQC = value; OnPropertyChanged("UQC"); }
        }
        double _TotalQuantity = 0;
        public double TotalQuantity
        {
            get { return _TotalQuantity; }
            set { _TotalQuantity = value; OnPropertyChanged("TotalQuantity"); }
        }
        double _TotalValue = 0;
        public double TotalValue
        {
            get { return _TotalValue; }
            set { _TotalValue = value; OnPropertyChanged("TotalValue"); }
        }
        double _TaxableValue = 0;
        public double TaxableValue
        {
            get { return _TaxableValue; }
            set { _TaxableValue = value; OnPropertyChanged("TaxableValue"); }
        }

        double _IntegratedTaxAmount = 0;
        public double IntegratedTaxAmount
        {
            get { return _IntegratedTaxAmount; }
            set { _IntegratedTaxAmount = value; OnPropertyChanged("IntegratedTaxAmount"); }
        }
        double _CentralTaxAmount = 0;
        public double CentralTaxAmount
        {
            get { return _CentralTaxAmount; }
            set { _CentralTaxAmount = value; OnPropertyChanged("CentralTaxAmount"); }
        }
        double _StateUTTaxAmount = 0;
        public double StateUTTaxAmount
        {
            get { return _StateUTTaxAmount; }
            set { _StateUTTaxAmount = value; OnPropertyChanged("StateUTTaxAmount"); }
        }
        double _CessAmount = 0;
        public double CessAmount
        {
            get { return _CessAmount; }
            set { _CessAmount = value; OnPropertyChanged("CessAmount"); }
        }
        /// <summary>
        /// The override is empty, so summary rows are never flagged.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
    /// <summary>
    /// One sales line, identified by Series, Vno and ItemSlno, together with the figures its checks
    /// need. ExpectedTaxTot is recomputed whenever TaxableAmt or TaxPer is set. The V-prefixed
    /// flags start false, so a row reads as failing each check until ValidateData sets its flag.
    /// </summary>
    public class GSTSalesValidation : ViewModelBaseClass
    {
        string _Series = string.Empty;
        public string Series {
            get { return _Series; }
            set { _Series = value; OnPropertyChanged("Series"); }
        }
        int _Vno = 0;
        public int Vno
        {
            get { return _Vno; }
            set { _Vno = value; OnPropertyChanged("Vno"); }
        }
        string _BillDate = string.Empty;
        public string BillDate
        {
            get { return _BillDate; }
            set { _BillDate = value; OnPropertyChanged("BillDate"); }
        }
        string _LedgerName = string.Empty;
        public string LedgerName {
            get { return _LedgerName; }
            set { _LedgerName = value; OnPropertyChanged("LedgerName"); }
        }
        string _GSTIN = string.Empty;
        public string GSTIN
        {
            get { return _GSTIN; }
            set { _GSTIN = value; OnPropertyChanged("GSTIN"); }
        }
        string _StateName = string.Empty;
        public string StateName {
            get { return _StateName; }
            set { _StateName = value; OnPropertyChanged("StateName"); }
        }       
        string _StateCode = string.Empty;
        public string StateCode {
            get { return _StateCode; }
            set { _StateCode = value; OnPropertyChanged("StateCode"); }
        }
        /// <summary>
        /// The VInterState check does not read IsInterState. It decides from CompState and
        /// StateName, so this flag and VInterState can disagree.
        /// </summary>
        bool _IsInterState = false;
        public bool IsInterState {
            get { return _IsInterState; }
            set { _IsInterState = value; OnPropertyChanged("IsInterState"); }
        }
        /// <summary>
        /// The GSTIN branch of ValidateData reads this value at the moment it runs. If IsRegistered
        /// changes afterwards, VGSTIN keeps its old value until ValidateData is given "GSTIN"
        /// again.
        /// </summary>
        bool _IsRegistered = false;
        public bool IsRegistered
        {
            get { return _IsRegistered; }
            set { _IsRegistered = value; OnPropertyChanged("IsRegistered"); }
        }
        double _BillTotal = 0;
        public double BillTotal {
            get { return _BillTotal; }
            set { _BillTotal = value; OnPropertyChanged("BillTotal"); }
        }
        int _StateId = 0;
        public int StateId {
            get { return _StateId; }
            set { _StateId = value; OnPropertyChanged("StateId"); }
        }
        int _SalesId = 0;
        public int SalesId
        {
            get { return _SalesId; }
            set { _SalesId = value; OnPropertyChanged("SalesId"); }
        }
        string _FormType = string.Empty;
        public string FormType {
            get { return _FormType; }
            set { _FormType = value; OnPropertyChanged("FormType"); }
        }
        string _ItemName = string.Empty;
        public string ItemName
        {
            get { return _ItemName; }
            set { _ItemName = value; OnPropertyChanged("ItemName"); }
        }
        string _HSNCode = string.Empty;
        public string HSNCode {
            get { return _HSNCode; }
            set { _HSNCode = value; OnPropertyChanged("HSNCode"); }
        }
        /// <summary>
        /// The new rate is stored before ExpectedTaxTot is recomputed, so the recompute uses it.
        /// For example, with TaxableAmt 1000 and TaxPer 18, ExpectedTaxTot becomes Math.Round(1000
        /// * 0.18, 2) = 180.00.
        /// </summary>
        double _TaxPer = 0;
        public double TaxPer
        {
            get { return _TaxPer; }
            set { _TaxPer = value; OnPropertyChanged("TaxPer");
                // Assigning through the ExpectedTaxTot property raises that property's own
                // notification. The following call then raises "TaxableAmt" as well, even though
                // TaxableAmt has not changed.
                ExpectedTaxTot = Math.Round(TaxableAmt * (TaxPer / 100),2);
                OnPropertyChanged("TaxableAmt");
            }
        }
        /// <summary>
        /// TaxTot is the total as entered and is never derived here. The TaxTot and IGSTAmt checks
        /// compare it against the individual tax amounts.
        /// </summary>
        double _TaxTot = 0;
        public double TaxTot
        {
            get { return _TaxTot; }
            set { _TaxTot = value; OnPropertyChanged("TaxTot");}
        }
        /// <summary>
        /// This value is publicly settable, but a later change to TaxableAmt or TaxPer overwrites
        /// any value set directly.
        /// </summary>
        double _ExpectedTaxTot = 0;
        public double ExpectedTaxTot
        {
            get { return _ExpectedTaxTot; }
            set { _ExpectedTaxTot = value; OnPropertyChanged("ExpectedTaxTot"); }
        }
        int _ItemSlno = 0;
        public int ItemSlno
        {
            get { return _ItemSlno; }
            set { _ItemSlno = value; OnPropertyChanged("ItemSlno"); }
        }
        int _ItemId = 0;
        public int ItemId
        {
            get { return _ItemId; }
            set { _ItemId = value; OnPropertyChanged("ItemId"); }
        }
        string _UnitName = string.Empty;
        public string UnitName
        {
            get { return _UnitName; }
            set { _UnitName = value; OnPropertyChanged("UnitName"); }
        }
        string _UQCName = string.Empty;
        /// <summary>
        /// The UQC name is stored as text, and no validation branch reads it.
        /// </summary>
        public string UQCName { get { return _UQCName; } set { _UQCName = value; OnPropertyChanged("UQCName"); } }
        /// <summary>
        /// The setter stores the new amount first and then recomputes ExpectedTaxTot from it and
        /// the current TaxPer. For example, 250.50 at 12 percent gives 30.06.
        /// </summary>
        double _TaxableAmt = 0;
        public double TaxableAmt
        {
            get { return _TaxableAmt; }
            set { _TaxableAmt = value;
                // Math.Round with two digits uses the default to-even rule for exact midpoints.
                // While TaxPer is 0, the result is 0 whatever the amount.
                ExpectedTaxTot = Math.Round(TaxableAmt * (TaxPer / 100), 2);
                OnPropertyChanged("TaxableAmt");
            }
        }
        /// <summary>
        /// None of the four percentage fields is read by ValidateData. Only the amounts and TaxPer
        /// take part in the checks.
        /// </summary>
        double _IGSTPer = 0;
        public double IGSTPer
        {
            get { return _IGSTPer; }
            set { _IGSTPer= value; OnPropertyChanged("IGSTPer"); }
        }
        double _IGSTAmt = 0;
        public double IGSTAmt
        {
            get { return _IGSTAmt; }
            set { _IGSTAmt = value; OnPropertyChanged("IGSTAmt"); }
        }
        double _CGSTPer = 0;
        public double CGSTPer
        {
            get { return _CGSTPer; }
            set { _CGSTPer = value; OnPropertyChanged("CGSTPer"); }
        }
        double _CGSTAmt = 0;
        public double CGSTAmt
        {
            get { return _CGSTAmt; }
            set { _CGSTAmt = value; OnPropertyChanged("CGSTAmt"); }
        }
        double _SGSTPer = 0;
        public double SGSTPer
        {
            get { return _SGSTPer; }
            set { _SGSTPer = value; OnPropertyChanged("SGSTPer"); }
        }
        double _SGSTAmt = 0;
        public double SGSTAmt
        {
            get { return _SGSTAmt; }
            set { _SGSTAmt = value; OnPropertyChanged("SGSTAmt"); }
        }
        double _CessPer = 0;
        public double CessPer
        {
            get { return _CessPer; }
            set { _CessPer = value; OnPropertyChanged("CessPer"); }
        }
        /// <summary>
        /// CessAmt is excluded from both tax sums in ValidateData, so a non-zero cess does not
        /// affect VTaxvalue or VInterState.
        /// </summary>
        double _CessAmt = 0;
        public double CessAmt
        {
            get { return _CessAmt; }
            set { _CessAmt = value; OnPropertyChanged("CessAmt"); }
        }
        /// <summary>
        /// The company state is copied when each row is constructed. A later change to
        /// HorizonMainClass.CompanyInfo.StateName is not seen by an existing row unless CompState
        /// is assigned.
        /// </summary>
        string _CompState = HorizonMainClass.CompanyInfo.StateName;
        public string CompState { get { return _CompState; } set { _CompState = value; OnPropertyChanged("CompState"); } }
        /// <summary>
        /// ValidateData assigns only VGSTIN, VTaxvalue and VInterState. VTaxType, VFormType and
        /// VHSN keep their false default unless other code sets them.
        /// </summary>
        bool _VGSTIN = false;
        public bool VGSTIN { get { return _VGSTIN; } set { _VGSTIN = value; OnPropertyChanged("VGSTIN"); } }
        bool _VTaxvalue = false;
        public bool VTaxvalue { get { return _VTaxvalue; } set { _VTaxvalue = value; OnPropertyChanged("VTaxvalue"); } }
        bool _VTaxType = false;
        public bool VTaxType { get { return _VTaxType; } set { _VTaxType = value; OnPropertyChanged("VTaxType"); } }
        bool _VInterState = false;
        public bool VInterState { get { return _VInterState; } set { _VInterState = value; OnPropertyChanged("VInterState"); } }
        bool _VFormType = false;
        public bool VFormType { get { return _VFormType; } set { _VFormType = value; OnPropertyChanged("VFormType"); } }
        bool _VHSN = false;
        public bool VHSN { get { return _VHSN; } set { _VHSN = value; OnPropertyChanged("VHSN"); } }
        /// <summary>
        /// Checks the value of the given property name. Each branch replaces one flag entirely, and
        /// any name not listed leaves every flag unchanged. The TaxTot and TaxPer branches both
        /// write VTaxvalue, so whichever of them ran last decides its value.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
            // This branch runs only for the exact, case-sensitive name "GSTIN".
            if ((PropertyName == "GSTIN") )
            {
                if (IsRegistered)
                {
                    // The pattern describes a run of 15 characters: 2 digits, 5 letters, 4 digits,
                    // a letter, then a digit from 1 to 9 or a letter, an uppercase Z and a final
                    // letter or digit. Lowercase letters are accepted everywhere except the Z.
                    System.Text.RegularExpressions.Regex gstinRegEx = new System.Text.RegularExpressions.Regex(@"[0-9]{2}[a-zA-Z]{5}[0-9]{4}[a-zA-Z]{1}[1-9A-Za-z]{1}[Z]{1}[0-9a-zA-Z]{1}");
                    // Match searches the whole string, so text that contains such a run with other
                    // characters before or after it also succeeds. An empty GSTIN, which is the
                    // default, fails.
                    var match = gstinRegEx.Match(GSTIN);
                    // The flag simply mirrors match.Success.
                    VGSTIN = match.Success ? true : false;
                }
                else
                {
                    // For an unregistered party, any GSTIN value, including an empty one, passes.
                    VGSTIN = true;
                }
            }
            else if (PropertyName == "TaxTot")
            {
                // Both sides are rounded to 2 decimals before they are compared. A TaxTot of 180
                // passes against IGST 0, CGST 90 and SGST 90. Cess is not included.
                VTaxvalue = Math.Round(TaxTot, 2) == Math.Round(IGSTAmt + CGSTAmt + SGSTAmt, 2) ? true : false;
            }
            else if (PropertyName == "TaxPer")
            {
                // This compares the tax expected from the rate with the sum of the three parts,
                // both rounded to 2 decimals, and passes while the two differ by at most 0.02 in
                // either direction. For example, TaxableAmt 1000 at TaxPer 18 gives 180.00.
                // Parts of 90 and 90 give a difference of 0, which passes, and parts of 89.97 and
                // 89.99 give a difference of 0.04, which fails. Cess is not part of the sum.
                VTaxvalue = (Math.Abs(Math.Round((TaxableAmt * (TaxPer / 100)),2) - Math.Round((IGSTAmt + CGSTAmt + SGSTAmt),2)) <= 0.02 )? true : false;
            }
            else if (PropertyName == "IGSTAmt")
            {
                // Passes only when StateName is non-empty and one of two cases holds. If the row's
                // state differs from CompState, TaxTot must equal IGSTAmt exactly, without
                // rounding. If the states are equal, TaxTot and CGSTAmt + SGSTAmt must agree after
                // rounding to 2 decimals. For example, in the same state TaxTot 180 with CGST 90
                // and SGST 90 passes, but TaxTot 180 with IGST 180 fails. The states are compared
                // with ordinal, case-sensitive string equality.
                VInterState = (((CompState != StateName && TaxTot == IGSTAmt) || (CompState == StateName && Math.Round(TaxTot, 2) == Math.Round(CGSTAmt + SGSTAmt, 2))) && (StateName != "")) ? true : false;
            }
        }
    }    
}

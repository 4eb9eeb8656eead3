/*
 * Holds a tax configuration and its component lines, loads them from the database, and flattens
 * them back into one table parameter for saving. Loading reads every detail row for the
 * configuration id and files each row into one of eight collections, chosen by transaction type
 * and the inter-state flag. Saving concatenates the eight collections in a fixed order and
 * converts that projection into a DataTable for the structured @TaxConfDet parameter. The detail
 * class notifies only on the assessable-value formula, so a formula written back from the dialog
 * shows in its grid cell. Construction sets the id and save mode before loading, because the load
 * query is keyed on the id.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// One component line of a tax configuration for one transaction type (S, P, C, D) and one of
    /// local or inter-state. AssesableValueFormula is built with FormulaGeneratorDlg.
    /// </summary>
    public class TaxConfigurationDetailViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts empty rather than null, so a line with no formula still projects a string into
        /// the saved table.
        /// </summary>
        private string _AssesableValueFormula = string.Empty;

        public string TransactionType { get; set; }
        public bool IsInterState { get; set; }
        public int TaxComponentId { get; set; }
        public string TaxComponentName { get; set; }
        public double Rate { get; set; }
        public string AssesableValueFormula
        {
            get { return _AssesableValueFormula; }
            set { _AssesableValueFormula = value; OnPropertyChanged("AssesableValueFormula"); }
        }
        public string TaxFormula { get; set; }
        public int LedgerId { get; set; }
        public string LedgerName { get; set; }
        public double RoundOff { get; set; }
        public int Order { get; set; }
        public bool IsActive { get; set; }
        public string Remarks { get; set; }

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

    /// <summary>
    /// A tax configuration with its component lines, split into the eight grids of
    /// frmTaxConfigManager. Saved in one call with every line as a table parameter.
    /// </summary>
    public class TaxConfigurationViewModel : ViewModelBaseClass
    {
        private string _TaxConfigurationName = string.Empty;

        [ObjectPropertyAttributes("SaveTaxConfiguration")]
        public string DbProcName { get { return "SaveTaxConfiguration"; } }
        [ObjectPropertyAttributes("@TaxConfId", SqlDbType.Int)]
        public int TaxConfigurationId { get; set; }
        [ObjectPropertyAttributes("@TaxConfName", SqlDbType.NVarChar)]
        public string TaxConfigurationName
        {
            get { return _TaxConfigurationName; }
            set { _TaxConfigurationName = value; OnPropertyChanged("TaxConfigurationName"); }
        }
        [ObjectPropertyAttributes("@ListName", SqlDbType.NVarChar)]
        public string ListName { get { return Util.Listname(TaxConfigurationName); } }
        [ObjectPropertyAttributes("@TaxConfDet", SqlDbType.Structured)]
        public DataTable TaxConfDet { get { return GetDetails(); } }

        /// <summary>
        /// Each collection is the source of its own grid. The initializers make every collection
        /// non-null before LoadData fills them.
        /// </summary>
        public ObservableCollection<TaxConfigurationDetailViewModel> SalesLocalDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> SalesInterStateDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> PurchaseLocalDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> PurchaseInterStateDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> CreditNoteLocalDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> CreditNoteInterStateDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> DebitNoteLocalDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();
        public ObservableCollection<TaxConfigurationDetailViewModel> DebitNoteInterStateDetails { get; set; } = new ObservableCollection<TaxConfigurationDetailViewModel>();

        /// <summary>
        /// New configuration: the lines the procedure gives for id 0.
        /// </summary>
        public TaxConfigurationViewModel(string _UserAccessLevel) : this(_UserAccessLevel, 0)
        {
        }

        public TaxConfigurationViewModel(string _UserAccessLevel, int TaxConfId)
        {
            UserAccessLevel = _UserAccessLevel;
            TaxConfigurationId = TaxConfId;
            // Id 0 is treated as a new configuration and saves in SAVE mode. Any other id saves as
            // UPDATE.
            SaveMode = (TaxConfId == 0) ? "SAVE" : "UPDATE";
            // Runs after the id is set because the detail query uses it. For id 0 it loads
            // whatever lines the query returns for that id.
            LoadData();
        }

        private void LoadData()
        {
            try
            {
                // A conversion failure stops the loop at that row and is logged. Rows filed before
                // the failing one stay in their collections.
                foreach (DataRow dr in GetData.GetTaxConfigDetails(TaxConfigurationId).Rows)
                {
                    TaxConfigurationDetailViewModel Det = new TaxConfigurationDetailViewModel()
                    {
                        TransactionType = dr["TransactionType"].ToString().Trim(),
                        IsInterState = Convert.ToBoolean(dr["IsInterState"].ToString()),
                        TaxComponentId = Convert.ToInt32(dr["TaxComponentId"].ToString()),
                        TaxComponentName = dr["TaxComponentName"].ToString().Trim(),
                        Rate = Convert.ToDouble(dr["Rate"].ToString()),
                        AssesableValueFormula = dr["AssesableValueFormula"].ToString().Trim(),
                        TaxFormula = dr["TaxFormula"].ToString().Trim(),
                        LedgerId = Convert.ToInt32(dr["LedgerId"].ToString()),
                        LedgerName = dr["LedgerName"].ToString().Trim(),
                        RoundOff = Convert.ToDouble(dr["RoundOff"].ToString()),
                        Order = Convert.ToInt32(dr["Order"].ToString()),
                        IsActive = Convert.ToBoolean(dr["IsActive"].ToString()),
                        Remarks = dr["Remarks"].ToString().Trim()
                    };
                    // Routes each line to its grid. For example, a row with TransactionType "C"
                    // and IsInterState true lands in CreditNoteInterStateDetails.
                    DetailList(Det.TransactionType, Det.IsInterState).Add(Det);
                }
            }
            catch (Exception Ex)
            {
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// The grid a line belongs to: S sales, P purchase, C credit note, D debit note.
        /// </summary>
        public ObservableCollection<TaxConfigurationDetailViewModel> DetailList(string TransactionType, bool IsInterState)
        {
            // Codes are compared exactly as stored after LoadData's trim. Any code other than P, C
            // or D falls to the sales lists, including S, an empty string or a lowercase letter.
            switch (TransactionType)
            {
                case "P": return IsInterState ? PurchaseInterStateDetails : PurchaseLocalDetails;
                case "C": return IsInterState ? CreditNoteInterStateDetails : CreditNoteLocalDetails;
                case "D": return IsInterState ? DebitNoteInterStateDetails : DebitNoteLocalDetails;
                default: return IsInterState ? SalesInterStateDetails : SalesLocalDetails;
            }
        }

        private DataTable GetDetails()
        {
            // The concatenation order fixes the row order of the table: sales, purchase, credit
            // note, then debit note, with local before inter-state in each pair. TaxComponentName
            // and LedgerName are left out, so only their ids are sent.
            var result = from b in SalesLocalDetails.Concat(SalesInterStateDetails).Concat(PurchaseLocalDetails).Concat(PurchaseInterStateDetails)
                         .Concat(CreditNoteLocalDetails).Concat(CreditNoteInterStateDetails).Concat(DebitNoteLocalDetails).Concat(DebitNoteInterStateDetails)
                         select new
                         {
                             TransactionType = b.TransactionType,
                             IsInterState = b.IsInterState,
                             TaxComponentId = b.TaxComponentId,
                             Rate = b.Rate,
                             AssesableValueFormula = b.AssesableValueFormula,
                             TaxFormula = b.TaxFormula,
                             LedgerId = b.LedgerId,
                             RoundOff = b.RoundOff,
                             Order = b.Order,
                             IsActive = b.IsActive,
                             Remarks = b.Remarks
                         };
            // ToList runs the query here, before the rows are handed to Util.ToDataTable. A
            // configuration with no lines gives an empty list.
            return Util.ToDataTable(result.ToList());
        }

        /// <summary>
        /// A configuration needs a name.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
            if (PropertyName == "TaxConfigurationName")
            {
                // Same rule as the component name: a name that is empty after trimming is invalid,
                // which blocks Save.
                DataValidated = (TaxConfigurationName.Trim() == string.Empty) ? false : true;
            }
        }
    }
}

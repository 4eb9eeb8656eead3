/*
 * Holds one ledger master record as bindable properties and fills it from the database so an
 * existing ledger can be edited. Most data properties carry an ObjectPropertyAttributes that pairs
 * the property with an @-prefixed parameter name and a SqlDbType, next to a DbProcName that
 * returns SaveLedgerDetail. The lookup lists, StateName and DelayedLoad carry no such attribute.
 * Each setter stores its value and raises OnPropertyChanged with the property's own name. The
 * constructor decides the starting state: the single-string one starts a new record with a freshly
 * fetched code, and the one taking an id switches SaveMode to UPDATE and pulls that ledger's row
 * through LoadData.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace LanvoLor
{
    public class LedgersViewModel : ViewModelBaseClass
    {
        /// <summary>
        /// Key of the ledger. It stays 0 for a new record until a caller or LoadData sets it, and
        /// LoadData queries by it, so it has to be assigned before LoadData runs.
        /// </summary>
        private int _ledgerId;
        /// <summary>
        /// String fields start as empty strings rather than null, so callers reading a new record
        /// get "" for every text value until something is assigned.
        /// </summary>
        private string _LedgerCode = string.Empty;
        private string _LedgerName = string.Empty;
        private string _LedgerShortName = string.Empty;
        private string _LedgerThirdPartyName = string.Empty;
        /// <summary>
        /// A new record starts with account head id 10; LoadData replaces it with the stored value.
        /// </summary>
        private int _AccountHeadId = 10;
        private string _Add1 = string.Empty;
        private string _Add2 = string.Empty;
        private string _Add3 = string.Empty;
        private string _Add4 = string.Empty;
        private string _LandMark = string.Empty;
        private string _PinCode = string.Empty;
        private string _ContPerson = string.Empty;
        private string _Mobile = string.Empty;
        private string _Phone = string.Empty;
        private string _EmailId = string.Empty;
        private string _TinNo = string.Empty;
        private string _FoodLicNo = string.Empty;
        private string _DrugLicNo = string.Empty;
        private string _PanNo = string.Empty;
        private string _CstNo = string.Empty;
        private string _PrivilageCardCode = string.Empty;
        /// <summary>
        /// Lookup ids start at 1 for a new record. Each has a matching name field further down, and
        /// LoadData fills both the id and the name from the same row.
        /// </summary>
        private int _CustCatID = 1;
        private int _CustGroupID = 1;
        private int _AreaId = 1;
        private int _RouteID = 1;
        private int _EmplCatId = 1;
        private double _BillWiseCreditLimit = 0;
        private double _BillWiseCreditDays = 0;
        private double _OverallCreditLimit = 0;
        private int _MaxNoOfPendingBills = 0;
        private bool _SeriesWiseBlocking = false;
        private bool _IsActive = true;
        private bool _IsInterState = false;
        private bool _IsSpecial = false;
        private bool _IsVatOnMrp = false;
        private bool _IsForm45 = false;
        private bool _IsTaxExempted = false;
        /// <summary>
        /// Only the ListName setter writes this field; the ListName getter returns a value built
        /// from LedgerName instead.
        /// </summary>
        private string _ListName = string.Empty;
        /// <summary>
        /// A new record starts flagged as a customer only, with the supplier, employee and branch
        /// flags off; LoadData overwrites all four flags for an existing ledger.
        /// </summary>
        private bool _IsCustomer = true;
        private bool _IsSupplier = false;
        private bool _IsEmployee = false;
        private bool _IsBranch = false;
        private string _StateName = string.Empty;
        private double _OpeningBalance = 0;
        private bool _IsGSTRegistered = false;
        private string _CustCatName = string.Empty;
        private string _CustGroupName = string.Empty;
        private string _AreaName = string.Empty;
        private string _RouteName = string.Empty;
        private string _EmplCatName = string.Empty;
        private string _PartyBankName = string.Empty;
        private string _PartyBankIFSC = string.Empty;
        private string _PartyBankAccNo = string.Empty;
        private string _SalesBillSeries = string.Empty;
        private string _PurchaseBillSeries = string.Empty;
        /// <summary>
        /// These three initializers read HorizonMainClass.CompanyInfo whenever any constructor
        /// runs, including the parameterless one, so company info has to be available before a view
        /// model is created. FinYrCd goes through Convert.ToInt32, which throws if its value cannot
        /// be converted.
        /// </summary>
        private int _FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
        /// <summary>
        /// The transaction date defaults to the company's books-from date and is not changed by
        /// LoadData.
        /// </summary>
        private DateTime _trndate = HorizonMainClass.CompanyInfo.BooksFromDate;
        private string _DrOrCr = string.Empty;
        private string _GSTIN = string.Empty;
        /// <summary>
        /// The state defaults to the company's own state, and LoadData replaces it with the
        /// ledger's StateId.
        /// </summary>
        private int _StateId = HorizonMainClass.CompanyInfo.StateId;
        private bool _UpdateOutStanding = false;
        private bool _DelayedLoad = false;
        /// <summary>
        /// Stays 0 for a new record; LoadData reads it from the ConsoleClientId column.
        /// </summary>
        private int _ConsoleClientId = 0;

        /// <summary>
        /// Lookup lists start empty, and nothing in this class fills them, so they hold whatever a
        /// caller assigns.
        /// </summary>
        private NameIdListObjList _Area = new NameIdListObjList();
        private NameIdListObjList _Route = new NameIdListObjList();
        private NameIdListObjList _CustomerCat = new NameIdListObjList();
        private NameIdListObjList _CustomerGrp = new NameIdListObjList();
        private NameIdListObjList _State = new NameIdListObjList();
        private NameIdListObjList _EmplCategory = new NameIdListObjList();
        private NameIdListObjList _AccountHead = new NameIdListObjList();

        /// <summary>
        /// This attribute carries the procedure name the property returns, whereas every other
        /// attribute here carries an @-prefixed parameter name.
        /// </summary>
        [ObjectPropertyAttributes("SaveLedgerDetail")]
        public string DbProcName { get { return "SaveLedgerDetail"; } }

        /// <summary>
        /// The parameter name is a separate literal in the attribute. Renaming a property therefore
        /// changes neither its parameter name nor the OnPropertyChanged literal in its setter; both
        /// have to be edited by hand.
        /// </summary>
        [ObjectPropertyAttributes("@ledgerId", SqlDbType.Int)]
        public int ledgerId
        {
            get { return _ledgerId; }
            // Every setter in this class raises the notification on each assignment, with no check
            // for an unchanged value, so LoadData raises one notification per field it copies.
            set { _ledgerId = value; OnPropertyChanged("ledgerId"); }
        }

        [ObjectPropertyAttributes("@LedgerCode", SqlDbType.NVarChar)]
        public string LedgerCode
        {
            get { return _LedgerCode; }
            set { _LedgerCode = value; OnPropertyChanged("LedgerCode"); }
        }

        [ObjectPropertyAttributes("@LedgerName", SqlDbType.NVarChar)]
        public string LedgerName
        {
            get { return _LedgerName; }
            set { _LedgerName = value; OnPropertyChanged("LedgerName"); }
        }

        [ObjectPropertyAttributes("@LedgerShortName", SqlDbType.NVarChar)]
        public string LedgerShortName
        {
            get { return _LedgerShortName; }
            set { _LedgerShortName = value; OnPropertyChanged("LedgerShortName"); }
        }

        [ObjectPropertyAttributes("@LedgerThirdPartyName", SqlDbType.NVarChar)]
        public string LedgerThirdPartyName
        {
            get { return _LedgerThirdPartyName; }
            set { _LedgerThirdPartyName = value; OnPropertyChanged("LedgerThirdPartyName"); }
        }

        [ObjectPropertyAttributes("@AccountHeadId", SqlDbType.Int)]
        public int AccountHeadId
        {
            get { return _AccountHeadId; }
            set { _AccountHeadId = value; OnPropertyChanged("AccountHeadId"); }
        }

        [ObjectPropertyAttributes("@Add1", SqlDbType.NVarChar)]
        public string Add1
        {
            get { return _Add1; }
            set { _Add1 = value; OnPropertyChanged("Add1"); }
        }

        [ObjectPropertyAttributes("@Add2", SqlDbType.NVarChar)]
        public string Add2
        {
            get { return _Add2; }
            set { _Add2 = value; OnPropertyChanged("Add2"); }
        }

        [ObjectPropertyAttributes("@Add3", SqlDbType.NVarChar)]
        public string Add3
        {
            get { return _Add3; }
            set { _Add3 = value; OnPropertyChanged("Add3"); }
        }

        [ObjectPropertyAttributes("@Add4", SqlDbType.NVarChar)]
        public string Add4
        {
            get { return _Add4; }
            set { _Add4 = value; OnPropertyChanged("Add4"); }
        }

        [ObjectPropertyAttributes("@LandMark", SqlDbType.NVarChar)]
        public string LandMark
        {
            get { return _LandMark; }
            set { _LandMark = value; OnPropertyChanged("LandMark"); }
        }

        [ObjectPropertyAttributes("@PinCode", SqlDbType.NVarChar)]
        public string PinCode
        {
            get { return _PinCode; }
            set { _PinCode = value; OnPropertyChanged("PinCode"); }
        }

        [ObjectPropertyAttributes("@ContPerson", SqlDbType.NVarChar)]
        public string ContPerson
        {
            get { return _ContPerson; }
            set { _ContPerson = value; OnPropertyChanged("ContPerson"); }
        }

        [ObjectPropertyAttributes("@Mobile", SqlDbType.NVarChar)]
        public string Mobile
        {
            get { return _Mobile; }
            set { _Mobile = value; OnPropertyChanged("Mobile"); }
        }

        [ObjectPropertyAttributes("@Phone", SqlDbType.NVarChar)]
        public string Phone
        {
            get { return _Phone; }
            set { _Phone = value; OnPropertyChanged("Phone"); }
        }

        [ObjectPropertyAttributes("@EmailId", SqlDbType.NVarChar)]
        public string EmailId
        {
            get { return _EmailId; }
            set { _EmailId = value; OnPropertyChanged("EmailId"); }
        }

        [ObjectPropertyAttributes("@TinNo", SqlDbType.NVarChar)]
        public string TinNo
        {
            get { return _TinNo; }
            set { _TinNo = value; OnPropertyChanged("TinNo"); }
        }

        [ObjectPropertyAttributes("@FoodLicNo", SqlDbType.NVarChar)]
        public string FoodLicNo
        {
            get { return _FoodLicNo; }
            set { _FoodLicNo = value; OnPropertyChanged("FoodLicNo"); }
        }

        [ObjectPropertyAttributes("@DrugLicNo", SqlDbType.NVarChar)]
        public string DrugLicNo
        {
            get { return _DrugLicNo; }
            set { _DrugLicNo = value; OnPropertyChanged("DrugLicNo"); }
        }

        [ObjectPropertyAttributes("@PanNo", SqlDbType.NVarChar)]
        public string PanNo
        {
            get { return _PanNo; }
            set { _PanNo = value; OnPropertyChanged("PanNo"); }
        }

        [ObjectPropertyAttributes("@CstNo", SqlDbType.NVarChar)]
        public string CstNo
        {
            get { return _CstNo; }
            set { _CstNo = value; OnPropertyChanged("CstNo"); }
        }

        [ObjectPropertyAttributes("@PrivilageCardCode", SqlDbType.NVarChar)]
        public string PrivilageCardCode
        {
            get { return _PrivilageCardCode; }
            set { _PrivilageCardCode = value; OnPropertyChanged("PrivilageCardCode"); }
        }

        [ObjectPropertyAttributes("@CustCatID", SqlDbType.Int)]
        public int CustCatID
        {
            get { return _CustCatID; }
            set { _CustCatID = value; OnPropertyChanged("CustCatID"); }
        }

        [ObjectPropertyAttributes("@CustGroupID", SqlDbType.Int)]
        public int CustGroupID
        {
            get { return _CustGroupID; }
            set { _CustGroupID = value; OnPropertyChanged("CustGroupID"); }
        }

        [ObjectPropertyAttributes("@AreaId", SqlDbType.Int)]
        public int AreaId
        {
            get { return _AreaId; }
            set { _AreaId = value; OnPropertyChanged("AreaId"); }
        }

        [ObjectPropertyAttributes("@RouteID", SqlDbType.Int)]
        public int RouteID
        {
            get { return _RouteID; }
            set { _RouteID = value; OnPropertyChanged("RouteID"); }
        }

        [ObjectPropertyAttributes("@EmplCatId", SqlDbType.Int)]
        public int EmplCatId
        {
            get { return _EmplCatId; }
            set { _EmplCatId = value; OnPropertyChanged("EmplCatId"); }
        }

        /// <summary>
        /// Tagged SqlDbType.Decimal while the property is a double; BillWiseCreditDays,
        /// OverallCreditLimit and OpeningBalance are paired the same way.
        /// </summary>
        [ObjectPropertyAttributes("@BillWiseCreditLimit", SqlDbType.Decimal)]
        public double BillWiseCreditLimit
        {
            get { return _BillWiseCreditLimit; }
            set { _BillWiseCreditLimit = value; OnPropertyChanged("BillWiseCreditLimit"); }
        }

        [ObjectPropertyAttributes("@BillWiseCreditDays", SqlDbType.Decimal)]
        public double BillWiseCreditDays
        {
            get { return _BillWiseCreditDays; }
            set { _BillWiseCreditDays = value; OnPropertyChanged("BillWiseCreditDays"); }
        }

        [ObjectPropertyAttributes("@OverallCreditLimit", SqlDbType.Decimal)]
        public double OverallCreditLimit
        {
            get { return _OverallCreditLimit; }
            set { _OverallCreditLimit = value; OnPropertyChanged("OverallCreditLimit"); }
        }

        [ObjectPropertyAttributes("@MaxNoOfPendingBills", SqlDbType.Int)]
        public int MaxNoOfPendingBills
        {
            get { return _MaxNoOfPendingBills; }
            set { _MaxNoOfPendingBills = value; OnPropertyChanged("MaxNoOfPendingBills"); }
        }

        [ObjectPropertyAttributes("@SeriesWiseBlocking", SqlDbType.Bit)]
        public bool SeriesWiseBlocking
        {
            get { return _SeriesWiseBlocking; }
            set { _SeriesWiseBlocking = value; OnPropertyChanged("SeriesWiseBlocking"); }
        }

        [ObjectPropertyAttributes("@IsActive", SqlDbType.Bit)]
        public bool IsActive
        {
            get { return _IsActive; }
            set { _IsActive = value; OnPropertyChanged("IsActive"); }
        }

        [ObjectPropertyAttributes("@IsInterState", SqlDbType.Bit)]
        public bool IsInterState
        {
            get { return _IsInterState; }
            set { _IsInterState = value; OnPropertyChanged("IsInterState"); }
        }

        [ObjectPropertyAttributes("@IsSpecial", SqlDbType.Bit)]
        public bool IsSpecial
        {
            get { return _IsSpecial; }
            set { _IsSpecial = value; OnPropertyChanged("IsSpecial"); }
        }

        [ObjectPropertyAttributes("@IsVatOnMrp", SqlDbType.Bit)]
        public bool IsVatOnMrp
        {
            get { return _IsVatOnMrp; }
            set { _IsVatOnMrp = value; OnPropertyChanged("IsVatOnMrp"); }
        }

        [ObjectPropertyAttributes("@IsForm45", SqlDbType.Bit)]
        public bool IsForm45
        {
            get { return _IsForm45; }
            set { _IsForm45 = value; OnPropertyChanged("IsForm45"); }
        }

        [ObjectPropertyAttributes("@IsTaxExempted", SqlDbType.Bit)]
        public bool IsTaxExempted
        {
            get { return _IsTaxExempted; }
            set { _IsTaxExempted = value; OnPropertyChanged("IsTaxExempted"); }
        }

        [ObjectPropertyAttributes("@ListName", SqlDbType.NVarChar)]
        public string ListName
        {
            // Reads ignore _ListName and return Util.Listname applied to the current LedgerName.
            // The value LoadData assigns from the ListName column is stored, but it is not what a
            // read returns.
            get { return Util.Listname(LedgerName); }
            set { _ListName = value; OnPropertyChanged("ListName"); }
        }

        [ObjectPropertyAttributes("@IsCustomer", SqlDbType.Bit)]
        public bool IsCustomer
        {
            get { return _IsCustomer; }
            set { _IsCustomer = value; OnPropertyChanged("IsCustomer"); }
        }

        [ObjectPropertyAttributes("@IsSupplier", SqlDbType.Bit)]
        public bool IsSupplier
        {
            get { return _IsSupplier; }
            set { _IsSupplier = value; OnPropertyChanged("IsSupplier"); }
        }

        [ObjectPropertyAttributes("@IsEmployee", SqlDbType.Bit)]
        public bool IsEmployee
        {
            get { return _IsEmployee; }
            set { _IsEmployee = value; OnPropertyChanged("IsEmployee"); }
        }

        [ObjectPropertyAttributes("@IsBranch", SqlDbType.Bit)]
        public bool IsBranch
        {
            get { return _IsBranch; }
            set { _IsBranch = value; OnPropertyChanged("IsBranch"); }
        }

        /// <summary>
        /// The name fields beside each lookup id are also tagged as NVarChar parameters; LoadData
        /// fills them from the row's name columns next to the ids.
        /// </summary>
        [ObjectPropertyAttributes("@CustCatName", SqlDbType.NVarChar)]
        public string CustCatName
        {
            get { return _CustCatName; }
            set { _CustCatName = value; OnPropertyChanged("CustCatName"); }
        }

        [ObjectPropertyAttributes("@CustGroupName", SqlDbType.NVarChar)]
        public string CustGroupName
        {
            get { return _CustGroupName; }
            set { _CustGroupName = value; OnPropertyChanged("CustGroupName"); }
        }

        [ObjectPropertyAttributes("@AreaName", SqlDbType.NVarChar)]
        public string AreaName
        {
            get { return _AreaName; }
            set { _AreaName = value; OnPropertyChanged("AreaName"); }
        }

        [ObjectPropertyAttributes("@RouteName", SqlDbType.NVarChar)]
        public string RouteName
        {
            get { return _RouteName; }
            set { _RouteName = value; OnPropertyChanged("RouteName"); }
        }

        [ObjectPropertyAttributes("@EmplCatName", SqlDbType.NVarChar)]
        public string EmplCatName
        {
            get { return _EmplCatName; }
            set { _EmplCatName = value; OnPropertyChanged("EmplCatName"); }
        }

        [ObjectPropertyAttributes("@PartyBankName", SqlDbType.NVarChar)]
        public string PartyBankName
        {
            get { return _PartyBankName; }
            set { _PartyBankName = value; OnPropertyChanged("PartyBankName"); }
        }

        [ObjectPropertyAttributes("@PartyBankIFSC", SqlDbType.NVarChar)]
        public string PartyBankIFSC
        {
            get { return _PartyBankIFSC; }
            set { _PartyBankIFSC = value; OnPropertyChanged("PartyBankIFSC"); }
        }

        [ObjectPropertyAttributes("@PartyBankAccNo", SqlDbType.NVarChar)]
        public string PartyBankAccNo
        {
            get { return _PartyBankAccNo; }
            set { _PartyBankAccNo = value; OnPropertyChanged("PartyBankAccNo"); }
        }

        [ObjectPropertyAttributes("@SalesBillSeries", SqlDbType.NVarChar)]
        public string SalesBillSeries
        {
            get { return _SalesBillSeries; }
            set { _SalesBillSeries = value; OnPropertyChanged("SalesBillSeries"); }
        }

        [ObjectPropertyAttributes("@PurchaseBillSeries", SqlDbType.NVarChar)]
        public string PurchaseBillSeries
        {
            get { return _PurchaseBillSeries; }
            set { _PurchaseBillSeries = value; OnPropertyChanged("PurchaseBillSeries"); }
        }

        [ObjectPropertyAttributes("@FinYear", SqlDbType.Int)]
        public int FinYear
        {
            get { return _FinYear; }
            set { _FinYear = value; OnPropertyChanged("FinYear"); }
        }

        [ObjectPropertyAttributes("@trndate", SqlDbType.DateTime)]
        public DateTime trndate
        {
            get { return _trndate; }
            set { _trndate = value; OnPropertyChanged("trndate"); }
        }

        [ObjectPropertyAttributes("@DrOrCr", SqlDbType.NVarChar)]
        public string DrOrCr
        {
            get { return _DrOrCr; }
            set { _DrOrCr = value; OnPropertyChanged("DrOrCr"); }
        }

        [ObjectPropertyAttributes("@OpeningBalance", SqlDbType.Decimal)]
        public double OpeningBalance
        {
            get { return _OpeningBalance; }
            set { _OpeningBalance = value; OnPropertyChanged("OpeningBalance"); }
        }

        [ObjectPropertyAttributes("@GSTIN", SqlDbType.NVarChar)]
        public string GSTIN
        {
            get { return _GSTIN; }
            set { _GSTIN = value; OnPropertyChanged("GSTIN"); }
        }

        [ObjectPropertyAttributes("@StateId", SqlDbType.Int)]
        public int StateId
        {
            get { return _StateId; }
            set { _StateId = value; OnPropertyChanged("StateId"); }
        }

        [ObjectPropertyAttributes("@IsGSTRegistered", SqlDbType.Bit)]
        public bool IsGSTRegistered
        {
            get { return _IsGSTRegistered; }
            set { _IsGSTRegistered = value; OnPropertyChanged("IsGSTRegistered"); }
        }

        /// <summary>
        /// Starts false and LoadData never sets it, so an edited ledger keeps false unless a caller
        /// assigns it.
        /// </summary>
        [ObjectPropertyAttributes("@UpdateOutStanding", SqlDbType.Bit)]
        public bool UpdateOutStanding
        {
            get { return _UpdateOutStanding; }
            set { _UpdateOutStanding = value; OnPropertyChanged("UpdateOutStanding"); }
        }

        [ObjectPropertyAttributes("@ConsoleClientId", SqlDbType.Int)]
        public int ConsoleClientId
        {
            get { return _ConsoleClientId; }
            set { _ConsoleClientId = value; OnPropertyChanged("ConsoleClientId"); }
        }

        /// <summary>
        /// Unlike the data fields above, this flag carries no ObjectPropertyAttributes.
        /// </summary>
        public bool DelayedLoad
        {
            get { return _DelayedLoad; }
            set { _DelayedLoad = value; OnPropertyChanged("DelayedLoad"); }
        }

        /// <summary>
        /// The lookup collections carry no attribute. A new list assigned here replaces the old one
        /// and raises a change for the collection property as a whole.
        /// </summary>
        public NameIdListObjList Area
        {
            get { return _Area; }
            set { _Area = value; OnPropertyChanged("Area"); }
        }

        public NameIdListObjList Route
        {
            get { return _Route; }
            set { _Route = value; OnPropertyChanged("Route"); }
        }

        public NameIdListObjList CustomerCat
        {
            get { return _CustomerCat; }
            set { _CustomerCat = value; OnPropertyChanged("CustomerCat"); }
        }

        public NameIdListObjList CustomerGrp
        {
            get { return _CustomerGrp; }
            set { _CustomerGrp = value; OnPropertyChanged("CustomerGrp"); }
        }

        public NameIdListObjList State
        {
            get { return _State; }
            set { _State = value; OnPropertyChanged("State"); }
        }

        public NameIdListObjList EmplCategory
        {
            get { return _EmplCategory; }
            set { _EmplCategory = value; OnPropertyChanged("EmplCategory"); }
        }

        public NameIdListObjList AccountHead
        {
            get { return _AccountHead; }
            set { _AccountHead = value; OnPropertyChanged("AccountHead"); }
        }

        /// <summary>
        /// LoadData fills StateName from the row, but only StateId is tagged as a parameter.
        /// </summary>
        public string StateName
        {
            get { return _StateName; }
            set
            {
                _StateName = value;
                OnPropertyChanged("StateName");
            }
        }

        /// <summary>
        /// Leaves the instance with field-initializer values only: no ObjectName, access level or
        /// ledger code is set.
        /// </summary>
        public LedgersViewModel()
        {
        }

        /// <summary>
        /// Starts a new ledger. The code comes from GetData.GetMast_NewId with "Customer", and
        /// SaveMode is not set here.
        /// </summary>
        public LedgersViewModel(string _UserAccessLevel)
        {
            ObjectName = "SaveLedgerDetailObj";
            UserAccessLevel = _UserAccessLevel;
            LedgerCode = GetData.GetMast_NewId("Customer");
        }

        /// <summary>
        /// Sets UPDATE mode without loading a row or fetching a new code, so ledgerId stays 0 and
        /// every field keeps its default until the caller fills them.
        /// </summary>
        public LedgersViewModel(string _UserAccessLevel, bool delayedLoad)
        {
            ObjectName = "SaveLedgerDetailObj";
            UserAccessLevel = _UserAccessLevel;
            SaveMode = "UPDATE";
        }

        /// <summary>
        /// Opens an existing ledger. this.ledgerId is needed because the parameter shares the
        /// property's name, and it is assigned before LoadData because LoadData queries with it.
        /// Any load failure propagates out of this constructor.
        /// </summary>
        public LedgersViewModel(string _UserAccessLevel, int ledgerId)
        {
            ObjectName = "SaveLedgerDetailObj";
            this.ledgerId = ledgerId;
            UserAccessLevel = _UserAccessLevel;
            SaveMode = "UPDATE";
            LoadData();
        }


        //Load all the data of the selected ledger from the DataBase.
        private void LoadData()
        {
            try
            {
                DataTable ObjDataTable = new DataTable();
                ObjDataTable.Clear();
                // Apart from the ledger id, the query arguments are fixed literals. Rows are
                // walked one by one, so if several come back, the last row's values remain. With
                // no rows, every field keeps its default while SaveMode is already UPDATE.
                ObjDataTable = GetData.GetMastDataForViewEdit("Customer", ledgerId, 1, 24, 1);
                foreach (DataRow dr in ObjDataTable.Rows)
                {
                    // Each assignment goes through the property setter and raises its change
                    // notification. Numeric columns are converted from their text: a DBNull gives
                    // "", which Convert.ToInt32 rejects with a FormatException that the catch
                    // below logs and rethrows.
                    ledgerId = Convert.ToInt32(dr["ledgerId"].ToString());
                    LedgerCode = dr["LedgerCode"].ToString().Trim();
                    LedgerName = dr["LedgerName"].ToString().Trim();
                    LedgerThirdPartyName = dr["LedgerThirdPartyName"].ToString().Trim();
                    // This assignment fills _ListName, but the ListName getter still rebuilds its
                    // result from LedgerName.
                    ListName = dr["ListName"].ToString().Trim();
                    AreaName = dr["AreaName"].ToString().Trim();
                    AreaId = Convert.ToInt32(dr["AreaId"].ToString());
                    RouteName = dr["RouteName"].ToString().Trim();
                    RouteID = Convert.ToInt32(dr["RouteID"].ToString());
                    CustCatName = dr["CustCatName"].ToString().Trim();
                    CustCatID = Convert.ToInt32(dr["CustCatID"].ToString());
                    CustGroupName = dr["CustGroupName"].ToString().Trim();
                    EmplCatName = dr["EmplCatName"].ToString().Trim();
                    CustGroupID = Convert.ToInt32(dr["CustGroupID"].ToString());
                    AccountHeadId = Convert.ToInt32(dr["AccountHeadId"].ToString());
                    EmplCatId = Convert.ToInt32(dr["EmplCatId"].ToString());
                    TinNo = dr["TinNo"].ToString().Trim();
                    FoodLicNo = dr["FoodLicNo"].ToString().Trim();
                    DrugLicNo = dr["DrugLicNo"].ToString().Trim();
                    CstNo = dr["CstNo"].ToString().Trim();
                    PanNo = dr["PanNo"].ToString().Trim();
                    LedgerShortName = dr["LedgerShortName"].ToString().Trim();
                    Phone = dr["Phone"].ToString().Trim();
                    Mobile = dr["Mobile"].ToString().Trim();
                    ContPerson = dr["ContPerson"].ToString().Trim();
                    LandMark = dr["LandMark"].ToString().Trim();
                    Add1 = dr["Add1"].ToString().Trim();
                    Add2 = dr["Add2"].ToString().Trim();
                    Add3 = dr["Add3"].ToString().Trim();
                    Add4 = dr["Add4"].ToString().Trim();
                    PinCode = dr["PinCode"].ToString().Trim();
                    EmailId = dr["EmailId"].ToString().Trim();
                    BillWiseCreditLimit = Convert.ToDouble(dr["BillWiseCreditLimit"].ToString().Trim());
                    BillWiseCreditDays = Convert.ToDouble(dr["BillWiseCreditDays"].ToString().Trim());
                    OverallCreditLimit = Convert.ToDouble(dr["OverallCreditLimit"].ToString().Trim());
                    MaxNoOfPendingBills = Convert.ToInt32(dr["MaxNoOfPendingBills"].ToString().Trim());
                    PartyBankName = dr["PartyBankName"].ToString().Trim();
                    PartyBankIFSC = dr["PartyBankIFSC"].ToString().Trim();
                    PartyBankAccNo = dr["PartyBankAccNo"].ToString().Trim();
                    // Convert.ToBoolean accepts only "True" or "False" text, which is what a bit
                    // column formats as. A column holding 0 or 1 integers would give "0" or "1"
                    // and throw a FormatException.
                    IsInterState = Convert.ToBoolean(dr["IsInterState"].ToString());
                    IsActive = Convert.ToBoolean(dr["IsActive"].ToString());
                    IsVatOnMrp = Convert.ToBoolean(dr["IsVatOnMrp"].ToString());
                    SeriesWiseBlocking = Convert.ToBoolean(dr["SeriesWiseBlocking"].ToString());
                    IsGSTRegistered = Convert.ToBoolean(dr["IsGSTRegistered"].ToString());


                    StateName = dr["StateName"].ToString().Trim();
                    StateId = Convert.ToInt32(dr["StateId"].ToString());
                    OpeningBalance = Convert.ToDouble(dr["OpeningBalance"].ToString().Trim());
                    // The debit or credit side of the opening balance is read from a column whose
                    // name differs from the property's.
                    DrOrCr = dr["DebitOrCredit"].ToString().Trim();
                    GSTIN = dr["GSTIN"].ToString().Trim();
                    PrivilageCardCode = dr["PrivilageCardCode"].ToString().Trim();
                    SalesBillSeries = dr["SalesBillSeries"].ToString().Trim();
                    PurchaseBillSeries = dr["PurchaseBillSeries"].ToString().Trim();
                    IsTaxExempted = Convert.ToBoolean(dr["IsTaxExempted"].ToString());
                    IsForm45 = Convert.ToBoolean(dr["IsForm45"].ToString());
                    IsCustomer = Convert.ToBoolean(dr["IsCustomer"].ToString());
                    IsSupplier = Convert.ToBoolean(dr["IsSupplier"].ToString());
                    IsEmployee = Convert.ToBoolean(dr["IsEmployee"].ToString());
                    // EditableFlg is taken from the TransationFlg column, whose name differs from
                    // the property's.
                    EditableFlg = Convert.ToBoolean(dr["TransationFlg"].ToString());
                    IsBranch = Convert.ToBoolean(dr["IsBranch"].ToString());
                    IsSpecial = Convert.ToBoolean(dr["IsSpecial"].ToString());

                    // ConsoleId and ServerId are read in the same pass as ConsoleClientId; of the
                    // three, only ConsoleClientId is tagged as a parameter in this class.
                    ConsoleId = Convert.ToInt32(dr["ConsoleId"].ToString());
                    ServerId = Convert.ToInt32(dr["ServerId"].ToString());
                    ConsoleClientId = Convert.ToInt32(dr["ConsoleClientId"].ToString());
                }
            }
            catch (Exception Ex)
            {
                // Any failure is logged and rethrown, so the constructor fails instead of handing
                // back an UPDATE-mode object that holds a mix of loaded values and defaults.
                Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
                // A bare throw keeps the original exception and its stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Overrides the validation hook with no checks, so every value assigned through a setter
        /// is kept exactly as given.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
            
        }
    }
}

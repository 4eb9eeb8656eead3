/*
 * Holds one sales bill for a WPF screen: it loads a sales order, prices and totals its lines, and
 * saves everything through one stored procedure. Most scalar properties carry an
 * ObjectPropertyAttributes with an @-prefixed name and a SqlDbType, and Save passes the whole
 * object to SaveObjectToDataBase. Because of that, the table properties IDet, ItemTaxDet and
 * AccountDet are rebuilt from SalesItems and the account rows when they are read. Several setters
 * do more than store a value: LedgerId pulls ledger data, PriceListId reprices the lines,
 * BillCashDiscPer spreads the cash discount, and GrandTotal re-runs the credit check.
 * AccountTotalsCalc is the hub that re-sums the lines and ledgers, sets GrandTotal, re-runs the
 * cost and stock checks and sets SaveFlg, which Save clears after writing.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;

namespace LanvoLor
{
    /// <summary>
    /// Changes reach bound controls only through OnPropertyChanged by name. Any code that writes a
    /// backing field directly must raise the event itself, as the three validation methods do.
    /// GetLedgerInfo fills _LedgerInfo members and raises nothing for LedgerInfo.
    /// </summary>
    class SalesMaster : INotifyPropertyChanged
    {
        #region Object Properties

        /// <summary>
        /// Has a getter only and returns a fixed procedure name. Its attribute carries the same
        /// text rather than an @-prefixed parameter name like the other attributed properties.
        /// </summary>
        [ObjectPropertyAttributes("SaveSales")]
        public string DbProcName
        {
            get { return "SaveSales"; }
        }

        private int _SalesId = 0;
        /// <summary>
        /// Stays 0 until Save stores the id returned by SaveObjectToDataBase. The voucher-number
        /// lookup and SendSMS both use that stored id.
        /// </summary>
        [ObjectPropertyAttributes("@SalesId", SqlDbType.Int)]
        public int SalesId
        {
            get { return _SalesId; }
            set
            {
                _SalesId = value;
                OnPropertyChanged("SalesId");
            }
        }

        /// <summary>
        /// Starts as "DEF". GetLedgerInfo replaces it with the ledger's SalesBillSeries when that
        /// is not empty and SaveMode is not "Update".
        /// </summary>
        private string _Series = "DEF";
        [ObjectPropertyAttributes("@Series", SqlDbType.NVarChar)]
        public string Series
        {
            get { return _Series; }
            set
            {
                _Series = value;
                OnPropertyChanged("Series");
            }
        }

        private int _Vno = 0;
        /// <summary>
        /// Filled only after a save, from GetSalesInvVoucherNo for the new SalesId; nothing here
        /// computes it.
        /// </summary>
        [ObjectPropertyAttributes("@Vno", SqlDbType.Int)]
        public int Vno
        {
            get { return _Vno; }
            set
            {
                _Vno = value;
                OnPropertyChanged("Vno");
            }
        }

        /// <summary>
        /// Read once from HorizonMainClass.CompanyInfo.FinYrCd when the object is created, so a
        /// later change there does not reach an existing instance.
        /// </summary>
        private int _FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd);
        [ObjectPropertyAttributes("@FinYear", SqlDbType.Int)]
        public int FinYear
        {
            get { return _FinYear; }
            set
            {
                _FinYear = value;
                OnPropertyChanged("FinYear");
            }
        }

        /// <summary>
        /// Defaults to the creation time. The loading constructor overwrites it with EntryDate, and
        /// Save refuses the bill when Util.ValidateInputDate fails against FinYearBegining.
        /// </summary>
        private DateTime _BillDate = DateTime.Now;
        [ObjectPropertyAttributes("@BillDate", SqlDbType.Date)]
        public DateTime BillDate
        {
            get { return _BillDate; }
            set
            {
                _BillDate = value;
                OnPropertyChanged("BillDate");
            }
        }

        /// <summary>
        /// The starting values 24, 25 and 26 for ledger, salesman and deliveryman go straight into
        /// the backing fields, so no setter runs. GetLedgerInfo is not called for the starting
        /// ledger, and LedgerInfo, Address and Tin keep their initial values until LedgerId is
        /// assigned through the property.
        /// </summary>
        private int _LedgerId = 24;
        [ObjectPropertyAttributes("@LedgerId", SqlDbType.Int)]
        public int LedgerId
        {
            get { return _LedgerId; }
            set
            {
                _LedgerId = value;
                // GetLedgerInfo runs before the change is announced. It can set PriceListId, which
                // reprices every line, as well as Series, Address and Tin, so one ledger
                // assignment can cascade through several setters.
                GetLedgerInfo(_LedgerId);
                OnPropertyChanged("LedgerId");
            }
        }

        private int _SalesmanId = 25;
        [ObjectPropertyAttributes("@SalesmanId", SqlDbType.Int)]
        public int SalesmanId
        {
            get { return _SalesmanId; }
            set
            {
                _SalesmanId = value;
                OnPropertyChanged("SalesmanId");
            }
        }

        private int _DeliverymanId = 26;
        /// <summary>
        /// The loading constructor assigns this last, after the order data, so its DelManId
        /// argument is the final value.
        /// </summary>
        [ObjectPropertyAttributes("@DeliverymanId", SqlDbType.Int)]
        public int DeliverymanId
        {
            get { return _DeliverymanId; }
            set
            {
                _DeliverymanId = value;
                OnPropertyChanged("DeliverymanId");
            }
        }

        private int _PriceListId = 1;
        [ObjectPropertyAttributes("@PriceListId", SqlDbType.Int)]
        public int PriceListId
        {
            get { return _PriceListId; }
            set
            {
                _PriceListId = value;
                OnPropertyChanged("PriceListId");
                // Repricing runs after the change is announced and uses the new PriceListId for
                // every line. A line the list has no rate for keeps its old rate and discount.
                ReCalculatePricelistRate();
            }
        }

        private bool _UseAdditionalInfoOnBill = false;
        [ObjectPropertyAttributes("@UseAdditionalInfoOnBill", SqlDbType.Bit)]
        public bool UseAdditionalInfoOnBill
        {
            get { return _UseAdditionalInfoOnBill; }
            set
            {
                _UseAdditionalInfoOnBill = value;
                OnPropertyChanged("UseAdditionalInfoOnBill");
            }
        }

        private int _BillingAddressId = 0;
        [ObjectPropertyAttributes("@BillingAddressId", SqlDbType.Int)]
        public int BillingAddressId
        {
            get { return _BillingAddressId; }
            set
            {
                _BillingAddressId = value;
                OnPropertyChanged("BillingAddressId");
            }
        }

        private int _GodownId = 1;
        [ObjectPropertyAttributes("@GodownId", SqlDbType.Int)]
        public int GodownId
        {
            get { return _GodownId; }
            set
            {
                _GodownId = value;
                OnPropertyChanged("GodownId");
            }
        }

        private string _AgnstSeries = string.Empty;
        [ObjectPropertyAttributes("@AgnstSeries", SqlDbType.NVarChar)]
        public string AgnstSeries
        {
            get { return _AgnstSeries; }
            set
            {
                _AgnstSeries = value;
                OnPropertyChanged("AgnstSeries");
            }
        }

        private int _AgnstVno = 0;
        [ObjectPropertyAttributes("@AgnstVno", SqlDbType.Int)]
        public int AgnstVno
        {
            get { return _AgnstVno; }
            set
            {
                _AgnstVno = value;
                OnPropertyChanged("AgnstVno");
            }
        }

        private int _AgnstFinYear = 0;
        [ObjectPropertyAttributes("@AgnstFinYear", SqlDbType.Int)]
        public int AgnstFinYear
        {
            get { return _AgnstFinYear; }
            set
            {
                _AgnstFinYear = value;
                OnPropertyChanged("AgnstFinYear");
            }
        }

        private double _ItemTotal = 0;
        /// <summary>
        /// ItemTotal, TaxAbleAmt, TaxTotal, LineDiscountTotalAmt and LineSchemeTotalAmt each hold
        /// the two-decimal sum of the matching line field. AccountTotalsCalc rewrites all five on
        /// every call, so a value set from outside lasts only until the next recalculation.
        /// </summary>
        [ObjectPropertyAttributes("@ItemTotal", SqlDbType.Decimal)]
        public double ItemTotal
        {
            get { return _ItemTotal; }
            set
            {
                _ItemTotal = value;
                OnPropertyChanged("ItemTotal");
            }
        }

        private double _TaxAbleAmt = 0;
        [ObjectPropertyAttributes("@TaxAbleAmt", SqlDbType.Decimal)]
        public double TaxAbleAmt
        {
            get { return _TaxAbleAmt; }
            set
            {
                _TaxAbleAmt = value;
                OnPropertyChanged("TaxAbleAmt");
            }
        }

        private double _SalesAccountVal = 0;
        /// <summary>
        /// AccountTotalsCalc sets this to the FinalAmount sum of the displayed ledger rows whose
        /// AccountHeadId is 26, or to 0 when no such row exists.
        /// </summary>
        [ObjectPropertyAttributes("@SalesAccountVal", SqlDbType.Decimal)]
        public double SalesAccountVal
        {
            get { return _SalesAccountVal; }
            set
            {
                _SalesAccountVal = value;
                OnPropertyChanged("SalesAccountVal");
            }
        }

        private double _TaxTotal = 0;
        [ObjectPropertyAttributes("@TaxTotal", SqlDbType.Decimal)]
        public double TaxTotal
        {
            get { return _TaxTotal; }
            set
            {
                _TaxTotal = value;
                OnPropertyChanged("TaxTotal");
            }
        }

        private double _LineDiscountTotalAmt = 0;
        [ObjectPropertyAttributes("@LineDiscountTotalAmt", SqlDbType.Decimal)]
        public double LineDiscountTotalAmt
        {
            get { return _LineDiscountTotalAmt; }
            set
            {
                _LineDiscountTotalAmt = value;
                OnPropertyChanged("LineDiscountTotalAmt");
            }
        }

        private double _LineSchemeTotalAmt = 0;
        [ObjectPropertyAttributes("@LineSchemeTotalAmt", SqlDbType.Decimal)]
        public double LineSchemeTotalAmt
        {
            get { return _LineSchemeTotalAmt; }
            set
            {
                _LineSchemeTotalAmt = value;
                OnPropertyChanged("LineSchemeTotalAmt");
            }
        }

        private double _DiscAftTaxAmt = 0;
        [ObjectPropertyAttributes("@DiscAftTaxAmt", SqlDbType.Decimal)]
        public double DiscAftTaxAmt
        {
            get { return _DiscAftTaxAmt; }
            set
            {
                _DiscAftTaxAmt = value;
                OnPropertyChanged("DiscAftTaxAmt");
            }
        }

        private double _GrandTotal = 0;
        [ObjectPropertyAttributes("@GrandTotal", SqlDbType.Decimal)]
        public double GrandTotal
        {
            get { return _GrandTotal; }
            set
            {
                _GrandTotal = value;
                OnPropertyChanged("GrandTotal");
                // The credit check runs after every GrandTotal assignment. It does not run when
                // only LedgerInfo changes, unless that change leads on to a new GrandTotal.
                ValidateCreditControl();
            }
        }

        private double _RoundOff = 0;
        /// <summary>
        /// AccountTotalsCalc writes this only while AutoRoundOff is true. Otherwise the last value,
        /// whether computed earlier or typed in, is added to GrandTotal unchanged.
        /// </summary>
        [ObjectPropertyAttributes("@RoundOff", SqlDbType.Decimal)]
        public double RoundOff
        {
            get { return _RoundOff; }
            set
            {
                _RoundOff = value;
                OnPropertyChanged("RoundOff");
            }
        }

        private double _CashRecived = 0;
        /// <summary>
        /// CashRecived and BalancePaid are only stored and passed on; nothing in this class derives
        /// them from GrandTotal.
        /// </summary>
        [ObjectPropertyAttributes("@CashRecived", SqlDbType.Decimal)]
        public double CashRecived
        {
            get { return _CashRecived; }
            set
            {
                _CashRecived = value;
                OnPropertyChanged("CashRecived");
            }
        }

        private double _BalancePaid = 0;
        [ObjectPropertyAttributes("@BalancePaid", SqlDbType.Decimal)]
        public double BalancePaid
        {
            get { return _BalancePaid; }
            set
            {
                _BalancePaid = value;
                OnPropertyChanged("BalancePaid");
            }
        }

        private string _CreditCardHolderName = string.Empty;
        [ObjectPropertyAttributes("@CreditCardHolderName", SqlDbType.NVarChar)]
        public string CreditCardHolderName
        {
            get { return _CreditCardHolderName; }
            set
            {
                _CreditCardHolderName = value;
                OnPropertyChanged("CreditCardHolderName");
            }
        }

        private string _CreditCardNumber = string.Empty;
        [ObjectPropertyAttributes("@CreditCardNumber", SqlDbType.NVarChar)]
        public string CreditCardNumber
        {
            get { return _CreditCardNumber; }
            set
            {
                _CreditCardNumber = value;
                OnPropertyChanged("CreditCardNumber");
            }
        }

        private long _PrivilageCardCode = 0;
        [ObjectPropertyAttributes("@PrivilageCardCode", SqlDbType.NVarChar)]
        public long PrivilageCardCode
        {
            get { return _PrivilageCardCode; }
            set
            {
                _PrivilageCardCode = value;
                OnPropertyChanged("PrivilageCardCode");
            }
        }

        private string _PurchaseOrderNumber = string.Empty;
        [ObjectPropertyAttributes("@PurchaseOrderNumber", SqlDbType.NVarChar)]
        public string PurchaseOrderNumber
        {
            get { return _PurchaseOrderNumber; }
            set
            {
                _PurchaseOrderNumber = value;
                OnPropertyChanged("PurchaseOrderNumber");
            }
        }

        private DateTime _PurchaseOrderDate = DateTime.Now;
        [ObjectPropertyAttributes("@PurchaseOrderDate", SqlDbType.Date)]
        public DateTime PurchaseOrderDate
        {
            get { return _PurchaseOrderDate; }
            set
            {
                _PurchaseOrderDate = value;
                OnPropertyChanged("PurchaseOrderDate");
            }
        }

        private string _DispatchThrough = string.Empty;
        [ObjectPropertyAttributes("@DispatchThrough", SqlDbType.NVarChar)]
        public string DispatchThrough
        {
            get { return _DispatchThrough; }
            set
            {
                _DispatchThrough = value;
                OnPropertyChanged("DispatchThrough");
            }
        }

        private string _VehicleNumber = string.Empty;
        [ObjectPropertyAttributes("@VehicleNumber", SqlDbType.NVarChar)]
        public string VehicleNumber
        {
            get { return _VehicleNumber; }
            set
            {
                _VehicleNumber = value;
                OnPropertyChanged("VehicleNumber");
            }
        }

        private string _DriverName = string.Empty;
        [ObjectPropertyAttributes("@DriverName", SqlDbType.NVarChar)]
        public string DriverName
        {
            get { return _DriverName; }
            set
            {
                _DriverName = value;
                OnPropertyChanged("DriverName");
            }
        }

        private string _DeliveryNoteNumber = string.Empty;
        [ObjectPropertyAttributes("@DeliveryNoteNumber", SqlDbType.NVarChar)]
        public string DeliveryNoteNumber
        {
            get { return _DeliveryNoteNumber; }
            set
            {
                _DeliveryNoteNumber = value;
                OnPropertyChanged("DeliveryNoteNumber");
            }
        }

        private string _GatePassNumber = string.Empty;
        [ObjectPropertyAttributes("@GatePassNumber", SqlDbType.NVarChar)]
        public string GatePassNumber
        {
            get { return _GatePassNumber; }
            set
            {
                _GatePassNumber = value;
                OnPropertyChanged("GatePassNumber");
            }
        }

        private bool _IsVatOnMrp = false;
        [ObjectPropertyAttributes("@IsVatOnMrp", SqlDbType.Bit)]
        public bool IsVatOnMrp
        {
            get { return _IsVatOnMrp; }
            set
            {
                _IsVatOnMrp = value;
                OnPropertyChanged("IsVatOnMrp");
            }
        }

        private string _Narration = string.Empty;
        [ObjectPropertyAttributes("@Narration", SqlDbType.NVarChar)]
        public string Narration
        {
            get { return _Narration; }
            set
            {
                _Narration = value;
                OnPropertyChanged("Narration");
            }
        }

        private bool _AutoRoundOff = true;
        [ObjectPropertyAttributes("@AutoRoundOff", SqlDbType.Bit)]
        public bool AutoRoundOff
        {
            get { return _AutoRoundOff; }
            set
            {
                _AutoRoundOff = value;
                OnPropertyChanged("AutoRoundOff");
            }
        }

        private bool _IsCash = true;
        /// <summary>
        /// When true, Save ignores CreditControlViolation. When false, the bill is written only
        /// while CreditControlViolation is false, and otherwise Save returns false without a
        /// message.
        /// </summary>
        [ObjectPropertyAttributes("@IsCash", SqlDbType.Bit)]
        public bool IsCash
        {
            get { return _IsCash; }
            set
            {
                _IsCash = value;
                OnPropertyChanged("IsCash");
            }
        }

        private double _BillCashDiscPer = 0;
        [ObjectPropertyAttributes("@BillCashDiscPer", SqlDbType.Decimal)]
        public double BillCashDiscPer
        {
            get { return _BillCashDiscPer; }
            set
            {
                _BillCashDiscPer = value;
                OnPropertyChanged("BillCashDiscPer");
                // Copies the new percentage onto every line, recalculates each line, then
                // recomputes the totals once. During loading this runs before any line exists, so
                // it changes no line then.
                ApplyCashDiscPer();
            }
        }

        /// <summary>
        /// Computed on every read from AccTotals rows with AcGridDat = 1. Rows with ValueConverter
        /// -1 sum into OtherDiscounts and rows with ValueConverter 1 sum into OtherCharges, each
        /// rounded to two places, or 0 when no row matches.
        /// </summary>
        [ObjectPropertyAttributes("@OtherDiscounts", SqlDbType.Decimal)]
        public double OtherDiscounts
        {
            get
            {
                return GetOtherDiscounts();
            }
        }

        [ObjectPropertyAttributes("@OtherCharges", SqlDbType.Decimal)]
        public double OtherCharges
        {
            get
            {
                return GetOtherCharges();
            }
        }

        bool _SaveFlg = false;
        private string _Address;
        private string _Tin;

        /// <summary>
        /// True when the last full pass of AccountTotalsCalc found that the bill passes
        /// ValidateSave. Save sets it false after writing, so it turns true again only after the
        /// next such pass.
        /// </summary>
        public bool SaveFlg
        {
            get { return _SaveFlg; }
            set
            {
                _SaveFlg = value;
                OnPropertyChanged("SaveFlg");
            }
        }

        [ObjectPropertyAttributes("@ItemDet", SqlDbType.Structured)]
        public DataTable IDet
        {
            get
            {
                return GetItemDet();
            }
        }

        [ObjectPropertyAttributes("@ItemTaxDet", SqlDbType.Structured)]
        public DataTable ItemTaxDet
        {
            get
            {
                return GetItemTaxDet();
            }
        }

        [ObjectPropertyAttributes("@AccountDet", SqlDbType.Structured)]
        public DataTable AccountDet
        {
            get
            {
                return AccDetail;
            }
        }


        private string _SaveMode = "Save";
        /// <summary>
        /// Starts as "Save". The value "Update" changes two things: in GetLedgerInfo the ledger no
        /// longer overrides PriceListId and Series, and in ValidateCreditControl this bill is taken
        /// out of the ledger's balance and pending-bill count.
        /// </summary>
        [ObjectPropertyAttributes("@SaveMode", SqlDbType.NVarChar)]
        public string SaveMode
        {
            get { return _SaveMode; }
            set
            {
                _SaveMode = value;
                OnPropertyChanged("SaveMode");
            }
        }

        /// <summary>
        /// UserId and MachineName are copied from HorizonMainClass.UserInfo when the object is
        /// created.
        /// </summary>
        private int _UserId = HorizonMainClass.UserInfo.UserId;
        [ObjectPropertyAttributes("@UserId", SqlDbType.Int)]
        public int UserId
        {
            get { return _UserId; }
            set
            {
                _UserId = value;
                OnPropertyChanged("UserId");
            }
        }

        private string _MachineName = HorizonMainClass.UserInfo.MachineName;
        [ObjectPropertyAttributes("@MachineName", SqlDbType.NVarChar)]
        public string MachineName
        {
            get { return _MachineName; }
            set
            {
                _MachineName = value;
                OnPropertyChanged("MachineName");
            }
        }

        #endregion

        #region Get set Properties

        /// <summary>
        /// The repricing, discount and scheme methods edit these lines in place. Once Save calls
        /// ReCalculateSlno, the order of the collection becomes the saved serial numbers.
        /// </summary>
        private ObservableCollection<SalesItemsViewModel> _SalesItems = new ObservableCollection<SalesItemsViewModel>();
        public ObservableCollection<SalesItemsViewModel> SalesItems
        {
            get { return _SalesItems; }
            set
            {
                _SalesItems = value;
                OnPropertyChanged("ItemDet");
            }
        }

        /// <summary>
        /// Holds extra account rows alongside the tax ledgers. The methods here filter or compute
        /// on the columns AcGridDat, ValueConverter, Amount, FinalAmount, LedgerId, IsSurcharge,
        /// SurchargeParentLedger and SurchargePercent, so the table must carry all of them.
        /// </summary>
        private DataTable _AccTotals = new DataTable();
        public DataTable AccTotals
        {
            get { return _AccTotals; }

            set
            {
                _AccTotals = value;
                OnPropertyChanged("AccTotals");
            }
        }

        public string Address
        {
            get { return _Address; }
            set
            {
                _Address = value;
                OnPropertyChanged("Address");
            }
        }

        public string Tin
        {
            get { return _Tin; }
            set
            {
                _Tin = value;
                OnPropertyChanged("Tin");
            }
        }

        /// <summary>
        /// GetLedgerInfo fills this object member by member. ValidateCreditControl also writes its
        /// BillAmt.
        /// </summary>
        private DataStructs.LedgerInfoSalesVoucher _LedgerInfo = new DataStructs.LedgerInfoSalesVoucher();

        public DataStructs.LedgerInfoSalesVoucher LedgerInfo
        {
            get { return _LedgerInfo; }
            set
            {
                _LedgerInfo = value;
                OnPropertyChanged("LedgerInfo");
            }
        }

        /// <summary>
        /// The name lists have no setters. They are only held for the screen, and the loading
        /// constructor replaces them as a whole.
        /// </summary>
        private NameIdListObjList _LedgerNameList = new NameIdListObjList();

        public NameIdListObjList LedgerNameList
        {
            get { return _LedgerNameList; }
        }

        private NameIdListObjList _SalesManNameList = new NameIdListObjList();

        public NameIdListObjList SalesManNameList
        {
            get { return _SalesManNameList; }
        }

        private NameIdListObjList _DeliveryManNameList = new NameIdListObjList();

        public NameIdListObjList DeliveryManNameList
        {
            get { return _DeliveryManNameList; }
        }

        private NameIdListObjList _PriceListNameList = new NameIdListObjList();

        public NameIdListObjList PriceListNameList
        {
            get { return _PriceListNameList; }
        }

        private NameIdListObjList _GodownNameList = new NameIdListObjList();

        public NameIdListObjList GodownNameList
        {
            get { return _GodownNameList; }
        }

        private NameIdListObjList _SeriesList = new NameIdListObjList();
        public NameIdListObjList SeriesList
        {
            get { return _SeriesList; }
        }
        /// <summary>
        /// Only ValidateCreditControl, ValidateStockBeforeSave and ValidateCostBeforeSave set these
        /// flags, and each raises its own change notice. Save and ValidateSave only read them, so
        /// they hold whatever the last GrandTotal change or AccountTotalsCalc pass left.
        /// </summary>
        private bool _CreditControlViolation = false;
        private bool _StockControlViolation = false;
        private bool _CostControlViolation = false;
        /// <summary>
        /// SendSMS sets this when the party's phone number is not exactly ten characters long;
        /// nothing in this class sets it back to false.
        /// </summary>
        private bool _PhoneNoFlg = false;

        public bool CreditControlViolation
        {
            get { return _CreditControlViolation; }
        }

        public bool StockControlViolation
        {
            get { return _StockControlViolation; }
        }

        public bool CostControlViolation
        {
            get { return _CostControlViolation; }
        }

        public bool PhoneNoFlg
        {
            get { return _PhoneNoFlg; }
            set
            {
                _PhoneNoFlg = value;
                OnPropertyChanged("PhoneNoFlg");
            }
        }

        FetchData GetData = new FetchData();
        HUtil Util = new HUtil();
        /// <summary>
        /// AccountTotalsCalc rebuilds this from the displayed ledger rows merged with AccTotals,
        /// and AccountDet returns it.
        /// </summary>
        DataTable AccDetail = new DataTable();

        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
                
        /// <summary>
        /// Leaves every list empty and loads nothing. Totals appear only after lines are added and
        /// AccountTotalsCalc is called.
        /// </summary>
        public SalesMaster()
        {
            
        }

        /// <summary>
        /// Builds a bill from sales order _SalesOrderId. The given lists and _accTotals are stored
        /// first; LoadScreenData then replaces AccTotals with the order's own account rows when the
        /// order is found.
        /// </summary>
        public SalesMaster(NameIdListObjList seriesList,NameIdListObjList ledgerNameList, NameIdListObjList salesManNameList, NameIdListObjList deliveryManNameList, NameIdListObjList priceListNameList, NameIdListObjList godownNameList, DataTable _accTotals, int _SalesOrderId, DateTime EntryDate, int DelManId)
        {
            _SeriesList = seriesList;
            _LedgerNameList = ledgerNameList;
            _SalesManNameList = salesManNameList;
            _DeliveryManNameList = deliveryManNameList;
            _PriceListNameList = priceListNameList;
            _GodownNameList = godownNameList;
            AccTotals = _accTotals;
            // BillDate is assigned before LoadScreenData, so scheme lookups made during loading use
            // EntryDate.
            BillDate = EntryDate;
            // Setters fire in the order the order's fields are copied. For the first order row,
            // LedgerId may set PriceListId from the ledger, and the order's own PriceListId then
            // overwrites it while SalesItems is still empty, so no repricing takes place.
            LoadScreenData(_SalesOrderId);
            DeliverymanId = DelManId;
        }

        #region Save Function
        /// <summary>
        /// Renumbers the lines, then checks in order: negative total, zero quantity, stock, cost,
        /// batch and date. The first failure shows its message and returns false. A cash bill is
        /// written straight away; a credit bill is written only when there is no credit violation.
        /// </summary>
        public bool Save()
        {
            bool returnVal = false;
            SaveData Svdt = new SaveData();
            try
            {
                // Renumbering first makes the serials sent in @ItemDet run 1..n in collection
                // order, whatever earlier edits or NewFreeItem left in them.
                ReCalculateSlno();
                if (GrandTotal < 0)
                {
                    MessageBox.Show("Grand Total Less Than Zero");
                    return false;
                }
                if (getQtyTot() == 0)
                {
                    MessageBox.Show("No Items to Save");
                    return false;
                }
                if (StockControlViolation)
                {
                    MessageBox.Show("Insufficient Stock");
                    return false;
                }
                if (CostControlViolation)
                {
                    MessageBox.Show("Selling Rate less than cost");
                    return false;
                }

                // ValidateBatchInfo returns true on failure: any line with an empty BatchNumber
                // and a BatchId of 0 blocks the save.
                if (ValidateBatchInfo())
                {
                    MessageBox.Show("Batch Allocation failed");
                    return false;
                }

                if (Util.ValidateInputDate(BillDate, HorizonMainClass.CompanyInfo.FinYearBegining) == false)
                {
                    MessageBox.Show("Invalid Date");
                    return false;
                }

                if (IsCash)
                {
                    // SalesId takes the id the database returns, and the voucher number is then
                    // fetched by that id. SendSMS runs last so that it reports on the saved bill.
                    SalesId = Svdt.SaveObjectToDataBase(this);
                    Vno = GetData.GetSalesInvVoucherNo(SalesId);
                    SaveFlg = false;
                    SendSMS();
                    returnVal = true;
                }
                else
                {
                    if (CreditControlViolation == false)
                    {
                        SalesId = Svdt.SaveObjectToDataBase(this);
                        Vno = GetData.GetSalesInvVoucherNo(SalesId);
                        SaveFlg = false;
                        SendSMS();
                        returnVal = true;
                    }
                }

            }
            catch (Exception ex)
            {
                // A message starting with "##" is shown to the user as it stands, and any other
                // exception is logged. Either way the result is false, because returnVal is set
                // true only as the last step of a successful branch.
                if ((ex.Message.ToString().Substring(0, 2).ToString()) == "##")
                {
                    MessageBox.Show(ex.Message.ToString());
                }
                else
                {
                    Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
                    return false;
                }
            }
            return returnVal;
        }

        /// <summary>
        /// Runs the same checks as Save but shows no messages, and its result sets SaveFlg. It
        /// leaves out the batch check, so Save can still stop at batch allocation while SaveFlg is
        /// true.
        /// </summary>
        private bool ValidateSave()
        {
            bool returnVal = false;
           
            if (GrandTotal < 0)
            {
                return false;
            }
            if (getQtyTot() == 0)
            {
                return false;
            }
            if (StockControlViolation)
            {
                return false;
            }
            if (CostControlViolation)
            {
                return false;
            }

            if (Util.ValidateInputDate(BillDate, HorizonMainClass.CompanyInfo.FinYearBegining) == false)
            {
                return false;
            }

            if (IsCash)
            {
                return true;
            }
            else
            {
                if (CreditControlViolation == false)
                {
                    return true;
                }
            }
            return returnVal;
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Reads the order master row for Id, copies its fields through the setters, then loads the
        /// lines, the order's account rows and the totals. An exception is logged, and the object
        /// keeps whatever had been loaded before the failure.
        /// </summary>
        private void LoadScreenData(int Id)
        {
            try
            {
                DataTable MastDat = new DataTable();
                MastDat.Clear();

                foreach (DataRow dr in GetData.GetMastDataForViewEdit("SalesOrderMaster", Id, 1, 24, 1).Rows)
                {
                    // The order's series, number and year go into the Agnst* reference fields. The
                    // bill's own Series and Vno are not taken from the order.
                    AgnstSeries = dr["Series"].ToString().Trim();
                    AgnstVno = Convert.ToInt32(dr["Vno"].ToString().Trim());
                    AgnstFinYear = Convert.ToInt32(dr["FinYear"].ToString().Trim());
                    LedgerId = Convert.ToInt32(dr["LedgerId"].ToString());
                    SalesmanId = Convert.ToInt32(dr["SalesmanId"].ToString());
                    PriceListId = Convert.ToInt32(dr["PriceListId"].ToString());
                    GodownId = Convert.ToInt32(dr["GodownId"].ToString());
                    Narration = dr["Narration"].ToString().Trim();
                    BillCashDiscPer = Convert.ToDouble(dr["BillCashDiscPer"].ToString().Trim());
                    AutoRoundOff = Convert.ToBoolean(dr["AutoRoundOff"].ToString());
                    BillingAddressId = Convert.ToInt32(dr["BillingAddressId"].ToString().Trim());
                    UseAdditionalInfoOnBill = Convert.ToBoolean(dr["UseAdditionalInfoOnBill"].ToString());
                    IsCash = Convert.ToBoolean(dr["IsCash"].ToString());
                    LoadScreenChildData(Id);
                    // AccTotals is swapped for the order's account rows only after the lines
                    // exist, so the AccountTotalsCalc that follows totals lines and extra accounts
                    // together.
                    AccTotals = GetData.GetMastDataForViewEdit("SalesOrderAccChild", Id, 1, 24, 1);
                    AccountTotalsCalc();
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Turns each order line into a SalesItemsViewModel that holds both the working values and
        /// the order's reference values: OrdSeries, OrdVno, OrdFinYear, OrderMrp, OrderRate and
        /// OrderQty. Errors are logged, and lines added before the error stay in SalesItems.
        /// </summary>
        private void LoadScreenChildData(int Id)
        {
            try
            {
                DataTable ChildDat = new DataTable();
                ChildDat.Clear();
                foreach (DataRow dr in GetData.GetMastDataForViewEdit("SalesOrderItemChild", Id, 1, 24, 1).Rows)
                {
                    SalesItemsViewModel ItemRow = new SalesItemsViewModel();
                    ItemRow.Slno = (int)dr["Slno"];
                    ItemRow.ItemName = dr["ItemName"].ToString().Trim();
                    ItemRow.ItemId = (int)dr["ItemId"];
                    ItemRow.ItemBaseUnitId = (int)dr["ItemBaseUnitId"];
                    ItemRow.ItemBaseUnitName = dr["ItemBaseUnitName"].ToString().Trim();
                    // The unit choices are the base unit name followed by "OUTER" and "CASES", the
                    // same names ReCalculatePricelistRate tests when it scales rates.
                    ItemRow._InputUnitList.Add(dr["ItemBaseUnitName"].ToString().Trim());
                    ItemRow._InputUnitList.Add("OUTER");
                    ItemRow._InputUnitList.Add("CASES");
                    ItemRow.Unit = dr["Unit"].ToString().Trim();
                    ItemRow.MRP = Convert.ToDouble(dr["Mrp"]);
                    ItemRow.ItemTaxConfId = (int)dr["ItemTaxConfId"];
                    ItemRow.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);                    
                    ItemRow.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                    ItemRow.OuterPerCase = (int)dr["OuterPerCase"];
                    ItemRow.NosPerOuter = (int)dr["NosPerOuter"];
                    ItemRow.MaintainBatch = (bool)dr["MaintainBatch"];
                    ItemRow.MaintainPartNo = (bool)dr["MaintainPartNo"];
                    ItemRow.MrpTax = (bool)dr["MrpTax"];
                    ItemRow.MrpInclOfTax = (bool)dr["MrpInclOfTax"];

                    ItemRow.OrdSeries = dr["Series"].ToString().Trim();
                    ItemRow.OrdVno = (int)dr["Vno"];
                    ItemRow.OrdFinYear = (int)dr["FinYear"];
                    ItemRow.OrderMrp = Convert.ToDouble(dr["Mrp"]);
                    ItemRow.OrderRate = Convert.ToDouble(dr["InputRate"]);
                    ItemRow.OrderQty = Convert.ToDouble(dr["Qty"]);
                    ItemRow.Stock = Convert.ToDouble(dr["Stock"]);

                    ItemRow.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                    ItemRow.Qty = Convert.ToDouble(dr["Qty"]);                    
                    ItemRow.FQty = Convert.ToDouble(dr["FreeQty"]);
                    ItemRow.RplQty = Convert.ToDouble(dr["RplQty"]);
                    ItemRow.InputRate = Convert.ToDouble(dr["InputRate"]);
                    ItemRow.LineDiscountPercent = Convert.ToDouble(dr["LineDiscountPercent"]);
                    ItemRow.LineDiscountAmount = Convert.ToDouble(dr["LineDiscountAmount"]);
                    ItemRow.LineSchemePercent = Convert.ToDouble(dr["LineSchemePercent"]);
                    ItemRow.LineSchemeAmount = Convert.ToDouble(dr["LineSchemeAmount"]);

                    ItemRow.PriceListId = (int)dr["PriceListId"];
                    ItemRow.SchemeId = (int)dr["SchemeId"];
                    ItemRow.Cost = Convert.ToDouble(dr["Cost"]);
                    ItemRow.Discription = dr["Discription"].ToString().Trim();

                    // Tax rows come from the order's stored configuration for this line, keyed by
                    // order id, item and serial, not from the current ledger.
                    ItemRow.TaxConf = GetPoItemTaxConf(Id, ItemRow.ItemId, ItemRow.Slno);
                    // ApplyScheme runs before this line is added. Any free-item line it creates
                    // lands in SalesItems ahead of this line, and the totals it triggers do not
                    // yet include this line; the AccountTotalsCalc in LoadScreenData covers both
                    // afterwards.
                    ApplyScheme(BillDate,ItemRow, -1);
                    ItemRow.CalculateValues();
                    SalesItems.Add(ItemRow);                    
                }
            }
            catch (Exception ex)
            {
                Util.ErrLogger(ex.Message.ToString(), GetType().FullName.ToString() + ":" + System.Reflection.MethodBase.GetCurrentMethod().Name, true);
            }
        }

        /// <summary>
        /// Acts only on a line with no scheme yet (SchemeId 0), and only when the lookup returns
        /// exactly one row; no rows or several rows leave the line as it is. The date is sent as a
        /// month/day/year string together with the line's base-unit quantity and item total.
        /// </summary>
        private void ApplyScheme(DateTime BillDate,SalesItemsViewModel CurRow, int RowIndex = -1)
        {
            string SalesDate = Convert.ToDateTime(BillDate).ToString("MM/dd/yyyy");
            DataTable Dat = new DataTable();
            if (CurRow.SchemeId == 0)
            {
                Dat = GetData.GetItemSchemeDet(CurRow.ItemId, CurRow.BaseUnitQty, SalesDate, CurRow.ItemTotal);
                if (Dat.Rows.Count == 1)
                {
                    foreach (DataRow dr1 in Dat.Rows)
                    {
                        CurRow.SchemeId = Convert.ToInt32(dr1["SchemeId"].ToString());
                        CurRow.LineSchemeAmount = Convert.ToDouble(dr1["DiscAmt"].ToString());
                        CurRow.LineSchemePercent = Convert.ToDouble(dr1["DiscPer"].ToString());

                        // There are three outcomes. If the free product is this item, its free
                        // quantity goes on this line: a row with FreeProdId equal to ItemId and
                        // FreeQty 2 sets FQty to 2. If it is another item, NewFreeItem appends a
                        // separate line. With no free quantity, only the scheme discount applies.
                        if (CurRow.ItemId == Convert.ToInt32(dr1["FreeProdId"].ToString()) && Convert.ToDouble(dr1["FreeQty"].ToString()) != 0)
                        {
                            CurRow.FQty = Convert.ToDouble(dr1["FreeQty"].ToString());
                            CurRow.CalculateValues();
                            AccountTotalsCalc();
                        }
                        else if (CurRow.ItemId != Convert.ToInt32(dr1["FreeProdId"].ToString()) && Convert.ToDouble(dr1["FreeQty"].ToString()) != 0)
                        {
                            CurRow.CalculateValues();
                            AccountTotalsCalc();
                            NewFreeItem(Convert.ToInt32(dr1["FreeProdId"].ToString()), Convert.ToDouble(dr1["FreeQty"].ToString()), Convert.ToInt32(dr1["SchemeId"].ToString()));
                        }
                        else
                        {
                            CurRow.CalculateValues();
                            AccountTotalsCalc();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Appends one line per row returned for the free product, priced with the current
        /// PriceListId, LedgerId and GodownId and carrying the scheme's FreeQty and SchemeId. Qty
        /// is not set here.
        /// </summary>
        private void NewFreeItem(long ItemId, double FreeQty, int SchemeId)
        {
            DataTable dtItems = new DataTable();
            dtItems.Clear();

            DataTable dt = GetData.GetMastDataForViewEdit("SalesItemAdd", ItemId, PriceListId, LedgerId, GodownId);
            ReCalculateSlno();

            foreach (DataRow dr in dt.Rows)
            {
                SalesItemsViewModel row = new SalesItemsViewModel();

                row.Slno = SalesItems.Count;

                //==============Item Determination========= 
                row.ItemName = (string)dr["ItemName"];
                row.ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                row.ItemBaseUnitId = (int)dr["UnitId"];
                row.ItemBaseUnitName = (string)dr["UnitName"];
                row._InputUnitList.Add(((string)dr["UnitName"]));
                row._InputUnitList.Add("OUTER");
                row._InputUnitList.Add("CASES");
                row.Unit = (string)dr["LastSInputUnit"];

                row.InputRate = Convert.ToDouble(dr["SelRate"]);
                row.MRP = Convert.ToDouble(dr["Mrp"]);
                row.ItemTaxConfId = (int)dr["TaxConfId"];
                row.SalesMargin = Convert.ToDouble(dr["SalesMargin"]);                
                row.MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"]);
                row.OuterPerCase = (int)dr["OuterPerCase"];
                row.NosPerOuter = (int)dr["NosPerOuter"];
                row.MaintainBatch = (bool)dr["MaintainBatch"];
                row.MaintainPartNo = (bool)dr["MaintainPartNo"];
                row.MrpTax = (bool)dr["MrpTax"];
                row.MrpInclOfTax = (bool)dr["MrpIncTax"];
                row.TaxableInclusiveOfScheme = (bool)dr["TaxableInclusiveOfScheme"];
                //=====================Input Field=================

                row.TaxConf = GetTaxConf(LedgerId, row.ItemId, row.ItemTaxConfId, "S");
                row.BaseUnitRate = Convert.ToDouble(dr["DefaultSelRate"]);
                //=============================Output Fields==========================
                row.LineDiscountAmount = Convert.ToDouble(dr["DiscountAmt"]);
                row.LineDiscountPercent = Convert.ToDouble(dr["DiscountPer"]);
                row.AllowDecimalQty = (bool)dr["AllowDecimal"];
                
                row.OrdSeries = string.Empty;
                row.Stock = Convert.ToDouble(dr["StockBalance"]);
                row.Cost = Convert.ToDouble(dr["Cost"]);
                row.FQty = FreeQty;
                row.SchemeId = SchemeId;

                SalesItems.Add(row);

            }
        }

        /// <summary>
        /// Builds the procedure call as text from three integers. For example, 7, 12 and 1 give
        /// "GetSalesOrderItemTaxConf 7, 12, 1".
        /// </summary>
        private DataTable GetPoItemTaxConf(int PurchaseId = 0,int ItemId = 0,int ItemSlno = 1)
        {
            DataTable dt = new DataTable();
            string s = "GetSalesOrderItemTaxConf " + PurchaseId + ", " + ItemId + ", " + ItemSlno  +"";
            dt = GetData.PurchaseWindowTaxConf(s);
            return dt;
        }

        private DataTable GetTaxConf(int LedgerId = 0, int ItemID = 0, int TaxConfId = 1,string TransactionType = "P")
        {
            DataTable dt = new DataTable();
            // The transaction type is wrapped in single quotes with each inner quote doubled, and
            // null becomes an empty string. For example, 5, 9, 2 and "S" give
            // "GetItemTaxConfiguration 5, 9, 2,'S'".
            string s = "GetItemTaxConfiguration " + LedgerId + ", " + ItemID + ", " + TaxConfId + ",'"+ (TransactionType ?? string.Empty).Replace("'", "''") +"'";
            dt = GetData.PurchaseWindowTaxConf(s);
            return dt;
        }

        /// <summary>
        /// Does nothing unless the company config enables SMS for bills. The text is sent only when
        /// the phone number is exactly ten characters long; otherwise PhoneNoFlg is raised.
        /// </summary>
        private void SendSMS()
        {
            if (HorizonMainClass.CompanyConfig.SENDSMSFORBILLSANDRECEIPTS)
            {
                SalesBillSMSData StrVal = GetData.GetSMSInfoSales(SalesId);

                if (StrVal.PartyPhoneNo.Length == 10)
                {
                    string StrData = "Dear Cust. A " + StrVal.BillType + " bill for Rs. " + StrVal.Amount + " with Bill No. " + StrVal.BillNumber + " has been generated. By " + HorizonMainClass.CompanyInfo.FirmName + " ,Thank you.";
                    VRInfoSMSSender Sdr = new VRInfoSMSSender();
                    Sdr.SendSingleSms(StrVal.PartyPhoneNo, StrData);
                }
                else
                {
                    PhoneNoFlg = true;
                    OnPropertyChanged("PhoneNoFlg");
                }
            }
        }
        
        /// <summary>
        /// Adds the column sums of Qty, FQty and RplQty over lines with ItemId not 0, each sum
        /// rounded to two places. For example, Qty 5, FQty 1 and RplQty 0 give 6. It returns 0 when
        /// no such line exists, which Save treats as nothing to save.
        /// </summary>
        private double getQtyTot()
        {
            double TotQty = 0;

            if (GetItemDet().Select().Count() > 0)
            {
                TotQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(Qty)", "").ToString()), 2);
                TotQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(FQty)", "").ToString()), 2);
                TotQty += Math.Round(Convert.ToDouble(GetItemDet().Compute("Sum(RplQty)", "").ToString()), 2);
            }
            return TotQty;
        }

        private bool ValidateBatchInfo()
        {
            bool Flg = false;
            // Checks every line in SalesItems; one line that has neither a batch number nor a
            // batch id is enough to return true.
            if (SalesItems.AsEnumerable().Where(b => b.BatchNumber.Equals(String.Empty) && b.BatchId.Equals(0)).Select(b => new { b.ItemId }).ToList().Count > 0)
            {
                Flg = true;
            }
            return Flg;
        }

        /// <summary>
        /// Copies the first result table into _LedgerInfo; with several rows the last one wins, and
        /// with none the previous values stay. Address and Tin are then refreshed from it.
        /// </summary>
        private void GetLedgerInfo(long LedgerId)
        {
            DataSet ds = new DataSet();
            ds = GetData.GetLedgerIdInfoForSales(LedgerId);
            if (ds.Tables.Count >= 1)
            {
                foreach (DataRow dr in ds.Tables[0].Rows)
                {
                    _LedgerInfo.LedgerId = Convert.ToInt32(LedgerId);
                    _LedgerInfo.LedgerName = dr["LedgerName"].ToString().Trim();
                    _LedgerInfo.Address = dr["Add1"].ToString().Trim();
                    _LedgerInfo.Tin = dr["TinNo"].ToString().Trim();
                    _LedgerInfo.BillWiseCreditLimit = Convert.ToDouble(dr["BillWiseCreditLimit"].ToString());
                    _LedgerInfo.BillWiseCreditDays = Convert.ToInt32(dr["BillWiseCreditDays"].ToString());
                    _LedgerInfo.OverallCreditLimit = Convert.ToDouble(dr["OverallCreditLimit"].ToString());
                    _LedgerInfo.MaxNoOfPendingBills = Convert.ToInt32(dr["MaxNoOfPendingBills"].ToString());
                    _LedgerInfo.SeriesWiseBlocking = Convert.ToBoolean(dr["SeriesWiseBlocking"].ToString());
                    _LedgerInfo.BalAmt = Convert.ToDouble(dr["BalAmt"].ToString());
                    _LedgerInfo.PriceListId = Convert.ToInt32(dr["PriceListId"].ToString());
                    _LedgerInfo.PriceListName = dr["PriceListName"].ToString();
                    _LedgerInfo.PendingBillCount = Convert.ToInt32(dr["PendingBillCount"].ToString());
                    _LedgerInfo.PendingBillDayCount = Convert.ToInt32(dr["PendingBillDayCount"].ToString());
                    _LedgerInfo.SalesBillSeries = dr["SalesBillSeries"].ToString();
                    _LedgerInfo.PurchaseBillSeries = dr["PurchaseBillSeries"].ToString();
                }
            }
            // Outside "Update" mode the ledger's price list is pushed through the setter, so
            // existing lines are repriced.
            if (SaveMode != "Update")
            {
                PriceListId = LedgerInfo.PriceListId;
            }
            Address = LedgerInfo.Address;
            Tin = LedgerInfo.Tin;
            if (SaveMode != "Update")
            {
                // An empty SalesBillSeries leaves the current Series unchanged.
                if (LedgerInfo.SalesBillSeries != "")
                {
                    Series = LedgerInfo.SalesBillSeries;
                }
            }
        }

        /// <summary>
        /// Skipped entirely for users with OverRideCreditCheckInSales, which leaves the flag false.
        /// Otherwise any of four tests sets the violation, and a limit of 0 switches its test off.
        /// In "Update" mode the current GrandTotal and one pending bill are taken off the ledger
        /// figures before testing.
        /// </summary>
        private void ValidateCreditControl()
        {
            bool Flg = false;
            if (HorizonMainClass.UserSplRights.OverRideCreditCheckInSales == false)
            {
                _LedgerInfo.BillAmt = GrandTotal;

                var BalAmt = LedgerInfo.BalAmt;
                var PendingBillCount = LedgerInfo.PendingBillCount;
                if (SaveMode == "Update")
                {
                    BalAmt = LedgerInfo.BalAmt - GrandTotal;
                    PendingBillCount = LedgerInfo.PendingBillCount - 1;
                }
                
                // This test is strict: with BillWiseCreditLimit 5000, a GrandTotal of 5000 passes
                // and 5000.01 fails.
                if (LedgerInfo.BillWiseCreditLimit != 0 && GrandTotal > LedgerInfo.BillWiseCreditLimit)
                {
                    Flg = true;
                }

                if (LedgerInfo.BillWiseCreditDays != 0 && LedgerInfo.PendingBillDayCount >= LedgerInfo.BillWiseCreditDays)
                {
                    Flg = true;
                }

                // For example, with OverallCreditLimit 10000, BalAmt 8000 and GrandTotal 2500,
                // 10500 >= 10000 is a violation. In "Update" mode the balance becomes 8000 - 2500
                // = 5500, and 5500 + 2500 = 8000 passes.
                if (LedgerInfo.OverallCreditLimit != 0 && (BalAmt + GrandTotal) >= LedgerInfo.OverallCreditLimit)
                {
                    Flg = true;
                }

                if (LedgerInfo.MaxNoOfPendingBills != 0 && PendingBillCount >= LedgerInfo.MaxNoOfPendingBills)
                {
                    Flg = true;
                }
            }
            _CreditControlViolation = Flg;
            OnPropertyChanged("CreditControlViolation");
        }

        /// <summary>
        /// A line's StkFlg counts only when the company config forbids minus stock and the user
        /// lacks the stock override.
        /// </summary>
        private void ValidateStockBeforeSave()
        {
            bool Flg = false;
            IEnumerable<SalesItemsViewModel> result = SalesItems.AsEnumerable().Where(b => b.StkFlg == true);
            if (HorizonMainClass.CompanyConfig.AllowMinusStock == false && HorizonMainClass.UserSplRights.OverRideStockCheckInSales == false && result.ToList().Count > 0)
            {
                Flg = true;
            }
            _StockControlViolation = Flg;
            OnPropertyChanged("StockControlViolation");
        }

        /// <summary>
        /// Any line with CostFlg sets the violation unless the user holds OverRideCostCheckInSales.
        /// </summary>
        private void ValidateCostBeforeSave()
        {
            bool Flg = false;
            var result = SalesItems.AsEnumerable().Where(b => b.CostFlg == true);
            if (HorizonMainClass.UserSplRights.OverRideCostCheckInSales == false && result.ToList().Count > 0)
            {
                Flg = true;
            }
            _CostControlViolation = Flg;
            OnPropertyChanged("CostControlViolation");
        }
        #endregion

        #region Computing Functions

        /// <summary>
        /// Sums the Amount of AccTotals grid rows marked as discounts (ValueConverter -1).
        /// GetOtherCharges does the same for charges (ValueConverter 1).
        /// </summary>
        private double GetOtherDiscounts()
        {
            double TotVal = 0;
            if (AccTotals.Select("AcGridDat=1 AND ValueConverter = -1").Count() > 0)
            {
                TotVal = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(Amount)", "AcGridDat=1 AND ValueConverter = -1").ToString()), 2);
            }
            return TotVal;
        }

        private double GetOtherCharges()
        {
            double TotVal = 0;
            if (AccTotals.Select("AcGridDat=1 AND ValueConverter = 1").Count() > 0)
            {
                TotVal = Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(Amount)", "AcGridDat=1 AND ValueConverter = 1").ToString()), 2);
            }
            return TotVal;
        }

        private DataTable GetItemDet()
        {
            DataTable Dt = new DataTable();
            var res = SalesItems.AsEnumerable().Where(b => (b.ItemId != 0)).Select(b => new
            {
                b.Slno,
                b.ItemId,

                b.MRP,
                b.Unit,
                b.Qty,
                b.InputRate,
                b.LineDiscountPercent,
                b.LineDiscountAmount,
                b.CashDiscPercentAmt,
                b.LineSchemePercent,

                b.LineSchemeAmount,
                b.ItemTotal,
                b.LineDiscountAmountTot,
                b.LineSchemeAmountTot,
                b.Taxable,
                b.TaxTot,
                b.LineTotal,
                b.SellinPriceOnLc,
                b.SellinPriceOnMrp,
                b.ItemBaseUnitId,

                b.ItemTaxConfId,
                b.SalesMargin,
                b.MarginOnMrp,
                b.OuterPerCase,
                b.NosPerOuter,
                b.MaintainBatch,
                b.MaintainPartNo,
                b.MrpTax,
                b.MrpInclOfTax,
                OrdSeries = b.OrdSeries == null ? string.Empty : b.OrdSeries,

                b.OrdVno,
                b.OrdFinYear,
                b.OrderMrp,
                b.OrderQty,
                b.OrderRate,
                b.OuterRate,
                b.CaseRate,
                b.BaseUnitRate,
                b.BaseUnitQty,
                b.OuterQty,

                b.CaseQty,
                b.TaxableInclusiveOfScheme,
                b.StockException,
                b.CostException,
                b.LandingCost,
                b.FQty,
                b.RplQty,
                b.PriceListId,
                b.SchemeId,
                b.AgainstDelNote,

                b.DelNoteId,
                b.DelNoteVno,
                b.BatchId,
                b.IsReverseCharge

            });
            Dt = Util.ToDataTable(res.ToList());
            return Dt;
        }

        private DataTable GetItemTaxDet()
        {
            DataTable dt = new DataTable();
            dt = new SalesItemsViewModel().TaxConf.Clone();
            foreach (SalesItemsViewModel i in SalesItems)
            {
                dt.Merge(i.TaxConf);
            }

            var result = dt.AsEnumerable()
                           .Select(b => new
                           {
                               TaxComponentSlNo = b.Field<int>("TaxComponentSlNo"),
                               ItemId = b.Field<int>("ItemId"),
                               ItemSlno = b.Field<int>("ItemSlno"),
                               TaxComponentId = b.Field<int>("TaxComponentId"),
                               TaxComponentName = b.Field<string>("TaxComponentName"),
                               TaxComponentHashString = b.Field<string>("TaxComponentHashString"),
                               AssesableValueFormula = b.Field<string>("AssesableValueFormula"),
                               AssesablePercentage = b.Field<Decimal>("AssesablePercentage"),
                               ComponentPercentage = b.Field<Decimal>("ComponentPercentage"),
                               AssesableAmount = b.Field<Decimal>("AssesableAmount"),
                               ComputedAmount = b.Field<Decimal>("ComputedAmount"),
                               IsBaseTax = b.Field<bool>("IsBaseTax"),
                               IsTax = b.Field<bool>("IsTax"),
                               IsLedger = b.Field<bool>("IsLedger"),
                               IsDisplayed = b.Field<bool>("IsDisplayed"),
                               LedgerId = b.Field<int>("LedgerId")

                           });
            return Util.ToDataTable(result.ToList());
        }

        private void ReCalculateSlno()
        {
            int i = 1;

            foreach (SalesItemsViewModel s in SalesItems)
            {
                s.Slno = i;
                i++;
            }
        }

        /// <summary>
        /// Reprices every line found in the current price list at the line's MRP, and the list discount
        /// replaces the line's discount. InputRate is per the line's unit: "OUTER" multiplies by
        /// NosPerOuter and "CASES" by NosPerOuter × OuterPerCase. Example: rate 10, 12 per outer
        /// and 4 outers per case give 120 per outer and 480 per case.
        /// </summary>
        private void ReCalculatePricelistRate()
        {
            double Rate = 0;
            double DiscPer = 0;
            double DiscValue = 0;

            if (SalesItems.Count > 0)
            {
                foreach (SalesItemsViewModel p in SalesItems)
                {
                    DataTable dt = GetData.GetItemMRPWiseListRate(Convert.ToInt32(PriceListId), p.ItemId, p.MRP);
                    // Rate, DiscPer and DiscValue live outside the loop. Skipping a line with no
                    // list rate stops the previous line's values from being applied to it.
                    if (dt.Rows.Count == 0)
                    {
                        continue;
                    }
                    // With several rows, the last row's rate and discounts win.
                    foreach (DataRow dr1 in dt.Rows)
                    {
                        Rate = Convert.ToDouble(dr1["SelRate"].ToString().Trim());
                        DiscPer = Convert.ToDouble(dr1["DiscountPercent"].ToString().Trim());
                        DiscValue = Convert.ToDouble(dr1["DiscountAmount"].ToString().Trim());
                    }
                    
                    if (p.Unit == "OUTER")
                    {
                        p.InputRate = Rate * p.NosPerOuter;
                    }
                    else if (p.Unit == "CASES")
                    {
                        p.InputRate = Rate * (p.NosPerOuter * p.OuterPerCase);
                    }
                    else
                    {
                        p.InputRate = Rate;
                    }

                    p.LineDiscountAmount = DiscValue;
                    p.LineDiscountPercent = DiscPer;

                    // All three branches store the per-base-unit list rate, so BaseUnitRate never
                    // carries the OUTER or CASES multiplier.
                    if (p.Unit == "OUTER")
                    {
                        p.BaseUnitRate = Rate;
                    }
                    else if (p.Unit == "CASES")
                    {
                        p.BaseUnitRate = Rate;
                    }
                    else
                    {
                        p.BaseUnitRate = Rate;
                    }

                    // Totals are recomputed after each repriced line rather than once at the end.
                    AccountTotalsCalc();
                }
            }
        }

        /// <summary>
        /// Every line takes the bill's percentage as its CashDiscPercent. The totals are recomputed
        /// once, after all lines.
        /// </summary>
        private void ApplyCashDiscPer()
        {
            foreach (SalesItemsViewModel p in SalesItems)
            {
                p.CashDiscPercent = BillCashDiscPer;
                p.CalculateValues();
            }
            AccountTotalsCalc();
        }

        /// <summary>
        /// Merges every line's tax rows, groups the displayed ones into ledger totals and adds the
        /// AccTotals rows. It then rounds and sets GrandTotal and builds AccDetail. Only the five
        /// line sums are updated when no ledger row qualifies; GrandTotal, RoundOff, AccDetail, the
        /// violation flags and SaveFlg then keep their previous values.
        /// </summary>
        public void AccountTotalsCalc()
        {
            SalesItemsViewModel SItem = new SalesItemsViewModel();
            DataTable dtLedger;

            double AmtBeforeSubLedger = 0;
            double FinalAmt = 0;
            double GrandTotal1 = 0;

            // The clone gives an empty table with the tax-row columns, so merging starts from a
            // known layout even when there are no lines.
            dtLedger = SItem.TaxConf.Clone();
            foreach (SalesItemsViewModel s in SalesItems)
            {
                dtLedger.Merge(s.TaxConf);
            }

            ItemTotal = Math.Round((from Pi in SalesItems select Pi.ItemTotal).Sum(), 2);
            TaxAbleAmt = Math.Round((from Pi in SalesItems select Pi.Taxable).Sum(), 2);
            TaxTotal = Math.Round((from Pi in SalesItems select Pi.TaxTot).Sum(), 2);
            LineDiscountTotalAmt = Math.Round((from Pi in SalesItems select Pi.LineDiscountAmountTot).Sum(), 2);
            LineSchemeTotalAmt = Math.Round((from Pi in SalesItems select Pi.LineSchemeAmountTot).Sum(), 2);

            // Rows with the same LedgerId, TaxComponentName, IsLedger and AccountHeadId collapse
            // into one, with ComputedAmount summed. Every group starts with a ValueConverter of 1.
            var CompInfo = from DataRow b in dtLedger.AsEnumerable()
                           where b.Field<bool>("IsDisplayed").Equals(true)
                           group b by new { LedgerId = b.Field<int>("LedgerId"), LedgerName = b.Field<string>("TaxComponentName"), IsLedger = b.Field<bool>("IsLedger"), AccountHeadId = b.Field<int>("AccountHeadId") }
                               into g
                               let List = g.ToList()
                               select new
                               {
                                   LedgerId = g.Key.LedgerId,
                                   LedgerName = g.Key.LedgerName,
                                   IsLedger = g.Key.IsLedger,
                                   ValueConverter = Convert.ToDecimal(1),
                                   Amount = List.Sum(x => x.Field<decimal>("ComputedAmount")),
                                   FinalAmount = Convert.ToDecimal(0),
                                   AccountHeadId = g.Key.AccountHeadId
                               };


            DataTable dtMerged = new DataTable();
            dtMerged = Util.ToDataTable(CompInfo.ToList());
            if (dtMerged.Select().Count() > 0)
            {
                foreach (DataRow dr1 in dtMerged.Rows)
                {
                    // The line-scheme ledger is the only one flipped to -1, so its FinalAmount
                    // subtracts from the bill.
                    if (dr1["LedgerName"].ToString() == "LINESCHEMEAMOUNT")
                    {
                        dr1["ValueConverter"] = Convert.ToDecimal(-1);
                    }
                }
            }

            DataTable dtPrint = new DataTable();
            // Keeps rows with a positive amount, plus every ledger row even when its amount is
            // zero or negative.
            if (dtMerged.Select("Amount > '0' or IsLedger=1").Count() > 0)
            {
                dtPrint = dtMerged.Select("Amount > '0' or IsLedger=1").CopyToDataTable();
                // FinalAmount becomes a computed column, Amount × ValueConverter. For example,
                // scheme 50 with -1 gives -50.
                dtPrint.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                if (dtPrint.Select("AccountHeadId=26").Count() > 0)
                {
                    SalesAccountVal = Math.Round(Convert.ToDouble(dtPrint.Compute("Sum(FinalAmount)", "AccountHeadId=26").ToString()), 2);
                }
                else
                {
                    SalesAccountVal = 0;
                }
                // The FinalAmount sum over ledger rows, including the negated scheme amount, gives
                // the bill value before the extra accounts.
                AmtBeforeSubLedger = Math.Round(Convert.ToDouble(dtPrint.Compute("Sum(FinalAmount)", "IsLedger=1").ToString()), 2);

                if (AccTotals.Select().Count() > 0)
                {
                    // Surcharge rows are recomputed before FinalAmount is summed, so they use the
                    // parent amounts as they stand now. Rows with LedgerId 0 are left out of the
                    // sum.
                    ComputeSubLedgerValues();
                    AccTotals.Columns["FinalAmount"].Expression = "Amount * ValueConverter";
                    FinalAmt = AmtBeforeSubLedger + Math.Round(Convert.ToDouble(AccTotals.Compute("Sum(FinalAmount)", "LedgerId<>0").ToString()), 2);
                }
                else
                {
                    FinalAmt = AmtBeforeSubLedger + 0;
                }

                if (AutoRoundOff == true)
                {
                    // Math.Round uses banker's rounding. For example, 1234.56 gives a RoundOff of
                    // 0.44, and 1234.40 gives -0.40. At exactly .5 it rounds to the even whole
                    // number, so 1234.50 gives -0.50 and 1235.50 gives 0.50.
                    RoundOff = Math.Round(Math.Round(FinalAmt) - FinalAmt, 2);
                }

                GrandTotal1 = FinalAmt + RoundOff;
                // Going through the setter here also re-runs the credit check, before the cost and
                // stock checks below.
                GrandTotal = GrandTotal1;

                var res2 = dtPrint.AsEnumerable().Select(
                    b => new
                    {
                        Slno = 0,
                        LedgerId = b.Field<int>("LedgerId"),
                        LedgerName = b.Field<string>("LedgerName"),
                        Amount = b.Field<decimal>("Amount"),
                        ValueConverter = b.Field<decimal>("ValueConverter"),
                        FinalAmount = b.Field<decimal>("FinalAmount"),
                        IsGridData = Convert.ToBoolean(0),
                        IsCalcField = Convert.ToBoolean(0),
                        CalcLogic = 0,
                        EditPerc = Convert.ToDecimal(0)
                    }
                    );
                // The ledger rows are written with Slno 0 and the calc fields cleared, then the
                // AccTotals rows are merged in, so AccountDet holds both sets.
                AccDetail = Util.ToDataTable(res2.ToList());
                AccDetail.Merge(AccTotals);

                ValidateCostBeforeSave();
                ValidateStockBeforeSave();
                // The cost and stock flags are refreshed first, because ValidateSave reads them.
                SaveFlg = ValidateSave();
            }
        }

        /// <summary>
        /// For each AccTotals row with IsSurcharge = 1, Amount is replaced by a share of its parent
        /// ledger's Amount. Rows are handled in the order Select returns them, so a surcharge on
        /// another surcharge uses that parent's value at that moment.
        /// </summary>
        private void ComputeSubLedgerValues()
        {
            if (AccTotals.Rows.Count != 0)
            {
                string sFilter = "IsSurcharge = 1";
                DataRow[] foundrows = AccTotals.Select(sFilter);

                for (int i = 0; i < foundrows.Length; i++)
                {
                    int TLedgId = 0;
                    TLedgId = Convert.ToInt32(foundrows[i]["LedgerId"].ToString());
                    foundrows[i]["Amount"] = Math.Round(GetSubLedgerVal(AccTotals, TLedgId), 2);
                }
            }
        }

        /// <summary>
        /// Looks up the surcharge row by LedgerId and its parent row by SurchargeParentLedger. It
        /// returns the parent's Amount × SurchargePercent / 100, rounded to two places. For
        /// example, a parent amount of 200 at 5 percent gives 10.
        /// </summary>
        private double GetSubLedgerVal(DataTable Dat, int LedgerId)
        {
            int PLedgId = 0;
            double Perc = 0;
            double TaxVal = 0;
            DataRow[] dr = Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]) == LedgerId).ToArray();
            PLedgId = Convert.ToInt32(dr[0]["SurchargeParentLedger"].ToString());
            Perc = Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]) == LedgerId).ToArray()[0]["SurchargePercent"].ToString());
            TaxVal = Math.Round(Convert.ToDouble(Dat.AsEnumerable().Where(r => ((int)r["LedgerId"]) == PLedgId).ToArray()[0]["Amount"].ToString()) * Perc / 100, 2);
            return TaxVal;
        }
        #endregion

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // test and the call cannot make the call fail.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

    }

}

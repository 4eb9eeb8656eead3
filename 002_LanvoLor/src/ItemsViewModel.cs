/*
 * Holds one item master record for editing and saving. Each tagged property pairs a backing field
 * with a parameter name and SQL type, DbProcName names the save procedure, and the two Structured
 * properties rebuild the opening-stock and price-list rows as DataTables on every read. The
 * constructors differ in how data arrives. A new item gets a fresh code and the full price list.
 * The id and bulk constructors set SaveMode to UPDATE and run LoadData. The delayed constructor
 * waits for the caller to assign ItemId and Mrp. LoadData reads one row through GetData and
 * assigns properties in a fixed order, so the Mrp setter reloads prices with the item's ItemId
 * already set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Reflection;

namespace LanvoLor
{
     /// <summary>
     /// Relies on ViewModelBaseClass for OnPropertyChanged, SaveMode, UserAccessLevel, EditableFlg,
     /// DataValidated and the ValidateData hook, which it overrides at the end.
     /// </summary>
     public class ItemsViewModel : ViewModelBaseClass
     {
          #region ItemAttributes
          /// <summary>
          /// Backing fields start at the values a new item shows. The category, group, tax group,
          /// tax configuration and unit ids are 1, NetWeight is 1 and both pack counts are 1.
          /// IsActive and MrpIncTax are true, and everything else is zero, false or empty.
          /// </summary>
          private string _Itemcode = string.Empty;
          private string _ItemName = string.Empty;
          private string _ShortName = string.Empty;
          private string _PrintName = string.Empty;
          private string _ThirdPartyName = string.Empty;
          private string _ListName = string.Empty;
          private string _Discription = string.Empty;
          private int _ItemId = 0;
          private int _ItemCatId = 1;
          private int _ItemGroupId = 1;
          private int _TaxGrpId = 1;
          private int _TaxConfId = 1;
          private int _UnitId = 1;
          private double _NetWeight = 1;
          private double _Mrp = 0;
          private double _SalesMargin = 0;
          private double _MarginOnMrp = 0;
          private double _MinOrderQty = 0;
          private int _OuterPerCase = 1;
          private int _NosPerOuter = 1;
          private bool _IsDrug = false;
          private bool _IsActive = true;
          private bool _IsBlocked = false;
          private bool _IsRawMaterial = false;
          private bool _MrpTax = false;
          private bool _MrpIncTax = true;
          private bool _MaintainBatch = false;
          private bool _MaintainPartNo = false;
          private bool _IsSemiProcessed = false;
          private bool _IsFxdPriceList = false;
          private bool _IsService = false;
          private string _ItemCatName = string.Empty;
          private string _ItemGroupName = string.Empty;
          private string _TaxGrpName = string.Empty;
          private string _TaxConfName = string.Empty;
          private string _UnitName = string.Empty;
          private string _EANCode = string.Empty;
          private bool _UseEANForScanning = false;
          private double _MaximumStock = 0;
          private bool _IsNonGST = false;
          private bool _IsTaxExempt = false;
          private bool _IsProvisionalAssesment = false;
          private string _HSNCode = string.Empty;
          private string _ProvisionalAssesmentOrdDt = string.Empty;
          private string _ProvisionalAssesmentOrdNo = string.Empty;
          private bool _IsReverseCharge = false;
          /// <summary>
          /// When true, assigning ItemId loads the price list, and LoadData skips its own price and
          /// opening loads. Only the delayed constructor sets it.
          /// </summary>
          private bool _DelayedLoad = false;
          #endregion ItemAttributes

          #region PropertyName
          /// <summary>
          /// Here the attribute carries the save procedure name; every other tagged property
          /// carries a parameter name and an SqlDbType.
          /// </summary>
          [ObjectPropertyAttributes("SaveItemDetail")]
          public string DbProcName { get { return "SaveItemDetail"; } }
          [ObjectPropertyAttributes("@ItemId", SqlDbType.Int)]
          public int ItemId
          {
               get { return _ItemId; }
               // The id is stored before any load because LoadOpeningAndPriceList queries by
               // ItemId. With DelayedLoad off the setter only stores and notifies, which lets the
               // id constructors assign it before SaveMode and LoadData.
               set
               {
                    _ItemId = value;
                    if (DelayedLoad) LoadOpeningAndPriceList();
                    OnPropertyChanged("ItemId");
               }
          }
          [ObjectPropertyAttributes("@Itemcode", SqlDbType.NVarChar)]
          public string Itemcode { get { return _Itemcode; } set { _Itemcode = value; OnPropertyChanged("Itemcode"); } }
          [ObjectPropertyAttributes("@ItemName", SqlDbType.NVarChar)]
          public string ItemName { get { return _ItemName; } set { _ItemName = value; OnPropertyChanged("ItemName"); ; } }
          [ObjectPropertyAttributes("@ShortName", SqlDbType.NVarChar)]
          public string ShortName { get { return _ShortName; } set { _ShortName = value; OnPropertyChanged("ShortName"); } }
          [ObjectPropertyAttributes("@PrintName", SqlDbType.NVarChar)]
          public string PrintName { get { return _PrintName; } set { _PrintName = value; OnPropertyChanged("PrintName"); } }
          [ObjectPropertyAttributes("@ThirdPartyName", SqlDbType.NVarChar)]
          public string ThirdPartyName { get { return _ThirdPartyName; } set { _ThirdPartyName = value; OnPropertyChanged("ThirdPartyName"); } }
          /// <summary>
          /// Read-only: it is recomputed from the current ItemName through Util.Listname on every
          /// read, so it has no setter.
          /// </summary>
          [ObjectPropertyAttributes("@ListName", SqlDbType.NVarChar)]
          public string ListName { get { return Util.Listname(ItemName); } }
          [ObjectPropertyAttributes("@Discription", SqlDbType.NVarChar)]
          public string Discription { get { return _Discription; } set { _Discription = value; OnPropertyChanged("Discription"); } }
          [ObjectPropertyAttributes("@ItemCatId", SqlDbType.Int)]
          public int ItemCatId { get { return _ItemCatId; } set { _ItemCatId = value; OnPropertyChanged("ItemCatId"); } }
          [ObjectPropertyAttributes("@ItemGroupId", SqlDbType.Int)]
          public int ItemGroupId { get { return _ItemGroupId; } set { _ItemGroupId = value; OnPropertyChanged("ItemGroupId"); } }
          [ObjectPropertyAttributes("@TaxGrpId", SqlDbType.Int)]
          public int TaxGrpId { get { return _TaxGrpId; } set { _TaxGrpId = value; OnPropertyChanged("TaxGrpId"); } }
          [ObjectPropertyAttributes("@TaxConfId", SqlDbType.Int)]
          public int TaxConfId { get { return _TaxConfId; } set { _TaxConfId = value; OnPropertyChanged("TaxConfId"); } }
          [ObjectPropertyAttributes("@UnitId", SqlDbType.Int)]
          public int UnitId { get { return _UnitId; } set { _UnitId = value; OnPropertyChanged("UnitId"); } }
          [ObjectPropertyAttributes("@NetWeight", SqlDbType.Decimal)]
          public double NetWeight { get { return _NetWeight; } set { _NetWeight = value; OnPropertyChanged("NetWeight"); } }
          [ObjectPropertyAttributes("@Mrp", SqlDbType.Decimal)]
          public double Mrp
          {
               get { return _Mrp; }
               // The field is written first because the reload passes the new Mrp to
               // GetPriceListItemWise. Prices reload only when DelayedLoad is on or SaveMode is
               // UPDATE; otherwise the existing ItemPriceList is kept.
               set
               {
                    _Mrp = value;
                    if (DelayedLoad || SaveMode == "UPDATE") ItemPriceList = LoadItemPriceList();
                    OnPropertyChanged("Mrp");
               }
          }
          [ObjectPropertyAttributes("@SalesMargin", SqlDbType.Decimal)]
          public double SalesMargin { get { return _SalesMargin; } set { _SalesMargin = value; OnPropertyChanged("SalesMargin"); } }
          [ObjectPropertyAttributes("@MarginOnMrp", SqlDbType.Decimal)]
          public double MarginOnMrp { get { return _MarginOnMrp; } set { _MarginOnMrp = value; OnPropertyChanged("MarginOnMrp"); } }
          [ObjectPropertyAttributes("@MinOrderQty", SqlDbType.Decimal)]
          public double MinOrderQty { get { return _MinOrderQty; } set { _MinOrderQty = value; OnPropertyChanged("MinOrderQty"); } }
          /// <summary>
          /// The getter maps a stored 0 to 1 so the pack count never reads as zero, while negative
          /// values pass through unchanged. Example: set 0 and it reads 1; set 12 and it reads 12.
          /// NosPerOuter below follows the same rule.
          /// </summary>
          [ObjectPropertyAttributes("@OuterPerCase", SqlDbType.Int)]
          public int OuterPerCase { get { if (_OuterPerCase != 0) { return _OuterPerCase; } else { return 1; } } set { _OuterPerCase = value; OnPropertyChanged("OuterPerCase"); } }
          [ObjectPropertyAttributes("@NosPerOuter", SqlDbType.Int)]
          public int NosPerOuter { get { if (_NosPerOuter != 0) { return _NosPerOuter; } else { return 1; } } set { _NosPerOuter = value; OnPropertyChanged("NosPerOuter"); } }
          [ObjectPropertyAttributes("@IsDrug", SqlDbType.Bit)]
          public bool IsDrug { get { return _IsDrug; } set { _IsDrug = value; OnPropertyChanged("IsDrug"); } }
          [ObjectPropertyAttributes("@IsActive", SqlDbType.Bit)]
          public bool IsActive { get { return _IsActive; } set { _IsActive = value; OnPropertyChanged("IsActive"); } }
          [ObjectPropertyAttributes("@IsBlocked", SqlDbType.Bit)]
          public bool IsBlocked { get { return _IsBlocked; } set { _IsBlocked = value; OnPropertyChanged("IsBlocked"); } }
          [ObjectPropertyAttributes("@IsRawMaterial", SqlDbType.Bit)]
          public bool IsRawMaterial { get { return _IsRawMaterial; } set { _IsRawMaterial = value; OnPropertyChanged("IsRawMaterial"); } }
          [ObjectPropertyAttributes("@MrpTax", SqlDbType.Bit)]
          public bool MrpTax { get { return _MrpTax; } set { _MrpTax = value; OnPropertyChanged("MrpTax"); } }
          [ObjectPropertyAttributes("@MrpIncTax", SqlDbType.Bit)]
          public bool MrpIncTax { get { return _MrpIncTax; } set { _MrpIncTax = value; OnPropertyChanged("MrpIncTax"); } }
          [ObjectPropertyAttributes("@MaintainBatch", SqlDbType.Bit)]
          public bool MaintainBatch { get { return _MaintainBatch; } set { _MaintainBatch = value; OnPropertyChanged("MaintainBatch"); } }
          [ObjectPropertyAttributes("@MaintainPartNo", SqlDbType.Bit)]
          public bool MaintainPartNo { get { return _MaintainPartNo; } set { _MaintainPartNo = value; OnPropertyChanged("MaintainPartNo"); } }
          [ObjectPropertyAttributes("@IsSemiProcessed", SqlDbType.Bit)]
          public bool IsSemiProcessed { get { return _IsSemiProcessed; } set { _IsSemiProcessed = value; OnPropertyChanged("IsSemiProcessed"); } }
          [ObjectPropertyAttributes("@IsFxdPriceList", SqlDbType.Bit)]
          public bool IsFxdPriceList { get { return _IsFxdPriceList; } set { _IsFxdPriceList = value; OnPropertyChanged("IsFxdPriceList"); } }
          [ObjectPropertyAttributes("@IsService", SqlDbType.Bit)]
          public bool IsService { get { return _IsService; } set { _IsService = value; OnPropertyChanged("IsService"); } }
          [ObjectPropertyAttributes("@EANCode", SqlDbType.NVarChar)]
          public string EANCode { get { return _EANCode; } set { _EANCode = value; OnPropertyChanged("EANCode"); } }
          [ObjectPropertyAttributes("@UseEANForScanning", SqlDbType.NVarChar)]
          public bool UseEANForScanning { get { return _UseEANForScanning; } set { _UseEANForScanning = value; OnPropertyChanged("UseEANForScanning"); } }
          [ObjectPropertyAttributes("@MaximumStock", SqlDbType.NVarChar)]
          public double MaximumStock { get { return _MaximumStock; } set { _MaximumStock = value; OnPropertyChanged("MaximumStock"); } }
          [ObjectPropertyAttributes("@IsNonGST", SqlDbType.Bit)]
          public bool IsNonGST { get { return _IsNonGST; } set { _IsNonGST = value; OnPropertyChanged("IsNonGST"); } }
          [ObjectPropertyAttributes("@IsTaxExempt", SqlDbType.Bit)]
          public bool IsTaxExempt { get { return _IsTaxExempt; } set { _IsTaxExempt = value; OnPropertyChanged("IsTaxExempt"); } }
          [ObjectPropertyAttributes("@IsProvisionalAssesment", SqlDbType.Bit)]
          public bool IsProvisionalAssesment { get { return _IsProvisionalAssesment; } set { _IsProvisionalAssesment = value; OnPropertyChanged("IsProvisionalAssesment"); } }
          [ObjectPropertyAttributes("@HSNCode", SqlDbType.NVarChar)]
          public string HSNCode { get { return _HSNCode; } set { _HSNCode = value; OnPropertyChanged("HSNCode"); } }
          [ObjectPropertyAttributes("@ProvisionalAssesmentOrdDt", SqlDbType.NVarChar)]
          public string ProvisionalAssesmentOrdDt { get { return _ProvisionalAssesmentOrdDt; } set { _ProvisionalAssesmentOrdDt = value; OnPropertyChanged("ProvisionalAssesmentOrdDt"); } }
          [ObjectPropertyAttributes("@ProvisionalAssesmentOrdNo", SqlDbType.NVarChar)]
          public string ProvisionalAssesmentOrdNo { get { return _ProvisionalAssesmentOrdNo; } set { _ProvisionalAssesmentOrdNo = value; OnPropertyChanged("ProvisionalAssesmentOrdNo"); } }
          [ObjectPropertyAttributes("@IsReverseCharge", SqlDbType.Bit)]
          public bool IsReverseCharge { get { return _IsReverseCharge; } set { _IsReverseCharge = value; OnPropertyChanged("IsReverseCharge"); } }

          /// <summary>
          /// Rebuilt from ItemOpening through GetOpeningStock each time it is read, so it always
          /// reflects the current rows with Qty above zero.
          /// </summary>
          [ObjectPropertyAttributes("@ItemOpening", SqlDbType.Structured)]
          public DataTable ItemOpeningDet { get { return GetOpeningStock(); } }

          /// <summary>
          /// Rebuilt from ItemPriceList through GetItemPricing on each read, keeping only rows
          /// whose SelRate is above zero.
          /// </summary>
          [ObjectPropertyAttributes("@ItemPriceList", SqlDbType.Structured)]
          public DataTable ItemPriceListDet { get { return GetItemPricing(); } }

          /// <summary>
          /// These display names carry no attribute; LoadData fills each one beside its matching
          /// id.
          /// </summary>
          public string ItemCatName { get { return _ItemCatName; } set { _ItemCatName = value; OnPropertyChanged("ItemCatName"); } }
          public string ItemGroupName { get { return _ItemGroupName; } set { _ItemGroupName = value; OnPropertyChanged("ItemGroupName"); } }
          public string TaxGrpName { get { return _TaxGrpName; } set { _TaxGrpName = value; OnPropertyChanged("TaxGrpName"); } }
          public string TaxConfName { get { return _TaxConfName; } set { _TaxConfName = value; OnPropertyChanged("TaxConfName"); } }
          public string UnitName { get { return _UnitName; } set { _UnitName = value; OnPropertyChanged("UnitName"); } }
          public bool DelayedLoad { get { return _DelayedLoad; } set { _DelayedLoad = value; OnPropertyChanged("DelayedLoad"); } }
          #endregion PropertyName

          /// <summary>
          /// Lookup lists start empty. Only the bulk constructor fills them, by writing the backing
          /// fields directly, so no change notification is raised there.
          /// </summary>
          private NameIdListObjList _ItemCategory = new NameIdListObjList();
          public NameIdListObjList ItemCategory { get { return _ItemCategory; } set { _ItemCategory = value; OnPropertyChanged("ItemCategory"); } }

          private NameIdListObjList _ItemGroup = new NameIdListObjList();
          public NameIdListObjList ItemGroup { get { return _ItemGroup; } set { _ItemGroup = value; OnPropertyChanged("ItemGroup"); } }

          private NameIdListObjList _Unit = new NameIdListObjList();
          public NameIdListObjList Unit { get { return _Unit; } set { _Unit = value; OnPropertyChanged("Unit"); } }

          private NameIdListObjList _TaxGroup = new NameIdListObjList();
          public NameIdListObjList TaxGroup { get { return _TaxGroup; } set { _TaxGroup = value; OnPropertyChanged("TaxGroup"); } }

          private NameIdListObjList _TaxConfiguration = new NameIdListObjList();
          public NameIdListObjList TaxConfiguration { get { return _TaxConfiguration; } set { _TaxConfiguration = value; OnPropertyChanged("TaxConfiguration"); } }

          /// <summary>
          /// The new-item and delayed constructors seed one blank OpeningStock row. LoadData, when
          /// not delayed, replaces the whole collection with the stored rows.
          /// </summary>
          private ObservableCollection<OpeningStock> _ItemOpening = new ObservableCollection<OpeningStock>();
          public ObservableCollection<OpeningStock> ItemOpening { get { return _ItemOpening; } set { _ItemOpening = value; OnPropertyChanged("ItemOpening"); } }

          private ObservableCollection<PriceList> _ItemPriceList = new ObservableCollection<PriceList>();
          public ObservableCollection<PriceList> ItemPriceList { get { return _ItemPriceList;} set { _ItemPriceList = value; OnPropertyChanged("ItemPriceList");} }

          #region Constructor
          /// <summary>
          /// For a new item, it takes the next code from GetMast_NewId and builds the full price
          /// list against the current Mrp, which is still 0 here. It then seeds a blank opening
          /// row. ItemId stays 0 and SaveMode is not set here.
          /// </summary>
          public ItemsViewModel(string _UserAccessLevel)
          {
               this.UserAccessLevel = _UserAccessLevel;
               this.Itemcode = GetData.GetMast_NewId("Items");
               ItemPriceList = NewItemPriceList();
               _ItemOpening.Add(new OpeningStock());
          }

          /// <summary>
          /// Delayed-load constructor. ItemId is not set here; the access level is the one passed
          /// in. Because SaveMode is UPDATE, later Mrp
          /// assignments reload the price list.
          /// </summary>
          public ItemsViewModel(string _UserAccessLevel, bool delayedLoad)
          {
               UserAccessLevel = _UserAccessLevel;
               this.DelayedLoad = delayedLoad;
               _ItemOpening.Add(new OpeningStock());
               // LoadData is not called, so values stay at their defaults until the caller assigns
               // them. Assign ItemId before Mrp so the price reload triggered by Mrp queries the
               // right item.
               SaveMode = "UPDATE";
          }
          //For Normal View Edit
          public ItemsViewModel(string _UserAccessLevel, int itemId)
          {
               // ItemId goes first because LoadData queries by it. DelayedLoad is still false, so
               // this assignment triggers no load.
               this.ItemId = itemId;
               this.UserAccessLevel = _UserAccessLevel;
               SaveMode = "UPDATE";
               // With SaveMode already UPDATE, the Mrp assignment inside LoadData reloads prices
               // for this ItemId through the setter.
               LoadData();
          }

          //For BulkLoading
          public ItemsViewModel(ItemBulkLoadParameters Dat)
          {
               // Takes the lookup lists from Dat in place of the empty ones from the field
               // initialisers, then loads the same way as the id constructor.
               this.ItemId = Dat.itemId;
               this.UserAccessLevel = Dat._UserAccessLevel;
               this._ItemCategory = Dat.ItemCategory;
               this._ItemGroup = Dat.itemGroup;
               this._Unit = Dat.Unit;
               this._TaxGroup = Dat.TaxGroup;
               this._TaxConfiguration = Dat.TaxConfiguration;
               SaveMode = "UPDATE";
               LoadData();
          }
          #endregion

          /// <summary>
          /// Fetches the stored item through GetMastDataForViewEdit and copies each column into its
          /// property, so every setter runs and raises its change notification. Trimmed strings are
          /// used for text, and Convert calls on the string form are used for numbers and flags.
          /// </summary>
          private void LoadData()
          {
               try
               {
                    DataTable dt = new DataTable();
          dt.Clear();
                    dt = GetData.GetMastDataForViewEdit("Items", ItemId, 1, 24, 1);

                    // Each row overwrites every property, so with several rows the last one wins.
                    // With no rows, the constructor defaults remain and no price or opening rows
                    // are loaded.
                    foreach (DataRow dr in dt.Rows)
                    {
                         ItemId = Convert.ToInt32(dr["ItemId"].ToString());
                         Itemcode = dr["Itemcode"].ToString().Trim();
                         ItemName = dr["ItemName"].ToString().Trim();
                         ShortName = dr["ShortName"].ToString().Trim();
                         PrintName = dr["PrintName"].ToString().Trim();
                         ThirdPartyName = dr["ThirdPartyName"].ToString().Trim();
                         Discription = dr["Discription"].ToString().Trim();
                         ItemCatName = dr["ItemCatName"].ToString().Trim();
                         ItemCatId = Convert.ToInt32(dr["ItemCatId"].ToString());
                         ItemGroupName = dr["ItemGroupName"].ToString().Trim();
                         ItemGroupId = Convert.ToInt32(dr["ItemGroupId"].ToString());
                         TaxGrpName = dr["TaxGrpName"].ToString().Trim();
                         TaxGrpId = Convert.ToInt32(dr["TaxGrpId"].ToString());
                         TaxConfName = dr["TaxConfName"].ToString().Trim();
                         TaxConfId = Convert.ToInt32(dr["TaxConfId"].ToString());
                         UnitName = dr["UnitName"].ToString().Trim();
                         UnitId = Convert.ToInt32(dr["UnitId"].ToString());
                         NetWeight = Convert.ToDouble(dr["NetWeight"].ToString().Trim());
                         // In UPDATE mode this assignment alone runs LoadItemPriceList through the
                         // Mrp setter, using the ItemId set above.
                         Mrp = Convert.ToDouble(dr["Mrp"].ToString().Trim());
                         SalesMargin = Convert.ToDouble(dr["SalesMargin"].ToString().Trim());
                         MarginOnMrp = Convert.ToDouble(dr["MarginOnMrp"].ToString().Trim());
                         MinOrderQty = Convert.ToDouble(dr["MinOrderQty"].ToString().Trim());
                         NosPerOuter = Convert.ToInt32(dr["NosPerOuter"].ToString().Trim());
                         OuterPerCase = Convert.ToInt32(dr["OuterPerCase"].ToString().Trim());
                         MaximumStock = Convert.ToDouble(dr["MaximumStock"].ToString().Trim());
                         EANCode = dr["EANCode"].ToString().Trim();
                         UseEANForScanning = Convert.ToBoolean(dr["UseEANForScanning"].ToString());
                         IsDrug = Convert.ToBoolean(dr["IsDrug"].ToString());
                         IsActive = Convert.ToBoolean(dr["IsActive"].ToString());
                         IsBlocked = Convert.ToBoolean(dr["IsBlocked"].ToString());
                         IsRawMaterial = Convert.ToBoolean(dr["IsRawMaterial"].ToString());
                         MrpTax = Convert.ToBoolean(dr["MrpTax"].ToString());
                         MrpIncTax = Convert.ToBoolean(dr["MrpIncTax"].ToString());
                         MaintainBatch = Convert.ToBoolean(dr["MaintainBatch"].ToString());
                         MaintainPartNo = Convert.ToBoolean(dr["MaintainPartNo"].ToString());
                         IsSemiProcessed = Convert.ToBoolean(dr["IsSemiProcessed"].ToString());
                         IsFxdPriceList = Convert.ToBoolean(dr["IsFxdPriceList"].ToString());
                         IsService = Convert.ToBoolean(dr["IsService"].ToString());
                         IsNonGST = Convert.ToBoolean(dr["IsNonGST"].ToString());
                         IsTaxExempt = Convert.ToBoolean(dr["IsTaxExempt"].ToString());
                         IsProvisionalAssesment = Convert.ToBoolean(dr["IsProvisionalAssesment"].ToString());
                         HSNCode = dr["HSNCode"].ToString().Trim();
                         ProvisionalAssesmentOrdNo = dr["ProvisionalAssesmentOrdNo"].ToString().Trim();
                         ProvisionalAssesmentOrdDt = dr["ProvisionalAssesmentOrdDt"].ToString().Trim();
            EditableFlg = Convert.ToBoolean(dr["TransationFlg"].ToString());

                         // With DelayedLoad off, both collections are replaced here by writing the
                         // backing fields, so these two assignments raise no change notification.
                         // With it on, prices come from the ItemId and Mrp setters, and the
                         // opening rows stay as the constructor seeded them.
                         if (!DelayedLoad)
                         {
                              //Load Item Price List
                              _ItemPriceList = LoadItemPriceList();
                              
                              //Load Item Stock List
                              _ItemOpening = LoadItemOpening();
                         }
                    }
               }
               catch (Exception Ex)
               {
                    // Errors are logged with the class and method name and then swallowed. The
                    // constructor still returns, holding whatever was assigned before the failure.
                    Util.ErrLogger(Ex.Message.ToString(), GetType().FullName.ToString() + ":" + MethodBase.GetCurrentMethod().Name, true);
               }
          }

          /// <summary>
          /// Called from the ItemId setter in delayed mode. It refreshes only the price list,
          /// querying with the Mrp held at that moment, which is 0 if Mrp has not been assigned
          /// yet.
          /// </summary>
          private void LoadOpeningAndPriceList()
          {
               //Load Item Price List
               _ItemPriceList = LoadItemPriceList();
          }

          #region ItemPriceList
          /// <summary>
          /// Builds one PriceList per row that GetAllPriceList returns for the given Mrp, with no
          /// item id involved; the new-item constructor uses it. Field&lt;int&gt;,
          /// Field&lt;decimal&gt; and Field&lt;bool&gt; throw on DBNull or on a column of another
          /// type, so every numeric and flag column must be present and non-null. PriceListName may
          /// be null.
          /// </summary>
          public ObservableCollection<PriceList> NewItemPriceList()
          {
               ObservableCollection<PriceList> _PriceList = new ObservableCollection<PriceList>();
               //Get Pricelist
               DataTable dt = GetData.GetAllPriceList(Convert.ToDouble( Mrp));
               List<PriceList> lst = new List<PriceList>();
               _PriceList = new ObservableCollection<PriceList>(
               (from b in dt.AsEnumerable()
               select new PriceList
               {
                    PriceListId = Convert.ToInt32(b.Field<int>("PriceListId")),
                    PriceListName = b.Field<string>("PriceListName"),
                    IncDcrPercent = Convert.ToDouble(b.Field<decimal>("IncDcrPercent")),
                    IsIncr = Convert.ToBoolean(b.Field<bool>("IsIncr")),
                    Mrp = Convert.ToDouble(b.Field<decimal>("Mrp")),
                    SelRate = Convert.ToDouble(b.Field<decimal>("SelRate")),
                    DiscountPercent = Convert.ToDouble(b.Field<decimal>("DiscountPercent")),
                    DiscountAmount = Convert.ToDouble(b.Field<decimal>("DiscountAmount"))
               }).ToList());

               return _PriceList;
          }

          /// <summary>
          /// Uses the same mapping as NewItemPriceList, but the rows come from GetPriceListItemWise
          /// for this ItemId and Mrp, so both must be set before calling. The list is only
          /// returned; callers choose between the property, which notifies, and the field, which
          /// does not.
          /// </summary>
          private ObservableCollection<PriceList> LoadItemPriceList()
          {
               ObservableCollection<PriceList> _PriceList = new ObservableCollection<PriceList>();
               //Get Pricelist
               DataTable dt = GetData.GetPriceListItemWise(ItemId, Mrp);
               List<PriceList> lst = new List<PriceList>();
               _PriceList = new ObservableCollection<PriceList>(
               (from b in dt.AsEnumerable()
               select new PriceList
               {
                    PriceListId = Convert.ToInt32(b.Field<int>("PriceListId")),
                    PriceListName = b.Field<string>("PriceListName"),
                    IncDcrPercent = Convert.ToDouble(b.Field<decimal>("IncDcrPercent")),
                    IsIncr = Convert.ToBoolean(b.Field<bool>("IsIncr")),
                    Mrp = Convert.ToDouble(b.Field<decimal>("Mrp")),
                    SelRate = Convert.ToDouble(b.Field<decimal>("SelRate")),
                    DiscountPercent = Convert.ToDouble(b.Field<decimal>("DiscountPercent")),
                    DiscountAmount = Convert.ToDouble(b.Field<decimal>("DiscountAmount"))
               }).ToList());

               return _PriceList;
          }
          #endregion

          #region ItemOpening
          /// <summary>
          /// Maps each stored opening row for _ItemId to an OpeningStock. The fin year and opening
          /// date come from HorizonMainClass.CompanyInfo and are the same for every row. Godown is
          /// fixed at 1, GodownName is empty and IsFree is false. BatchDate and MfgDate both take
          /// the ManufacturingDate column. The same Field&lt;T&gt; rules as the price lists apply
          /// to the decimal, bool and int columns.
          /// </summary>
          private ObservableCollection<OpeningStock> LoadItemOpening()
          {
               ObservableCollection<OpeningStock> _OpeningStockList = new ObservableCollection<OpeningStock>();
               DataTable dt = GetData.GetItemOpeningStock(this._ItemId);
               List<OpeningStock> lst = new List<OpeningStock>();
               _OpeningStockList = new ObservableCollection<OpeningStock>(
               (from b in dt.AsEnumerable()
               select new OpeningStock
               {
                    FinYear = Convert.ToInt32(HorizonMainClass.CompanyInfo.FinYrCd),
                    OpnDate = HorizonMainClass.CompanyInfo.BooksFromDate,
                    Mrp = Convert.ToDouble(b.Field<decimal>("Mrp")),
                    Qty = Convert.ToDouble(b.Field<decimal>("Qty")),
                    IsFree = false,
                    BatchCode = b.Field<string>("BatchName"),
                    BatchDate = b.Field<string>("ManufacturingDate"),
                    MfgDate = b.Field<string>("ManufacturingDate"),
                    ExpDate = b.Field<string>("ExpiryDate"),
                    BatchUtilisedFlg = b.Field<bool>("UtilisedFlag"),
                    Godown = 1,
                    LandingCost = Convert.ToDouble(b.Field<decimal>("LandingCost")),
                    SellingPrice = Convert.ToDouble(b.Field<decimal>("SelRate")),
                    GodownName = "",
                    BatchId = b.Field<int>("BatchId"),
                    SlNo =_ItemOpening.Count
               }).ToList());

               return _OpeningStockList;
          }

          /// <summary>
          /// Projects only rows with Qty above zero into an anonymous shape stamped with the
          /// current fin year, books-from date and _ItemId, then hands the list to
          /// Util.ToDataTable. The shape's member names and order define the rows passed on.
          /// Example: rows with Qty 5, 0 and 2 give a two-row table, and a collection with no
          /// positive Qty gives an empty one.
          /// </summary>
          private DataTable GetOpeningStock()
          {
               DataTable dt = new DataTable();

               var result = from b in ItemOpening.AsEnumerable() where b.Qty > 0 select new
               {
                    Fin = HorizonMainClass.CompanyInfo.FinYrCd,
                    ItemId = _ItemId,
                    VDate = HorizonMainClass.CompanyInfo.BooksFromDate,
                    Mrp = b.Mrp,
                    Qty = b.Qty,
                    BatchId = b.BatchId,
                    BatchName =b.BatchCode,
                    ManufacturingDate = b.BatchDate,
                    MfgDate = b.MfgDate,
                    ExpiryDate = b.ExpDate,
                    UtilisedFlag = b.BatchUtilisedFlg,
                    IsFree = false,
                    GodownId = b.Godown,
                    LandingCost = b.LandingCost,
                    SellingPrice = b.SellingPrice
               };
               return Util.ToDataTable(result.ToList());
          }

          #endregion

          /// <summary>
          /// Keeps price rows with SelRate above zero, adds _ItemId (0 for an item not yet loaded)
          /// and converts them through Util.ToDataTable. Example: SelRate values 0, 45.5 and 60
          /// give two rows, and a list where every SelRate is 0 gives none.
          /// </summary>
          private DataTable GetItemPricing()
          {
               DataTable dt = new DataTable();
               var result = from b in ItemPriceList.AsEnumerable()
               where b.SelRate > 0 
                    select new
                    {
                         PriceListId = b.PriceListId,
                         ItemId = _ItemId,
                         Mrp=b.Mrp,
                         SelRate = b.SelRate,
                         DiscountPercent = b.DiscountPercent,
                         DiscountAmount = b.DiscountAmount
                    };
               return Util.ToDataTable(result.ToList());
          }

          #region FormLevel EditMode and Validations
          /// <summary>
          /// Only ItemName is checked. DataValidated becomes false for exactly an empty string and
          /// true otherwise, so a name of spaces or a null passes. Any other property name leaves
          /// DataValidated as it was.
          /// </summary>
          protected override void ValidateData(string PropertyName)
          {
               if (PropertyName == "ItemName")
               {
                    DataValidated = (ItemName == string.Empty) ? false : true;
               }
          }
          #endregion

     }
}

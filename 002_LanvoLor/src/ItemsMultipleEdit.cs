/*
 * Builds an editable list of inventory items for bulk changes. The constructor fills lookup lists
 * (category, group, unit, tax group, tax configuration) from GetData, and LoadItems fetches item
 * master rows filtered by four selection ids plus one opening stock table. Each row becomes an
 * ItemsViewModel with its matching stock batches attached, and every item shares the same lookup
 * list instances. The four id properties act as mutually exclusive filters: setting one to a
 * positive value zeroes the other three through ResetSelection. Items are not loaded on
 * construction, so LoadItems has to be called once a filter is chosen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Data;

namespace LanvoLor
{
    public class ItemsMultipleEdit : ViewModelBaseClass
    {
        #region BUSINESS PROPERTIES
        /// <summary>
        /// These start as empty lists so bindings have something before LoadDefaults replaces them
        /// in the constructor.
        /// </summary>
        private NameIdListObjList _ItemCategory = new NameIdListObjList();
        private NameIdListObjList _ItemGroup = new NameIdListObjList();
        private NameIdListObjList _TaxGroup = new NameIdListObjList();
        private NameIdListObjList _TaxConfiguration = new NameIdListObjList();
        /// <summary>
        /// Unit has no public property and raises no change notification; it is only handed on to
        /// each loaded item and to the load parameters.
        /// </summary>
        private NameIdListObjList Unit;
        private ObservableCollection<ItemsViewModel> _ItemsList = new ObservableCollection<ItemsViewModel>();
        /// <summary>
        /// A value of 0 means that filter is unused; ResetSelection keeps at most one of these four
        /// ids positive at a time.
        /// </summary>
        private int _ItemCategoryId;
        private int _ItemGroupId;
        private int _TaxGroupId;
        private int _TaxConfigurationId;

        public ObservableCollection<ItemsViewModel> ItemsList
        {
            get { return _ItemsList; }
            set
            {
                // The whole collection reference is swapped rather than edited in place, so the
                // change notification is what makes bound views pick up a fresh load.
                _ItemsList = value;
                OnPropertyChanged("ItemsList");
            }
        }

        public NameIdListObjList ItemCategory
        {
            get { return _ItemCategory; }
            set { _ItemCategory = value; OnPropertyChanged("ItemCategory"); }
        }

        public NameIdListObjList ItemGroup
        {
            get { return _ItemGroup; }
            set { _ItemGroup = value; OnPropertyChanged("ItemGroup"); }
        }

        public NameIdListObjList TaxGroup
        {
            get { return _TaxGroup; }
            set { _TaxGroup = value; OnPropertyChanged("TaxGroup"); }
        }

        public NameIdListObjList TaxConfiguration
        {
            get { return _TaxConfiguration; }
            set { _TaxConfiguration = value; OnPropertyChanged("TaxConfiguration"); }
        }

        public int ItemCategoryId
        {
            get { return _ItemCategoryId; }
            // The value is stored and announced before ResetSelection runs, because ResetSelection
            // reads this property to decide whether to clear the others. For example, setting 5
            // here makes ItemGroupId, TaxConfigurationId and TaxGroupId 0, each raising its own
            // change notification.
            set { _ItemCategoryId = value; OnPropertyChanged("ItemCategoryId"); ResetSelection("ItemCategoryId"); }
        }

        public int ItemGroupId
        {
            get { return _ItemGroupId; }
            set { _ItemGroupId = value; OnPropertyChanged("ItemGroupId"); ResetSelection("ItemGroupId"); }
        }

        public int TaxGroupId
        {
            get { return _TaxGroupId; }
            set { _TaxGroupId = value; OnPropertyChanged("TaxGroupId"); ResetSelection("TaxGroupId"); }
        }

        public int TaxConfigurationId
        {
            get { return _TaxConfigurationId; }
            set { _TaxConfigurationId = value; OnPropertyChanged("TaxConfigurationId"); ResetSelection("TaxConfigurationId"); }
        }
        #endregion

        /// <summary>
        /// The access level is kept on the base class and is also passed to every ItemsViewModel
        /// created in LoadData.
        /// </summary>
        public ItemsMultipleEdit(string _UserAccessLevel)
        {
            UserAccessLevel = _UserAccessLevel;
            // Only the lookup lists are loaded here, not the items.
            LoadDefaults();
        }

        public void LoadItems()
        {
            // Builds a new item list from the current filter ids, replacing whatever ItemsList
            // held before.
            LoadData();
        }

        #region PRIVATE METHODS

        private void LoadDefaults()
        {
            // Each lookup is requested by its own type key with the same four zero arguments, and
            // the result is wrapped in a new list. Assigning through the properties raises change
            // notifications for the bound selectors.
            ItemCategory = new NameIdListObjList(GetData.GetInv_Name_Id_List("ICat", 0, 0, 0, 0));
            ItemGroup = new NameIdListObjList(GetData.GetInv_Name_Id_List("IGrp", 0, 0, 0, 0));
            // Unit is assigned to the field directly, so nothing is notified for it.
            Unit = new NameIdListObjList(GetData.GetInv_Name_Id_List("IUnit", 0, 0, 0, 0));
            TaxGroup = new NameIdListObjList(GetData.GetInv_Name_Id_List("ComCode", 0, 0, 0, 0));
            TaxConfiguration = new NameIdListObjList(GetData.GetInv_Name_Id_List("TaxConf", 0, 0, 0, 0));
        }

        /// <summary>
        /// Reads the filtered item master rows and all opening stock rows, then maps them into view
        /// models. Any column that is DBNull makes Field&lt;T&gt; or the following ToString throw,
        /// which stops the whole load.
        /// </summary>
        private void LoadData()
        {
            List<ItemsViewModel> ItemsList = new List<ItemsViewModel>();
            ItemBulkLoadParameters _ItemLoadParameters = new ItemBulkLoadParameters() { _UserAccessLevel = UserAccessLevel, ItemCategory = ItemCategory, itemGroup = ItemGroup, Unit = Unit, TaxGroup = TaxGroup, TaxConfiguration = TaxConfiguration };
            DataTable Dt = new DataTable();
            // The master query takes all four filter ids at once; after ResetSelection, at most
            // one of them is non-zero.
            Dt = GetData.GetItemMasterDetBulkEdit(ItemCategoryId, ItemGroupId, TaxGroupId, TaxConfigurationId);
            // The stock table is fetched once with no filter and searched again for each item in
            // LoadOpeningStock.
            DataTable Stk = GetData.GetItemOpeningStockBulkEdit();
            // Each row becomes one item view model created with the access level and true. Text
            // columns are trimmed, and decimal columns are turned into double by way of their
            // string form, so 12.50 in the data becomes 12.5. The 64-bit ItemId is narrowed to
            // int, and Convert.ToInt32 throws OverflowException for values beyond the int range.
            // EditableFlg is read from the column named TransationFlg.
            ItemsList = Dt.AsEnumerable().Select(b => new ItemsViewModel(UserAccessLevel, true)
                        {                            
                            ItemId = Convert.ToInt32(b.Field<Int64>("ItemId").ToString()),
                            Itemcode = b.Field<string>("Itemcode").ToString().Trim(),
                            ItemName = b.Field<string>("ItemName").ToString().Trim(),
                            ShortName = b.Field<string>("ShortName").ToString().Trim(),
                            PrintName = b.Field<string>("PrintName").ToString().Trim(),
                            ThirdPartyName = b.Field<string>("ThirdPartyName").ToString().Trim(),
                            Discription = b.Field<string>("Discription").ToString().Trim(),
                            ItemCatName = b.Field<string>("ItemCatName").ToString().Trim(),                            
                            ItemCatId = Convert.ToInt32(b.Field<int>("ItemCatId").ToString()),
                            ItemGroupName = b.Field<string>("ItemGroupName").ToString().Trim(),
                            ItemGroupId = Convert.ToInt32(b.Field<int>("ItemGroupId").ToString()),
                            TaxGrpName = b.Field<string>("TaxGrpName").ToString().Trim(),
                            TaxGrpId = Convert.ToInt32(b.Field<int>("TaxGrpId").ToString()),
                            TaxConfName = b.Field<string>("TaxConfName").ToString().Trim(),
                            TaxConfId = Convert.ToInt32(b.Field<int>("TaxConfId").ToString()),
                            UnitName = b.Field<string>("UnitName").ToString().Trim(),
                            UnitId = Convert.ToInt32(b.Field<int>("UnitId").ToString()),                            
                            NetWeight = Convert.ToDouble(b.Field<decimal>("NetWeight").ToString().Trim()),
                            Mrp = Convert.ToDouble(b.Field<decimal>("Mrp").ToString().Trim()),
                            SalesMargin = Convert.ToDouble(b.Field<decimal>("SalesMargin").ToString().Trim()),
                            MarginOnMrp = Convert.ToDouble(b.Field<decimal>("MarginOnMrp").ToString().Trim()),                            
                            MinOrderQty = Convert.ToDouble(b.Field<decimal>("MinOrderQty").ToString().Trim()),
                            NosPerOuter = Convert.ToInt32(b.Field<int>("NosPerOuter").ToString().Trim()),
                            OuterPerCase = Convert.ToInt32(b.Field<int>("OuterPerCase").ToString().Trim()),
                            MaximumStock = Convert.ToDouble(b.Field<decimal>("MaximumStock").ToString().Trim()),
                            EANCode = b.Field<string>("EANCode").ToString().Trim(),
                            UseEANForScanning = Convert.ToBoolean(b.Field<bool>("UseEANForScanning").ToString()),
                            IsDrug = Convert.ToBoolean(b.Field<bool>("IsDrug").ToString()),
                            IsActive = Convert.ToBoolean(b.Field<bool>("IsActive").ToString()),
                            IsBlocked = Convert.ToBoolean(b.Field<bool>("IsBlocked").ToString()),
                            IsRawMaterial = Convert.ToBoolean(b.Field<bool>("IsRawMaterial").ToString()),
                            MrpTax = Convert.ToBoolean(b.Field<bool>("MrpTax").ToString()),
                            MrpIncTax = Convert.ToBoolean(b.Field<bool>("MrpIncTax").ToString()),
                            MaintainBatch = Convert.ToBoolean(b.Field<bool>("MaintainBatch").ToString()),
                            MaintainPartNo = Convert.ToBoolean(b.Field<bool>("MaintainPartNo").ToString()),                            
                            IsSemiProcessed = Convert.ToBoolean(b.Field<bool>("IsSemiProcessed").ToString()),
                            IsFxdPriceList = Convert.ToBoolean(b.Field<bool>("IsFxdPriceList").ToString()),
                            IsService = Convert.ToBoolean(b.Field<bool>("IsService").ToString()),
                            HSNCode = b.Field<string>("HSNCode").ToString().Trim(),                            
                            IsNonGST = Convert.ToBoolean(b.Field<bool>("IsNonGST").ToString()),                            
                            IsTaxExempt = Convert.ToBoolean(b.Field<bool>("IsTaxExempt").ToString()),
                            ProvisionalAssesmentOrdDt = b.Field<string>("ProvisionalAssesmentOrdDt").ToString().Trim(),
                            ProvisionalAssesmentOrdNo = b.Field<string>("ProvisionalAssesmentOrdNo").ToString().Trim(),
                            IsProvisionalAssesment = Convert.ToBoolean(b.Field<bool>("IsProvisionalAssesment").ToString()),
                            EditableFlg = Convert.ToBoolean(b.Field<bool>("TransationFlg").ToString()),
                            ItemOpening = LoadOpeningStock(Convert.ToInt32(b.Field<Int64>("ItemId").ToString()),Stk),
                            ItemCategory = ItemCategory,
                            ItemGroup = ItemGroup,
                            Unit = Unit,
                            TaxGroup = TaxGroup,
                            TaxConfiguration = TaxConfiguration
                        }).ToList();

            // The mapped list is copied into a new observable collection and assigned through the
            // property, so the change notification fires once for the whole load.
            this.ItemsList = new ObservableCollection<ItemsViewModel>(ItemsList);
        }

        /// <summary>
        /// Returns the opening stock batches for one item, chosen by comparing the stock table's
        /// int ItemId with the id given. An item with no stock rows gets an empty collection.
        /// </summary>
        private ObservableCollection<OpeningStock> LoadOpeningStock(int ItemId,DataTable Dt)
        {
            ObservableCollection<OpeningStock> _ItemOpening = new ObservableCollection<OpeningStock>();
            List<OpeningStock> List = new List<OpeningStock>();
            // The full table is scanned once per item, so 200 items against 1,000 stock rows make
            // 200,000 row checks. Financial year and opening date come from the company info
            // rather than the row. Godown and SlNo are fixed at 1, IsFree is false, and BatchDate
            // and MfgDate both take ManufacturingDate.
            return new ObservableCollection<OpeningStock>(Dt.AsEnumerable().Where(b=> Convert.ToInt32(b.Field<int>("ItemId")) == ItemId).Select(b => new OpeningStock()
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
                SlNo = 1
            }).ToList());
        }

        /// <summary>
        /// Keeps the four filter ids mutually exclusive. It is called from each id setter with that
        /// property's name.
        /// </summary>
        private void ResetSelection(string PropName)
        {
            switch (PropName)
            {
                case "ItemCategoryId":
                    // The > 0 guard also ends the recursion. Zeroing the other ids calls
                    // ResetSelection again through their setters, and with a value of 0 those
                    // calls fall through without clearing anything further.
                    if (ItemCategoryId > 0)
                    {
                        ItemGroupId = 0;
                        TaxConfigurationId = 0;
                        TaxGroupId = 0;
                    }
                    break;
                case "ItemGroupId":
                    if (ItemGroupId > 0)
                    {
                        ItemCategoryId = 0;
                        TaxConfigurationId = 0;
                        TaxGroupId = 0;
                    }
                    break;
                case "TaxConfigurationId":
                    if (TaxConfigurationId > 0)
                    {
                        ItemGroupId = 0;
                        ItemCategoryId = 0;
                        TaxGroupId = 0;
                    }
                    break;
                case "TaxGroupId":
                    if (TaxGroupId > 0)
                    {
                        ItemGroupId = 0;
                        TaxConfigurationId = 0;
                        ItemCategoryId = 0;
                    }
                    break;
                // Names other than the four id properties leave the selection unchanged.
                default:
                    break;
            }

            
        }
        #endregion
              
        #region Validation
        /// <summary>
        /// The base validation hook is overridden with an empty body, so this class applies no
        /// rules to its properties.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {            
        }
        #endregion
    }
}

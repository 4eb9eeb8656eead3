/*
 * Data shapes exchanged with the console during sync, holding no logic beyond JSON serialization.
 * cnsSave_Master and cnsUpdate_MasterConsoleId turn a DataTable into a JSON string once, in their
 * constructors, while cnsUpdate_TransactionsClientTransactionId leaves its JSON to the caller. The
 * sales and purchase-order masters nest their lines as lists, and the download line types reuse
 * the upload shapes by inheritance. The cnsUploadMastersType_ classes give one row shape per
 * sync-rule view. Money is decimal here while VoucherItemsViewModel holds double, so copying
 * figures across needs a conversion.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// A bulk save sent to the console (Destination "SERVER") or applied locally (Destination
    /// "CLIENT"): the procedure, its table type and the rows as JSON. An empty table gives "[]".
    /// </summary>
    public class cnsSave_Master
    {
        public string Destination { get; set; }
        /// <summary>
        /// ProcedureName and BulkDataType are stored as given; the constructor checks neither.
        /// </summary>
        public string ProcedureName { get; set; }
        public string BulkDataType { get; set; }
        public string BulkData { get; set; }

        /// <summary>
        /// The table is serialized once here, so rows changed after construction are not sent.
        /// HUtil is created for this one call and not kept.
        /// </summary>
        public cnsSave_Master(string _Destination, string _ProcedureName, string _BulkDataType, DataTable _BulkData)
        {
            HUtil hutil = new HUtil();
            Destination = _Destination;
            ProcedureName = _ProcedureName;
            BulkDataType = _BulkDataType;
            BulkData = hutil.DataTableToJSONWithJSONNet(_BulkData);
        }
    }

    /// <summary>
    /// The console ids of one sync rule's rows, as JSON, for the local write-back and for the
    /// download request.
    /// </summary>
    public class cnsUpdate_MasterConsoleId
    {
        public string ViewName { get; set; }
        public string BulkData { get; set; }

        /// <summary>
        /// As in cnsSave_Master, BulkData is a JSON snapshot taken in the constructor, and later
        /// changes to the table do not reach it.
        /// </summary>
        public cnsUpdate_MasterConsoleId(string _ViewName, DataTable _BulkData)
        {
            HUtil hutil = new HUtil();
            ViewName = _ViewName;
            BulkData = hutil.DataTableToJSONWithJSONNet(_BulkData);
        }
    }

    /// <summary>
    /// Client transaction ids to record against console transactions, as JSON rows.
    /// </summary>
    public class cnsUpdate_TransactionsClientTransactionId
    {
        /// <summary>
        /// There is no constructor, so the caller must fill BulkData with JSON itself; left unset,
        /// it stays null.
        /// </summary>
        public string BulkData { get; set; }
    }

    /// <summary>
    /// A console id this database already holds for a sync rule.
    /// </summary>
    public class cnsMasterConsoleIdType
    {
        public int ConsoleId { get; set; }
    }

    /// <summary>
    /// The console's answer for one uploaded row: the local id and the console id it was given
    /// (dbo.cnsUploadMastersReturnType).
    /// </summary>
    public class cnsMasterConsoleIdReturnType
    {
        /// <summary>
        /// Pairs the local Id that was sent with the ConsoleId returned for it.
        /// </summary>
        public int Id { get; set; }
        public int ConsoleId { get; set; }
    }

    /// <summary>
    /// One sync rule granted to a registration, with its direction flags.
    /// </summary>
    public class cnsGetRegistrationSyncRulesType
    {
        public int RegistrationId { get; set; }
        public string SyncRuleName { get; set; }
        /// <summary>
        /// Download and Upload are separate flags, so a rule may be granted in one direction, in
        /// both or in neither.
        /// </summary>
        public bool Download { get; set; }
        public bool Upload { get; set; }
    }

    /// <summary>
    /// A registration as the console holds it: the registered book plus its approval state.
    /// </summary>
    public class cnsGetRegistrationDetailType : ConsoleRegistration
    {
        /// <summary>
        /// Adds these two members to the inherited ConsoleRegistration members.
        /// </summary>
        public int RegistrationId { get; set; }
        public bool IsApproved { get; set; }
    }

    /// <summary>
    /// A sales bill on the console addressed to this client.
    /// </summary>
    public class cnsGetInvoicesForDownloadType
    {
        public int SalesId { get; set; }
        public string Series { get; set; }
        public int Vno { get; set; }
        public int FinYear { get; set; }
        public DateTime BillDate { get; set; }
        /// <summary>
        /// A decimal amount, like every money figure in these types, so decimal fractions are held
        /// exactly.
        /// </summary>
        public decimal GrandTotal { get; set; }
        public int ConsoleClientId { get; set; }
    }

    /// <summary>
    /// A downloaded item line has the shape of an uploaded one.
    /// </summary>
    public class cnsSyncDownloadSalesItemDetType : cnsSyncUploadSalesItemDetType
    {
    }

    /// <summary>
    /// A downloaded ledger line has the shape of an uploaded one.
    /// </summary>
    public class cnsSyncDownloadSalesAccountDetailType : cnsSyncUploadSalesAccountDetailType
    {
    }

    /// <summary>
    /// One row of a console name/id list (columns Name, Id).
    /// </summary>
    public class GetInv_Name_Id_ListType : NameIdListObj
    {
    }

    /// <summary>
    /// One sales bill sent to the console, with its item and ledger lines (columns of cnsSyncUploadSalesMaster).
    /// </summary>
    public class cnsSyncUploadSalesMasterType
    {
        public int SalesId { get; set; }
        public string Series { get; set; }
        public int Vno { get; set; }
        public int FinYear { get; set; }
        public DateTime BillDate { get; set; }
        public int LedgerId { get; set; }
        /// <summary>
        /// AgnstSeries, AgnstVno and AgnstFinYear take the same three-part form as Series, Vno and
        /// FinYear.
        /// </summary>
        public string AgnstSeries { get; set; }
        public int AgnstVno { get; set; }
        public int AgnstFinYear { get; set; }
        /// <summary>
        /// The bill totals are stored independently; nothing here checks that they add up from the
        /// lines.
        /// </summary>
        public decimal ItemTotal { get; set; }
        public decimal TaxAbleAmt { get; set; }
        public decimal SalesAccountVal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal LineDiscountTotalAmt { get; set; }
        public decimal LineSchemeTotalAmt { get; set; }
        public decimal DiscAftTaxAmt { get; set; }
        public decimal GrandTotal { get; set; }
        public decimal RoundOff { get; set; }
        public string Narration { get; set; }
        public string DispatchThrough { get; set; }
        public string VehicleNumber { get; set; }
        public string DriverName { get; set; }
        public decimal BillCashDiscPer { get; set; }
        public decimal OtherDiscounts { get; set; }
        public decimal OtherCharges { get; set; }
        /// <summary>
        /// TransportMode and TransportDistance are whole numbers, so a fractional distance cannot
        /// be carried.
        /// </summary>
        public int TransportMode { get; set; }
        public int TransportDistance { get; set; }
        public string TransporterName { get; set; }
        public string TransportDocNumber { get; set; }
        /// <summary>
        /// A non-nullable DateTime, so a bill with no transport document still carries a date,
        /// DateTime.MinValue if it is never set.
        /// </summary>
        public DateTime TransportDocDate { get; set; }
        public string EwayBillNo { get; set; }
        /// <summary>
        /// There are two console client ids: the bill's own and the destination's.
        /// </summary>
        public int ConsoleClientId { get; set; }
        public int DestinationConsoleClientId { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both stay null until they are assigned, and readers
        /// must allow for a missing list.
        /// </summary>
        public List<cnsSyncUploadSalesItemDetType> BillItemDet { get; set; }
        public List<cnsSyncUploadSalesAccountDetailType> BillLedgerDet { get; set; }
    }

    /// <summary>
    /// One item line of an uploaded sales bill (columns of cnsSyncUploadSalesItemDet).
    /// </summary>
    public class cnsSyncUploadSalesItemDetType
    {
        public int Slno { get; set; }
        public int ItemId { get; set; }
        /// <summary>
        /// The figures from MRP down to LineTotal share their names with VoucherItemsViewModel's
        /// properties but are decimal rather than double.
        /// </summary>
        public decimal MRP { get; set; }
        public string Unit { get; set; }
        public decimal Qty { get; set; }
        public decimal InputRate { get; set; }
        public decimal LineDiscountPercent { get; set; }
        public decimal LineDiscountAmount { get; set; }
        /// <summary>
        /// Present on sales lines only; the purchase-order line has no bill cash discount member.
        /// </summary>
        public decimal BillCashDiscPerAmt { get; set; }
        public decimal LineSchemePercent { get; set; }
        public decimal LineSchemeAmount { get; set; }
        public decimal ItemTotal { get; set; }
        public decimal LineDiscountAmountTot { get; set; }
        public decimal LineSchemeAmountTot { get; set; }
        public decimal Taxable { get; set; }
        public decimal TaxTot { get; set; }
        public decimal LineTotal { get; set; }
        public decimal SellinPriceOnLc { get; set; }
        public decimal SellinPriceOnMrp { get; set; }
        /// <summary>
        /// The tax setup travels as an id only; no tax table is part of the line.
        /// </summary>
        public int ItemBaseUnitId { get; set; }
        public int ItemTaxConfId { get; set; }
        public decimal SalesMargin { get; set; }
        public decimal MarginOnMrp { get; set; }
        /// <summary>
        /// The pack sizes travel with each line beside the OUTER and CASES figures further down.
        /// </summary>
        public int OuterPerCase { get; set; }
        public int NosPerOuter { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MaintainPartNo { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        public string OrdSeries { get; set; }
        public int OrdVno { get; set; }
        public int OrdFinYear { get; set; }
        public decimal OrderMrp { get; set; }
        public decimal OrderQty { get; set; }
        public decimal OrderRate { get; set; }
        public decimal OuterRate { get; set; }
        public decimal CaseRate { get; set; }
        public decimal BaseUnitRate { get; set; }
        public decimal BaseUnitQty { get; set; }
        /// <summary>
        /// OuterQty and CaseQty are whole numbers, as they are in the view model.
        /// </summary>
        public int OuterQty { get; set; }
        public int CaseQty { get; set; }
        public bool TaxableInclusiveOfScheme { get; set; }
        /// <summary>
        /// ExcessSupply and MarginMismatch are plain stored flags here, not getters as in the view
        /// model, so they keep whatever value was assigned.
        /// </summary>
        public bool ExcessSupply { get; set; }
        public bool MarginMismatch { get; set; }
        public decimal LandingCost { get; set; }
        /// <summary>
        /// Named FreeQty here, while the view model holds FQty.
        /// </summary>
        public decimal FreeQty { get; set; }
        public decimal RplQty { get; set; }
        /// <summary>
        /// The price list, scheme, delivery-note and order-line links from here on appear only on
        /// sales lines.
        /// </summary>
        public int PriceListId { get; set; }
        public int SchemeId { get; set; }
        public bool AgainstDelNote { get; set; }
        public int DelNoteId { get; set; }
        public string DelNoteVno { get; set; }
        public int SalesOrderItemUID { get; set; }
        public int DelNoteItemUID { get; set; }
        public int BatchId { get; set; }
        public bool IsReverseCharge { get; set; }
        public string AddlDiscription { get; set; }
    }

    /// <summary>
    /// One ledger line of an uploaded sales bill (columns of cnsSyncUploadSalesAccountDetail).
    /// </summary>
    public class cnsSyncUploadSalesAccountDetailType
    {
        public int Slno { get; set; }
        public int LedgerId { get; set; }
        /// <summary>
        /// Amount, ValueConverter and FinalAmount are stored independently; nothing here derives
        /// FinalAmount from the other two.
        /// </summary>
        public decimal Amount { get; set; }
        public decimal ValueConverter { get; set; }
        public decimal FinalAmount { get; set; }
        public bool AcGridDat { get; set; }
        /// <summary>
        /// IsSurcharge is an int rather than a bool like AcGridDat, so it holds whatever number it
        /// was given.
        /// </summary>
        public int IsSurcharge { get; set; }
        public int SurchargeParentLedger { get; set; }
        /// <summary>
        /// SurchargePercent is a whole number, so a fractional percent cannot be carried.
        /// </summary>
        public int SurchargePercent { get; set; }
    }

    /// <summary>
    /// One item line of an uploaded purchase order (columns of cnsSyncUploadPurchaseOrderItemDet).
    /// </summary>
    public class cnsSyncUploadPurchaseOrderItemDetType
    {
        public int Slno { get; set; }
        public int ItemId { get; set; }
        public decimal MRP { get; set; }
        public string Unit { get; set; }
        public decimal Qty { get; set; }
        public decimal InputRate { get; set; }
        public decimal LineDiscountPercent { get; set; }
        public decimal LineDiscountAmount { get; set; }
        public decimal LineSchemePercent { get; set; }
        public decimal LineSchemeAmount { get; set; }
        public decimal ItemTotal { get; set; }
        public decimal LineDiscountAmountTot { get; set; }
        public decimal LineSchemeAmountTot { get; set; }
        public decimal Taxable { get; set; }
        public decimal TaxTot { get; set; }
        public decimal LineTotal { get; set; }
        public decimal SellinPriceOnLc { get; set; }
        public decimal SellinPriceOnMrp { get; set; }
        public int ItemBaseUnitId { get; set; }
        public int ItemTaxConfId { get; set; }
        public decimal SalesMargin { get; set; }
        public decimal MarginOnMrp { get; set; }
        public int OuterPerCase { get; set; }
        public int NosPerOuter { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MaintainPartNo { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        public string OrdSeries { get; set; }
        public int OrdVno { get; set; }
        public int OrdFinYear { get; set; }
        public decimal OrderMrp { get; set; }
        public decimal OrderQty { get; set; }
        public decimal OrderRate { get; set; }
        public decimal OuterRate { get; set; }
        public decimal CaseRate { get; set; }
        public decimal BaseUnitRate { get; set; }
        public decimal BaseUnitQty { get; set; }
        public int OuterQty { get; set; }
        public int CaseQty { get; set; }
        public bool TaxableInclusiveOfScheme { get; set; }
        public bool ExcessSupply { get; set; }
        public bool MarginMismatch { get; set; }
        public decimal LandingCost { get; set; }
        public decimal FreeQty { get; set; }
        public decimal RplQty { get; set; }
        /// <summary>
        /// This is the only member the purchase-order line has that the sales line lacks; every
        /// other member matches one on the sales line.
        /// </summary>
        public int PurchaseOrderItemUid { get; set; }
    }

    /// <summary>
    /// One purchase order sent to the console, with its item lines (columns of cnsSyncUploadPurchaseOrderMaster).
    /// </summary>
    public class cnsSyncUploadPurchaseOrderMasterType
    {
        public int PurchaseId { get; set; }
        public string Series { get; set; }
        public int Vno { get; set; }
        public int FinYear { get; set; }
        public DateTime BillDate { get; set; }
        public DateTime InvDate { get; set; }
        public string SupInvNo { get; set; }
        public int LedgerId { get; set; }
        /// <summary>
        /// Only the purchase-order master carries a GodownId; the sales master has none.
        /// </summary>
        public int GodownId { get; set; }
        public string AgnstSeries { get; set; }
        public int AgnstVno { get; set; }
        public int AgnstFinYear { get; set; }
        public decimal ItemTotal { get; set; }
        public decimal TaxAbleAmt { get; set; }
        public decimal PurchaseAccountVal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal LineDiscountTotalAmt { get; set; }
        public decimal LineSchemeTotalAmt { get; set; }
        public decimal DiscAftTaxAmt { get; set; }
        public decimal GrandTotal { get; set; }
        public decimal RoundOff { get; set; }
        public bool IsVatOnMrp { get; set; }
        public string Narration { get; set; }
        public bool AutoRoundOff { get; set; }
        public int ConsoleClientId { get; set; }
        public int DestinationConsoleClientId { get; set; }
        /// <summary>
        /// There is only an item list: unlike the sales master there is no ledger-line list, and
        /// this list stays null until it is assigned.
        /// </summary>
        public List<cnsSyncUploadPurchaseOrderItemDetType> OrderItemDet { get; set; }
    }

    /// <summary>
    /// The rows of the remaining sync-rule views, as the client-mode service returns them;
    /// masters carry the ConsoleId they were given, secondary info carries none.
    /// </summary>
    public class cnsUploadMastersType_Unit
    {
        /// <summary>
        /// Int32 is the same type as int, so the mixed spelling across these types changes nothing
        /// in the data.
        /// </summary>
        public Int32 UnitId { get; set; }
        public string UnitCode { get; set; }
        public string UnitName { get; set; }
        /// <summary>
        /// ConsoleId defaults to 0 when it is not set, since int cannot be null.
        /// </summary>
        public Int32 ConsoleId { get; set; }
    }

    public class cnsUploadMastersType_Item
    {
        public Int32 ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    public class cnsUploadMastersType_Batch
    {
        public Int32 BatchId { get; set; }
        /// <summary>
        /// Carries ItemId beside the batch's own id, linking the batch to an item by local id.
        /// </summary>
        public Int32 ItemId { get; set; }
        public string BatchNumber { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    public class cnsUploadMastersType_Screen
    {
        public Int32 ScreenId { get; set; }
        public string ScreenName { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    public class cnsUploadMastersType_User
    {
        public Int32 UserId { get; set; }
        public string UserName { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// There is no ConsoleId: a rights row is just the UserId and ScreenId pair with its UserRights
    /// text.
    /// </summary>
    public class cnsUploadMastersType_UserRights
    {
        public Int32 UserId { get; set; }
        public Int32 ScreenId { get; set; }
        public string UserRights { get; set; }
    }

    public class cnsUploadMastersType_SpecialRightsParameters
    {
        public Int32 SplRightsId { get; set; }
        public string Parameter { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    public class cnsUploadMastersType_PriceList
    {
        public Int32 PriceListId { get; set; }
        public string PriceListCode { get; set; }
        public string PriceListName { get; set; }
        public Int32 ConsoleId { get; set; }
    }

    /// <summary>
    /// Pairs a price list with a customer category and has no id of its own.
    /// </summary>
    public class cnsUploadMastersType_PriceListMapping
    {
        public Int32 PriceListId { get; set; }
        public Int32 CustCatId { get; set; }
    }

    public class cnsUploadMastersType_RewardSlab
    {
        public Int32 RewardSlabId { get; set; }
        public Int32 CustCatID { get; set; }
        /// <summary>
        /// PointsPer100 and PointValue are Double, while the price-list rates below are decimal.
        /// </summary>
        public Double PointsPer100 { get; set; }
        public Double PointValue { get; set; }
        public Int32 PointValidity { get; set; }
        public bool IsActive { get; set; }
    }

    public class cnsUploadMastersType_FixedPriceListData
    {
        public Int32 PriceListId { get; set; }
        public Int32 ItemId { get; set; }
        /// <summary>
        /// Fixed price rows carry the rate alone.
        /// </summary>
        public decimal Rate { get; set; }
    }

    public class cnsUploadMastersType_RegularPriceListData
    {
        public Int32 PriceListId { get; set; }
        public Int32 ItemId { get; set; }
        public decimal Rate { get; set; }
        /// <summary>
        /// Regular price rows carry a DiscountPercent as well as the rate.
        /// </summary>
        public decimal DiscountPercent { get; set; }
    }

    public class cnsUploadMastersType_CompanyConfiguration
    {
        public string Parameter { get; set; }
        /// <summary>
        /// Each configuration row is one named parameter with a bool value; no other value type
        /// fits this shape.
        /// </summary>
        public bool ParVal { get; set; }
    }
}

/*
 * Declares plain data classes made only of auto-implemented properties, with no methods,
 * constructors or validation. They hold report filter settings, string-valued response records,
 * user and activation details, and row shapes for lists and summaries. No type refers to another
 * except ACCOUNTSTATEMENTFETCHResponse, which holds a list of ACCOUNTSTATEMENTFETCHRecords.
 * Nothing here checks ranges or consistency, so a rule such as a lower bound not exceeding its
 * upper bound must be kept by whoever fills or reads the objects. A new instance carries the
 * language defaults: zero for numbers, false for Boolean flags, DateTime.MinValue for dates and
 * null for strings and lists, except the strings given an empty-string initializer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Security;

namespace DataStructs
{
    /// <summary>
    /// Groups a set of bounds, integer selectors and Boolean flags in one object. Because the int
    /// selectors are not nullable, a selector that was never set and one set to 0 look the same to
    /// any reader. The flags are independent of each other and of the selectors.
    /// </summary>
    public class SalesRegFilter
    {
        public string Series { get; set; }
        /// <summary>
        /// The FromVno and ToVno pair is stored exactly as given, so a swapped pair such as FromVno
        /// 50 and ToVno 10 is kept as is and is not reordered.
        /// </summary>
        public int FromVno { get; set; }
        public int ToVno { get; set; }
        /// <summary>
        /// An unassigned FromDate or ToDate holds DateTime.MinValue rather than null, because
        /// DateTime is a value type.
        /// </summary>
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public int AreaNameId { get; set; }
        public int RouteNameId { get; set; }

        public int LedgerId { get; set; }
        public int LedgerCat { get; set; }
        public int LedgerGrp { get; set; }
        public int SalesManCode { get; set; }
        public int DelManCode { get; set; }
        /// <summary>
        /// Plist is an int selector like those above it. It has no counterpart in
        /// CreditNoteRegFilter or PurchaseRegFilter.
        /// </summary>
        public int Plist { get; set; }

        public int ItemId { get; set; }
        public int ItemCat { get; set; }
        public int ItemGrp { get; set; }

        /// <summary>
        /// Each D-prefixed flag defaults to false, so a freshly created filter has every one of
        /// them off until a caller turns it on.
        /// </summary>
        public Boolean DSeries { get; set; }
        public Boolean DVno { get; set; }
        public Boolean DBillDate { get; set; }
        public Boolean DLedgerName { get; set; }
        public Boolean DRouteName { get; set; }
        public Boolean DAreaName { get; set; }
        public Boolean DLedgerCat { get; set; }
        public Boolean DLedgerGrp { get; set; }
        public Boolean DSalesMan { get; set; }
        public Boolean DDeliveryMan { get; set; }
        public Boolean DPriceListName { get; set; }

        public Boolean DSalesAccountVal { get; set; }
        public Boolean DInvoiceTax { get; set; }
        public Boolean DInvoiceLineDiscountTotalAmt { get; set; }
        public Boolean DInvoiceLineSchemeTotalAmt { get; set; }
        public Boolean DBillTotal { get; set; }
        public Boolean DPurchaseOrderNumber { get; set; }
        public Boolean DPurchaseOrderDate { get; set; }

        public Boolean DGodown { get; set; }
        public Boolean DCash { get; set; }

        public Boolean DItemName { get; set; }
        public Boolean DMRP { get; set; }
        public Boolean DBaseUnitQty { get; set; }
        public Boolean DBaseUnitRate { get; set; }
        public Boolean DFreeQty { get; set; }
        public Boolean DRplQty { get; set; }
        public Boolean DQtyIncase { get; set; }
        public Boolean DQtyInNetWeight { get; set; }

        public Boolean DLineDiscountPer { get; set; }
        public Boolean DLineDiscountAmount { get; set; }
        public Boolean DLineDiscountAmountTot { get; set; }
        public Boolean DLineSchemePer { get; set; }
        public Boolean DLineSchemeAmount { get; set; }
        public Boolean DLineSchemeAmountTot { get; set; }

        public Boolean DItemTaxable { get; set; }
        public Boolean DItemTax { get; set; }
        public Boolean DLineTotal { get; set; }
        public Boolean DItemCatName { get; set; }
        public Boolean DItemGroupName { get; set; }

        /// <summary>
        /// Despite its name, TaxConfId is a Boolean flag here and not an id. Unlike the Int32
        /// ItemTaxConfId in the item list types, it can only be true or false.
        /// </summary>
        public Boolean TaxConfId { get; set; }

        //GST
        public Boolean DGSTIN { get; set; }
        public Boolean DItemHSN { get; set; }
        public Boolean DAddlDiscription { get; set; }

        public Boolean DItemSlno { get; set; }

    }

    /// <summary>
    /// Has the same selector fields as SalesRegFilter minus Plist. It drops the discount, scheme
    /// and quantity-detail flags and adds flags such as DNarration, DNoteIssueReasonName and
    /// DIsPreGST. The two classes share no base type, so a field added to one does not appear in
    /// the other.
    /// </summary>
    public class CreditNoteRegFilter
    {
        public string Series { get; set; }
        public int FromVno { get; set; }
        public int ToVno { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public int AreaNameId { get; set; }
        public int RouteNameId { get; set; }

        public int LedgerId { get; set; }
        public int LedgerCat { get; set; }
        public int LedgerGrp { get; set; }
        public int SalesManCode { get; set; }
        public int DelManCode { get; set; }

        public int ItemId { get; set; }
        public int ItemCat { get; set; }
        public int ItemGrp { get; set; }

        public Boolean DSeries { get; set; }
        public Boolean DVno { get; set; }
        public Boolean DBillDate { get; set; }
        public Boolean DLedgerName { get; set; }
        public Boolean DRouteName { get; set; }
        public Boolean DAreaName { get; set; }
        public Boolean DLedgerCat { get; set; }
        public Boolean DLedgerGrp { get; set; }
        public Boolean DSalesMan { get; set; }
        public Boolean DDeliveryMan { get; set; }

        public Boolean DSalesAccountVal { get; set; }
        public Boolean DInvoiceTax { get; set; }
        public Boolean DBillTotal { get; set; }

        public Boolean DGodown { get; set; }

        public Boolean DNarration { get; set; }
        public Boolean DSalesInvoiceDescription { get; set; }
        public Boolean DNoteIssueReasonName { get; set; }
        /// <summary>
        /// DIsPreGST follows the same false-by-default rule as the other flags.
        /// </summary>
        public Boolean DIsPreGST { get; set; }        

        public Boolean DItemName { get; set; }
        public Boolean DMRP { get; set; }
        public Boolean DBaseUnitQty { get; set; }
        public Boolean DBaseUnitRate { get; set; }

        public Boolean DQtyIncase { get; set; }
        public Boolean DQtyInNetWeight { get; set; }

        public Boolean DItemTaxable { get; set; }
        public Boolean DItemTax { get; set; }
        public Boolean DLineTotal { get; set; }
        public Boolean DItemCatName { get; set; }
        public Boolean DItemGroupName { get; set; }

        public Boolean TaxConfId { get; set; }

        public Boolean DGSTIN { get; set; }
        public Boolean DItemHSN { get; set; }

        public Boolean DItemSlno { get; set; }
        /// <summary>
        /// DBillNo, DIsTaxable and DIsAffectInventory appear only in this filter class.
        /// </summary>
        public Boolean DBillNo { get; set; }
        public Boolean DIsTaxable { get; set; }
        public Boolean DIsAffectInventory { get; set; }

    }


    /// <summary>
    /// Keeps the series, number and date bounds and the ledger and item selectors. It has no area,
    /// route, salesman, delivery or price-list selectors. Among its flags are DInvDate, DSupInvNo
    /// and DPurchaseAccountVal, which the sales filter lacks.
    /// </summary>
    public class PurchaseRegFilter
    {
        public string Series { get; set; }
        public int FromVno { get; set; }
        public int ToVno { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public int LedgerId { get; set; }
        public int LedgerCat { get; set; }
        public int LedgerGrp { get; set; }
        public int ItemId { get; set; }
        public int ItemCat { get; set; }
        public int ItemGrp { get; set; }

        public Boolean DSeries { get; set; }
        public Boolean DVno { get; set; }
        public Boolean DBillDate { get; set; }
        /// <summary>
        /// DInvDate sits next to DBillDate, so the two dates can be switched on separately.
        /// </summary>
        public Boolean DInvDate { get; set; }
        public Boolean DSupInvNo { get; set; }
        public Boolean DLedgerName { get; set; }
        public Boolean DLedgerCat { get; set; }
        public Boolean DLedgerGrp { get; set; }

        public Boolean DPurchaseAccountVal { get; set; }
        public Boolean DInvoiceTax { get; set; }
        public Boolean DInvoiceLineDiscountTotalAmt { get; set; }
        public Boolean DInvoiceLineSchemeTotalAmt { get; set; }
        public Boolean DBillTotal { get; set; }
        public Boolean DPurchaseOrderNumber { get; set; }
        public Boolean DPurchaseOrderDate { get; set; }

        public Boolean DGodown { get; set; }
        public Boolean DCash { get; set; }

        public Boolean DItemName { get; set; }
        public Boolean DMRP { get; set; }
        public Boolean DBaseUnitQty { get; set; }
        public Boolean DBaseUnitRate { get; set; }
        public Boolean DFreeQty { get; set; }
        public Boolean DRplQty { get; set; }
        public Boolean DQtyIncase { get; set; }
        public Boolean DQtyInNetWeight { get; set; }

        public Boolean DLineDiscountPer { get; set; }
        public Boolean DLineDiscountAmount { get; set; }
        public Boolean DLineDiscountAmountTot { get; set; }
        public Boolean DLineSchemePer { get; set; }
        public Boolean DLineSchemeAmount { get; set; }
        public Boolean DLineSchemeAmountTot { get; set; }

        public Boolean DItemTaxable { get; set; }
        public Boolean DItemTax { get; set; }
        public Boolean DLineTotal { get; set; }
        public Boolean DItemCatName { get; set; }
        public Boolean DItemGroupName { get; set; }

        public Boolean TaxConfId { get; set; }

        public Boolean DGSTIN { get; set; }
        public Boolean DItemHSN { get; set; }
    }

    /// <summary>
    /// Every string property starts as an empty string, so a new instance can be concatenated or
    /// compared without null checks. A caller can still assign null explicitly.
    /// </summary>
    public class PaymentTerrminalTrasactionDet
    {
        /// <summary>
        /// SalesId is an int here. GetBillIdListToPrintType and GetCrCustomerInvListType hold
        /// SalesId as Int64, so copying from those into this field needs an explicit cast. That
        /// cast throws in a checked context, or wraps in an unchecked one, for values above
        /// Int32.MaxValue.
        /// </summary>
        public int SalesId { get; set; }
        public string ResponseCode { get; set; } = "";
        public string ResponseMessage { get; set; } = "";
        public string ApprovalCode { get; set; } = "";
        public string RRN_No { get; set; } = "";
        /// <summary>
        /// Amount is text, so any arithmetic or comparison by value first requires parsing it. Its
        /// format is whatever the producer of the text wrote.
        /// </summary>
        public string Amount { get; set; } = "";
        public string Card_Num { get; set; } = "";
        public string Card_Type { get; set; } = "";
        public string CardHolder_Name { get; set; } = "";
        public string Acquirer_Bank { get; set; } = "";
        /// <summary>
        /// Txn_Date is a string, not a DateTime, so sorting it as text orders character by
        /// character. For example, "9" sorts after "10".
        /// </summary>
        public string Txn_Date { get; set; } = "";
        public string Txn_Type { get; set; } = "";
        public string BankInvoice_Num { get; set; } = "";
        public string Batch_Number { get; set; } = "";
        public string Terminal_Id { get; set; } = "";
        public string Merchant_Id { get; set; } = "";
    }

    /// <summary>
    /// Carries a report name, a DateTime range and two free-text strings. As with the filters,
    /// nothing checks that RptFromDate is not after RptToDate.
    /// </summary>
    public class ReportProperties
    {
        public string ReportName { get; set; }
        public DateTime RptFromDate { get; set; }
        public DateTime RptToDate { get; set; }
        public string ReportTemplateName  { get; set; }
        public string ReportAdditionalInfo { get; set; }
    }


    /// <summary>
    /// All properties are uninitialised strings, so any field absent from the source stays null.
    /// Code that reads them must allow for null.
    /// </summary>
    public class RegistrationResponse
    {
        public string AGGR_ID { get; set; }
        public string AGGR_NAME { get; set; }
        public string CORP_ID { get; set; }
        public string USER_ID { get; set; }
        public string URN { get; set; }
        public string Response { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Holds five string fields with no defaults. STATUS and RESPONSE are kept as raw text, not as
    /// an enum or a number.
    /// </summary>
    public class PAYMENTTRANSACTIONResponse
    {
        public string URN { get; set; }
        public string UNIQUEID { get; set; }
        public string REQID { get; set; }
        public string STATUS { get; set; }
        public string RESPONSE { get; set; }
    }

    /// <summary>
    /// EFFECTIVEBAL is a string, so a balance must be parsed before any numeric use, just like
    /// Amount in the terminal record.
    /// </summary>
    public class BALANCEFETCHResponse
    {
        public string AGGR_ID { get; set; }
        public string CORP_ID { get; set; }
        public string USER_ID { get; set; }
        public string URN { get; set; }
        public string Response { get; set; }
        public string ACCOUNTNO { get; set; }
        public string DATE { get; set; }
        public string EFFECTIVEBAL { get; set; }
        public string CURRENCY { get; set; }
        public string MESSAGE { get; set; }
    }

    /// <summary>
    /// Record stays null until it is assigned, so iterating it on an instance where no list was set
    /// throws a NullReferenceException.
    /// </summary>
    public class ACCOUNTSTATEMENTFETCHResponse
    {
        public string AGGR_ID { get; set; }
        public string CORP_ID { get; set; }
        public string USER_ID { get; set; }
        public string URN { get; set; }
        public string ACCOUNTNO { get; set; }
        /// <summary>
        /// LASTTRID is held as a string alongside the list of records.
        /// </summary>
        public string LASTTRID { get; set; }
        public List<ACCOUNTSTATEMENTFETCHRecords> Record { get; set; }
        public string RESPONSE { get; set; }
    }


    /// <summary>
    /// Each statement line keeps AMOUNT, BALANCE and both dates as strings. TYPE is also free text,
    /// so any direction or sign it implies is not encoded numerically here.
    /// </summary>
    public class ACCOUNTSTATEMENTFETCHRecords
    {
        public string CHEQUENO { get; set; }
        public string TXNDATE { get; set; }
        public string REMARKS { get; set; }
        public string AMOUNT { get; set; }
        public string BALANCE { get; set; }
        public string VALUEDATE { get; set; }
        public string TYPE { get; set; }
        public string TRANSACTIONID { get; set; }
    }

    /// <summary>
    /// UserKey alone starts as an empty string, while the other strings start null. A test for "not
    /// set" therefore differs by field: empty for UserKey, null for the rest unless assigned.
    /// </summary>
    public class CloudUser
    {
        public int CloudUserId { get; set; }
        public string CloudUserName { get; set; }
        public string UserKey { get; set; } = "";
        public string UserAuthString { get; set; }
        public string MachineName { get; set; }
        public string SaveMode { get; set; }
    }
   
    /// <summary>
    /// Bundles a licence id with four strings describing a machine. Nothing here combines or
    /// compares them.
    /// </summary>
    public class Activation_CloudClientAccessActivation
    {
        public int CloudClientLicId { get; set; }
        public string AuthString { get; set; }
        public string HardDiskSerial { get; set; }
        public string MacAddress { get; set; }
        public string LocalMachineName { get; set; }
    }

    /// <summary>
    /// BooksFromDate is a string, unlike the DateTime dates in the filter and report classes, so it
    /// must be parsed before any date comparison. The property name company is lower-case and is
    /// distinct from FirmName.
    /// </summary>
    public class CompanyList
    {
        public string company { get; set; }
        public string FirmName { get; set; }
        public string BooksFromDate { get; set; }
        public int Id { get; set; }
        public string DbName { get; set; }
    }

    /// <summary>
    /// Holds one item line as tied to an invoice, with decimal money and quantity fields and
    /// integer packing counts. OuterPerCase and NosPerOuter are separate ints, and nothing here
    /// multiplies them into a per-case figure.
    /// </summary>
    public class CreditNoteWindowItemInvoiceWiseListType
    {
        public string ItemName { get; set; }
        public decimal MRP { get; set; }
        public decimal Qty { get; set; }
        public string InvNo { get; set; }
        public string BillDate { get; set; }
        /// <summary>
        /// ItemId is Int64 here, while the filters hold ItemId as int. Moving a value from this
        /// type into a filter needs an explicit cast.
        /// </summary>
        public Int64 ItemId { get; set; }
        public Int32 ItemBaseUnitId { get; set; }
        public string ItemBaseUnitName { get; set; }
        public string Unit { get; set; }
        public Int32 ItemTaxConfId { get; set; }
        public decimal SalesMargin { get; set; }
        public decimal MarginOnMrp { get; set; }
        public Int32 OuterPerCase { get; set; }
        public Int32 NosPerOuter { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MaintainPartNo { get; set; }
        /// <summary>
        /// MrpTax and MrpInclOfTax are independent flags, so all four true and false combinations
        /// can be stored.
        /// </summary>
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        public decimal InputRate { get; set; }
        public decimal SchemeAmt { get; set; }

        public string Series { get; set; }
        public Int32 Vno { get; set; }
        public Int32 FinYear { get; set; }
        public string ListName { get; set; }
        public string Itemcode { get; set; }
        public Int32 NoDays { get; set; }

        public bool AllowDecimal { get; set; }
        /// <summary>
        /// Cost and BatchId end the field list. DebitNoteWindowItemInvoiceWiseListType has the same
        /// fields, except that SupInvNo takes the place of Cost.
        /// </summary>
        public decimal Cost { get; set; }
        public Int32 BatchId { get; set; }
    }

    /// <summary>
    /// Holds a summary row whose BillDate is text and whose GrandTotal is decimal, keyed by an
    /// Int64 DebitNoteId.
    /// </summary>
    public class DebitNoteHistorySummaryType
    {
        public string VchNo { get; set; }
        public string BillDate { get; set; }
        public string LedgerName { get; set; }
        public string Add1 { get; set; }
        public decimal GrandTotal { get; set; }
        public Int64 DebitNoteId { get; set; }
    }

    /// <summary>
    /// Mirrors CreditNoteWindowItemInvoiceWiseListType field for field, except that SupInvNo
    /// replaces Cost. With no shared base class, changes to one must be repeated by hand in the
    /// other.
    /// </summary>
    public class DebitNoteWindowItemInvoiceWiseListType
    {
        public string ItemName { get; set; }
        public decimal MRP { get; set; }
        public decimal Qty { get; set; }
        public string InvNo { get; set; }
        public string BillDate { get; set; }
        public Int64 ItemId { get; set; }
        public Int32 ItemBaseUnitId { get; set; }
        public string ItemBaseUnitName { get; set; }
        public string Unit { get; set; }
        public Int32 ItemTaxConfId { get; set; }
        public decimal SalesMargin { get; set; }
        public decimal MarginOnMrp { get; set; }
        public Int32 OuterPerCase { get; set; }
        public Int32 NosPerOuter { get; set; }
        public bool MaintainBatch { get; set; }
        public bool MaintainPartNo { get; set; }
        public bool MrpTax { get; set; }
        public bool MrpInclOfTax { get; set; }
        public decimal InputRate { get; set; }
        public decimal SchemeAmt { get; set; }

        public string Series { get; set; }
        public Int32 Vno { get; set; }
        public Int32 FinYear { get; set; }
        public string ListName { get; set; }
        public string Itemcode { get; set; }
        public Int32 NoDays { get; set; }

        public bool AllowDecimal { get; set; }
        public string SupInvNo { get; set; }
        public Int32 BatchId { get; set; }
    }

    /// <summary>
    /// Has the same shape as DebitNoteHistorySummaryType, with InvDate in place of BillDate and
    /// DeliveryNoteId as the key.
    /// </summary>
    public class DeliveryNoteHistorySummaryType
    {
        public string VchNo { get; set; }
        public string InvDate { get; set; }
        public string LedgerName { get; set; }
        public string Add1 { get; set; }
        public decimal GrandTotal { get; set; }
        public Int64 DeliveryNoteId { get; set; }
    }

    /// <summary>
    /// Wraps a single Int64 SalesId, so a list of these is effectively a list of ids.
    /// </summary>
    public class GetBillIdListToPrintType
    {
        public Int64 SalesId { get; set; }
    }

    /// <summary>
    /// Qty and UnloadQty are decimal while Cases is int, so whole cases and fractional quantities
    /// sit side by side. IsInvoice is a flag stored next to trnId.
    /// </summary>
    public class GetBillWiseLoadingQtyType
    {
        public String ItemName { get; set; }
        public decimal MRP { get; set; }
        public decimal Qty { get; set; }
        public int Cases { get; set; }
        public decimal UnloadQty { get; set; }
        public Int64 ItemId { get; set; }

        public Int64 trnId { get; set; }
        public bool IsInvoice { get; set; }
    }

    /// <summary>
    /// Each row pairs a text Parameter with a single Boolean ParVal. A switch is therefore only on
    /// or off here, and the Discription text carries any explanation.
    /// </summary>
    public class GetCompConfigType
    {
        public Int32 Id { get; set; }
        public string Parameter { get; set; }
        public bool ParVal { get; set; }
        public string Discription { get; set; }
    }

    public class GetConnectedBankingInfoType
    {
        /// <summary>
        /// ledgerId is Int64 here, while GetDelManWiseBillDetType holds LedgerId as int.
        /// </summary>
        public Int64 ledgerId { get; set; }
        public Int32 ConnectedBankingRegId { get; set; }
        public string ConnectedBankingAccNo { get; set; }
        public string AggregatorId { get; set; }
        public string BankId { get; set; }
        public string BankUserId { get; set; }
        public string AggregatorName { get; set; }
        public string UniqueRegNo { get; set; }
        public string BankIFSC { get; set; }
        public string AliasId { get; set; }
    }

    /// <summary>
    /// BillDate is a DateTime in this row, while InvoiceDetails and InvNo are text. CurrentYear is
    /// a separate flag that nothing here derives from BillDate.
    /// </summary>
    public class GetCrCustomerInvListType
    {
        public string InvoiceDetails { get; set; }
        public Int64 SalesId { get; set; }
        public bool CurrentYear { get; set; }
        public DateTime BillDate { get; set; }
        public string InvNo { get; set; }
    }

    /// <summary>
    /// balance, AdjAmt and BalAmt are separate stored decimals, and nothing in this class computes
    /// one from the others. A caller that changes AdjAmt must update BalAmt and IsAdjusted itself.
    /// </summary>
    public class GetCustomerBillWiseRefType
    {
        public string Series { get; set; }
        public Int32 Vno { get; set; }
        public Int32 Finyear { get; set; }
        public Int32 Trn { get; set; }
        public Int64 ReferenceId { get; set; }
        public string BillDate { get; set; }
        public decimal balance { get; set; }
        public decimal AdjAmt { get; set; }
        public decimal BalAmt { get; set; }
        public Boolean IsAdjusted { get; set; }
    }

    /// <summary>
    /// PrivilagePointsBalance and PointValue are stored separately. No monetary total is derived
    /// from them here.
    /// </summary>
    public class GetCustomerPrivilageInfoType 
    {
        public Int64 ledgerId { get; set; }
        public string LedgerName { get; set; }
        public decimal PrivilagePointsBalance { get; set; }
        public decimal PointValue { get; set; }
    }

    /// <summary>
    /// Each row holds an inward and an outward decimal amount for one ledger name, plus a
    /// narration.
    /// </summary>
    public class GetDailyCashSettlementStatementType
    {
        public string LedgerName { get; set; }
        public decimal InwardsAmount { get; set; }
        public decimal OutwardsAmount { get; set; }
        public string Narration { get; set; }
    }

    /// <summary>
    /// Holds one search-result row that combines a header's totals with a single ItemName and
    /// ItemListName. The same voucher can therefore appear once per item.
    /// </summary>
    public class GetDebitNoteSearchListType 
    {
        public string VchNo { get; set; }
        public string EntryDate { get; set; }
        public string LedgerName { get; set; }
        public string Add1 { get; set; }
        public string GodownName { get; set; }
        public string OrderNo { get; set; }
        public decimal DebitNoteAccountVal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal LineDiscountTotalAmt { get; set; }
        public decimal LineSchemeTotalAmt { get; set; }
        public decimal GrandTotal { get; set; }
        public string Narration { get; set; }
        public string ListName { get; set; }
        public string GodownListName { get; set; }
        public string Code { get; set; }
        public Int64 DebitNoteId { get; set; }
        public string ItemName { get; set; }
        public string ItemListName { get; set; }
    }

    /// <summary>
    /// Extends the debit-note search row shape with delivery, price-list, route and IsCash fields,
    /// keyed by DeliveryNoteId.
    /// </summary>
    public class GetDeliveryNoteSearchListType
    {
        public string VchNo { get; set; }
        public string EntryDate { get; set; }
        public string LedgerName { get; set; }
        public string Add1 { get; set; }
        public string GodownName { get; set; }
        public string OrderNo { get; set; }
        public decimal DeliveryNoteAccountVal { get; set; }
        public decimal TaxTotal { get; set; }
        public decimal LineDiscountTotalAmt { get; set; }
        public decimal LineSchemeTotalAmt { get; set; }
        public decimal GrandTotal { get; set; }
        public string Narration { get; set; }
        public string ListName { get; set; }
        public string GodownListName { get; set; }
        public string Code { get; set; }
        public Int64 DeliveryNoteId { get; set; }
        public string DeliveryNoteMan { get; set; }
        public string DeliveryMan { get; set; }
        public string PriceListName { get; set; }
        public string RouteName { get; set; }
        public bool IsCash { get; set; }
        public string ItemName { get; set; }
        public string ItemListName { get; set; }
    }

    /// <summary>
    /// IsCash, IsCanceled, IsCreditNote and IsLoaded are independent flags, so nothing here
    /// prevents more than one of them from being true at once.
    /// </summary>
    public class GetDelManWiseBillDetType 
    {
        public string VchNo { get; set; }
        public string LedgerName { get; set; }
        public decimal GrandTotal { get; set; }
        public bool IsCash { get; set; }
        public bool IsCanceled { get; set; }
        public decimal BalAmt { get; set; }
        public Int64 TrnId { get; set; }
        public bool IsCreditNote { get; set; }
        public bool IsLoaded { get; set; }
        /// <summary>
        /// LedgerId is int here, unlike the Int64 ledgerId in other types.
        /// </summary>
        public int LedgerId { get; set; }
    }

    /// <summary>
    /// Wraps a single Int64 DeliveryNoteId, in the same way GetBillIdListToPrintType wraps SalesId.
    /// </summary>
    public class GetDlNoteIdListToPrintType 
    {
        public Int64 DeliveryNoteId { get; set; }
    }

    /// <summary>
    /// Matches GetCustomerBillWiseRefType and adds LedgId, but spells some names differently:
    /// Balance against balance, FinYear against Finyear, and ReferenceID against ReferenceId. Any
    /// case-sensitive, name-based copying between the two would not pair those properties.
    /// </summary>
    public class GetEmptyRefRecordType
    {
        public string Series { get; set; }
        public Int32 Vno { get; set; }
        public Int32 FinYear { get; set; }
        public string BillDate { get; set; }
        public decimal Balance { get; set; }
        public Int32 Trn { get; set; }
        public Int32 LedgId { get; set; }
        public Int64 ReferenceID { get; set; }
        public decimal AdjAmt { get; set; }
        public decimal BalAmt { get; set; }
        public Boolean IsAdjusted { get; set; }
    }


    /// <summary>
    /// Stores each figure of a cash row, including Balance and Difference, as its own decimal.
    /// Nothing here computes Balance or Difference from the sales, receipt, expense and bought-in
    /// amounts.
    /// </summary>
    public class GetGetCashCollectionStatType 
    {
        public Int32 Id { get; set; }
        /// <summary>
        /// TrnDate is a DateTime, so it defaults to DateTime.MinValue when not set, unlike the
        /// string dates used in other rows.
        /// </summary>
        public DateTime TrnDate { get; set; }
        public string LedgerName { get; set; }
        public decimal CashSalesAmount { get; set; }
        public decimal CashReciept { get; set; }
        public decimal Expences { get; set; }
        public decimal Balance { get; set; }
        public decimal CashBoughtIn { get; set; }
        public decimal Difference { get; set; }
        public Int32 EmployeeId { get; set; }
    }

    
}

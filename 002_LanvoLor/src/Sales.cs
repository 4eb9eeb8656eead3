/*
 * Defines three sales-side records as auto-implemented properties with no behaviour: SaveSales,
 * SaveDeliveryNote and SaveSalesOrder. They share the series, number and year keys, ledger,
 * salesman, deliveryman, price list, billing address and godown ids, a second series, number and
 * year trio, the amount totals and SaveMode, UserId and MachineName. SaveSales is the widest,
 * adding other discounts and charges, transport and e-way bill details and PointsDebited.
 * SaveDeliveryNote drops those extras and SaveSalesOrder drops the payment and dispatch fields
 * too. No type inherits from another, so values move between them only by copying each property.
 */
using System;
using System.Windows;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

namespace DataStructs
{
    /// <summary>
    /// Only SaveSales carries the OtherDiscounts, OtherCharges, transport, EwayBillNo and
    /// PointsDebited members among the three sales records.
    /// </summary>
    public class SaveSales
    {
        public int SalesId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        /// <summary>
        /// DataType(DataType.Date) from DataAnnotations is metadata for display and binding; it
        /// does not remove the time part from the stored DateTime. BillDate in SaveSales is the
        /// only property in these records that carries it.
        /// </summary>
        [DataType(DataType.Date)]
        public DateTime BillDate { set; get; }
        public int LedgerId { set; get; }
        public int SalesmanId { set; get; }
        public int DeliverymanId { set; get; }
        public int PriceListId { set; get; }
        /// <summary>
        /// A bool here and in the other two sales records, but an int in SaveCreditNote and
        /// SaveDebitNote, so copying it across needs a conversion.
        /// </summary>
        public bool UseAdditionalInfoOnBill { set; get; }
        /// <summary>
        /// BillingAddressId is a plain int with no link enforced to BillingAddress.Id; it is 0 when
        /// not set.
        /// </summary>
        public int BillingAddressId { set; get; }
        public int GodownId { set; get; }
        /// <summary>
        /// AgnstSeries, AgnstVno and AgnstFinYear mirror the Series, Vno and FinYear trio by type
        /// and default to null, 0 and 0.
        /// </summary>
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        /// <summary>
        /// All amounts are double, so decimal fractions do not add exactly; for example 0.1 + 0.2
        /// yields 0.30000000000000004, and any equality check on totals such as GrandTotal needs
        /// rounding first.
        /// </summary>
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double SalesAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public double CashRecived { set; get; }
        public double BalancePaid { set; get; }
        public string CreditCardHolderName { set; get; }
        public string CreditCardNumber { set; get; }
        /// <summary>
        /// Held as a 64-bit integer while LedgerStruct keeps PrivilageCardCode as a string, so
        /// moving the value between them takes an Int64 parse or a ToString.
        /// </summary>
        public Int64 PrivilageCardCode { set; get; }
        public string PurchaseOrderNumber { set; get; }
        /// <summary>
        /// PurchaseOrderDate and TransportDocDate default to DateTime.MinValue when not assigned.
        /// </summary>
        public DateTime PurchaseOrderDate { set; get; }
        public string DispatchThrough { set; get; }
        public string VehicleNumber { set; get; }
        public string DriverName { set; get; }
        public string DeliveryNoteNumber { set; get; }
        public string GatePassNumber { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public bool IsCash { set; get; }
        public double BillCashDiscPer { set; get; }
        public double OtherDiscounts { set; get; }
        public double OtherCharges { set; get; }
        /// <summary>
        /// TransportMode, TransportDistance, TransporterName, TransportedId, TransportDocNumber and
        /// TransportDocDate match SaveLoadingSheet's members of the same names in type.
        /// </summary>
        public int TransportMode { set; get; }
        public int TransportDistance { set; get; }
        public string TransporterName { set; get; }
        public string TransportedId { set; get; }
        public string TransportDocNumber { set; get; }
        public DateTime TransportDocDate { set; get; }
        public string EwayBillNo { set; get; }
        public double PointsDebited { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// Matches SaveSales up to BillCashDiscPer, with DeliveryNoteId and DeliveryNoteAccountVal in
    /// place of the sales id and account value. It lacks the later SaveSales members, and its
    /// BillDate has no DataType attribute.
    /// </summary>
    public class SaveDeliveryNote
    {
        public int DeliveryNoteId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime BillDate { set; get; }
        public int LedgerId { set; get; }
        public int SalesmanId { set; get; }
        public int DeliverymanId { set; get; }
        public int PriceListId { set; get; }
        public bool UseAdditionalInfoOnBill { set; get; }
        public int BillingAddressId { set; get; }
        public int GodownId { set; get; }
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double DeliveryNoteAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public double CashRecived { set; get; }
        public double BalancePaid { set; get; }
        public string CreditCardHolderName { set; get; }
        public string CreditCardNumber { set; get; }
        public Int64 PrivilageCardCode { set; get; }
        public string PurchaseOrderNumber { set; get; }
        public DateTime PurchaseOrderDate { set; get; }
        public string DispatchThrough { set; get; }
        public string VehicleNumber { set; get; }
        public string DriverName { set; get; }
        public string DeliveryNoteNumber { set; get; }
        public string GatePassNumber { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public bool IsCash { set; get; }
        public double BillCashDiscPer { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// A cut-down sales shape: it keeps the header ids, totals, BillCashDiscPer and the purchase
    /// order date and number, but has no cash received, card, dispatch or transport members.
    /// </summary>
    public class SaveSalesOrder
    {
        public int SalesOrderId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime BillDate { set; get; }
        public int LedgerId { set; get; }
        public int SalesmanId { set; get; }
        public int DeliverymanId { set; get; }
        public int PriceListId { set; get; }
        public bool UseAdditionalInfoOnBill { set; get; }
        public int BillingAddressId { set; get; }
        public int GodownId { set; get; }
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double SalesAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public double BillCashDiscPer { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public bool IsCash { set; get; }
        public DateTime PurchaseOrderDate { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
        /// <summary>
        /// The only string in these records with an initializer, so a new SaveSalesOrder starts
        /// with PurchaseOrderNumber as an empty string, not null.
        /// </summary>
        public string PurchaseOrderNumber { set; get; } = "";
    }
}

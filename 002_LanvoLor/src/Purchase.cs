/*
 * Defines three purchase-side records that are plain property bags with the same shape: series,
 * number and financial-year keys, bill and invoice dates, supplier invoice number, ledger and
 * godown ids, a second series, number and year trio, amount totals, round-off settings and the
 * SaveMode, UserId and MachineName fields. They differ only in their id property and in the name
 * of one account value. No class inherits from another or shares an interface, so an instance of
 * one cannot stand in for another; each must be copied field by field.
 */
using System;
using System.Windows;
using System.Data.SqlClient;
using System.ComponentModel.DataAnnotations;

namespace DataStructs
{
    /// <summary>
    /// The id is PurchaseId and the account value is PurchaseAccountVal; SavePurchaseOrder uses
    /// these same two names.
    /// </summary>
    public class SavePurchase
    {
        public int PurchaseId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        /// <summary>
        /// BillDate and InvDate are separate values and both default to DateTime.MinValue when not
        /// set.
        /// </summary>
        public DateTime BillDate { set; get; }
        public DateTime InvDate { set; get; }
        public string SupInvNo { set; get; }
        public int LedgerId { set; get; }
        public int GodownId { set; get; }
        /// <summary>
        /// AgnstSeries, AgnstVno and AgnstFinYear mirror the Series, Vno and FinYear trio in type,
        /// a string and two ints, and start null, 0 and 0.
        /// </summary>
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        /// <summary>
        /// Amounts are double, so sums of decimal fractions carry binary rounding; 0.1 + 0.2 gives
        /// 0.30000000000000004, so round before comparing or printing totals.
        /// </summary>
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double PurchaseAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// Same fields as SavePurchase except GoodsReceiptId and GoodsReceiptAccountVal in place of the
    /// purchase id and account value.
    /// </summary>
    public class GoodsReceipt
    {
        public int GoodsReceiptId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime BillDate { set; get; }
        public DateTime InvDate { set; get; }
        public string SupInvNo { set; get; }
        public int LedgerId { set; get; }
        public int GodownId { set; get; }
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double GoodsReceiptAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// Property for property identical to SavePurchase, PurchaseId and PurchaseAccountVal included,
    /// yet a distinct type with no conversion between the two.
    /// </summary>
    public class SavePurchaseOrder
    {
        public int PurchaseId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime BillDate { set; get; }
        public DateTime InvDate { set; get; }
        public string SupInvNo { set; get; }
        public int LedgerId { set; get; }
        public int GodownId { set; get; }
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double PurchaseAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
   
}

/*
 * Defines SaveCreditNote and SaveDebitNote, two plain property records with no logic that share
 * the header keys, ledger, salesman, deliveryman, billing address and godown ids, the second
 * series, number and year trio, amount totals, IsPreGST, IsTaxRefundable and
 * CreditNoteIssueReasonId. The credit note adds IsOnAcc, supplier debit note fields and a SalesId
 * link. The debit note adds supplier credit note fields, IsIssuedToCustomer and a PurchaseId link.
 * Neither derives from the other or from the sales and purchase records.
 */
using System;
using System.Windows;
using System.Data.SqlClient;

namespace DataStructs
{
    public class SaveCreditNote
    {
        public int CreditNoteId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime BillDate { set; get; }
        public int LedgerId { set; get; }
        public int SalesmanId { set; get; }
        public int DeliverymanId { set; get; }
        /// <summary>
        /// An int here and in SaveDebitNote, unlike the bool of the same name on the sales records,
        /// so copied values need converting.
        /// </summary>
        public int UseAdditionalInfoOnBill { set; get; }
        public int BillingAddressId { set; get; }
        public int GodownId { set; get; }
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double CreditNoteAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public bool IsVatOnMrp { set; get; }
        /// <summary>
        /// IsOnAcc appears on the credit note only; SaveDebitNote has no matching member.
        /// </summary>
        public bool IsOnAcc { set; get; }
        /// <summary>
        /// IsDebitNoteReceivedFromSup, SupDebitNoteDate and SupDebitNoteNo are independent, so the
        /// date stays DateTime.MinValue and the number null unless set, whatever the flag says.
        /// </summary>
        public bool IsDebitNoteReceivedFromSup { set; get; }
        public DateTime SupDebitNoteDate { set; get; }
        public string SupDebitNoteNo { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
        public bool IsPreGST { set; get; }
        public bool IsTaxRefundable { set; get; }
        /// <summary>
        /// Same name and type as SaveSales.SalesId; a plain int that is 0 when not set, with no
        /// reference enforced by the type.
        /// </summary>
        public int SalesId { set; get; }
        public string SalesInvoiceDescription { set; get; }
        public int CreditNoteIssueReasonId { set; get; }
    }
    /// <summary>
    /// Mirrors SaveCreditNote with DebitNoteId and DebitNoteAccountVal, supplier credit note fields
    /// in place of supplier debit note ones, and PurchaseId with PurchaseInvoiceDescription in
    /// place of the sales link.
    /// </summary>
    public class SaveDebitNote
    {
        public int DebitNoteId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime BillDate { set; get; }
        public int LedgerId { set; get; }
        public int SalesmanId { set; get; }
        public int DeliverymanId { set; get; }
        /// <summary>
        /// Kept as an int, as in SaveCreditNote.
        /// </summary>
        public int UseAdditionalInfoOnBill { set; get; }
        public int BillingAddressId { set; get; }
        public int GodownId { set; get; }
        public string AgnstSeries { set; get; }
        public int AgnstVno { set; get; }
        public int AgnstFinYear { set; get; }
        public double ItemTotal { set; get; }
        public double TaxAbleAmt { set; get; }
        public double DebitNoteAccountVal { set; get; }
        public double TaxTotal { set; get; }
        public double LineDiscountTotalAmt { set; get; }
        public double LineSchemeTotalAmt { set; get; }
        public double DiscAftTaxAmt { set; get; }
        public double GrandTotal { set; get; }
        public double RoundOff { set; get; }
        public bool IsVatOnMrp { set; get; }
        public string Narration { set; get; }
        public bool AutoRoundOff { set; get; }
        public bool IsCreditNoteReceivedFromSup { set; get; }
        public DateTime SupCreditNoteDate { set; get; }
        public string SupCreditNoteNo { set; get; }
        public bool IsIssuedToCustomer { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
        public bool IsPreGST { set; get; }
        public bool IsTaxRefundable { set; get; }
        public int PurchaseId { set; get; }
        public string PurchaseInvoiceDescription { set; get; }
        /// <summary>
        /// The same property name as on SaveCreditNote, so both note types carry a reason id under
        /// CreditNoteIssueReasonId.
        /// </summary>
        public int CreditNoteIssueReasonId { set; get; }
    }
   
}

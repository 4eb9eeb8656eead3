/*
 * Defines five voucher records as auto-implemented properties with no logic: receipts, payments,
 * stock journals, journals and manufacturing vouchers. Each has series, number and financial-year
 * keys, a date, and SaveMode, UserId and MachineName. SaveReciept and SavePayment have identical
 * members apart from their ids. The stock journal and manufacturing records move between two
 * godown ids, and the journal record carries separate debit and credit amounts for one ledger. No
 * record derives from another, so copying between them goes property by property.
 */
using System;
using System.Windows;
using System.Data.SqlClient;

namespace DataStructs
{
    /// <summary>
    /// Same members as SavePayment, RecptDate and RecAmt included, except for RecieptId in place of
    /// PaymentId.
    /// </summary>
    public class SaveReciept
    {
        public int RecieptId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime RecptDate { set; get; }
        public int LedgerId { set; get; }
        public double RecAmt { set; get; }
        public bool IsCash { set; get; }
        public string Narration { set; get; }
        /// <summary>
        /// ChqDate and ChqNo are set independently of IsCash; left unset they stay
        /// DateTime.MinValue and null.
        /// </summary>
        public DateTime ChqDate { set; get; }
        public string ChqNo { set; get; }
        public int EmplId { set; get; }
        public bool IsOnAcc { set; get; }
        /// <summary>
        /// Bank is an int id, not a name, and is 0 when not set.
        /// </summary>
        public int Bank { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    public class SavePayment
    {
        public int PaymentId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime RecptDate { set; get; }
        public int LedgerId { set; get; }
        public double RecAmt { set; get; }
        public bool IsCash { set; get; }
        public string Narration { set; get; }
        public DateTime ChqDate { set; get; }
        public string ChqNo { set; get; }
        public int EmplId { set; get; }
        public bool IsOnAcc { set; get; }
        public int Bank { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// SourceGodown and DestinationGodown are int ids; the type does not stop them being equal.
    /// </summary>
    public class SaveStockJournal
    {
        public int StkJournalId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime TransactionDate { set; get; }
        public int SourceGodown { set; get; }
        public int DestinationGodown { set; get; }
        /// <summary>
        /// PhysicalStkAdjId appears only on the stock journal; it is 0 when not set.
        /// </summary>
        public int PhysicalStkAdjId { set; get; }
        public string Narration { set; get; }
        public double GrandTotal { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// DebitAmount and CreditAmount are separate doubles, and the type keeps no rule between them,
    /// so both can be non-zero.
    /// </summary>
    public class SaveJournal
    {
        public int JournalId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime TrnDate { set; get; }
        public int LedgerId { set; get; }
        public double DebitAmount { set; get; }
        public double CreditAmount { set; get; }
        public string Narration { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
    /// <summary>
    /// Carries only keys, date and the two godown ids with the common trailing fields, without
    /// amounts or narration.
    /// </summary>
    public class SaveManufacturingVch
    {
        public int ManufacturingVchId { set; get; }
        public string Series { set; get; }
        public int Vno { set; get; }
        public int FinYear { set; get; }
        public DateTime TransactionDate { set; get; }
        public int SourceGodown { set; get; }
        public int DestinationGodown { set; get; }
        public string SaveMode { set; get; }
        public int UserId { set; get; }
        public string MachineName { set; get; }
    }
   
}

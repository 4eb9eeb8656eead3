using System;
using System.Collections.Generic;
using System.Linq;

namespace LanvoLor
{
    /// <summary>
    /// One bill a receipt settles: the pending amount, the part adjusted and what is left.
    /// </summary>
    public class ReceiptRefDetail
    {
        public string Series { get; set; }
        public int Vno { get; set; }
        public int FinYear { get; set; }
        public int Trn { get; set; }
        public int ReferenceId { get; set; }
        public DateTime TranDate { get; set; }
        public double PendingAmt { get; set; }
        public double AdjAmt { get; set; }
        public double BalAmt { get; set; }
    }

    /// <summary>
    /// A receipt voucher with the bills it settles, saved in one call (as SalesOrderObj does for
    /// orders). The bill references go in the column order of dbo.RecieptVchRefDetailType.
    /// </summary>
    class ReceiptObject
    {
        private List<ReceiptRefDetail> RefDetList = new List<ReceiptRefDetail>();
        private HUtil Util = new HUtil();
        private SaveData Save = new SaveData();

        public int RecieptId { get; set; }
        public string Series { get; set; }
        public int Vno { get; set; }
        public int FinYear { get; set; }
        public DateTime RecptDate { get; set; }
        public int LedgerId { get; set; }
        public double RecAmt { get; set; }
        public bool IsCash { get; set; }
        public string Narration { get; set; }
        public DateTime ChqDate { get; set; }
        public string ChqNo { get; set; }
        public int EmplId { get; set; }
        public bool IsOnAcc { get; set; }
        public int Bank { get; set; }
        public string SaveMode { get; set; }

        /// <summary>
        /// Replaces the bills of the previous receipt, since one object serves every row.
        /// </summary>
        public void AddRefDetList(List<ReceiptRefDetail> RefDet)
        {
            RefDetList = RefDet;
        }

        public void SaveRcpt()
        {
            DataStructs.SaveReciept Reciept = new DataStructs.SaveReciept();
            Reciept.RecieptId = 0;
            Reciept.Series = Series;
            Reciept.Vno = Vno;
            Reciept.FinYear = FinYear;
            Reciept.RecptDate = RecptDate;
            Reciept.LedgerId = LedgerId;
            Reciept.RecAmt = RecAmt;
            Reciept.IsCash = IsCash;
            Reciept.Narration = Narration;
            Reciept.ChqDate = ChqDate;
            Reciept.ChqNo = ChqNo;
            Reciept.EmplId = EmplId;
            Reciept.IsOnAcc = IsOnAcc;
            Reciept.Bank = Bank;
            Reciept.SaveMode = SaveMode;
            var BillRef = RefDetList.Select(b => new
            {
                b.Series,
                b.Vno,
                b.FinYear,
                b.Trn,
                ReferenceId = (Int64)b.ReferenceId,
                BillDate = b.TranDate,
                balance = (decimal)b.PendingAmt,
                AdjAmt = (decimal)b.AdjAmt,
                BalAmt = (decimal)b.BalAmt
            }).ToList();
            RecieptId = Save.SaveReciept(Reciept, Util.ToDataTable(BillRef));
        }
    }
}

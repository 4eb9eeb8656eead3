using System;

namespace LanvoLor
{
    /// <summary>
    /// One opening stock batch of an item (ItemOpnStockDlg, ItemsViewModel, ItemsMultipleEdit). The
    /// first seven properties are the dialog's editable columns 0 to 6: rate columns first, batch
    /// columns last.
    /// </summary>
    public class OpeningStock
    {
        public double Mrp { get; set; }
        public double Qty { get; set; }
        public double LandingCost { get; set; }
        public double SellingPrice { get; set; }
        public string BatchCode { get; set; } = string.Empty;
        public string MfgDate { get; set; } = string.Empty;
        public string ExpDate { get; set; } = string.Empty;
        public int FinYear { get; set; }
        public DateTime OpnDate { get; set; }
        public bool IsFree { get; set; }
        public string BatchDate { get; set; } = string.Empty;
        public bool BatchUtilisedFlg { get; set; }
        public int Godown { get; set; } = 1;
        public string GodownName { get; set; } = string.Empty;
        public int BatchId { get; set; }
        public int SlNo { get; set; }
    }
}

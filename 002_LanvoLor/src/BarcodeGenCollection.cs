using System.Collections.ObjectModel;

namespace LanvoLor
{
    /// <summary>
    /// One label line of frmBarcodeCreation: a sales line (rate, tax and line total worked out by
    /// SalesItemsViewModel.CalculateValues) with the barcode and label texts.
    /// </summary>
    public class BarcodeGenViewModel : SalesItemsViewModel
    {
        public long BarCode { get; set; }
        public bool PrintBarcode { get; set; }
        public string PrintName { get; set; }
        public string Discription { get; set; }
    }

    public class BarcodeGenCollection : ObservableCollection<BarcodeGenViewModel>
    {
    }
}

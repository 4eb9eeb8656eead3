// Stand-in for the GST connector's sales invoice: the fields 002's GSTR-1 screen fills.
using System.Collections.ObjectModel;

namespace Horizon_Iris_GST_Connector
{
    public class InvoiceDetails
    {
        public int TransactionType { get; set; }
        public int TransactionId { get; set; }
        public bool IsRegisteredDealer { get; set; }
        public bool IsInterState { get; set; }
        public string GSTIN { get; set; }
        public string PartyName { get; set; }
        public string PartyStateCode { get; set; }
        public string DestinationStateCode { get; set; }
        public string InvoiceNumber { get; set; }
        public string InvoiceDate { get; set; }
        public double InvoiceValue { get; set; }
        public bool IsReverseChargeApplicable { get; set; }
        public string GSTINOfEcomVendor { get; set; }
        public string EComVendorMerchantId { get; set; }
        public ObservableCollection<InvoiceItemDet> ItemDet { get; set; }
    }
}

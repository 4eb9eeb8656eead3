// Stand-in for the GST connector's invoice line: the fields 002's GSTR-1 screen fills.
namespace Horizon_Iris_GST_Connector
{
    public class InvoiceItemDet
    {
        public int ItemSlno { get; set; }
        public bool IsService { get; set; }
        public string HSNCode { get; set; }
        public string ItemDescription { get; set; }
        public string ItemUnit { get; set; }
        public double ItemQty { get; set; }
        public double ItemTaxableVal { get; set; }
        public double ItemIGSTRate { get; set; }
        public double ItemIGSTAmt { get; set; }
        public double ItemCGSTRate { get; set; }
        public double ItemCGSTAmt { get; set; }
        public double ItemSGSTRate { get; set; }
        public double ItemSGSTAmt { get; set; }
        public double ItemCessRate { get; set; }
        public double ItemCessAmt { get; set; }
        public bool IsTaxrateUnderProvisionalAssesment { get; set; }
        public string ProvisionalAssesmentOrderNumber { get; set; }
        public string ProvisionalAssesmentOrderDate { get; set; }
        public bool IsGST { get; set; }
        public bool IsTaxExempt { get; set; }
        public double ItemLineTotal { get; set; }
    }
}

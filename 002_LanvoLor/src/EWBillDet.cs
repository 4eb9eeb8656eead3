namespace LanvoLor
{
    /// <summary>
    /// One bill of an electronic waybill batch (EWBBillData.billLists). Nothing fills a bill yet,
    /// so it carries no fields.
    /// </summary>
    public class EWBillDet
    {
    }
}

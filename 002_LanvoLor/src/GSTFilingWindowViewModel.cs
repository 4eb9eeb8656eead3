using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Horizon_Iris_GST_Connector;
using System.Windows.Forms;
using System.Data;

namespace LanvoLor
{
    /// <summary>
    /// Backs the sales tax filing window. It loads sales invoices for the FromDate to ToDate range
    /// and uploads them through IrisGSTApi.
    /// </summary>
    public class GSTFilingWindowViewModel:ViewModelBaseClass
    {
        #region Properties
     
        /// <summary>
        /// Both range ends start at the current date and time, so an untouched range covers only
        /// today's invoices.
        /// </summary>
        DateTime _FromDate = DateTime.Now;
        public DateTime FromDate
        {
            get
            {
                return _FromDate;
            }
            set
            {
                _FromDate = value;
                OnPropertyChanged("FromDate");
            }
        }

        DateTime _ToDate = DateTime.Now;
        public DateTime ToDate
        {
            get
            {
                return _ToDate;
            }
            set
            {
                _ToDate = value;
                OnPropertyChanged("ToDate");
            }
        }

        ObservableCollection<InvoiceDetails> _SalesInvoiceDetails = new ObservableCollection<InvoiceDetails>();
        public ObservableCollection<InvoiceDetails> SalesInvoiceDetails
        {
            get
            {
                return _SalesInvoiceDetails;
            }
            set
            {
                _SalesInvoiceDetails = value;
                OnPropertyChanged("SalesInvoiceDetails");
            }
        }

        

        #endregion

        #region [Methods]

        public void LoadGSTR1Report()
        {
            GetSalesInformation();

        }

        public void UploadData()
        {
            // Copy the bound collection so the upload works on a fixed list, even if
            // SalesInvoiceDetails is replaced during the call.
            var invDetails = new List<InvoiceDetails>(SalesInvoiceDetails);
            IrisGSTApi api = new IrisGSTApi("gst.user@mail.example", "<PASSWORD>", "<GSTIN>");
            // The upload is tried only after a successful login. Each outcome is reported to the
            // user in a message box. The return period (MMyyyy) is the month of FromDate.
            if (api.Login())
            {
                if (api.UploadSalesInvoices(FromDate.ToString("MMyyyy"), invDetails))
                {
                    MessageBox.Show("Return Uploaded");
                }
                else
                {
                    MessageBox.Show("Return Upload Failed");
                }
            }
            else
            {
                MessageBox.Show("Login Failed ");
            }

        }

        /// <summary>
        /// Rebuilds the whole invoice list from the database for the current date range.
        /// </summary>
        private void GetSalesInformation()
        {
            List<InvoiceDetails> lstInvDetails;
            // In a custom format, "/" is the current culture's date separator, so the string
            // passed to the query changes with the machine's regional settings.
            string FDt = FromDate.ToString("MM/dd/yyyy");
            string TDt = ToDate.ToString("MM/dd/yyyy");
            DataTable dt1 = new DataTable();

            dt1 = GetData.RptGSTSalesMaster(FDt, TDt);

            // Any DBNull in the Field<T> columns makes the whole load throw. Field<T> throws for
            // value types, and calling ToString() on a null string throws too. The GSTIN and
            // e-commerce columns, empty on ordinary invoices, go through the indexer, where a
            // DBNull gives "". LoadItemdet runs one more query per invoice row, so N invoices
            // cost N+1 queries.
            lstInvDetails = dt1.AsEnumerable().Select(b =>
                         new InvoiceDetails
                         {


                             TransactionType = 1,
                             IsRegisteredDealer = Convert.ToBoolean(b.Field<Boolean>("IsGSTRegistered").ToString()),
                             IsInterState = Convert.ToBoolean(b.Field<Boolean>("IsInterState").ToString()),
                             GSTIN = b["GSTIN"].ToString().Trim(),
                             PartyName = b.Field<string>("LedgerName").ToString().Trim(),
                             PartyStateCode = b.Field<string>("StateCode").ToString().Trim(),
                             DestinationStateCode = b.Field<string>("StateCode").ToString().Trim(),
                             InvoiceNumber = b.Field<string>("InvoiceNum").ToString().Trim(),
                             InvoiceDate = b.Field<string>("BillDate").ToString().Trim(),
                             InvoiceValue = Convert.ToDouble(b.Field<decimal>("GrandTotal")),
                             IsReverseChargeApplicable = Convert.ToBoolean(b.Field<Boolean>("IsReverseChargeApplicable").ToString()),
                             GSTINOfEcomVendor = b["EComVendorGSTIN"].ToString().Trim(),
                             EComVendorMerchantId = b["EComMerchantId"].ToString().Trim(),
                             ItemDet = LoadItemdet(Convert.ToInt32(b.Field<Int64>("SalesId").ToString())),
                             TransactionId = Convert.ToInt32(b.Field<Int64>("SalesId").ToString()),
                         }).ToList();

            // Assign a new collection instead of filling the old one, so the setter raises a
            // change notification for the bound view.
            SalesInvoiceDetails = new ObservableCollection<InvoiceDetails>(lstInvDetails);
        }


        /// <summary>
        /// Builds the line items of one sale from its SalesId. An invoice with no item rows gets an
        /// empty collection.
        /// </summary>
        private ObservableCollection<InvoiceItemDet> LoadItemdet(int SalesId)
        {
            var InvItemDetails = new List<InvoiceItemDet>();
            string FDt = FromDate.ToString("MM/dd/yyyy");
            string TDt = ToDate.ToString("MM/dd/yyyy");
            DataTable dt1 = new DataTable();
            // Only SalesId filters the item rows. The date range plays no part in this query.
            dt1 = GetData.RptGSTSalesItemDet(SalesId);

            // Decimal amounts and rates are turned into double here. Values such as 0.1 cannot be
            // held exactly, so tiny rounding differences are possible in the uploaded totals.
            var ItemDet = new ObservableCollection<InvoiceItemDet>(dt1.AsEnumerable().Select(b =>
                   new InvoiceItemDet
                   {
                       ItemSlno = Convert.ToInt32(b.Field<Int32>("Slno").ToString()), // mention the serial number
                       IsService = Convert.ToBoolean(b.Field<bool>("IsService").ToString()),//specify wheter it is goods or services 
                       HSNCode = b.Field<string>("HSNCode").ToString().Trim(), //as per the standard formats
                       ItemDescription = b.Field<string>("ItemName").ToString().Trim(),//provide product description
                       ItemUnit = b.Field<string>("Unit").ToString().Trim(),//Provide unit details as per standards, use UQC utility to find the unit
                       ItemQty = Convert.ToDouble(b.Field<decimal>("Qty").ToString().Trim()),//provide quantity for the goods or NA for services
                       ItemTaxableVal = Convert.ToDouble(b.Field<decimal>("Taxable").ToString().Trim()),//taxable value of the item
                       ItemIGSTRate = Convert.ToDouble(b.Field<decimal>("IGST-ComputedRate").ToString().Trim()),//rate of tax
                       ItemIGSTAmt = Convert.ToDouble(b.Field<decimal>("IGST-ComputedAmt").ToString().Trim()),//amount of tax
                       ItemCGSTRate = Convert.ToDouble(b.Field<decimal>("CGST-ComputedRate").ToString().Trim()),//specify unapplicable tax as zero
                       ItemCGSTAmt = Convert.ToDouble(b.Field<decimal>("CGST-ComputedAmt").ToString().Trim()),
                       ItemSGSTRate = Convert.ToDouble(b.Field<decimal>("SGST-ComputedRate").ToString().Trim()),
                       ItemSGSTAmt = Convert.ToDouble(b.Field<decimal>("SGST-ComputedAmt").ToString().Trim()),
                       ItemCessRate = Convert.ToDouble(b.Field<decimal>("CESSONGST-ComputedRate").ToString().Trim()),//specify the amount applicable to that line
                       ItemCessAmt = Convert.ToDouble(b.Field<decimal>("CESSONGST-ComputedAmt").ToString().Trim()),//specify the amount applicable to that line
                       IsTaxrateUnderProvisionalAssesment = Convert.ToBoolean(b.Field<bool>("IsTaxrateUnderProvisionalAssesment").ToString()),//specify is item is provisional 
                       ProvisionalAssesmentOrderNumber = b.Field<string>("ProvisionalAssesmentOrderNumber").ToString().Trim(),//provide order number on the Provisional assesment certificate
                       ProvisionalAssesmentOrderDate = b.Field<string>("ProvisionalAssesmentOrderDate").ToString().Trim(),//provide order date on the Provisional assesment certificate
                       IsGST = Convert.ToBoolean(b.Field<bool>("IsGST").ToString()),
                       IsTaxExempt = Convert.ToBoolean(b.Field<bool>("IsTaxExempt").ToString()),
                       ItemLineTotal = Convert.ToDouble(b.Field<decimal>("LineTotal").ToString().Trim()),

                   }
                ).ToList());

            return ItemDet;
        }


        #endregion

        /// <summary>
        /// No rule is checked, so any FromDate and ToDate pair is accepted, including one where
        /// FromDate is later than ToDate.
        /// </summary>
        protected override void ValidateData(string PropertyName)
        {
        }
    }
}

/*
 * Builds printable business documents and reports from XAML templates with CodeReason.Reports,
 * then previews them, prints them or exports them to XPS and PDF files. Most voucher types go
 * through two steps on one instance. A private Get...Data loader fills the shared header object
 * BillMDet and the tables ItemDet, ServiceDet, AccDet and TemplateDet from a FetchData DataSet.
 * The matching Print...Xps renderer then reads those fields back. Renderers merge company info,
 * header properties and ledger totals into a single dictionary of named values. Report methods
 * such as PrintReport take their data table from the caller and never touch the shared fields.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows;
using CodeReason.Reports;
using System.IO;
using System.Windows.Xps.Packaging;
using System.Collections.Generic;
using CodeReason.Reports.Document;
using System.Windows.Controls;
using System.Reflection;
using HorizonPDF.Xps;
using System.Diagnostics;

namespace LanvoLor
{
    /// <summary>
    /// Every public voucher method on one instance writes and then reads the same header and table
    /// fields. A print therefore renders whatever the most recent loader left there, and nothing
    /// resets those fields between calls.
    /// </summary>
    internal class WindowsPrint
    {
        string UserAccessLevel = "";
        bool _firstActivated = true;
        /// <summary>
        /// Supplies every DataSet the loaders read. Each GetPrn... call is indexed by position:
        /// table 0 holds the header rows, and the detail, ledger and template tables follow in a
        /// fixed order per voucher type.
        /// </summary>
        FetchData GetData = new FetchData();
        /// <summary>
        /// Line items of the loaded voucher. Loaders point this field at a table inside the fetched
        /// DataSet rather than copying it, and rename that table to BillItemDet or RefDet.
        /// Renderers add the table to the report under that name.
        /// </summary>
        DataTable ItemDet = new DataTable();
        /// <summary>
        /// Service lines. Loaders assign it only when a sales-side DataSet has exactly five tables;
        /// otherwise it keeps its previous object, which on a fresh instance is an empty table with
        /// no columns. The sales invoice and delivery note renderers add it to the report in both
        /// cases.
        /// </summary>
        DataTable ServiceDet = new DataTable();
        /// <summary>
        /// Ledger rows with LedgerName and FinalAmount columns. GetDataTableToRptData turns each
        /// row into one named report value. The receipt, payment and journal renderers never read
        /// this field, so their loaders do not set it.
        /// </summary>
        DataTable AccDet = new DataTable();
        /// <summary>
        /// Template selection for the loaded voucher. Renderers take BillTemplateFile from its
        /// rows, and a blank result makes them fall back to their built-in default template under
        /// Templates.
        /// </summary>
        DataTable TemplateDet = new DataTable();
        /// <summary>
        /// Helper used here for two things: TOWORDS receives whole-number amounts for the
        /// AmountInWords text, and Listname turns ledger names into keys for report values.
        /// </summary>
        HUtil Util = new HUtil();
        int SalesId;
        /// <summary>
        /// Header values of the document being printed. Its public properties are copied one by one
        /// into report values by GetStructToRptData, so each property name becomes a value name the
        /// template can bind to.
        /// </summary>
        DataStructs.PrnBill BillMDet = new DataStructs.PrnBill();

        /// <summary>
        /// Loads receipt RecieptId into the shared fields and then renders it. The order cannot be
        /// swapped, because PrintRecieptInvoiceXps takes no arguments and reads only what the
        /// loader stored.
        /// </summary>
        public void PrintRecieptBill(int RecieptId)
        {
            GetRecieptBillData(RecieptId);
            PrintRecieptInvoiceXps();
        }

        /// <summary>
        /// Two-step flow like receipts, but through the payment query and the payment default
        /// template. Both voucher types take their amount from the RecAmt column.
        /// </summary>
        public void PrintPayment(int PaymentId)
        {
            GetPaymentData(PaymentId);
            PrintPaymentInvoiceXps();
        }

        /// <summary>
        /// Takes a long id. The journal loader sets only series, number, date, ledger, narration,
        /// amount and its words, so every other header property reaches the template with whatever
        /// an earlier load on this instance left.
        /// </summary>
        public void PrintJournal(long JournalId)
        {
            GetJournalData(JournalId);
            PrintJournalVoucherXps();
        }

        /// <summary>
        /// PrintTitle becomes the report title shown by the template. With ExportPDF 0 the bill is
        /// previewed or printed. Any other value writes BillPrint.xps and BillPrint.Pdf under the
        /// application path and shows nothing. The SalesId parameter hides the field of the same
        /// name, which stays untouched.
        /// </summary>
        public void PrintSalesBill(long SalesId, string PrintTitle = "", int ExportPDF = 0)
        {          
            GetSalesBillData(SalesId);
            PrintSalesInvoiceXps(PrintTitle, ExportPDF);            
        }

        /// <summary>
        /// Uses the same header mapping and table layout as the sales bill, but through the
        /// delivery note query. That query supplies the taxable amount from a different column.
        /// </summary>
        public void PrintDeliveryNote(long SalesId)
        {
            GetDeliveryNoteData(SalesId);
            PrintDeliveryNoteXps();
        }

        /// <summary>
        /// Loads the sales order and renders it with the sales order template. Its loader shares
        /// the sales bill's four-or-five table layout.
        /// </summary>
        public void PrintSalesOrder(int SalesOrderId)
        {
            GetSalesOrderData(SalesOrderId);
            PrintSalesOrderXps();            
        }

        /// <summary>
        /// Loads and renders a purchase bill. Purchase results never carry service lines, and the
        /// purchase renderer adds only the item table.
        /// </summary>
        public void PrintPurchaseInvoice(int PurchaseId)
        {
            GetPurchaseData(PurchaseId);
            PrintPurchaseXps();
        }

        /// <summary>
        /// Loads from the goods receipt query, which is read with the same column names as a
        /// purchase bill, and renders it with the GRN default template.
        /// </summary>
        public void PrintGoodsReceiptNote(int PurchaseId)
        {
            GetGoodsReceiptData(PurchaseId);
            PrintGRNXps();
        }

        /// <summary>
        /// Loads and renders a credit note. The credit note loader clears the form type instead of
        /// reading it.
        /// </summary>
        public void PrintCreditNoteInvoice(long CreditNoteId)
        {
            GetCreditNoteData(CreditNoteId);
            PrintCreditNoteXps();
        }

        /// <summary>
        /// The id is passed unchanged to the debit note loader, and the debit note renderer
        /// follows.
        /// </summary>
        public void PrintDebitNoteInvoice(int CreditNoteId)
        {
            GetDebitNoteData(CreditNoteId);
            PrintDebitNoteXps();
        }

        /// <summary>
        /// Loads and renders a purchase order with the purchase column set and the purchase order
        /// default template.
        /// </summary>
        public void PrintPurchaseOrder(int PurchaseOrderId)
        {
            GetPurchaseOrderData(PurchaseOrderId);
            PrintPurchaseOrderXps();
        }

        /// <summary>
        /// Expands each item row into one label row per unit of Qty, then hands the result to the
        /// label renderer. ItemData needs Qty, ItemName, MRP, SelPrice, Barcode, PckdDate,
        /// ExpydDate, PrintName and Discription columns. Parse failures while expanding are thrown
        /// to the caller, because only the rendering step catches exceptions.
        /// </summary>
        public void PrintBarcode(DataTable ItemData, string BarcodeTemplateName)
        {
            // The label template binds to a table named LblDet. Every column is text except Slno,
            // so prices and barcodes are formatted here before they reach the template.
            DataTable PrnTb = new DataTable("LblDet");
            int i = 0;
            int RsCnt = System.Convert.ToInt32(ItemData.Compute("Sum(Qty)", "").ToString());
            PrnTb.Columns.Add("Slno", typeof(int));
            PrnTb.Columns.Add("ItemName", typeof(string));
            PrnTb.Columns.Add("MRP", typeof(string));
            PrnTb.Columns.Add("SelPrice", typeof(string));
            PrnTb.Columns.Add("Barcode", typeof(string));
            PrnTb.Columns.Add("BarcodeText", typeof(string));
            PrnTb.Columns.Add("PckdDate", typeof(string));
            PrnTb.Columns.Add("ExpydDate", typeof(string));
            PrnTb.Columns.Add("PrintName", typeof(string));
            PrnTb.Columns.Add("Discription", typeof(string));
            // Serial numbers continue across items instead of restarting. Items with Qty 3 and
            // then 2 give Slno 1, 2, 3 for the first item and 4, 5 for the second.
            int SlNo = 1;
            // Rows are expanded in the order of ItemData, so labels print grouped by item in that
            // same order.
            foreach (DataRow XRow in ItemData.Rows)
            {
                // Qty is parsed as a whole number. A value of 0 or less adds no labels for that
                // item, and text such as 2.5 throws FormatException out of this method.
                i = System.Convert.ToInt32(XRow["Qty"].ToString().Trim());
                // One iteration per copy: the loop counts i down from Qty to 1, and each pass adds
                // one identical row with the next serial number.
                while (i > 0)
                {
                    DataRow toins = PrnTb.NewRow();
                    toins["Slno"] = SlNo;
                    toins["ItemName"] = XRow["ItemName"].ToString().Trim();
                    // MRP and SelPrice are parsed in the current culture and written back with
                    // exactly two decimals. For example, 12.5 becomes 12.50 and 7 becomes 7.00.
                    toins["MRP"] = System.Convert.ToDouble(XRow["MRP"].ToString().Trim()).ToString("0.00");
                    toins["SelPrice"] = System.Convert.ToDouble(XRow["SelPrice"].ToString().Trim()).ToString("0.00");
                    // Barcode is parsed as a 64-bit integer, so it must be all digits and fit in a
                    // long. The column then stores that integer's plain decimal text. Barcode and
                    // BarcodeText always receive the same value.
                    toins["Barcode"] = System.Convert.ToInt64(XRow["Barcode"].ToString().Trim());
                    toins["BarcodeText"] = System.Convert.ToInt64(XRow["Barcode"].ToString().Trim());
                    // Packing date, expiry date, print name and description pass through as
                    // trimmed text, unparsed, so any format the source holds is printed as is.
                    toins["PckdDate"] = XRow["PckdDate"].ToString().Trim();
                    toins["ExpydDate"] = XRow["ExpydDate"].ToString().Trim();
                    toins["PrintName"] = XRow["PrintName"].ToString().Trim();
                    toins["Discription"] = XRow["Discription"].ToString().Trim();
                    PrnTb.Rows.Add(toins);
                    i = i - 1;
                    SlNo = SlNo + 1;
                }
            }
            // The template name is a bare file name. The renderer adds the Templates folder and
            // the .xaml extension itself.
            PrintBarCodeInvoiceXps(PrnTb, BarcodeTemplateName);
        }

        /// <summary>
        /// Fills BillMDet and the four shared tables from the sales bill DataSet. Table 0 holds
        /// header rows and table 1 holds item lines. A five-table result adds service lines at
        /// index 2 and moves the ledger and template tables to 3 and 4. Any other count expects
        /// them at 2 and 3, so the result needs at least four tables. With one table or none,
        /// nothing is changed.
        /// </summary>
        private void GetSalesBillData(long SalesId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnSalesBillDet(SalesId);

            // A result with one table or none leaves every shared field as it was. The renderer
            // then prints the previously loaded voucher, or the empty defaults on a fresh
            // instance.
            if (DBillDat.Tables.Count > 1)
            {
                // Each header row overwrites the same properties, so when several rows come back
                // the last one wins. With no rows the header keeps its earlier values, while the
                // tables below are still replaced.
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    // Vno must be integer text. A decimal, empty or DBNull value throws
                    // FormatException, and nothing in this class catches it, because loaders run
                    // outside the renderers' try blocks.
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    // Totals such as ItemTotal, TaxTotal and GrandTotal are stored as the text the
                    // query returned, without number formatting, so their decimals appear exactly
                    // as fetched.
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    // The taxable amount comes from SalesAccountVal here. Delivery notes,
                    // purchases and notes fill the same MTaxableAmt property from other columns.
                    BillMDet.MTaxableAmt = dr["SalesAccountVal"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = dr["FormType"].ToString();
                    // GrandTotal is parsed as a double, and Convert.ToInt32 rounds it to the
                    // nearest whole number, sending halves to the even neighbour: 1234.5 gives
                    // 1234 and 1235.5 gives 1236. Only that integer reaches TOWORDS. Totals beyond
                    // the int range throw OverflowException.
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    // NetValue, BillCashDiscPer, OutStanding, OtherDiscounts and OtherCharges are
                    // parsed as doubles in the current culture. DBNull turns into an empty string,
                    // which throws FormatException.
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());
                    BillMDet.CreditCardHolderName = dr["CreditCardHolderName"].ToString();
                    BillMDet.SalesmanName = dr["SalesMan"].ToString();
                    BillMDet.DiscNarr = dr["DiscNarr"].ToString();
                    BillMDet.MBillType = dr["BillType"].ToString();
                    BillMDet.MPurchaseOrderNumber = dr["PurchaseOrderNumber"].ToString();
                    BillMDet.MPurchaseOrderDate = dr["PurchaseOrderDate"].ToString();
                    BillMDet.MDispatchThrough = dr["DispatchThrough"].ToString();
                    BillMDet.MVehicleNumber = dr["VehicleNumber"].ToString();
                    BillMDet.MDriverName = dr["DriverName"].ToString();
                    BillMDet.MDeliveryNoteNumber = dr["DeliveryNoteNumber"].ToString();
                    BillMDet.MGatePassNumber = dr["GatePassNumber"].ToString();
                    BillMDet.MBillCashDiscPer = System.Convert.ToDouble(dr["BillCashDiscPer"].ToString());
                    BillMDet.Narration = dr["Narration"].ToString();
                    BillMDet.MOutStanding = System.Convert.ToDouble(dr["OutStanding"].ToString());
                    BillMDet.MPriceList = dr["PriceListName"].ToString();
                    BillMDet.Deliveryman = dr["Deliveryman"].ToString();
                    // Only the sales bill loader reads OtherDiscounts, OtherCharges, StateCode,
                    // StateName and GSTIN. Other vouchers printed from this instance keep whatever
                    // values were last stored in these properties.
                    BillMDet.MOtherDiscounts = System.Convert.ToDouble(dr["OtherDiscounts"].ToString());
                    BillMDet.MOtherCharges = System.Convert.ToDouble(dr["OtherCharges"].ToString());
                    BillMDet.MStateCode = dr["StateCode"].ToString();
                    BillMDet.MStateName = dr["StateName"].ToString();
                    BillMDet.MGSTIN = dr["GSTIN"].ToString();

                }
                // The item table is taken by reference, so renaming it also renames it inside
                // DBillDat. BillItemDet is the name under which the renderer hands it to the
                // template.
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                // The table count alone decides the layout. Exactly five tables means service
                // lines sit at index 2, and every other count of two or more uses the four-table
                // positions.
                if (DBillDat.Tables.Count == 5)
                {
                    ServiceDet = DBillDat.Tables[2];
                    ServiceDet.TableName = "BillServiceDet";
                    AccDet = DBillDat.Tables[3];
                    AccDet.TableName = "BillAccDet";
                    TemplateDet = DBillDat.Tables[4];
                    TemplateDet.TableName = "BillTemplateDet";
                }
                else
                {
                    // In this branch ServiceDet is not reassigned. Only the five-table layout sets
                    // it, so here it keeps the object it held before this load.
                    AccDet = DBillDat.Tables[2];
                    AccDet.TableName = "BillAccDet";
                    TemplateDet = DBillDat.Tables[3];
                    TemplateDet.TableName = "BillTemplateDet";
                }

            }
        }

        /// <summary>
        /// Maps the delivery note with the sales bill's column names and table layout, except for
        /// the taxable amount column. It sets no OtherDiscounts, OtherCharges, StateCode, StateName
        /// or GSTIN, so those properties keep earlier values.
        /// </summary>
        private void GetDeliveryNoteData(long SalesId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnDeliveryNoteDet(SalesId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    // The taxable amount is read from DeliveryNoteAccountVal, the one column that
                    // differs from the sales bill mapping.
                    BillMDet.MTaxableAmt = dr["DeliveryNoteAccountVal"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = dr["FormType"].ToString();
                    // Same conversion as the sales bill: GrandTotal is rounded to a whole number,
                    // with halves going to even, before it is turned into words.
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());
                    BillMDet.CreditCardHolderName = dr["CreditCardHolderName"].ToString();
                    BillMDet.SalesmanName = dr["SalesMan"].ToString();
                    BillMDet.DiscNarr = dr["DiscNarr"].ToString();
                    BillMDet.MBillType = dr["BillType"].ToString();
                    BillMDet.MPurchaseOrderNumber = dr["PurchaseOrderNumber"].ToString();
                    BillMDet.MPurchaseOrderDate = dr["PurchaseOrderDate"].ToString();
                    BillMDet.MDispatchThrough = dr["DispatchThrough"].ToString();
                    BillMDet.MVehicleNumber = dr["VehicleNumber"].ToString();
                    BillMDet.MDriverName = dr["DriverName"].ToString();
                    BillMDet.MDeliveryNoteNumber = dr["DeliveryNoteNumber"].ToString();
                    BillMDet.MGatePassNumber = dr["GatePassNumber"].ToString();
                    BillMDet.MBillCashDiscPer = System.Convert.ToDouble(dr["BillCashDiscPer"].ToString());
                    BillMDet.Narration = dr["Narration"].ToString();
                    BillMDet.MOutStanding = System.Convert.ToDouble(dr["OutStanding"].ToString());
                    BillMDet.MPriceList = dr["PriceListName"].ToString();
                    BillMDet.Deliveryman = dr["Deliveryman"].ToString();

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                if (DBillDat.Tables.Count == 5)
                {
                    ServiceDet = DBillDat.Tables[2];
                    ServiceDet.TableName = "BillServiceDet";
                    AccDet = DBillDat.Tables[3];
                    AccDet.TableName = "BillAccDet";
                    TemplateDet = DBillDat.Tables[4];
                    TemplateDet.TableName = "BillTemplateDet";
                }
                else
                {
                    AccDet = DBillDat.Tables[2];
                    AccDet.TableName = "BillAccDet";
                    TemplateDet = DBillDat.Tables[3];
                    TemplateDet.TableName = "BillTemplateDet";
                }

            }
        }

        /// <summary>
        /// Receipt results have three tables: header, reference lines and template. The RecAmt
        /// column feeds the grand total text, the net total and the amount in words alike.
        /// </summary>
        private void GetRecieptBillData(int RecieptId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnRecieptDet(RecieptId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    // The receipt date column RecptDate is stored in MBillDate, the same property
                    // that other vouchers fill from their own date columns, so templates read the
                    // date under one name.
                    BillMDet.MBillDate = dr["RecptDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MGrandTotal = dr["RecAmt"].ToString();
                    // RecAmt is parsed twice. The rounded integer (for example, 500.5 gives 500)
                    // goes to TOWORDS, while MNetTotal keeps the unrounded double.
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["RecAmt"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["RecAmt"].ToString());
                    BillMDet.Narration = dr["Narration"].ToString();
                    BillMDet.ChqNo = dr["ChqNo"].ToString();
                    // Unlike the other loaders, this one picks up the reference table inside the
                    // row loop. It is only reassigned and renamed to RefDet when the header has at
                    // least one row.
                    ItemDet = DBillDat.Tables[1];
                    ItemDet.TableName = "RefDet";
                }
                // The template table at index 2 is taken whether or not the header had rows, so a
                // receipt with no header still selects its template.
                TemplateDet = DBillDat.Tables[2];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Mirrors the receipt loader, including the RecptDate and RecAmt columns. The difference
        /// is that the reference table is assigned after the loop, so it is replaced even when the
        /// header has no rows.
        /// </summary>
        private void GetPaymentData(int PaymentId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnPaymentDet(PaymentId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["RecptDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MGrandTotal = dr["RecAmt"].ToString();
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["RecAmt"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["RecAmt"].ToString());
                    BillMDet.ChqNo = dr["ChqNo"].ToString();
                    BillMDet.Narration = dr["Narration"].ToString();

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "RefDet";
                TemplateDet = DBillDat.Tables[2];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Journal headers carry only the date (trnDate), ledger, narration and NetAmt. The
        /// reference lines become RefDet and the template table comes third, as for receipts and
        /// payments.
        /// </summary>
        private void GetJournalData(long JournalId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnJournalVoucher(JournalId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["trnDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.Narration = dr["Narration"].ToString();
                    BillMDet.MGrandTotal = dr["NetAmt"].ToString();
                    // NetAmt is parsed as a double and rounded to a whole number before TOWORDS,
                    // so 99.5 becomes 100 and 98.5 becomes 98.
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["NetAmt"].ToString())));//Amount In words will be avaiale with TO WORDS Function

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "RefDet";
                TemplateDet = DBillDat.Tables[2];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Uses the sales bill column names, including SalesAccountVal, and the same four-or-five
        /// table layout. It maps no dispatch, salesman, narration or GST fields, so those
        /// properties keep earlier values.
        /// </summary>
        private void GetSalesOrderData(int SalesOrderId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnSalesOrderDet(SalesOrderId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    BillMDet.MTaxableAmt = dr["SalesAccountVal"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = dr["FormType"].ToString();
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());
                    // BillCashDiscPer must be numeric text in the current culture. It is stored as
                    // a double for the template.
                    BillMDet.MBillCashDiscPer = System.Convert.ToDouble(dr["BillCashDiscPer"].ToString());
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                if (DBillDat.Tables.Count == 5)
                {
                    ServiceDet = DBillDat.Tables[2];
                    ServiceDet.TableName = "BillServiceDet";
                    AccDet = DBillDat.Tables[3];
                    AccDet.TableName = "BillAccDet";
                    TemplateDet = DBillDat.Tables[4];
                    TemplateDet.TableName = "BillTemplateDet";
                }
                else
                {
                    AccDet = DBillDat.Tables[2];
                    AccDet.TableName = "BillAccDet";
                    TemplateDet = DBillDat.Tables[3];
                    TemplateDet.TableName = "BillTemplateDet";
                }

            }
        }

        /// <summary>
        /// Purchase results always have four tables in a fixed order: header, items, ledgers and
        /// template. ServiceDet is not touched, and the purchase renderer does not add it to the
        /// report.
        /// </summary>
        private void GetPurchaseData(int PurchaseId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnPurchaseBillDet(PurchaseId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    // The taxable amount comes from PurchaseAccountVal, the same column the goods
                    // receipt and purchase order loaders read.
                    BillMDet.MTaxableAmt = dr["PurchaseAccountVal"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = dr["FormType"].ToString();
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                AccDet = DBillDat.Tables[2];
                AccDet.TableName = "BillAccDet";
                TemplateDet = DBillDat.Tables[3];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Same mapping as GetPurchaseData, but from the goods receipt query, so GRN templates see
        /// the same value names as purchase bill templates.
        /// </summary>
        private void GetGoodsReceiptData(int PurchaseId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnGRNoteDet(PurchaseId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    BillMDet.MTaxableAmt = dr["PurchaseAccountVal"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = dr["FormType"].ToString();
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                AccDet = DBillDat.Tables[2];
                AccDet.TableName = "BillAccDet";
                TemplateDet = DBillDat.Tables[3];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Credit note header. The taxable amount is read from TaxAbleAmt and Narration is
        /// included. Items, ledger rows and template sit at indexes 1 to 3.
        /// </summary>
        private void GetCreditNoteData(long CreditNoteId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnCreditNote(CreditNoteId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    BillMDet.MTaxableAmt = dr["TaxAbleAmt"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    // Form type is set to an empty string rather than read, so a form type left by
                    // an earlier load never appears on the note.
                    BillMDet.MFormType = string.Empty;
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());
                    BillMDet.Narration = dr["Narration"].ToString();
                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                AccDet = DBillDat.Tables[2];
                AccDet.TableName = "BillAccDet";
                TemplateDet = DBillDat.Tables[3];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Same mapping as credit notes, including TaxAbleAmt, the cleared form type and Narration,
        /// but read from the debit note query.
        /// </summary>
        private void GetDebitNoteData(int DebitNoteId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnDebitNote(DebitNoteId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    BillMDet.MTaxableAmt = dr["TaxAbleAmt"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = string.Empty;
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());
                    BillMDet.Narration = dr["Narration"].ToString();
                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                AccDet = DBillDat.Tables[2];
                AccDet.TableName = "BillAccDet";
                TemplateDet = DBillDat.Tables[3];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }

        /// <summary>
        /// Reads the purchase column set, including FormType and PurchaseAccountVal. Items, ledger
        /// rows and template are in tables 1 to 3, with no service lines.
        /// </summary>
        private void GetPurchaseOrderData(int PurchaseOrderId)
        {
            DataSet DBillDat = new DataSet();
            DBillDat = GetData.GetPrnPurchaseOrder(PurchaseOrderId);

            if (DBillDat.Tables.Count > 1)
            {
                foreach (DataRow dr in DBillDat.Tables[0].Rows)
                {
                    BillMDet.MSeries = dr["Series"].ToString();
                    BillMDet.MVno = System.Convert.ToInt32(dr["Vno"].ToString());
                    BillMDet.MBillDate = dr["BillDate"].ToString();
                    BillMDet.MCustname = dr["LedgerName"].ToString();
                    BillMDet.MAdd1 = dr["Add1"].ToString();
                    BillMDet.MAdd2 = dr["Add2"].ToString();
                    BillMDet.MAdd3 = dr["Add3"].ToString();
                    BillMDet.MPhone = dr["Phone"].ToString();
                    BillMDet.MMobile = dr["Mobile"].ToString();
                    BillMDet.MTin = dr["TinNo"].ToString();
                    BillMDet.MDrugLicNo = dr["DrugLicNo"].ToString();
                    BillMDet.MFoodLicNo = dr["FoodLicNo"].ToString();
                    BillMDet.MCstNo = dr["CstNo"].ToString();
                    BillMDet.MPanNo = dr["PanNo"].ToString();
                    BillMDet.MPoNo = dr["PoNo"].ToString();
                    BillMDet.MPoDate = dr["PoDate"].ToString();
                    BillMDet.MItemTotal = dr["ItemTotal"].ToString();
                    BillMDet.MTaxTotal = dr["TaxTotal"].ToString();
                    BillMDet.MDiscountTotal = dr["LineDiscountTotalAmt"].ToString();
                    BillMDet.MSchemeTotal = dr["LineSchemeTotalAmt"].ToString();
                    BillMDet.MGrandTotal = dr["GrandTotal"].ToString();
                    BillMDet.MTaxableAmt = dr["PurchaseAccountVal"].ToString();
                    BillMDet.MRoundOFF = dr["RoundOff"].ToString();
                    BillMDet.MFormType = dr["FormType"].ToString();
                    BillMDet.AmountInWords = Util.TOWORDS(System.Convert.ToInt32(System.Convert.ToDouble(dr["GrandTotal"].ToString())));//Amount In words will be avaiale with TO WORDS Function
                    BillMDet.MNetTotal = System.Convert.ToDouble(dr["NetValue"].ToString());

                }
                ItemDet = DBillDat.Tables[1];
                ItemDet.TableName = "BillItemDet";
                AccDet = DBillDat.Tables[2];
                AccDet.TableName = "BillAccDet";
                TemplateDet = DBillDat.Tables[3];
                TemplateDet.TableName = "BillTemplateDet";

            }
        }


       /// <summary>
       /// Renders label rows with a named template, then previews or prints them depending on the
       /// PRINTPREVIEW setting. Any failure from opening the template through to printing is shown
       /// in a message box rather than thrown.
       /// </summary>
       private void PrintBarCodeInvoiceXps(DataTable LblDet, string TemplateFileName)
        {
            // The file is found by name. For example, Label40 becomes Templates\Label40.xaml,
            // resolved against the process's current directory.
            TemplateFileName = "Templates\\" + TemplateFileName + ".xaml";
            try
            {


                // The title and name are fixed to Label, whichever label template is used.
                ReportDocument _report = new ReportDocument() { ReportTitle = "Label", ReportName = "Label" };
                StreamReader _xamlReader;
                // FileMode.Open throws FileNotFoundException when the template file does not
                // exist. The catch below reports it, and nothing is printed.
                _xamlReader = new StreamReader(new FileStream(TemplateFileName, FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                // Images named in the template are resolved under the Templates folder of the
                // current directory, the same base the template path uses.
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                // PrintDate is the only single value supplied. Everything else on a label comes
                // from the LblDet rows.
                ReportData StructToRptData = new ReportData();
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                StructToRptData.DataTables.Add(LblDet);
                DateTime dttime = DateTime.Now;
                // The XPS document is built in memory from the template and the data, so nothing
                // is written to disk on this path.
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                // With preview enabled, a modal preview owned by the main window opens. Otherwise
                // the pages go straight to the print dialog's default queue without showing the
                // dialog, under the job name Barcode Lable.
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Barcode Lable");
                }
            }
            catch (Exception ex)
            {
                // The error text combines the message, the exception type and the stack trace, and
                // the type also serves as the box caption.
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Renders the caller's table with Templates\PriceList.xaml and always opens the preview,
        /// whatever PRINTPREVIEW says. The table is added under the name it already has, so the
        /// caller must name it as the template expects.
        /// </summary>
        public void PrintPriceListRpt(DataTable RpTDat)
        {
            try
            {


                // Title and name are set to Label, the same values the barcode labels use.
                ReportDocument _report = new ReportDocument() { ReportTitle = "Label", ReportName = "Label" };
                StreamReader _xamlReader;
                _xamlReader = new StreamReader(new FileStream("Templates\\PriceList.xaml", FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                ReportData StructToRptData = new ReportData();
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                // No company or header values are added here: the template receives only PrintDate
                // and this one table.
                StructToRptData.DataTables.Add(RpTDat);
                DateTime dttime = DateTime.Now;
                
                    // The preview window is modal, so this method returns only after the user
                    // closes it.
                    Window PV = new frmPrintPreview(_report.CreateXpsDocument(StructToRptData));
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }


        /// <summary>
        /// Renames the caller's table to LoadingSheet and adds delivery man, delivery date, report
        /// name and company contact values. The result is always shown in the preview, regardless
        /// of PRINTPREVIEW.
        /// </summary>
        public void PrintLoadingSheetRpt(DataTable RpTDat,string DelMan,DateTime RptDate)
        {
            try
            {


                ReportDocument _report = new ReportDocument() { ReportTitle = "Loading Sheet", ReportName = "Loading Sheet" };
                StreamReader _xamlReader;
                _xamlReader = new StreamReader(new FileStream("Templates\\LoadingSheet.xaml", FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                ReportData StructToRptData = new ReportData();
                // Renaming changes the caller's own DataTable, which keeps the name LoadingSheet
                // after this method returns.
                RpTDat.TableName="LoadingSheet";
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DeliveryMan", DelMan);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DeliveryDate", RptDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportName", "Loading Sheet");
               

                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("FirmName", HorizonMainClass.CompanyInfo.FirmName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DoorNo", HorizonMainClass.CompanyInfo.DoorNo);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Street", HorizonMainClass.CompanyInfo.Street);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("City", HorizonMainClass.CompanyInfo.City);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("District", HorizonMainClass.CompanyInfo.District);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone1", HorizonMainClass.CompanyInfo.Phone1);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone2", HorizonMainClass.CompanyInfo.Phone2);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone3", HorizonMainClass.CompanyInfo.Phone3);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Email", HorizonMainClass.CompanyInfo.Email);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Website", HorizonMainClass.CompanyInfo.WebSite);
                // The company values come from HorizonMainClass.CompanyInfo at call time. Keys
                // such as FirmName and Website are the exact names the template binds to.
                StructToRptData.DataTables.Add(RpTDat);
                DateTime dttime = DateTime.Now;

                // The document is built in memory and goes only to the modal preview, so any
                // printing happens from that window.
                Window PV = new frmPrintPreview(_report.CreateXpsDocument(StructToRptData));
                PV.Owner = App.Current.MainWindow;
                PV.ShowDialog(); //Used For Print Previews


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Same value set and preview-only output as the loading sheet. The table is renamed
        /// UnLoadingSheet and Templates\UnLoadingSheet.xaml is used.
        /// </summary>
        public void PrintUnLoadingSheetRpt(DataTable RpTDat, string DelMan, DateTime RptDate)
        {
            try
            {


                ReportDocument _report = new ReportDocument() { ReportTitle = "Unloading Sheet", ReportName = "Unloading Sheet" };
                StreamReader _xamlReader;
                _xamlReader = new StreamReader(new FileStream("Templates\\UnLoadingSheet.xaml", FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                ReportData StructToRptData = new ReportData();
                // The caller's table keeps the name UnLoadingSheet afterwards.
                RpTDat.TableName = "UnLoadingSheet";
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DeliveryMan", DelMan);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DeliveryDate", RptDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportName", "Unloading Sheet");
                

                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("FirmName", HorizonMainClass.CompanyInfo.FirmName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DoorNo", HorizonMainClass.CompanyInfo.DoorNo);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Street", HorizonMainClass.CompanyInfo.Street);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("City", HorizonMainClass.CompanyInfo.City);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("District", HorizonMainClass.CompanyInfo.District);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone1", HorizonMainClass.CompanyInfo.Phone1);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone2", HorizonMainClass.CompanyInfo.Phone2);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone3", HorizonMainClass.CompanyInfo.Phone3);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Email", HorizonMainClass.CompanyInfo.Email);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Website", HorizonMainClass.CompanyInfo.WebSite);
                // Only this one table is passed, so every row-level detail must already be in
                // RpTDat.
                StructToRptData.DataTables.Add(RpTDat);
                DateTime dttime = DateTime.Now;

                Window PV = new frmPrintPreview(_report.CreateXpsDocument(StructToRptData));
                PV.Owner = App.Current.MainWindow;
                PV.ShowDialog(); //Used For Print Previews


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }


        /// <summary>
        /// Same layout again, with the VanStatement table name, Templates\VanStatement.xaml and Van
        /// Statement as both the title and the ReportName value.
        /// </summary>
        public void PrintVanStatement(DataTable RpTDat, string DelMan, DateTime RptDate)
        {
            try
            {


                ReportDocument _report = new ReportDocument() { ReportTitle = "Van Statement", ReportName = "Van Statement" };
                StreamReader _xamlReader;
                _xamlReader = new StreamReader(new FileStream("Templates\\VanStatement.xaml", FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                ReportData StructToRptData = new ReportData();
                // The caller's table is renamed to VanStatement, the name the template's table
                // section binds to.
                RpTDat.TableName = "VanStatement";
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DeliveryMan", DelMan);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DeliveryDate", RptDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportName", "Van Statement");


                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("FirmName", HorizonMainClass.CompanyInfo.FirmName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DoorNo", HorizonMainClass.CompanyInfo.DoorNo);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Street", HorizonMainClass.CompanyInfo.Street);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("City", HorizonMainClass.CompanyInfo.City);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("District", HorizonMainClass.CompanyInfo.District);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone1", HorizonMainClass.CompanyInfo.Phone1);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone2", HorizonMainClass.CompanyInfo.Phone2);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone3", HorizonMainClass.CompanyInfo.Phone3);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Email", HorizonMainClass.CompanyInfo.Email);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Website", HorizonMainClass.CompanyInfo.WebSite);
                StructToRptData.DataTables.Add(RpTDat);
                DateTime dttime = DateTime.Now;

                Window PV = new frmPrintPreview(_report.CreateXpsDocument(StructToRptData));
                PV.Owner = App.Current.MainWindow;
                PV.ShowDialog(); //Used For Print Previews


            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        
        /// <summary>
        /// Renders the loaded sales bill with its configured template or with
        /// Templates\ComplexReport.xaml. Company, header and ledger values go into one dictionary,
        /// and the item and service tables are added as tables. ExportPDF chooses between on-screen
        /// or printer output and a file export.
        /// </summary>
        private void PrintSalesInvoiceXps(string PrintTitle="",int ExportPDF=0)
        {
            string StrTemplateFile = string.Empty;

                // The template name comes from the last row of TemplateDet, even when that row's
                // value is blank. A template table with no rows leaves the name empty, and the
                // default template is used.
                foreach (DataRow dr in TemplateDet.Rows)
                {
                    StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

                }
                try
                {

                    ReportDocument _report = new ReportDocument();
                    // The caller's PrintTitle becomes the title. The default empty string gives an
                    // untitled report, while ReportName is always Sales Bill.
                    _report.ReportTitle=PrintTitle;
                    _report.ReportName = "Sales Bill";
                    StreamReader _xamlReader = null;
                    // A configured path is opened exactly as stored, so a relative path resolves
                    // against the current directory, like the default.
                    if (StrTemplateFile == "")
                    {
                        _xamlReader = new StreamReader(new FileStream("Templates\\ComplexReport.xaml", FileMode.Open, FileAccess.Read));
                    }
                    else
                    {
                        _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                    }

                    // The reader is closed only after the whole template text has been read into
                    // XamlData.
                    _report.XamlData = _xamlReader.ReadToEnd();
                    _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                    _xamlReader.Close();
                    DateTime dttime = DateTime.Now;
                    List<ReportData> RptData = new List<ReportData>();
                    ReportData StructToRptData = new ReportData();
                    // Company properties are added first, then header properties, then ledger
                    // rows. Dictionary.Add throws ArgumentException on a repeated key, so these
                    // sources, PrintDate and ReportNumber must all use distinct names.
                    GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                    GetStructToRptData(BillMDet, StructToRptData);
                    GetDataTableToRptData(AccDet, StructToRptData);
                    
                    (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                    (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                    // ABc is the same object as ItemDet, the BillItemDet table from the last load,
                    // not a copy.
                    DataTable ABc = ItemDet;

                    StructToRptData.DataTables.Add(ABc);
                    // ServiceDet is added even when the bill had no service lines. In that case it
                    // is whatever table the field already held.
                    StructToRptData.DataTables.Add(ServiceDet);
                    RptData.Add(StructToRptData);
                    // 0 means preview or print. Any other value means file export with no window
                    // and no printer.
                    if (ExportPDF == 0)
                    {
                        // The XPS document is built in memory. The PRINTPREVIEW setting then
                        // chooses between the preview window and direct printing.
                        XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                        if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                        {
                            Window PV = new frmPrintPreview(xps);
                            PV.Owner = App.Current.MainWindow;
                            PV.ShowDialog(); //Used For Print Previews
                        }
                        else
                        {
                            // Without preview, the document goes to the default print queue
                            // without the print dialog being shown, under the job name Bill Print.
                            PrintDialog PD = new System.Windows.Controls.PrintDialog();
                            PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Bill Print");
                        }
                    }
                    else
                    {
                        // The XPS file is written under the application path and closed before
                        // conversion, so the converter reads a finished file. AppPath is joined by
                        // plain concatenation and must end with a separator for the file to land
                        // inside that folder.
                        _report.CreateXpsDocument(StructToRptData, HorizonMainClass.SftInfo.AppPath + "BillPrint.xps").Close();
                        // The PDF is written next to the XPS file as BillPrint.Pdf. Both file
                        // names are fixed, so every export of a sales bill targets the same two
                        // files.
                        XpsConverter.Convert(HorizonMainClass.SftInfo.AppPath + "BillPrint.xps", HorizonMainClass.SftInfo.AppPath + "BillPrint.Pdf", 0);
                    }       
                }
                catch (Exception ex)
                {
                    // Template, data and printing errors from this renderer all end here as a
                    // message box. Loader errors raised before the call do not.
                    MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
                }
 
        }

        /// <summary>
        /// Builds the same report as the sales invoice, with Templates\DeliveryNote.xaml as the
        /// default, no PDF option and the job name Bill Print.
        /// </summary>
        private void PrintDeliveryNoteXps()
        {
            string StrTemplateFile = string.Empty;

            // As in the other renderers, the last row of TemplateDet decides the template, and no
            // rows means the default template.
            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Delivery Note", ReportName = "Delivery Note" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\DeliveryNote.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                // Ledger rows become named values as for sales bills, so ledger names must not
                // collide with company or header property names.
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                // ServiceDet is added whether or not this delivery note's DataSet had five tables.
                StructToRptData.DataTables.Add(ServiceDet);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Bill Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }
        
        /// <summary>
        /// Receipts add no ledger values and no service table. Only company values, header values,
        /// PrintDate, ReportNumber and the RefDet reference table reach the template.
        /// </summary>
        private void PrintRecieptInvoiceXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Reciept", ReportName = "Reciept" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    // Without a configured template, Templates\RecieptPrintTemplate.xaml from the
                    // current directory is used.
                    _xamlReader = new StreamReader(new FileStream("Templates\\RecieptPrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                // BillMDet still holds properties from any earlier voucher loaded on this
                // instance, and all of them are copied. The receipt template sees those values
                // along with the receipt's own.
                GetStructToRptData(BillMDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                // ABc is the RefDet table from the last receipt load. It is reused unchanged if
                // the last header had no rows.
                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    // Direct printing uses the job name Bill Print, the same as sales bills.
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Bill Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        /// <summary>
        /// Renders the journal voucher with only company and header values plus the RefDet table.
        /// The default is Templates\JournalPrintTemplate.xaml.
        /// </summary>
        private void PrintJournalVoucherXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                // The title reads Journal Voucher, while ReportName is Journal voucher with a
                // lower-case v.
                ReportDocument _report = new ReportDocument() { ReportTitle = "Journal Voucher", ReportName = "Journal voucher" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\JournalPrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                // Header properties the journal loader never sets still reach the template,
                // carrying whatever values they last held.
                GetStructToRptData(BillMDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                // The RefDet reference lines are the only table the journal template receives.
                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Bill Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        /// <summary>
        /// Payment rendering matches receipts: company and header values and the RefDet table, with
        /// Templates\PaymentPrintTemplate.xaml as the default.
        /// </summary>
        private void PrintPaymentInvoiceXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Payment", ReportName = "Payment" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\PaymentPrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                // Only single values and the reference table are added. AccDet is not read,
                // because the payment loader does not set it.
                GetStructToRptData(BillMDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Bill Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }

        }

        /// <summary>
        /// The sales order renderer adds ledger values from AccDet but only the item table, not
        /// ServiceDet, even when the order's DataSet had service lines.
        /// </summary>
        private void PrintSalesOrderXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Sales Order", ReportName = "Sales Order" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    // Without a configured template, Templates\SalesOrderPrintTemplate.xaml is
                    // used.
                    _xamlReader = new StreamReader(new FileStream("Templates\\SalesOrderPrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    // Direct printing uses the job name Sales Order Print.
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Sales Order Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Renders the purchase bill with company values, header values, ledger rows and the item
        /// table. The default is Templates\PurchasePrintTemplate.xaml.
        /// </summary>
        private void PrintPurchaseXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Purchase Bill", ReportName = "Purchase Bill" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\PurchasePrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                // Ledger row names become value keys, so a ledger whose mapped name equals a
                // company or header property name makes the whole print fail with a message box.
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    // The job name Purchase Print is shared with goods receipts, credit notes and
                    // debit notes.
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Purchase Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Renders the goods receipt loaded by GetGoodsReceiptData, with the GRN default template.
        /// </summary>
        private void PrintGRNXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                // The report is titled Purchase Bill and the job is named Purchase Print, the same
                // as for purchase bills. Only the default template file differs.
                ReportDocument _report = new ReportDocument() { ReportTitle = "Purchase Bill", ReportName = "Purchase Bill" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\GRNPrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                // Ledger values come from the BillAccDet table that GetGoodsReceiptData assigned
                // from table 2.
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Purchase Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Credit notes use Templates\CreditNotePrintTemplate.xaml by default, with ledger values
        /// and the item table, under the title Purchase Bill and the job name Purchase Print.
        /// </summary>
        private void PrintCreditNoteXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                // The title and name are Purchase Bill, as in the purchase and GRN renderers.
                ReportDocument _report = new ReportDocument() { ReportTitle = "Purchase Bill", ReportName = "Purchase Bill" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\CreditNotePrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                // AccDet holds the credit note's ledger table from index 2, set by
                // GetCreditNoteData.
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Purchase Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Debit notes use Templates\DebitNotePrintTemplate.xaml by default, with the title Debit
        /// Note and the job name Purchase Print.
        /// </summary>
        private void PrintDebitNoteXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Debit Note", ReportName = "Debit Note" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\DebitNotePrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                // The ledger rows of the debit note become single values keyed by their mapped
                // names.
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Purchase Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Purchase orders use Templates\PurchaseOrderPrintTemplate.xaml by default. They are
        /// assembled like purchase bills and printed under the job name Purchase Order Print.
        /// </summary>
        private void PrintPurchaseOrderXps()
        {
            string StrTemplateFile = string.Empty;

            foreach (DataRow dr in TemplateDet.Rows)
            {
                StrTemplateFile = dr["BillTemplateFile"].ToString().Trim();

            }
            try
            {

                ReportDocument _report = new ReportDocument() { ReportTitle = "Purchase Order", ReportName = "Purchase Order" };
                StreamReader _xamlReader = null;
                if (StrTemplateFile == "")
                {
                    _xamlReader = new StreamReader(new FileStream("Templates\\PurchaseOrderPrintTemplate.xaml", FileMode.Open, FileAccess.Read));
                }
                else
                {
                    _xamlReader = new StreamReader(new FileStream(StrTemplateFile, FileMode.Open, FileAccess.Read));
                }

                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                DateTime dttime = DateTime.Now;
                List<ReportData> RptData = new List<ReportData>();
                ReportData StructToRptData = new ReportData();
                GetStructToRptData(HorizonMainClass.CompanyInfo, StructToRptData);
                GetStructToRptData(BillMDet, StructToRptData);
                // The ledger table comes from index 2 of the purchase order DataSet.
                GetDataTableToRptData(AccDet, StructToRptData);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", dttime);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportNumber", 1);

                DataTable ABc = ItemDet;

                StructToRptData.DataTables.Add(ABc);
                RptData.Add(StructToRptData);
                XpsDocument xps = _report.CreateXpsDocument(StructToRptData);
                if (HorizonMainClass.CompanyConfig.PRINTPREVIEW)
                {
                    Window PV = new frmPrintPreview(xps);
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    PrintDialog PD = new System.Windows.Controls.PrintDialog();
                    PD.PrintDocument(xps.GetFixedDocumentSequence().DocumentPaginator, "Purchase Order Print");
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Generic single-table report. The template is
        /// Templates\Reports\&lt;ReportTemplateName&gt;.xaml, the caller's table is renamed
        /// ReportData, and report properties plus company contact values are added as single
        /// values. ExportPDF 0 previews; any other value writes LedgerStatement.xps and
        /// LedgerStatement.Pdf under the application path.
        /// </summary>
        public void PrintReport(DataTable RpTDat, DataStructs.ReportProperties RptProp,int ExportPDF=0)
        {
            try
            {
                ReportDocument _report = new ReportDocument();
                // The report name serves as both title and name, and is also added below as the
                // ReportName value.
                _report.ReportTitle = RptProp.ReportName;
                _report.ReportName = RptProp.ReportName;
                // The template is found by name. For example, ReportTemplateName Stock gives
                // Templates\Reports\Stock.xaml.
                StreamReader _xamlReader = new StreamReader(new FileStream("Templates\\Reports\\" + RptProp.ReportTemplateName + ".xaml", FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                ReportData StructToRptData = new ReportData();
                // The caller's table is renamed in place and keeps the name ReportData after the
                // call.
                RpTDat.TableName = "ReportData";
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportName", RptProp.ReportName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportFromDate", RptProp.RptFromDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportToDate", RptProp.RptToDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportAdditionalInfo", RptProp.ReportAdditionalInfo);

                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("FirmName", HorizonMainClass.CompanyInfo.FirmName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DoorNo", HorizonMainClass.CompanyInfo.DoorNo);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Street", HorizonMainClass.CompanyInfo.Street);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("City", HorizonMainClass.CompanyInfo.City);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("District", HorizonMainClass.CompanyInfo.District);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone1", HorizonMainClass.CompanyInfo.Phone1);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone2", HorizonMainClass.CompanyInfo.Phone2);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone3", HorizonMainClass.CompanyInfo.Phone3);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Email", HorizonMainClass.CompanyInfo.Email);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Website", HorizonMainClass.CompanyInfo.WebSite);
                StructToRptData.DataTables.Add(RpTDat);
                DateTime dttime = DateTime.Now;
                // 0 shows the modal preview, and the PRINTPREVIEW setting is not consulted here.
                if (ExportPDF == 0)
                {
                    Window PV = new frmPrintPreview(_report.CreateXpsDocument(StructToRptData));
                    PV.Owner = App.Current.MainWindow;
                    PV.ShowDialog(); //Used For Print Previews
                }
                else
                {
                    // Whatever the report is, the export goes to the fixed file names
                    // LedgerStatement.xps and .Pdf. The XPS file is closed before conversion, and
                    // AppPath must end with a separator.
                    _report.CreateXpsDocument(StructToRptData, HorizonMainClass.SftInfo.AppPath + "LedgerStatement.xps").Close();
                    XpsConverter.Convert(HorizonMainClass.SftInfo.AppPath + "LedgerStatement.xps", HorizonMainClass.SftInfo.AppPath + "LedgerStatement.Pdf", 0);
                } 
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Preview-only report whose template receives a Header table of the data's column names
        /// alongside the renamed ReportData table, together with report properties and company
        /// values.
        /// </summary>
        public void PrintDynamicReport(DataTable RpTDat, DataStructs.ReportProperties RptProp)
        {
            try
            {
                // Header gets one column, named Column1 by DataTable's default. Each column of
                // RpTDat becomes one row holding its name, in column order. Data with columns Date
                // and Amount gives two rows: Date, then Amount.
                DataTable DT = new DataTable("Header");
                DT.Columns.Add();
                foreach (DataColumn DC in RpTDat.Columns)
                {
                    DT.Rows.Add(DC.ColumnName);
                }
                ReportDocument _report = new ReportDocument() { ReportTitle = RptProp.ReportName, ReportName = RptProp.ReportName };
                // The template path is built the same way as in PrintReport, from
                // ReportTemplateName under Templates\Reports.
                StreamReader _xamlReader = new StreamReader(new FileStream("Templates\\Reports\\" + RptProp.ReportTemplateName + ".xaml", FileMode.Open, FileAccess.Read));
                _report.XamlData = _xamlReader.ReadToEnd();
                _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
                _xamlReader.Close();
                ReportData StructToRptData = new ReportData();
                RpTDat.TableName = "ReportData";
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportName", RptProp.ReportName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportFromDate", RptProp.RptFromDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportToDate", RptProp.RptToDate);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportAdditionalInfo", RptProp.ReportAdditionalInfo);

                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("FirmName", HorizonMainClass.CompanyInfo.FirmName);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DoorNo", HorizonMainClass.CompanyInfo.DoorNo);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Street", HorizonMainClass.CompanyInfo.Street);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("City", HorizonMainClass.CompanyInfo.City);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("District", HorizonMainClass.CompanyInfo.District);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone1",HorizonMainClass.CompanyInfo.Phone1);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone2",HorizonMainClass.CompanyInfo.Phone2);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone3", HorizonMainClass.CompanyInfo.Phone3);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Email", HorizonMainClass.CompanyInfo.Email);
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Website", HorizonMainClass.CompanyInfo.WebSite);
                // Header is added before ReportData. Both tables are passed by name, and the
                // Header rows follow the data's column order.
                StructToRptData.DataTables.Add(DT);
                StructToRptData.DataTables.Add(RpTDat);
                DateTime dttime = DateTime.Now;

                // Output always goes to the modal preview. There is no export option and no
                // PRINTPREVIEW check.
                Window PV = new frmPrintPreview(_report.CreateXpsDocument(StructToRptData));
                PV.Owner = App.Current.MainWindow;
                PV.ShowDialog(); //Used For Print Previews

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + "\r\n\r\n" + ex.GetType() + "\r\n" + ex.StackTrace, ex.GetType().ToString(), MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }


        /// <summary>
        /// Builds and returns the XPS document without showing or printing it. There is no try
        /// block, so template and data errors reach the caller. RpTDat must hold at least nine
        /// tables, and their positions decide their names: table 0 becomes SalesStatement and table
        /// 8 becomes VatSummary.
        /// </summary>
        public XpsDocument PrintForm10(DataSet RpTDat, DataStructs.ReportProperties RptProp )
        {
            ReportData StructToRptData = new ReportData();
            ReportDocument _report = new ReportDocument() { ReportTitle = RptProp.ReportName, ReportName = RptProp.ReportName };
            // The template path comes from ReportTemplateName under Templates\Reports. When the
            // file does not exist, FileNotFoundException goes straight to the caller.
            StreamReader _xamlReader = new StreamReader(new FileStream("Templates\\Reports\\" + RptProp.ReportTemplateName + ".xaml", FileMode.Open, FileAccess.Read));
            _report.XamlData = _xamlReader.ReadToEnd();
            _report.XamlImagePath = System.IO.Path.Combine(System.Environment.CurrentDirectory, @"Templates\");
            _xamlReader.Close();

            // Renaming changes the tables inside the caller's DataSet, which keep these names
            // after the call.
            RpTDat.Tables[0].TableName = "SalesStatement";
            RpTDat.Tables[1].TableName = "StockTransferOut";
            RpTDat.Tables[2].TableName = "LocalPurchase";
            RpTDat.Tables[3].TableName = "InterstatePurchse";
            RpTDat.Tables[4].TableName = "StockTransferIn";
            RpTDat.Tables[5].TableName = "CreditNote";
            RpTDat.Tables[6].TableName = "DebitNote";
            RpTDat.Tables[7].TableName = "VoucherNumberUsage";
            RpTDat.Tables[8].TableName = "VatSummary";
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("PrintDate", DateTime.Now);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportName",RptProp.ReportName );
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportFromDate", RptProp.RptFromDate);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportToDate", RptProp.RptToDate);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("ReportAdditionalInfo", RptProp.ReportAdditionalInfo);

            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("FirmName", HorizonMainClass.CompanyInfo.FirmName);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("DoorNo", HorizonMainClass.CompanyInfo.DoorNo);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Street", HorizonMainClass.CompanyInfo.Street);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("City", HorizonMainClass.CompanyInfo.City);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("District", HorizonMainClass.CompanyInfo.District);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone1", HorizonMainClass.CompanyInfo.Phone1);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone2", HorizonMainClass.CompanyInfo.Phone2);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Phone3", HorizonMainClass.CompanyInfo.Phone3);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Email", HorizonMainClass.CompanyInfo.Email);
            (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add("Website", HorizonMainClass.CompanyInfo.WebSite);
            
            
            // Tables are added in the same positional order they were named in, from
            // SalesStatement to VatSummary.
            StructToRptData.DataTables.Add(RpTDat.Tables[0]);
            StructToRptData.DataTables.Add(RpTDat.Tables[1]);
            StructToRptData.DataTables.Add(RpTDat.Tables[2]);
            StructToRptData.DataTables.Add(RpTDat.Tables[3]);
            StructToRptData.DataTables.Add(RpTDat.Tables[4]);
            StructToRptData.DataTables.Add(RpTDat.Tables[5]);
            StructToRptData.DataTables.Add(RpTDat.Tables[6]);
            StructToRptData.DataTables.Add(RpTDat.Tables[7]);
            StructToRptData.DataTables.Add(RpTDat.Tables[8]);
            DateTime dttime = DateTime.Now;
            // The caller receives the in-memory document and decides how to display or print it.
            return _report.CreateXpsDocument(StructToRptData);
                        
        }

        /// <summary>
        /// Turns each ledger row into one report value. The key is Util.Listname of the trimmed
        /// LedgerName, and the value is the trimmed FinalAmount text. Two rows that map to the same
        /// key, or a key matching a company or header property, make Dictionary.Add throw, and the
        /// calling renderer shows that error. The object it was given is returned.
        /// </summary>
        private ReportData GetDataTableToRptData(DataTable DataTb, ReportData StructToRptData)
        {
            // An empty ledger table adds nothing, and the renderer still succeeds. A table without
            // LedgerName or FinalAmount columns throws here instead.
            foreach (DataRow dr in DataTb.Rows)
            {
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add(Util.Listname(dr["LedgerName"].ToString().Trim()), dr["FinalAmount"].ToString().Trim());
            }
            return StructToRptData;
        }


        /// <summary>
        /// Copies every public instance property of DataStr into the report values under the
        /// property's own name. When DataStr is a struct, it arrives boxed, so the values are those
        /// it held at the time of the call.
        /// </summary>
        private ReportData GetStructToRptData(object DataStr, ReportData StructToRptData)
        {
            string FldName = string.Empty;
            string FldValue = string.Empty;
            PropertyInfo[] m_fiMembers;
            // Only public instance properties are read. Public fields and static members are not
            // copied, so a header value must be exposed as a property to reach the template.
            m_fiMembers = DataStr.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance);
            // Each value is read with reflection and stored with its runtime type, so doubles such
            // as MNetTotal stay doubles while the text totals stay strings.
            foreach (PropertyInfo f1 in m_fiMembers)
            {
                (StructToRptData.ReportDocumentValues as Dictionary<string, object>).Add(getFldName(f1), f1.GetValue(DataStr));
            }
            return StructToRptData;
        }

        /// <summary>
        /// Returns a property's declared name, trimmed. Templates must refer to the value by
        /// exactly this spelling.
        /// </summary>
        private string getFldName(MemberInfo Fld)
        {
            return Fld.Name.ToString().Trim();
        }
    }
}

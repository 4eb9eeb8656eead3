/*
 * Builds plain-text print jobs for sales invoices, delivery notes, credit and debit notes,
 * receipt, payment and journal vouchers, and barcode labels, and passes each one to
 * RawPrinterHelper with the default printer's name before writing the same text over a single file
 * on drive C. Each document method takes a DataSet from FetchData: it reads header values from the
 * first table, then walks the second table to build one fixed-width line per row using Mid,
 * Aligntext and FillString. It adds printer control codes, page breaks and blank padding lines so
 * the totals block lands at a fixed place. The constructor prepares company address and
 * registration fragments once from HorizonMainClass.CompanyInfo, and every header reuses them. For
 * labels, PrintBarcode expands each item into one numbered row per label, and PrintLabel fills
 * template placeholders from those rows one batch at a time.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using ADODB;
using System.IO;
using System.Management;
using System.Windows.Forms;
using System.Drawing.Printing;

namespace LanvoLor
{
    /// <summary>
    /// Holds the company fragments built in the constructor, plus the data and number-to-words
    /// helpers. Each Print method builds its whole job in a local string from a fresh DataSet, so
    /// calls do not depend on one another or on their order.
    /// </summary>
    class PrintClass
    {

        /// <summary>
        /// Describes one barcode label: a serial number, item name, two prices, a numeric barcode,
        /// a quantity and two date strings. The label path below works from DataTable columns with
        /// matching names rather than from this struct.
        /// </summary>
        public struct BarcodeLabelInfo
        {
            /// <summary>
            /// Running label number, the same role the Slno column plays in the table that
            /// PrintBarcode builds.
            /// </summary>
            public int Slno;
            public string ItemName;
            public double MRP;
            public double SelPrice;
            /// <summary>
            /// Kept as a 64-bit integer, so leading zeros of a barcode cannot survive in this
            /// field.
            /// </summary>
            public Int64 Barcode;
            public double Qty;
            /// <summary>
            /// Packed and expiry dates are plain strings, so no date format is enforced here.
            /// </summary>
            public string PckdDate;
            public string ExpydDate;
        }

        /// <summary>
        /// Mirrors one row of a label template definition table; PrintLabel, LablePrintHeader and
        /// LablePrintFooter load each row into this struct before deciding what to emit.
        /// </summary>
        public struct BarcodeLabelTemplateParameters
        {
            /// <summary>
            /// Copied from the template row's IsData column; the emitting branches key on IsText
            /// and LineContentName.
            /// </summary>
            public bool IsData;
            /// <summary>
            /// When true, the row emits LineContent followed by TextContent in double quotes,
            /// whatever its LineContentName is.
            /// </summary>
            public bool IsText;
            /// <summary>
            /// Literal text for text rows; for the #FIRMNAME# placeholder a non-blank value
            /// replaces the firm name.
            /// </summary>
            public string TextContent;
            /// <summary>
            /// The printer command text written at the start of the emitted line; the quoted value,
            /// if any, is appended after it.
            /// </summary>
            public string LineContent;
            /// <summary>
            /// Tag that picks the row's role, such as #LABLECONF# for header lines, #NOOFCOPIES#
            /// for footer lines, or a placeholder like #CODEVALUE# that pulls a value from the
            /// label data.
            /// </summary>
            public string LineContentName;
        }

        /// <summary>
        /// Taken untrimmed from company info and printed only by the small bill header.
        /// </summary>
        string CompanyName;
        /// <summary>
        /// Printed as the large heading of every full-width document, in the signature lines, and
        /// as the default for the #FIRMNAME# label placeholder.
        /// </summary>
        string FirmName;
        /// <summary>
        /// The first address part, so unlike the parts after it, it carries no leading comma.
        /// </summary>
        string DoorNo;
        /// <summary>
        /// Holds "," plus the trimmed street, or an empty string, so an absent street adds no text
        /// of its own to the joined address.
        /// </summary>
        string Street;
        string City;
        string District;
        string State;
        string Country;
        string PinCode;
        /// <summary>
        /// First phone number with no separator; later phones bring their own commas, and this one
        /// also feeds the label help-line text.
        /// </summary>
        string Phone1;
        /// <summary>
        /// Starts with a comma when present, so "Phone:" + Phone1 + Phone2 + Phone3 reads like
        /// "Phone:111,222" when only two numbers exist.
        /// </summary>
        string Phone2;
        string Phone3;
        /// <summary>
        /// Carries its own ", Fax :" label, so it can be appended straight after the phone list.
        /// </summary>
        string Fax;
        /// <summary>
        /// Stored with its "Email :" label already attached, or empty when none is set.
        /// </summary>
        string Email;
        string WebSite;
        /// <summary>
        /// Stored with a "TIN/PIN :" label; headers print a single space in its place when empty,
        /// to keep the separator between TIN and CST.
        /// </summary>
        string Tin;
        string Cst;
        string FoodLic;
        string DrugLic;
        /// <summary>
        /// Like the two licence fields before it, this is either a labelled string or empty, and
        /// headers treat empty as a single space.
        /// </summary>
        string ExciseRegNo;



        /// <summary>
        /// Source of every DataSet and template table these methods print; each Print method makes
        /// one call to it.
        /// </summary>
        FetchData GetData = new FetchData();
        /// <summary>
        /// Supplies TOWORDS for the amount-in-words line on most documents; PrintBillSmall calls
        /// this class's own TOWORDS instead.
        /// </summary>
        HUtil Util = new HUtil();
        /// <summary>
        /// Line break used throughout the jobs; Environment.NewLine is a carriage return plus line
        /// feed on Windows.
        /// </summary>
        string NL = Environment.NewLine;

        /// <summary>
        /// Reads HorizonMainClass.CompanyInfo once, so an instance keeps the values it saw at
        /// construction. Each field is trimmed, turned into empty if blank, and otherwise given
        /// either a leading comma or a label. The headers can then join the fields without checking
        /// each one. Every source field is trimmed before the test, so a null field makes
        /// construction throw.
        /// </summary>
        public PrintClass()
        {
            // These two are copied as they are; Aligntext trims them when they are laid out.
            CompanyName = HorizonMainClass.CompanyInfo.CompanyName;
            FirmName = HorizonMainClass.CompanyInfo.FirmName;
            // A door number made only of spaces becomes empty, because the test is done on the
            // trimmed value.
            if (HorizonMainClass.CompanyInfo.DoorNo.Trim() != "")
                DoorNo = HorizonMainClass.CompanyInfo.DoorNo.Trim();
            else
                DoorNo = string.Empty;

            // For example, a street of " MG Road " becomes ",MG Road"; the same pattern of
            // trimming and adding a leading comma repeats for city, district, state, country and
            // PIN code.
            if (HorizonMainClass.CompanyInfo.Street.Trim() != "")
                Street = "," + HorizonMainClass.CompanyInfo.Street.Trim();
            else
                Street = string.Empty;

            if (HorizonMainClass.CompanyInfo.City.Trim() != "")
                City = "," + HorizonMainClass.CompanyInfo.City.Trim();
            else
                City = string.Empty;
            
            if (HorizonMainClass.CompanyInfo.District.Trim() != "")
                District = "," + HorizonMainClass.CompanyInfo.District.Trim();
            else
                District = string.Empty;
            
            if (HorizonMainClass.CompanyInfo.State.Trim() != "")
                State = "," + HorizonMainClass.CompanyInfo.State.Trim();
            else
                State = string.Empty;
            
            if (HorizonMainClass.CompanyInfo.Country.Trim() != "")
                Country = "," + HorizonMainClass.CompanyInfo.Country.Trim();
            else
                Country = string.Empty;
            
            // The PIN code also gets a comma prefix, which keeps the format the same as the other
            // address parts that follow the door number.
            if (HorizonMainClass.CompanyInfo.PinCode.Trim() != "")
                PinCode = "," + HorizonMainClass.CompanyInfo.PinCode.Trim();
            else
                PinCode = string.Empty;
            
            // No comma here, because this number opens the phone list that the headers print after
            // "Phone:".
            if (HorizonMainClass.CompanyInfo.Phone1.Trim() != "")
                Phone1 = HorizonMainClass.CompanyInfo.Phone1.Trim();
            else
                Phone1 = string.Empty;
            
            // The leading comma separates this number from Phone1 when both are joined.
            if (HorizonMainClass.CompanyInfo.Phone2.Trim() != "")
                Phone2 = "," + HorizonMainClass.CompanyInfo.Phone2.Trim();
            else
                Phone2 = string.Empty;
            
            if (HorizonMainClass.CompanyInfo.Phone3.Trim() != "")
                Phone3 = "," + HorizonMainClass.CompanyInfo.Phone3.Trim();
            else
                Phone3 = string.Empty;
            
            // The label text ", Fax :" begins with its own comma, for the same joining reason as
            // the phone numbers.
            if (HorizonMainClass.CompanyInfo.Fax.Trim() != "")
                Fax = ", Fax :" + HorizonMainClass.CompanyInfo.Fax.Trim();
            else
                Fax = string.Empty;
            
            // Email, website and registration numbers take a label instead of a comma, so each one
            // reads on its own.
            if (HorizonMainClass.CompanyInfo.Email.Trim() != "")
                Email = "Email :" + HorizonMainClass.CompanyInfo.Email.Trim();
            else
                Email = string.Empty;
            
            if (HorizonMainClass.CompanyInfo.WebSite.Trim() != "")
                WebSite = "WebSite :" + HorizonMainClass.CompanyInfo.WebSite.Trim();
            else
                WebSite = string.Empty;
            
            // The labelled TIN is paired with the CST value on one header line.
            if (HorizonMainClass.CompanyInfo.Tin.Trim() != "")
                Tin = "TIN/PIN :" + HorizonMainClass.CompanyInfo.Tin.Trim();
            else
                Tin = string.Empty;
            
            if (HorizonMainClass.CompanyInfo.Cst.Trim() != "")
                Cst = "CST NO :" + HorizonMainClass.CompanyInfo.Cst.Trim();
            else
                Cst = string.Empty;

            if (HorizonMainClass.CompanyInfo.FoodLic.Trim() != "")
                FoodLic = "Food Lic No. :" + HorizonMainClass.CompanyInfo.FoodLic.Trim();
            else
                FoodLic = string.Empty;

            if (HorizonMainClass.CompanyInfo.DrugLic.Trim() != "")
                DrugLic = "Drug Lic No. :" + HorizonMainClass.CompanyInfo.DrugLic.Trim();
            else
                DrugLic = string.Empty;

            // The last of the licence fragments; headers join food licence, drug licence and
            // excise number with single spaces.
            if (HorizonMainClass.CompanyInfo.ExciseRegNo.Trim() != "")
                ExciseRegNo = "Excise RegNo.:" + HorizonMainClass.CompanyInfo.ExciseRegNo.Trim();
            else
                ExciseRegNo = string.Empty;

        }

        /// <summary>
        /// Sends the fixed text "Hello" as a raw job to a printer the user picks; if the dialog is
        /// not confirmed, nothing is sent.
        /// </summary>
        private void button2_Click()
        {

            // This literal is the whole job content; no control codes or line breaks are added.
            string ZPLString = "Hello";

            //Open the print dialog
            PrintDialog printDialog = new PrintDialog();
            // A fresh PrinterSettings makes the dialog open on the system's default printer.
            printDialog.PrinterSettings = new PrinterSettings();
            // Only an OK result leads to printing; Cancel or closing the dialog returns without
            // sending anything.
            if (DialogResult.OK == printDialog.ShowDialog())
            {
                //Send the label to the printer
                RawPrinterHelper.SendStringToPrinter(printDialog.PrinterSettings.PrinterName, ZPLString);
            }

        }


        /// <summary>
        /// Lets the user choose a file and then a printer, and sends the file's content raw;
        /// cancelling either dialog ends the method without printing.
        /// </summary>
        private void button1_Click()
        {
            // Despite its variable name, this is an open-file dialog, so the user selects an
            // existing file to print.
            OpenFileDialog saveFileDialog = new OpenFileDialog();
            if (DialogResult.OK == saveFileDialog.ShowDialog())
            {
                //Open the print dialog
                PrintDialog printDialog = new PrintDialog();
                // The printer dialog starts from default settings each time, not from any earlier
                // choice.
                printDialog.PrinterSettings = new PrinterSettings();
                // The file is only sent when both dialogs have returned OK, because this check
                // sits inside the first one.
                if (DialogResult.OK == printDialog.ShowDialog())
                {
                    //Send a file to the printer
                    RawPrinterHelper.SendFileToPrinter(printDialog.PrinterSettings.PrinterName, saveFileDialog.FileName);
                }

            }

        }

        /// <summary>
        /// Prints a sales tax invoice on a wide dot-matrix layout. It fetches the bill's DataSet,
        /// reads totals and party details from the first table, and then builds one 137-character
        /// row per line item from the second. When not in continuous mode, it starts a new page
        /// with a repeated header once the item area is full. It then pads blank lines so the
        /// totals block sits at the same place on every bill. The finished string goes to the
        /// default printer and is written over the copy on disk.
        /// </summary>
        public void PrintBill(long BillId = 0)
        {
            // Header values start empty and are overwritten by each row of the header table, so
            // when several rows come back the last one wins.
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone=string.Empty;
            string Mobile =string.Empty;
            string TInNo =string.Empty;
            string DrugLicNo =string.Empty;
            string FoodLicNo =string.Empty;
            string SalesTaxNo = string.Empty;
            string PanNo = string.Empty;
            string PoNo= string.Empty;
            string PoDate = string.Empty;

            // Per-row working strings; they are reassigned for every line item before the row text
            // is built.
            string ItemName = string.Empty;
            string SchemeQty = string.Empty;
            string FreeQty = string.Empty;
            string ItemMrp = string.Empty;
            string TaxPer = string.Empty;
            string Rate = string.Empty;
            string TaxTot = string.Empty;
            string Taxable = string.Empty;
            string LineTotal = string.Empty;
            string LineDiscountAmt = string.Empty;
            string LineSchemeAmt = string.Empty;
            string MfgDate = string.Empty;
            string ExpDate = string.Empty;
            string ExpDays = string.Empty;
            string Barcode = string.Empty;
            
            // Bill totals are parsed as doubles from the header row and printed with the "0.00"
            // format.
            double ItemTotal = 0;
            double TaxTotal = 0;
            double LineDiscountTotalAmt = 0;
            double LineSchemeTotalAmt = 0;
            double GrandTotal = 0;
            double SalesAccountVal = 0;
            double RoundOff = 0;
            double OtherCharges = 0;
            double OtherDiscounts = 0;
            double ServiceTax = 0;

            string Narration = string.Empty;
            string FormType = string.Empty;
            string BillType = string.Empty;

            // These local tables are created here, while all printed data comes from the DataSet
            // below.
            System.Data.DataTable SerialNumbers= new System.Data.DataTable();
            System.Data.DataTable BatchNumbers = new System.Data.DataTable();



            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();

            
           
            string StopPrint = string.Empty;
            // FillString adds its text count/length + 1 times, so this separator is 137 dashes
            // followed by a line break, which matches the width of an item row.
            string LineCtrl = FillString("-", 136) + NL;
            // itemcount is the number of rows on the current page, and PreItemcount is the page
            // limit that the pagination test compares it with.
            int itemcount = 0;
            // Stays 0 in continuous mode, where the page-break and padding code is skipped.
            int PreItemcount = 0;
            // Incremented on each page break; the printed text does not include it.
            int PageCounter = 1;
            // First holds the row's Slno and is then rebuilt as the whole formatted item line.
            string BatchNoAndSlNo = string.Empty;





            System.Data.DataSet ds = new System.Data.DataSet();
            // The first table is expected to hold one header row and the second one row per item,
            // with the column names read below.
            ds = GetData.GetPrnSalesBillDet(BillId);

            // The header values are read only when both tables are present.
            if (ds.Tables.Count > 1)
            {
                // Each header row overwrites every variable, so only the last row's values are
                // printed.
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    // Going through Int32 drops leading zeros, so a Vno of "0042" prints as "42";
                    // a value that is not an integer throws FormatException.
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    BillDate = dMainRow["BillDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    TInNo = dMainRow["TinNo"].ToString();
                    DrugLicNo = dMainRow["DrugLicNo"].ToString();
                    FoodLicNo = dMainRow["FoodLicNo"].ToString();
                    SalesTaxNo = dMainRow["CstNo"].ToString();
                    PanNo = dMainRow["PanNo"].ToString();
                    PoNo = dMainRow["PoNo"].ToString();
                    PoDate = dMainRow["PoDate"].ToString();
                    FormType = dMainRow["FormType"].ToString();
                    ItemTotal = Convert.ToDouble(dMainRow["ItemTotal"].ToString());
                    TaxTotal = Convert.ToDouble(dMainRow["TaxTotal"].ToString());
                    LineDiscountTotalAmt = Convert.ToDouble(dMainRow["LineDiscountTotalAmt"].ToString());
                    LineSchemeTotalAmt = Convert.ToDouble(dMainRow["LineSchemeTotalAmt"].ToString());
                    // GrandTotal drives both the figures line and the amount in words at the
                    // bottom of the bill.
                    GrandTotal = Convert.ToDouble(dMainRow["GrandTotal"].ToString());
                    SalesAccountVal = Convert.ToDouble(dMainRow["SalesAccountVal"].ToString());
                    RoundOff = Convert.ToDouble(dMainRow["RoundOff"].ToString());

                    BillType = dMainRow["BillType"].ToString();
                    OtherDiscounts = Convert.ToDouble(dMainRow["OtherDiscounts"].ToString());
                    OtherCharges = Convert.ToDouble(dMainRow["OtherCharges"].ToString());

                }

            }



            ///************************printing starts now...................................

            StopPrint = "";
            // ESC @ is the ESC/P printer reset, so each job starts from the printer's default
            // state; the empty assignment just before it has no effect.
            StopPrint = "\x1B" + "@";

            // In continuous mode no page length is sent and PreItemcount stays 0; the item loop
            // then only counts, and no blank padding is added.
            if (!HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
            {
                if (HorizonMainClass.CompanyConfig.HALFPAGEPRINTING)
                {
                    // The half-page branch writes ESC C, NUL and then 6, where the full-page
                    // branch writes 12 in the same place; the item limit is chosen together with
                    // it.
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    // A configured count of 0 means "not set" and falls back to 6. Because the
                    // test in the loop is "<=", a limit of 6 lets 7 items onto each page.
                    PreItemcount = (HorizonMainClass.SftInfo.HalfPageLineCount == 0 ? 6 : HorizonMainClass.SftInfo.HalfPageLineCount);
                }
                else
                {
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)12;
                    // The default limit of 42 gives 43 item rows per full page, by the same "<="
                    // rule used for half pages.
                    PreItemcount = (HorizonMainClass.SftInfo.FullPageLineCount == 0 ? 42 : HorizonMainClass.SftInfo.FullPageLineCount);
                }
            }





            // The firm name is centred with the BIG rule, which pads 60/4 minus half the name
            // length, plus one extra space from FillString. For an 11-character name that is 15 -
            // 5 = 10, giving 11 spaces. Control codes around the name are switched on before it
            // and off after it.
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            // Street and the parts after it already begin with a comma, so this join puts " , "
            // next to those commas.
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            // Phone1 has no separator and the later phones bring their own commas, so the line
            // reads "Phone:111,222,333".
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
            // A missing TIN or CST is replaced by one space, so the single-space separator between
            // them stays in place.
            StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
            if (Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60).Length != 0)
            {
                // Food licence, drug licence and excise number share one centred line; each empty
                // one is shown as a single space.
                StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;

            }
            // The tax-rules caption and the title below it are fixed text, centred with the SMALL
            // rule at width 60.
            StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
            // FormType comes from the header row and is appended after the title.
            StopPrint = StopPrint + Aligntext("TAX INVOICE  " + FormType.Trim(), "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + LineCtrl;
            // The party line has three parts: the customer name cut or padded to 40 between bold
            // codes, the customer's TIN in 40 more, then the series and number joined by a hyphen.
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
            StopPrint = StopPrint + " " + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
            StopPrint = StopPrint + " " + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
            StopPrint = StopPrint + LineCtrl;
            // These column headings line up with the widths used when each item row is built
            // below.
            StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty/Fr  Vat%      Rate      Gross        Disc     SchAmt    Taxable     TaxAmt      Total" + NL;
            StopPrint = StopPrint + LineCtrl;


            // Counters are reset before the item loop, so the first page starts counting from
            // zero.
            PageCounter = 1;
            itemcount = 0;
            // Each row of the second table becomes exactly one printed line, and a page break may
            // be written before it.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                // Continuous mode only counts rows; pages never break and no header is repeated.
                if (HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
                {
                    itemcount++;
                }
                else
                {
                    // Rows are added while the count is at or below the limit. With a limit of 42
                    // the count reaches 43 on the 43rd row, so the 44th row triggers a break.
                    if (itemcount <= PreItemcount)
                    {
                        itemcount++;
                    }
                    else
                    {
                        // A page break closes the table with a dash line and "Continued", sends a
                        // form feed and a reset, and then writes the full header again before the
                        // row.
                        PageCounter++;
                        StopPrint = StopPrint + LineCtrl;
                        StopPrint = StopPrint + "Continued....................." + NL;
                        // Form feed (0x0C) ejects the current page, so the repeated header starts
                        // at the top of the next sheet.
                        StopPrint = StopPrint + "\x000C";
                        // The reset clears the print settings of the page just ended; the page
                        // length is then sent again below.
                        StopPrint = StopPrint + "\x1B" + "@";
                        if (!HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
                        {
                            if (HorizonMainClass.CompanyConfig.HALFPAGEPRINTING)
                                StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                            else
                                StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)12;
                        }
                        // The header written here repeats the first page's header, so every page
                        // identifies the firm, the customer and the invoice.
                        StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                        StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext("TAX INVOICE  " + FormType.Trim(), "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + LineCtrl;
                        StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x0012" + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + "\x000F" + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                        StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
                        StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
                        StopPrint = StopPrint + LineCtrl;
                        StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty/Fr  Vat%      Rate      Gross        Disc     SchAmt    Taxable     TaxAmt      Total" + NL;
                        StopPrint = StopPrint + LineCtrl;
                        // The count restarts at 1 because the row that caused the break is printed
                        // on the new page; later pages also hold limit + 1 rows.
                        itemcount = 1;
                    }
                }
                // Slno is read first into this variable, which is then replaced by the whole
                // formatted line.
                BatchNoAndSlNo = dMainRow["Slno"].ToString();
                ItemMrp = dMainRow["MRP"].ToString();
                TaxPer = dMainRow["TaxPer"].ToString();
                Rate = dMainRow["InputRate"].ToString();
                LineSchemeAmt = dMainRow["LineSchemeAmountTot"].ToString();
                SchemeQty = dMainRow["Qty"].ToString();
                // LineTotal is filled from the ItemTotal column and is printed under the Gross
                // heading.
                LineTotal = dMainRow["ItemTotal"].ToString();
                LineDiscountAmt = dMainRow["LineDiscountAmountTot"].ToString();
                Taxable = dMainRow["Taxable"].ToString();
                TaxTot = dMainRow["TaxTot"].ToString();
                // MfgDate is filled from the LineTotal column and is printed in the last, Total,
                // column.
                MfgDate = dMainRow["LineTotal"].ToString();
                // A non-zero free quantity gets an "F" suffix, for example 2 becomes "2F"; zero
                // leaves the field empty. The column must parse as a number.
                if (Convert.ToDouble(dMainRow["FreeQty"].ToString()) != 0)
                    FreeQty = dMainRow["FreeQty"].ToString() + "F";
                else
                    FreeQty = string.Empty;
                // A non-zero replacement quantity gets an "R" suffix; together with free quantity
                // it forms the Fr field, for example "2F1R".
                if (Convert.ToDouble(dMainRow["RplQty"].ToString()) != 0)
                    ExpDate = dMainRow["RplQty"].ToString() + "R";
                else
                    ExpDate = string.Empty;
                // The item name is cut to 30 characters in the row layout below.
                ItemName = dMainRow["ItemName"].ToString();

                // Field widths 3, 9, 30, 7, 6, 5, 8, 12, 8, 8, 10, 9 and 11, with single spaces
                // between them, add up to 137 characters, the same as the separator. Mid pads
                // short values, placing numbers on the right and text on the left, and cuts long
                // values from the left, so a 35-character name keeps its first 30.
                BatchNoAndSlNo = (Mid(BatchNoAndSlNo.ToString(), 3, "L") + Mid(ItemMrp.ToString(), 9, "R") + " " + Mid(ItemName.ToString(), 30, "L") + " " + Mid(SchemeQty.ToString(), 7, "R") + " " + Mid((FreeQty + ExpDate).Trim().ToString(), 6, "L") + " " + Mid(TaxPer.ToString(), 5, "R") + " " + Mid(Rate.ToString(), 8, "R") + " " + Mid(LineTotal.ToString(), 12, "R") + " " + Mid(LineDiscountAmt.ToString(), 8, "R") + " " + Mid(LineSchemeAmt.ToString(), 8, "R") + " " + Mid(Taxable.ToString(), 10, "R") + " " + Mid(TaxTot.ToString(), 9, "R") + " " + Mid(MfgDate.ToString(), 11, "R"));




                // Each item row ends with a line break, so the count of rows matches the count of
                // printed lines used for padding.
                StopPrint = StopPrint + BatchNoAndSlNo + NL;


            }



            // Padding adds blank lines until the count passes the limit. For example, with 5 items
            // and a limit of 42 it adds 38 blank lines, so the totals start at the same height as
            // on a full page.
            if (!HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
            {
                // If the last page is already full, the count is 43 and no blank line is added.
                while (itemcount <= PreItemcount)
                {
                    StopPrint = StopPrint + NL;
                    itemcount++;
                }
            }


            // The totals block starts with a separator, then prints paired label and value columns
            // with fixed gaps built by FillString.
            StopPrint = StopPrint + LineCtrl;
            // Each value sits in a 12-character field aligned left, so 1234.5 prints as "1234.50"
            // followed by five spaces. The grand total at the end of the line is wrapped in its
            // own control codes.
            StopPrint = StopPrint + "Item Total  : " + Mid(ItemTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Vat Amt    : " + Mid(TaxTotal.ToString("0.00"), 12, "L") + FillString(" ", 20) + "\x0012" + "\x1B" + "E" + "Grand Total : " + GrandTotal.ToString("0.00") + "\x1B" + "F" + "\x000F" + NL;
            // Cess shows the ServiceTax variable, the same value printed as Service Tax two lines
            // below.
            StopPrint = StopPrint + "Discount Tot: " + Mid(LineDiscountTotalAmt.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Cess Amt   : " + Mid(ServiceTax.ToString("0.00"), 12, "L") + NL;
            // Other discounts and other charges come from the header row and appear only on this
            // invoice layout.
            StopPrint = StopPrint + "Additional Discount: " + Mid(OtherDiscounts.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Other Charges: " + Mid(OtherCharges.ToString("0.00"), 12, "L") + NL;
            // The bill type text from the header row ends this line.
            StopPrint = StopPrint + "Scheme Amt  : " + Mid(LineSchemeTotalAmt.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Service Tax: " + Mid(ServiceTax.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Bill Type : " + BillType + NL;
            // The amount is converted with Convert.ToInt32, which rounds to the nearest integer
            // and sends exact halves to the even one, so 1234.5 becomes 1234. The words are padded
            // with spaces and cut with Left to exactly 53 characters, so the figure that follows
            // always starts in the same column.
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(GrandTotal)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + GrandTotal.ToString("0.00"), 12, "L") + NL;
            // The control code at the start of this line comes before the separator, and the rest
            // of the footer is printed with it.
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            // The declaration text is fixed wording split over two lines and is printed as it is.
            StopPrint = StopPrint + "Declaration : Certified that all particulars shown in the above tax invoice are true and correct and that my/our registration under " + NL;
            StopPrint = StopPrint + "KVAT ACT 2003 is valid as on the date of this bill" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "\x0012" + "Received in good condition      Party Signature   For " + FirmName + NL;


            // The final form feed ejects the last page, and the reset after it leaves the printer
            // in its default state for the next job.
            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            // A new PrinterSettings names the system's default printer, so no dialog is shown and
            // the job goes to the default printer.
            PrinterSettings settings = new PrinterSettings();
            // The whole job, from first reset to last reset, is sent as one string.
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            // The same text is then written over the disk copy, so that file holds only the most
            // recent job.
            WriteToFile(StopPrint);
        }

        /// <summary>
        /// Prints a delivery note using the same layout, pagination and padding as the sales
        /// invoice, with data taken from GetPrnDeliveryNoteDet. The differences are the "DELIVERY
        /// NOTE" title, an extra fixed line in the footer, and a grand total printed without the
        /// invoice's control codes. Additional discount and other charges are not read or printed.
        /// </summary>
        public void PrintDeliveryNote(long BillId = 0)
        {
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone = string.Empty;
            string Mobile = string.Empty;
            string TInNo = string.Empty;
            string DrugLicNo = string.Empty;
            string FoodLicNo = string.Empty;
            string SalesTaxNo = string.Empty;
            string PanNo = string.Empty;
            string PoNo = string.Empty;
            string PoDate = string.Empty;

            string ItemName = string.Empty;
            string SchemeQty = string.Empty;
            string FreeQty = string.Empty;
            string ItemMrp = string.Empty;
            string TaxPer = string.Empty;
            string Rate = string.Empty;
            string TaxTot = string.Empty;
            string Taxable = string.Empty;
            string LineTotal = string.Empty;
            string LineDiscountAmt = string.Empty;
            string LineSchemeAmt = string.Empty;
            string MfgDate = string.Empty;
            string ExpDate = string.Empty;
            string ExpDays = string.Empty;
            string Barcode = string.Empty;

            double ItemTotal = 0;
            double TaxTotal = 0;
            double LineDiscountTotalAmt = 0;
            double LineSchemeTotalAmt = 0;
            double GrandTotal = 0;
            double DeliveryNoteAccountVal = 0;
            double RoundOff = 0;
            double OtherCharges = 0;
            double OtherDiscounts = 0;
            double ServiceTax = 0;

            string Narration = string.Empty;
            string FormType = string.Empty;
            string BillType = string.Empty;

            System.Data.DataTable SerialNumbers = new System.Data.DataTable();
            System.Data.DataTable BatchNumbers = new System.Data.DataTable();



            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();



            string StopPrint = string.Empty;
            string LineCtrl = FillString("-", 136) + NL;
            int itemcount = 0;
            int PreItemcount = 0;
            int PageCounter = 1;
            string BatchNoAndSlNo = string.Empty;





            System.Data.DataSet ds = new System.Data.DataSet();
            // Expects the same two-table shape as the invoice data; the header table also needs a
            // DeliveryNoteAccountVal column.
            ds = GetData.GetPrnDeliveryNoteDet(BillId);

            if (ds.Tables.Count > 1)
            {
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    BillDate = dMainRow["BillDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    TInNo = dMainRow["TinNo"].ToString();
                    DrugLicNo = dMainRow["DrugLicNo"].ToString();
                    FoodLicNo = dMainRow["FoodLicNo"].ToString();
                    SalesTaxNo = dMainRow["CstNo"].ToString();
                    PanNo = dMainRow["PanNo"].ToString();
                    PoNo = dMainRow["PoNo"].ToString();
                    PoDate = dMainRow["PoDate"].ToString();
                    FormType = dMainRow["FormType"].ToString();
                    ItemTotal = Convert.ToDouble(dMainRow["ItemTotal"].ToString());
                    TaxTotal = Convert.ToDouble(dMainRow["TaxTotal"].ToString());
                    LineDiscountTotalAmt = Convert.ToDouble(dMainRow["LineDiscountTotalAmt"].ToString());
                    LineSchemeTotalAmt = Convert.ToDouble(dMainRow["LineSchemeTotalAmt"].ToString());
                    GrandTotal = Convert.ToDouble(dMainRow["GrandTotal"].ToString());
                    DeliveryNoteAccountVal = Convert.ToDouble(dMainRow["DeliveryNoteAccountVal"].ToString());
                    RoundOff = Convert.ToDouble(dMainRow["RoundOff"].ToString());

                    BillType = dMainRow["BillType"].ToString();




                }

            }



            ///************************printing starts now...................................

            StopPrint = "";
            StopPrint = "\x1B" + "@";


            // Page length and item limit follow the same configuration rules as the invoice: 6 or
            // 42 by default, giving 7 or 43 rows per page.
            if (!HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
            {
                if (HorizonMainClass.CompanyConfig.HALFPAGEPRINTING)
                {
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    PreItemcount = (HorizonMainClass.SftInfo.HalfPageLineCount == 0 ? 6 : HorizonMainClass.SftInfo.HalfPageLineCount);

                }
                else
                {
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)12;
                    PreItemcount = (HorizonMainClass.SftInfo.FullPageLineCount == 0 ? 42 : HorizonMainClass.SftInfo.FullPageLineCount);
                }
            }




            StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
            if (Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60).Length != 0)
            {
                StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;
            }
            // The only title line on this layout; the tax-rules caption printed on invoices is not
            // included.
            StopPrint = StopPrint + Aligntext("DELIVERY NOTE", "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + LineCtrl;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
            StopPrint = StopPrint + " " + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
            StopPrint = StopPrint + " " + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
            StopPrint = StopPrint + LineCtrl;
            StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty/Fr  Vat%      Rate      Gross        Disc     SchAmt    Taxable     TaxAmt      Total" + NL;
            StopPrint = StopPrint + LineCtrl;


            PageCounter = 1;
            itemcount = 0;
            // One printed line per item row, with page breaks that repeat the delivery-note
            // header.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                if (HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
                {
                    itemcount++;
                }
                else
                {
                    // The same "<=" test as the invoice, so a page holds limit + 1 rows.
                    if (itemcount <= PreItemcount)
                    {
                        itemcount++;
                    }
                    else
                    {
                        PageCounter++;
                        StopPrint = StopPrint + LineCtrl;
                        StopPrint = StopPrint + "Continued....................." + NL;
                        StopPrint = StopPrint + "\x000C";
                        StopPrint = StopPrint + "\x1B" + "@";
                        if (!HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
                        {
                            if (HorizonMainClass.CompanyConfig.HALFPAGEPRINTING)
                                StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                            else
                                StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)12;
                        }
                        StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                        StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + Aligntext("DELIVERY NOTE", "CENTER", "SMALL", 60) + NL;
                        StopPrint = StopPrint + LineCtrl;
                        StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                        StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
                        StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
                        StopPrint = StopPrint + LineCtrl;
                        StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty/Fr  Vat%      Rate      Gross        Disc     SchAmt    Taxable     TaxAmt      Total" + NL;
                        StopPrint = StopPrint + LineCtrl;
                        itemcount = 1;
                    }
                }
                // Row values come from the same column names as the invoice, so the same query
                // shape serves both documents.
                BatchNoAndSlNo = dMainRow["Slno"].ToString();
                ItemMrp = dMainRow["MRP"].ToString();
                TaxPer = dMainRow["TaxPer"].ToString();
                Rate = dMainRow["InputRate"].ToString();
                LineSchemeAmt = dMainRow["LineSchemeAmountTot"].ToString();
                SchemeQty = dMainRow["Qty"].ToString();
                LineTotal = dMainRow["ItemTotal"].ToString();
                LineDiscountAmt = dMainRow["LineDiscountAmountTot"].ToString();
                Taxable = dMainRow["Taxable"].ToString();
                TaxTot = dMainRow["TaxTot"].ToString();
                MfgDate = dMainRow["LineTotal"].ToString();
                if (Convert.ToDouble(dMainRow["FreeQty"].ToString()) != 0)
                    FreeQty = dMainRow["FreeQty"].ToString() + "F";
                else
                    FreeQty = string.Empty;
                if (Convert.ToDouble(dMainRow["RplQty"].ToString()) != 0)
                    ExpDate = dMainRow["RplQty"].ToString() + "R";
                else
                    ExpDate = string.Empty;
                ItemName = dMainRow["ItemName"].ToString();

                // Same 137-character row layout as the invoice, so the column headings and
                // separators line up.
                BatchNoAndSlNo = (Mid(BatchNoAndSlNo.ToString(), 3, "L") + Mid(ItemMrp.ToString(), 9, "R") + " " + Mid(ItemName.ToString(), 30, "L") + " " + Mid(SchemeQty.ToString(), 7, "R") + " " + Mid((FreeQty + ExpDate).Trim().ToString(), 6, "L") + " " + Mid(TaxPer.ToString(), 5, "R") + " " + Mid(Rate.ToString(), 8, "R") + " " + Mid(LineTotal.ToString(), 12, "R") + " " + Mid(LineDiscountAmt.ToString(), 8, "R") + " " + Mid(LineSchemeAmt.ToString(), 8, "R") + " " + Mid(Taxable.ToString(), 10, "R") + " " + Mid(TaxTot.ToString(), 9, "R") + " " + Mid(MfgDate.ToString(), 11, "R"));

                StopPrint = StopPrint + BatchNoAndSlNo + NL;

            }



            // Pads blank lines up to the item limit so the footer sits at a fixed height;
            // continuous mode skips this.
            if (!HorizonMainClass.CompanyConfig.CONTINOUSPRINTINGDOSMODE)
            {
                while (itemcount <= PreItemcount)
                {
                    StopPrint = StopPrint + NL;
                    itemcount++;
                }
            }


            StopPrint = StopPrint + LineCtrl;
            // Same figures as the invoice's first totals line, but the grand total is printed
            // without the invoice's control codes.
            StopPrint = StopPrint + "Item Total  : " + Mid(ItemTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Vat Amt    : " + Mid(TaxTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Grand Total : " + GrandTotal.ToString("0.00") + NL;
            StopPrint = StopPrint + "Discount Tot: " + Mid(LineDiscountTotalAmt.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Cess Amt   : " + Mid(ServiceTax.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "Scheme Amt  : " + Mid(LineSchemeTotalAmt.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Service Tax: " + Mid(ServiceTax.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Bill Type : " + BillType + NL;
            // Amount in words, padded to 53 characters, with the grand total rounded to an integer
            // first.
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(GrandTotal)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + GrandTotal.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            StopPrint = StopPrint + "Declaration : Certified that all particulars shown in the above tax invoice are true and correct and that my/our registration under " + NL;
            StopPrint = StopPrint + "KVAT ACT 2003 is valid as on the date of this bill" + NL;
            // An extra fixed line that the invoice footer does not have.
            StopPrint = StopPrint + "E+OE Goods once Sold wil not be taken back." + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "\x0012" + "Received in good condition      Party Signature   For " + FirmName + NL;

            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            // The job goes to the default printer and is then written over the disk copy.
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            WriteToFile(StopPrint);
        }

        /// <summary>
        /// Prints a credit note. It always uses the half-page length code, a fixed limit of 10 and
        /// a layout that lists the bill reference and dates for each row. It ignores the continuous
        /// and half-page settings that the invoice reads. Data comes from GetPrnCreditNote, with
        /// the same header and line tables as the other documents.
        /// </summary>
        public void PrintCreditNote(long BillId = 0)
        {
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone = string.Empty;
            string Mobile = string.Empty;
            string TInNo = string.Empty;
            string DrugLicNo = string.Empty;
            string FoodLicNo = string.Empty;
            string CSTNo = string.Empty;
            string PanNo = string.Empty;
            string PoNo = string.Empty;
            string PoDate = string.Empty;

            string ItemName = string.Empty;
            string Qty = string.Empty;
            string FreeQty = string.Empty;
            string ExpDate = string.Empty;
            string ItemMrp = string.Empty;
            string TaxPer = string.Empty;
            string Rate = string.Empty;
            string TaxTot = string.Empty;
            string Taxable = string.Empty;
            string LineTotal = string.Empty;

            double ItemTotal = 0;
            double TaxTotal = 0;
            double LineDiscountTotalAmt = 0;
            double LineSchemeTotalAmt = 0;
            double GrandTotal = 0;
            double RoundOff = 0;
            double TaxAbleAmt = 0;


            // Per-row bill number and date, both filled from each line row inside the loop.
            string SupBillNo = string.Empty;
            string DateOfRet = string.Empty;





            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();


            string StopPrint = string.Empty;
            string LineCtrl = FillString("-", 136) + NL;
            int itemcount = 0;
            int PageCounter = 1;
            string BatchNoAndSlNo = string.Empty;

            System.Data.DataSet ds = new System.Data.DataSet();
            // The header table needs a TaxAbleAmt column in addition to the invoice-style columns.
            ds = GetData.GetPrnCreditNote(BillId);

            if (ds.Tables.Count > 1)
            {
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    // Converting to an integer drops leading zeros from the note number.
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    BillDate = dMainRow["BillDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    TInNo = dMainRow["TinNo"].ToString();
                    DrugLicNo = dMainRow["DrugLicNo"].ToString();
                    FoodLicNo = dMainRow["FoodLicNo"].ToString();
                    CSTNo = dMainRow["CstNo"].ToString();
                    PanNo = dMainRow["PanNo"].ToString();
                    PoNo = dMainRow["PoNo"].ToString();
                    PoDate = dMainRow["PoDate"].ToString();
                    ItemTotal = Convert.ToDouble(dMainRow["ItemTotal"].ToString());
                    TaxTotal = Convert.ToDouble(dMainRow["TaxTotal"].ToString());
                    LineDiscountTotalAmt = Convert.ToDouble(dMainRow["LineDiscountTotalAmt"].ToString());
                    LineSchemeTotalAmt = Convert.ToDouble(dMainRow["LineSchemeTotalAmt"].ToString());
                    GrandTotal = Convert.ToDouble(dMainRow["GrandTotal"].ToString());
                    TaxAbleAmt = Convert.ToDouble(dMainRow["TaxAbleAmt"].ToString());
                    RoundOff = Convert.ToDouble(dMainRow["RoundOff"].ToString());





                }

            }


            itemcount = 10;


            ///************************printing starts now...................................

            StopPrint = "";
            StopPrint = "\x1B" + "@";
            // The half-page length code is always written here, whatever the configuration flags
            // say.
            StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
            if (Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60).Length != 0)
            {
                StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;

            }
            StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
            // Fixed title for this document; the tax-rules caption above it is the same as on the
            // invoice.
            StopPrint = StopPrint + Aligntext("CREDIT NOTE  :  FORM 9", "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + LineCtrl;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
            StopPrint = StopPrint + " " + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
            StopPrint = StopPrint + " " + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
            StopPrint = StopPrint + LineCtrl;
            // Column headings for the row layout built below, which has no discount, scheme or
            // VAT-rate columns.
            StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty  BillNo     BillDate   DateOfRet       Rate         Taxable      TaxAmt        Total" + NL;
            StopPrint = StopPrint + LineCtrl;


            PageCounter = 1;
            itemcount = 0;
            // Each line row prints one row, with a page break once the fixed limit is passed.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                // With the limit fixed at 10, the count reaches 11 on the 11th row, so the 12th
                // row starts a new page and each page holds 11 rows.
                if (itemcount <= 10)
                {
                    itemcount++;
                }
                else
                {
                    // The break repeats the whole credit-note header, including the licence line
                    // and the caption.
                    PageCounter++;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "Continued....................." + NL;
                    StopPrint = StopPrint + "\x000C";
                    StopPrint = StopPrint + "\x1B" + "@";
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                    StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
                    // The licence line is handled the same way as on the first page, so
                    // continuation pages match it.
                    if (Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60).Length != 0)
                    {
                        StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;
                    }
                    StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("CREDIT NOTE  :  FORM 9", "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                    StopPrint = StopPrint + " " + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
                    StopPrint = StopPrint + " " + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty  BillNo     BillDate   DateOfRet       Rate         Taxable      TaxAmt        Total" + NL;
                    StopPrint = StopPrint + LineCtrl;
                    // The count restarts at 1 for the row that triggered the break.
                    itemcount = 1;

                }
                BatchNoAndSlNo = dMainRow["Slno"].ToString();
                ItemMrp = dMainRow["MRP"].ToString();
                TaxPer = dMainRow["TaxPer"].ToString();
                Rate = dMainRow["InputRate"].ToString();
                Qty = dMainRow["Qty"].ToString();

                Taxable = dMainRow["Taxable"].ToString();
                TaxTot = dMainRow["TaxTot"].ToString();
                LineTotal = dMainRow["LineTotal"].ToString();
                // The BillNo column of the line row fills the BillNo column of the printed row.
                SupBillNo = dMainRow["BillNo"].ToString();
                // The row's BillDate is kept in DateOfRet and printed under the BillDate heading;
                // the header's BillDate fills the DateOfRet column.
                DateOfRet = dMainRow["BillDate"].ToString();



                if (Convert.ToDouble(dMainRow["FreeQty"].ToString()) != 0)
                    FreeQty = dMainRow["FreeQty"].ToString() + "F";
                else
                    FreeQty = string.Empty;

                if (Convert.ToDouble(dMainRow["RplQty"].ToString()) != 0)
                    ExpDate = dMainRow["RplQty"].ToString() + "R";
                else
                    ExpDate = string.Empty;

                ItemName = dMainRow["ItemName"].ToString();

                // Widths 3, 9, 30, 8, 10, 10, 10, 12, 10, 8 and 10, with single spaces between
                // them, make a 129-character row. The bill number is trimmed and aligned left,
                // while amounts and dates are aligned right.
                BatchNoAndSlNo = (Mid(BatchNoAndSlNo.ToString(), 3, "L") + Mid(ItemMrp.ToString(), 9, "R") + " " + Mid(ItemName.ToString(), 30, "L") + " " + Mid(Qty.ToString(), 8, "R") + " " + Mid(SupBillNo.ToString().Trim(), 10, "L") + " " + Mid(DateOfRet.ToString(), 10, "R") + " " + Mid(BillDate.ToString(), 10, "R") + " " + Mid(Rate.ToString(), 12, "R") + " " + Mid(Taxable.ToString(), 10, "R") + " " + Mid(TaxTot.ToString(), 8, "R") + " " + Mid(LineTotal.ToString(), 10, "R"));





                StopPrint = StopPrint + BatchNoAndSlNo + NL;

            }



            // Pads to the fixed limit; with 4 rows it adds 7 blank lines, because the count goes
            // from 4 through 10.
            while (itemcount <= 10)
            {
                StopPrint = StopPrint + NL;
                itemcount++;
            }


            StopPrint = StopPrint + LineCtrl;
            // Only item total, VAT and grand total are printed; no discount or scheme totals
            // appear on this document.
            StopPrint = StopPrint + "Item Total  : " + Mid(ItemTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Vat Amt    : " + Mid(TaxTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Grand Total : " + GrandTotal.ToString("0.00") + NL;
            // The grand total is rounded to an integer before being written in words;
            // Convert.ToInt32 throws OverflowException beyond the Int32 range.
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(GrandTotal)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + GrandTotal.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            // Three blank lines are left for a signature above "For" and the firm name.
            StopPrint = StopPrint + "\x0012" + "                                                       For " + FirmName + NL;


            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            // The job goes to the default printer, with no dialog.
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            WriteToFile(StopPrint);
        }

        /// <summary>
        /// Prints a debit note in the same fixed half-page layout and pagination as the credit
        /// note, using GetPrnDebitNote data. The difference is that each row's reference number
        /// comes from the SupInvNo column.
        /// </summary>
        public void PrintDebitNote(int BillId = 0)
        {
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone = string.Empty;
            string Mobile = string.Empty;
            string TInNo = string.Empty;
            string DrugLicNo = string.Empty;
            string FoodLicNo = string.Empty;
            string CSTNo = string.Empty;
            string PanNo = string.Empty;
            string PoNo = string.Empty;
            string PoDate = string.Empty;

            string ItemName = string.Empty;
            string Qty = string.Empty;
            string FreeQty = string.Empty;
            string ExpDate = string.Empty;
            string ItemMrp = string.Empty;
            string TaxPer = string.Empty;
            string Rate = string.Empty;
            string TaxTot = string.Empty;
            string Taxable = string.Empty;
            string LineTotal = string.Empty;

            double ItemTotal = 0;
            double TaxTotal = 0;
            double LineDiscountTotalAmt = 0;
            double LineSchemeTotalAmt = 0;
            double GrandTotal = 0;
            double RoundOff = 0;
            double TaxAbleAmt = 0;


            // Per-row supplier invoice number and date, both read from the line rows.
            string SupInvNo = string.Empty;
            string DateOfRet = string.Empty;





            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();


            string StopPrint = string.Empty;
            string LineCtrl = FillString("-", 136) + NL;
            int itemcount = 0;
            int PageCounter = 1;
            string BatchNoAndSlNo = string.Empty;

            System.Data.DataSet ds = new System.Data.DataSet();
            // The DataSet must have a header table with TaxAbleAmt and a line table with SupInvNo.
            ds = GetData.GetPrnDebitNote(BillId);

            if (ds.Tables.Count > 1)
            {
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    BillDate = dMainRow["BillDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    TInNo = dMainRow["TinNo"].ToString();
                    DrugLicNo = dMainRow["DrugLicNo"].ToString();
                    FoodLicNo = dMainRow["FoodLicNo"].ToString();
                    CSTNo = dMainRow["CstNo"].ToString();
                    PanNo = dMainRow["PanNo"].ToString();
                    PoNo = dMainRow["PoNo"].ToString();
                    PoDate = dMainRow["PoDate"].ToString();
                    ItemTotal = Convert.ToDouble(dMainRow["ItemTotal"].ToString());
                    TaxTotal = Convert.ToDouble(dMainRow["TaxTotal"].ToString());
                    LineDiscountTotalAmt = Convert.ToDouble(dMainRow["LineDiscountTotalAmt"].ToString());
                    LineSchemeTotalAmt = Convert.ToDouble(dMainRow["LineSchemeTotalAmt"].ToString());
                    GrandTotal = Convert.ToDouble(dMainRow["GrandTotal"].ToString());
                    TaxAbleAmt = Convert.ToDouble(dMainRow["TaxAbleAmt"].ToString());
                    RoundOff = Convert.ToDouble(dMainRow["RoundOff"].ToString());





                }

            }

            itemcount = 10;

            ///************************printing starts now...................................

            StopPrint = "";
            StopPrint = "\x1B" + "@";
            // The half-page length code is written every time, whatever the configuration flags
            // say.
            StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
            if (Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60).Length != 0)
            {
                StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;

            }
            StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
            // Title for the debit note; everything else in the header matches the credit note.
            StopPrint = StopPrint + Aligntext("DEBIT NOTE  :  FORM 9", "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + LineCtrl;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
            StopPrint = StopPrint + " " + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
            StopPrint = StopPrint + " " + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
            StopPrint = StopPrint + LineCtrl;
            // Same column headings as the credit note, so the row widths below match them.
            StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty  BillNo     BillDate   DateOfRet       Rate         Taxable      TaxAmt        Total" + NL;
            StopPrint = StopPrint + LineCtrl;


            PageCounter = 1;
            itemcount = 0;
            // One printed line per line row, with page breaks every 11 rows.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                // A limit of 10 with "<=" means 11 rows fit before the next row forces a break.
                if (itemcount <= 10)
                {
                    itemcount++;
                }
                else
                {
                    PageCounter++;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "Continued....................." + NL;
                    StopPrint = StopPrint + "\x000C";
                    StopPrint = StopPrint + "\x1B" + "@";
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                    StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
                    if (Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60).Length != 0)
                    {
                        StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;
                    }
                    StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("DEBIT NOTE  :  FORM 9", "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                    StopPrint = StopPrint + " " + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
                    StopPrint = StopPrint + " " + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "SL.    MRP   Item Name                          Qty  BillNo     BillDate   DateOfRet       Rate         Taxable      TaxAmt        Total" + NL;
                    StopPrint = StopPrint + LineCtrl;
                    itemcount = 1;

                }
                BatchNoAndSlNo = dMainRow["Slno"].ToString();
                ItemMrp = dMainRow["MRP"].ToString();
                TaxPer = dMainRow["TaxPer"].ToString();
                Rate = dMainRow["InputRate"].ToString();
                Qty = dMainRow["Qty"].ToString();

                Taxable = dMainRow["Taxable"].ToString();
                TaxTot = dMainRow["TaxTot"].ToString();
                LineTotal = dMainRow["LineTotal"].ToString();
                // The supplier invoice number fills the BillNo column of the printed row.
                SupInvNo = dMainRow["SupInvNo"].ToString();
                // The row's BillDate goes under the BillDate heading, and the header's date fills
                // the DateOfRet column.
                DateOfRet = dMainRow["BillDate"].ToString();



                if (Convert.ToDouble(dMainRow["FreeQty"].ToString()) != 0)
                    FreeQty = dMainRow["FreeQty"].ToString() + "F";
                else
                    FreeQty = string.Empty;

                if (Convert.ToDouble(dMainRow["RplQty"].ToString()) != 0)
                    ExpDate = dMainRow["RplQty"].ToString() + "R";
                else
                    ExpDate = string.Empty;

                ItemName = dMainRow["ItemName"].ToString();

                // The same 129-character layout as the credit note, with the supplier invoice
                // number trimmed and cut to 10 characters.
                BatchNoAndSlNo = (Mid(BatchNoAndSlNo.ToString(), 3, "L") + Mid(ItemMrp.ToString(), 9, "R") + " " + Mid(ItemName.ToString(), 30, "L") + " " + Mid(Qty.ToString(), 8, "R") + " " + Mid(SupInvNo.ToString().Trim(), 10, "L") + " " + Mid(DateOfRet.ToString(), 10, "R") + " " + Mid(BillDate.ToString(), 10, "R") + " " + Mid(Rate.ToString(), 12, "R") + " " + Mid(Taxable.ToString(), 10, "R") + " " + Mid(TaxTot.ToString(), 8, "R") + " " + Mid(LineTotal.ToString(), 10, "R"));





                StopPrint = StopPrint + BatchNoAndSlNo + NL;

            }



            // Blank lines fill the page up to the fixed limit before the totals are printed.
            while (itemcount <= 10)
            {
                StopPrint = StopPrint + NL;
                itemcount++;
            }


            StopPrint = StopPrint + LineCtrl;
            // Item total, VAT and grand total, each taken from the header row.
            StopPrint = StopPrint + "Item Total  : " + Mid(ItemTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Vat Amt    : " + Mid(TaxTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Grand Total : " + GrandTotal.ToString("0.00") + NL;
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(GrandTotal)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + GrandTotal.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            // The signature line is indented with spaces so "For" and the firm name print toward
            // the right.
            StopPrint = StopPrint + "\x0012" + "                                                       For " + FirmName + NL;


            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            WriteToFile(StopPrint);
        }



        /// <summary>
        /// Prints a receipt voucher. The header table gives the party, voucher number, date, amount
        /// received and narration; each line row lists one transaction the receipt is adjusted
        /// against. It always uses the half-page length code and a limit of 5, so each page holds 6
        /// rows. The received amount is printed in figures and in words.
        /// </summary>
        public void PrintRecipt(int BillId = 0)
        {
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone = string.Empty;
            string Mobile = string.Empty;
            // Declared for a bill total, but the printed total comes from RecAmt.
            double TotalBillAmt = 0;
            string VNo = string.Empty;
            string VchDate = string.Empty;
            string TrnMode = string.Empty;
            string PendingAmt = string.Empty;
            string AdjAmt = string.Empty;
            string TrnName = string.Empty;
            double RecAmt = 0;
            string Narration = string.Empty;

            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();




            string StopPrint = string.Empty;
            string LineCtrl = FillString("-", 136) + NL;
            int itemcount = 0;
            int PageCounter = 1;
            string BatchNoAndSlNo = string.Empty;





            System.Data.DataSet ds = new System.Data.DataSet();
            // The header table needs a RecptDate column, and the line table needs VcbNo,
            // PendingAmt, AdjAmt, TrnName and AgnstTrnDate.
            ds = GetData.GetPrnRecieptDet(BillId);

            // The header values are read only when the second table also exists.
            if (ds.Tables.Count > 1)
            {
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    // The voucher number drops its leading zeros when it goes through Int32.
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    // The receipt date is printed as "Vch Date" in the party block.
                    BillDate = dMainRow["RecptDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    // The received amount drives the grand total and the amount in words.
                    RecAmt = Convert.ToDouble(dMainRow["RecAmt"].ToString());
                    // The narration is printed on one line after the adjustment rows, without
                    // wrapping.
                    Narration = dMainRow["Narration"].ToString();

                }

            }



            ///************************printing starts now...................................

            itemcount = 5;

            StopPrint = "";
            StopPrint = "\x1B" + "@";
            // The half-page length code is written for every receipt.
            StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;


            // The voucher title sits where invoices print their tax caption; the licence and TIN
            // lines are left out.
            StopPrint = StopPrint + Aligntext("Receipt Voucher", "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + LineCtrl;
            // The party name is padded to 40 characters and followed by the voucher series and
            // number.
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + "  " + "Vch No. :" + BillSeries.Trim() + "-" + BillNo + NL;
            StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + "  " + "Vch Date:" + BillDate.Trim() + NL;
            StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + NL;


            StopPrint = StopPrint + LineCtrl;

            // Headings for the adjustment rows built below.
            StopPrint = StopPrint + "VchNo            VchDate         Transaction      Pending Amount        Adjusted Amount    Balance" + NL;
            StopPrint = StopPrint + LineCtrl;


            PageCounter = 1;
            itemcount = 0;
            // Each line row is one bill or voucher the receipt is adjusted against.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                // The limit of 5 with "<=" gives 6 rows per page before a break.
                if (itemcount <= 5)
                {
                    itemcount++;
                }
                else
                {
                    // The break repeats the firm header and the party block before the row is
                    // printed.
                    PageCounter++;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "Continued....................." + NL;
                    StopPrint = StopPrint + "\x000C";
                    StopPrint = StopPrint + "\x1B" + "@";
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                    StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + "  " + "Vch No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                    StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + "  " + "Vch Date:" + BillDate.Trim() + NL;
                    StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "VchNo            VchDate         Transaction      Pending Amount        Adjusted Amount" + NL;
                    StopPrint = StopPrint + LineCtrl;
                    itemcount = 1;
                }
                // The voucher number of the adjusted transaction is read from the VcbNo column.
                VNo = dMainRow["VcbNo"].ToString();
                PendingAmt = dMainRow["PendingAmt"].ToString();
                AdjAmt = dMainRow["AdjAmt"].ToString();
                TrnName = dMainRow["TrnName"].ToString();
                // The adjusted transaction's date comes from AgnstTrnDate.
                VchDate = dMainRow["AgnstTrnDate"].ToString();

                // Fields are 10, 10, 15, 10 and 10 characters wide, separated by runs of six or
                // seven spaces, so a row is 80 characters. Amounts are aligned right, and the
                // pending amount is trimmed first.
                BatchNoAndSlNo = (Mid(VNo, 10, "L") + "      " + Mid(VchDate, 10, "L") + "       " + Mid(TrnName, 15, "L") + "      " + Mid(PendingAmt.Trim(), 10, "R") + "      " + Mid(AdjAmt, 10, "R"));

                StopPrint = StopPrint + BatchNoAndSlNo + NL;

            }
            // Pads blank lines until the count passes 5, which keeps the narration and totals at a
            // fixed height.
            while (itemcount <= 5)
            {
                StopPrint = StopPrint + NL;
                itemcount++;
            }
            StopPrint = StopPrint + LineCtrl;
            // The narration follows the adjustment rows and sits between two separators.
            StopPrint = StopPrint + "Narration : " + Narration + NL;

            StopPrint = StopPrint + LineCtrl;
            // On a receipt the grand total is the header's RecAmt.
            StopPrint = StopPrint + "Grand Total : " + RecAmt.ToString("0.00") + NL;
            // The received amount is rounded to an integer and written in words, padded to 53
            // characters.
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(RecAmt)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + RecAmt.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            // Four blank lines above leave room for signatures on the indented signature line.
            StopPrint = StopPrint + "\x0012" + "                       Party Signature   For " + FirmName + NL;


            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            WriteToFile(StopPrint);
        }

        /// <summary>
        /// Prints a payment voucher with the same layout, limit and column names as the receipt,
        /// using GetPrnPaymentDet data. The only differences are the title and a title line added
        /// to the continuation header.
        /// </summary>
        public void PrintPayment(int BillId = 0)
        {
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone = string.Empty;
            string Mobile = string.Empty;
            double PayAmt = 0;
            string VNo = string.Empty;
            string VchDate = string.Empty;
            string TrnMode = string.Empty;
            string PendingAmt = string.Empty;
            string AdjAmt = string.Empty;
            string TrnName = string.Empty;
            double RecAmt = 0;
            string Narration = string.Empty;

            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();




            string StopPrint = string.Empty;
            string LineCtrl = FillString("-", 136) + NL;
            int itemcount = 0;
            int PageCounter = 1;
            string BatchNoAndSlNo = string.Empty;





            System.Data.DataSet ds = new System.Data.DataSet();
            // The payment data uses the same column names as receipts, including RecptDate and
            // RecAmt.
            ds = GetData.GetPrnPaymentDet(BillId);

            if (ds.Tables.Count > 1)
            {
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    // The date column is named RecptDate here too, and it fills "Vch Date".
                    BillDate = dMainRow["RecptDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    // The paid amount is read from the RecAmt column and printed as the grand
                    // total.
                    RecAmt = Convert.ToDouble(dMainRow["RecAmt"].ToString());
                    Narration = dMainRow["Narration"].ToString();

                }

            }



            ///************************printing starts now...................................

            itemcount = 5;

            StopPrint = "";
            StopPrint = "\x1B" + "@";
            StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;


            // This title is the only text that sets the payment layout apart from the receipt.
            StopPrint = StopPrint + Aligntext("Payment Voucher", "CENTER", "SMALL", 60) + NL;
            StopPrint = StopPrint + LineCtrl;
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + "  " + "Vch No. :" + BillSeries.Trim() + "-" + BillNo + NL;
            StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + "  " + "Vch Date:" + BillDate.Trim() + NL;
            StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + NL;


            StopPrint = StopPrint + LineCtrl;

            StopPrint = StopPrint + "VchNo            VchDate         Transaction      Pending Amount        Adjusted Amount    Balance" + NL;
            StopPrint = StopPrint + LineCtrl;


            PageCounter = 1;
            itemcount = 0;
            // Each line row is one transaction the payment is adjusted against.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                // Six rows fit on a page, by the same "<=" rule with a limit of 5.
                if (itemcount <= 5)
                {
                    itemcount++;
                }
                else
                {
                    PageCounter++;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "Continued....................." + NL;
                    StopPrint = StopPrint + "\x000C";
                    StopPrint = StopPrint + "\x1B" + "@";
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                    StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                    // The continuation header repeats the voucher title.
                    StopPrint = StopPrint + Aligntext("Payment Voucher", "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + "  " + "Vch No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                    StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + "  " + "Vch Date:" + BillDate.Trim() + NL;
                    StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "VchNo            VchDate         Transaction      Pending Amount        Adjusted Amount" + NL;
                    StopPrint = StopPrint + LineCtrl;
                    itemcount = 1;
                }
                VNo = dMainRow["VcbNo"].ToString();
                PendingAmt = dMainRow["PendingAmt"].ToString();
                AdjAmt = dMainRow["AdjAmt"].ToString();
                TrnName = dMainRow["TrnName"].ToString();
                VchDate = dMainRow["AgnstTrnDate"].ToString();

                // The same 80-character adjustment row as the receipt.
                BatchNoAndSlNo = (Mid(VNo, 10, "L") + "      " + Mid(VchDate, 10, "L") + "       " + Mid(TrnName, 15, "L") + "      " + Mid(PendingAmt.Trim(), 10, "R") + "      " + Mid(AdjAmt, 10, "R"));

                StopPrint = StopPrint + BatchNoAndSlNo + NL;

            }
            // Blank padding up to the fixed limit keeps the totals at a fixed height.
            while (itemcount <= 5)
            {
                StopPrint = StopPrint + NL;
                itemcount++;
            }
            StopPrint = StopPrint + LineCtrl;
            StopPrint = StopPrint + "Narration : " + Narration + NL;

            StopPrint = StopPrint + LineCtrl;
            // The grand total is the RecAmt value read from the header row.
            StopPrint = StopPrint + "Grand Total : " + RecAmt.ToString("0.00") + NL;
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(RecAmt)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + RecAmt.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            StopPrint = StopPrint + "" + NL;
            // Party and firm signature captions are printed on one indented line.
            StopPrint = StopPrint + "\x0012" + "                       Party Signature   For " + FirmName + NL;


            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            WriteToFile(StopPrint);
        }


        /// <summary>
        /// Prints a shorter sales bill from the same data as PrintBill, with a 46-dash separator, a
        /// 40-character centring width and a six-column item row. The first page uses a compact
        /// retail header. After a page break the wide tax-invoice header is printed instead. It
        /// uses this class's own TOWORDS for the amount in words.
        /// </summary>
        public void PrintBillSmall(int BillId = 0)
        {
            string BillSeries = string.Empty;
            string BillNo = string.Empty;
            string BillDate = string.Empty;
            string CustomerName = string.Empty;
            string Address1 = string.Empty;
            string Address2 = string.Empty;
            string Address3 = string.Empty;
            string Phone = string.Empty;
            string Mobile = string.Empty;
            string TInNo = string.Empty;
            string DrugLicNo = string.Empty;
            string FoodLicNo = string.Empty;
            string SalesTaxNo = string.Empty;
            string PanNo = string.Empty;
            string PoNo = string.Empty;
            string PoDate = string.Empty;

            string ItemName = string.Empty;
            string SchemeQty = string.Empty;
            string FreeQty = string.Empty;
            string ItemMrp = string.Empty;
            string TaxPer = string.Empty;
            string Rate = string.Empty;
            string TaxTot = string.Empty;
            string Taxable = string.Empty;
            string LineTotal = string.Empty;
            string LineDiscountAmt = string.Empty;
            string LineSchemeAmt = string.Empty;
            string MfgDate = string.Empty;
            string ExpDate = string.Empty;
            string ExpDays = string.Empty;
            string Barcode = string.Empty;

            double ItemTotal = 0;
            double TaxTotal = 0;
            double LineDiscountTotalAmt = 0;
            double LineSchemeTotalAmt = 0;
            double GrandTotal = 0;
            double SalesAccountVal = 0;
            double RoundOff = 0;
            double CessAmt = 0;
            double ServiceTax = 0;

            string Narration = string.Empty;
            string FormType = string.Empty;

            System.Data.DataTable SerialNumbers = new System.Data.DataTable();
            System.Data.DataTable BatchNumbers = new System.Data.DataTable();



            System.Data.DataTable TaxDetails = new System.Data.DataTable();
            System.Data.DataTable BillDetails = new System.Data.DataTable();



            // This local NL hides the field of the same name and holds the same
            // Environment.NewLine value.
            string NL = Environment.NewLine;
            string StopPrint = string.Empty;
            string LineCtrl;

            int itemcount = 0;
            int PreItemcount = 0;
            int PageCounter = 1;
            string BatchNoAndSlNo = string.Empty;



            // FillString adds one extra copy, so this separator is 46 dashes.
            LineCtrl = FillString("-", 45) + NL;

            System.Data.DataSet ds = new System.Data.DataSet();
            // Uses the same query as PrintBill, so the header and line columns are the same.
            ds = GetData.GetPrnSalesBillDet(BillId);

            if (ds.Tables.Count > 1)
            {
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    BillSeries = dMainRow["Series"].ToString();
                    BillNo = Convert.ToInt32(dMainRow["Vno"].ToString()).ToString();
                    BillDate = dMainRow["BillDate"].ToString();
                    CustomerName = dMainRow["LedgerName"].ToString();
                    Address1 = dMainRow["Add1"].ToString();
                    Address2 = dMainRow["Add2"].ToString();
                    Address3 = dMainRow["Add3"].ToString();
                    Phone = dMainRow["Phone"].ToString();
                    Mobile = dMainRow["Mobile"].ToString();
                    TInNo = dMainRow["TinNo"].ToString();
                    DrugLicNo = dMainRow["DrugLicNo"].ToString();
                    FoodLicNo = dMainRow["FoodLicNo"].ToString();
                    SalesTaxNo = dMainRow["CstNo"].ToString();
                    PanNo = dMainRow["PanNo"].ToString();
                    PoNo = dMainRow["PoNo"].ToString();
                    PoDate = dMainRow["PoDate"].ToString();
                    ItemTotal = Convert.ToDouble(dMainRow["ItemTotal"].ToString());
                    TaxTotal = Convert.ToDouble(dMainRow["TaxTotal"].ToString());
                    LineDiscountTotalAmt = Convert.ToDouble(dMainRow["LineDiscountTotalAmt"].ToString());
                    LineSchemeTotalAmt = Convert.ToDouble(dMainRow["LineSchemeTotalAmt"].ToString());
                    GrandTotal = Convert.ToDouble(dMainRow["GrandTotal"].ToString());
                    SalesAccountVal = Convert.ToDouble(dMainRow["SalesAccountVal"].ToString());
                    RoundOff = Convert.ToDouble(dMainRow["RoundOff"].ToString());




                }

            }

            itemcount = 6;

            ///************************printing starts now...................................

            StopPrint = "";
            StopPrint = "\x1B" + "@";
            // The half-page length code is always written for the small bill.
            StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
            // ESC P is added before the header; it appears only on this layout.
            StopPrint = StopPrint + "\x1B" + ((char)(80));
            // Centred with the BIG rule at width 40: the pad is 40/4 = 10 minus half the name
            // length, plus one. CompanyName is used here instead of FirmName.
            StopPrint = StopPrint + "\x1B" + ((char)(69)) + Aligntext(CompanyName, "CENTER", "BIG", 40) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            // The address, phone and TIN lines also use the BIG rule at width 40.
            StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "BIG", 40) + NL;
            StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "BIG", 40) + NL;
            StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "BIG", 40) + NL;
            // The licence line is centred at width 60, while the lines around it use 40, so it
            // starts further right.
            StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "BIG", 60) + NL;
            // A shorter caption than the wide invoice, so it fits the narrower centring.
            StopPrint = StopPrint + Aligntext("THE KVATAX RULES, 2005 [See rule 58(10)]", "CENTER", "BIG", 40) + NL;
            StopPrint = StopPrint + Aligntext("RETAIL INVOICE  " + FormType.Trim(), "CENTER", "BIG", 40) + NL;
            StopPrint = StopPrint + LineCtrl;
            // ESC M is written just before the column headings.
            StopPrint = StopPrint + "\x1B" + ((char)(77));
            // Headings for the six-column row; each item row below is also preceded by ESC and SI.
            StopPrint = StopPrint + "\x1B" + "\x000F" + "SL.    MRP   Item Name                        Qty     Rate      Total" + NL;
            StopPrint = StopPrint + LineCtrl;


            PageCounter = 1;
            itemcount = 0;
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {
                // The counter is raised once for each row, so a page break comes when the item
                // area is full. After a break the reprinted header is the wide invoice
                // header.
                if (itemcount <= 6)
                {
                    // With the limit of 6, rows 1 to 7 each raise the count here, and the eighth
                    // row goes to the break branch.
                    itemcount++;
                }
                else
                {
                    // The break writes the same "Continued" and form feed sequence as PrintBill,
                    // followed by the wide-layout header.
                    PageCounter++;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "Continued....................." + NL;
                    StopPrint = StopPrint + "\x000C";//this is page break
                    StopPrint = StopPrint + "\x1B" + "@";
                    StopPrint = StopPrint + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
                    StopPrint = StopPrint + "\x1B" + ((char)(80));
                    // The continuation header centres CompanyName with the MEDIUM rule at width
                    // 60.
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(CompanyName, "CENTER", "MEDIUM", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
                    StopPrint = StopPrint + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext((Tin == string.Empty ? " " : Tin) + " " + (Cst == string.Empty ? " " : Cst), "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext((FoodLic == string.Empty ? " " : FoodLic) + " " + (DrugLic == string.Empty ? " " : DrugLic) + " " + (ExciseRegNo == string.Empty ? " " : ExciseRegNo), "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("THE KERALA VALUE ADDED TAX RULES, 2005 [See rule 58(10)]", "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + Aligntext("TAX INVOICE  " + FormType.Trim(), "CENTER", "SMALL", 60) + NL;
                    StopPrint = StopPrint + LineCtrl;
                    StopPrint = StopPrint + "\x1B" + ((char)(69)) + Mid(CustomerName.Trim(), 40, "L") + " " + "\x1B" + ((char)(70)) + Mid(("Tin No. " + TInNo).Trim(), 40, "L") + " " + "Inv No. :" + BillSeries.Trim() + "-" + BillNo + NL;
                    StopPrint = StopPrint + Mid(Address1.Trim() + "," + Address2.Trim(), 40, "L") + " " + Mid(("FLic No. : " + FoodLicNo).Trim(), 40, "L") + " " + "Inv Date:" + BillDate.Trim() + NL;
                    StopPrint = StopPrint + Mid(Address3.Trim(), 40, "L") + " " + Mid(("Ph :" + Phone).Trim(), 40, "L") + " " + "DLic. No. :" + DrugLicNo + NL;
                    StopPrint = StopPrint + LineCtrl;

                    StopPrint = StopPrint + "SL.    MRP   Item Name                        Qty     Rate      Total" + NL;
                    StopPrint = StopPrint + LineCtrl;
                    // The count restarts at 1 for the row printed after the header.
                    itemcount = 1;
                }
                BatchNoAndSlNo = dMainRow["Slno"].ToString();
                ItemMrp = dMainRow["MRP"].ToString();
                TaxPer = dMainRow["TaxPer"].ToString();
                Rate = dMainRow["InputRate"].ToString();
                

                SchemeQty = dMainRow["Qty"].ToString();

                
               
       

                // Unlike PrintBill, the Total column here takes the LineTotal column directly.
                LineTotal = dMainRow["LineTotal"].ToString();
             
                // Free and replacement quantities are still parsed and suffixed, though this row
                // layout does not include them.
                if (Convert.ToDouble(dMainRow["FreeQty"].ToString()) != 0)
                    FreeQty = dMainRow["FreeQty"].ToString() + "F";
                else
                    FreeQty = string.Empty;

                if (Convert.ToDouble(dMainRow["RplQty"].ToString()) != 0)
                    ExpDate = dMainRow["RplQty"].ToString() + "R";
                else
                    ExpDate = string.Empty;

                ItemName = dMainRow["ItemName"].ToString();

                // Widths 3, 7, 30, 5, 8 and 8 with single spaces between them make a 65-character
                // row. A quantity longer than five characters is cut, not widened.
                BatchNoAndSlNo = ((Mid(BatchNoAndSlNo.ToString(), 3, "L") + Mid(ItemMrp.ToString(), 7, "R") + " " + Mid(ItemName.ToString(), 30, "L") +
                    " " + Mid(SchemeQty.ToString(), 5, "R") + " " + Mid(Rate.ToString(), 8, "R") + " " + Mid(LineTotal.ToString(), 8, "R")));

                // Each row carries its own ESC and SI prefix before the formatted text.
                StopPrint = StopPrint + "\x1B" + "\x000F" + BatchNoAndSlNo + NL;

            }



            // Pads blank lines until the count passes 6.
            while (itemcount <= 6)
            {
                StopPrint = StopPrint + NL;
                itemcount++;
            }


            StopPrint = StopPrint + LineCtrl;
            // Totals are printed two per line, each value in a 12-character field aligned left.
            StopPrint = StopPrint + "Item Total  : " + Mid(ItemTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Service Tax : " + Mid(ServiceTax.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "Vat Amt     : " + Mid(TaxTotal.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Scheme Amt  : " + Mid(LineSchemeTotalAmt.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "Cess Amt    : " + Mid(CessAmt.ToString("0.00"), 12, "L") + FillString(" ", 24) + "Discount Tot: " + Mid(LineDiscountTotalAmt.ToString("0.00"), 12, "L") + NL;
            // Calls this class's TOWORDS, which appends "Only" to the words built by
            // NumberToWords.
            StopPrint = StopPrint + "\x0012" + "Total  : Rs " + Left(TOWORDS(Convert.ToInt32(GrandTotal)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + GrandTotal.ToString("0.00"), 12, "L") + NL;
            StopPrint = StopPrint + "\x000F" + LineCtrl;
            StopPrint = StopPrint + "Declaration : Certified that all particulars shown in the above tax invoice are true and correct and that my/our registration under " + NL;
            StopPrint = StopPrint + "KVAT ACT 2003 is valid as on the date of this bill" + NL;
            StopPrint = StopPrint + "E+OE Goods once Sold wil not be taken back." + NL;
            // A single space with no line break, so the signature text continues on the same line.
            StopPrint = StopPrint + " ";
            StopPrint = StopPrint + "\x0012" + "Received in good condition      Party Signature   For " + FirmName + NL;


            StopPrint = StopPrint + "\x000C";//Page Closure Eject
            StopPrint = StopPrint + "\x1B" + "@";
            // The job goes to the default printer and is then written over the disk copy.
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, StopPrint);
            WriteToFile(StopPrint);
        }



        /// <summary>
        /// Prints a journal voucher on a single page. The header gives series, number, date,
        /// narration and net amount; each line row gives a ledger with its debit and credit
        /// amounts. After the narration, the method adds blank lines until the count of ledger rows
        /// and blank lines reaches nine. It has no page-break logic, so a long voucher simply
        /// continues on the printer.
        /// </summary>
        public void PrintJournal(long JournalId = 0)
        {
            string VoucherSeries = string.Empty;
            string VoucherNo = string.Empty;
            string TransactionDate = string.Empty;
            string LedgerName = string.Empty;
            string DebitAmount = string.Empty;
            string CreditAmount = string.Empty;
            string Narration = string.Empty;
            double TotalAmount = 0;
            string LineDetails = string.Empty;
            // A 137-character separator, the same as the wide documents.
            string LineCtrl = FillString("-", 136) + NL;


            System.Data.DataSet ds = new System.Data.DataSet();
            // The header table needs trnDate and NetAmt; the line table needs LedgerName,
            // DebitAmount and CreditAmount.
            ds = GetData.GetPrnJournalVoucher(JournalId);

            if (ds.Tables.Count > 1)
            {
                // As in the other methods, the last header row's values are the ones printed.
                foreach (System.Data.DataRow dMainRow in ds.Tables[0].Rows)
                {
                    VoucherSeries = dMainRow["Series"].ToString();
                    // The voucher number is kept as text, so its leading zeros survive, unlike the
                    // other documents.
                    VoucherNo = dMainRow["Vno"].ToString();
                    TransactionDate = dMainRow["trnDate"].ToString();
                    LedgerName = dMainRow["LedgerName"].ToString();
                    Narration = dMainRow["Narration"].ToString();
                    // The net amount is printed as the total and converted to words.
                    TotalAmount = Convert.ToDouble(dMainRow["NetAmt"].ToString());

                }

            }

            // The job opens with ESC A, VT and a line break and then the length code, instead of
            // the ESC @ reset the other documents start with.
            LineDetails = LineDetails + "\x1B" + ((char)(65)) + "\x000B" + NL;
            LineDetails = LineDetails + "\x1B" + ((char)(67)) + (char)(0) + (char)6;
            LineDetails = LineDetails + "\x1B" + ((char)(69)) + "\x000E" + Aligntext(FirmName, "CENTER", "BIG", 60) + "\x1B" + ((char)(70)) + "\x000F" + NL;
            LineDetails = LineDetails + Aligntext(DoorNo + " , " + Street + " , " + City + " , " + District + " , " + State, "CENTER", "SMALL", 60) + NL;
            LineDetails = LineDetails + Aligntext("Phone:" + Phone1 + Phone2 + Phone3, "CENTER", "SMALL", 60) + NL;
            // Date, series and number are joined on one centred line under the firm's address.
            LineDetails = LineDetails + Aligntext("Journal Voucher Dated :" + TransactionDate + "   Voucher No. :" + VoucherSeries.ToString().Trim() + " " + VoucherNo.ToString().Trim(), "CENTER", "SMALL", 60) + NL;
            LineDetails = LineDetails + LineCtrl;
            // Headings for the particulars, debit and credit columns.
            LineDetails = LineDetails + "             Particular                                            Debit                   Credit     " + NL;

            int itemcount;
            itemcount = 0;
            LineDetails = LineDetails + LineCtrl;
            string BatchNoAndSlNo;
            // Every line row is printed on the same page; no limit is checked inside this loop.
            foreach (System.Data.DataRow dMainRow in ds.Tables[1].Rows)
            {

                // The count of ledger rows is kept only to work out the blank padding after the
                // narration.
                itemcount = itemcount + 1;
                BatchNoAndSlNo = "";
                // Each row is 12 spaces of indent, the ledger name cut or padded to 50, then debit
                // and credit amounts each aligned right in 10 characters, 84 characters in total.
                BatchNoAndSlNo = "            " + Mid(dMainRow["LedgerName"].ToString(), 50, "L") + " " +
                Mid(dMainRow["DebitAmount"].ToString(), 10, "R") + " " +
                Mid(dMainRow["CreditAmount"].ToString(), 10, "R") + NL;

                LineDetails = LineDetails + BatchNoAndSlNo;
            }


            LineDetails = LineDetails + LineCtrl;
            // The narration is printed after the separator that closes the ledger rows.
            LineDetails = LineDetails + "Narration :" + Narration + NL;

            // One blank line always follows the narration, before any padding.
            LineDetails = LineDetails + NL;
            // The loop runs from the row count up to 8. With 3 ledger rows it adds 6 lines holding
            // a single space, and with 9 or more rows it adds none.
            for (; itemcount <= 8; itemcount++)
            {
                LineDetails = LineDetails + " " + NL;
            }




            LineDetails = LineDetails + LineCtrl;
            // The net amount is rounded to an integer for the words, and the words are padded to
            // 53 characters.
            LineDetails = LineDetails + "\x0012" + "Total  : Rs " + Left(Util.TOWORDS(Convert.ToInt32(TotalAmount)) + FillString(" ", 53), 53) + Mid(FillString(" ", 15) + TotalAmount.ToString("0.00"), 12, "L") + NL;
            LineDetails = LineDetails + "\x000F" + LineCtrl;
            LineDetails = LineDetails + " " + NL;
            LineDetails = LineDetails + NL;
            // The signature caption is indented with spaces toward the right edge.
            LineDetails = LineDetails + "\x0012" + "                                                                       Signature" + NL;

            LineDetails = LineDetails + NL;
            LineDetails = LineDetails + NL;

            LineDetails = LineDetails + "\x000C";//Page Closure Eject
            LineDetails = LineDetails + "\x1B" + "@";
            // The default printer is used here too, and the job is then written over the disk
            // copy.
            PrinterSettings settings = new PrinterSettings();
            RawPrinterHelper.SendStringToPrinter(settings.PrinterName, LineDetails);
            WriteToFile(LineDetails);

        }


        /// <summary>
        /// Fits a string to a fixed width for column layouts. A string no longer than the width is
        /// trimmed and then padded: on the right for "L" and on the left for "R". A longer string
        /// is cut to its first length characters without trimming. "C" pads on the left only to
        /// half the width, so Mid("ab", 10, "C") gives "   ab". Any other alignment code returns an
        /// empty string, and a null input throws.
        /// </summary>
        private string Mid(string Str, int length, string Alignment = "L")
        {
            string TmpMid = string.Empty;
            // The length test is made before trimming, so leading or trailing spaces can push a
            // value into the cutting branch.
            if (Str.Length <= length)
            {
                if (Alignment == "L")
                {
                    // Trimming before padding means " 12" and "12" give the same field.
                    TmpMid = Str.Trim().PadRight(length, ' ');
                }
                else if (Alignment == "R")
                {
                    // Right alignment is used for amounts, so the decimal places line up in a
                    // column.
                    TmpMid = Str.Trim().PadLeft(length, ' ');
                }
                else if (Alignment == "C")
                {
                    // The pad target is length/2, so the result is half the requested width.
                    TmpMid = Str.Trim().PadLeft((length / 2), ' ');
                }
            }
            else
            {
                // Cutting keeps the first characters, so for a long amount the digits on the right
                // are the ones lost.
                TmpMid = Str.Substring(0, length);
            }

            return TmpMid;
        }

        /// <summary>
        /// Returns the first length characters, or the whole string when it is shorter, so it never
        /// throws for lengths that are too long.
        /// </summary>
        private string Left(string str, int length)
        {
            return str.Substring(0, Math.Min(length, str.Length));
        }

        /// <summary>
        /// Returns the last count characters of the text; a count larger than the text's length
        /// makes Substring throw.
        /// </summary>
        private string Right(string text, int count)
        {
            string result = string.Empty;
            return text.Substring(text.Length - count);
        }

        /// <summary>
        /// Repeats text count/text.Length + 1 times. FillString("-", 136) gives 137 dashes and
        /// FillString(" ", 5) gives 6 spaces. A negative count gives an empty string, because the
        /// loop test fails at once.
        /// </summary>
        private string FillString(string text, int count)
        {


            StringBuilder builder = new StringBuilder();
            // Integer division rounds down, so for a two-character text and a count of 5 the loop
            // runs 3 times and gives 6 characters.
            for (int i = 0; i <= (count / text.Length); i++)
            {
                builder.Append(text);
            }
            return builder.ToString();
        }

        /// <summary>
        /// Builds a padded line for the headers. The width is PWidth for SMALL, half of it for
        /// MEDIUM and a quarter for BIG, which matches a wider character size. LEFT and RIGHT pad
        /// to the width minus the text length; CENTER pads to the width minus half the length.
        /// FillString adds one extra space in every case. Any other alignment or font name returns
        /// an empty string.
        /// </summary>
        private string Aligntext(string Mprintstring, string Maligntype, string FontType, int PWidth = 60)
        {
            string Malignspace = "";
            // Trimming first means the padding is worked out from the visible text only.
            Mprintstring = Mprintstring.Trim();
            switch (Maligntype)
            {
                // For LEFT and RIGHT the padding uses the full text length, so "ABC" with SMALL at
                // width 60 gets 58 spaces, because FillString turns 57 into 58.
                case "LEFT":

                    if (FontType == "SMALL")
                    {
                        // Text longer than the width makes the count negative, so no padding is
                        // added and the text is returned as it is.
                        Malignspace = Mprintstring + FillString(" ", PWidth - Mprintstring.Length);
                        return Malignspace;
                    }

                    else if (FontType == "MEDIUM")
                    {
                        // MEDIUM halves the width before the text length is subtracted.
                        Malignspace = Mprintstring + FillString(" ", (PWidth / 2) - Mprintstring.Length);
                        return Malignspace;
                    }
                    else if (FontType == "BIG")
                    {
                        // BIG uses a quarter of the width, so at 60 only 15 columns are counted.
                        Malignspace = Mprintstring + FillString(" ", (PWidth / 4) - Mprintstring.Length);
                        return Malignspace;
                    }
                    break;
                // The RIGHT cases put the padding before the text and use the same width rules as
                // LEFT.
                case "RIGHT":
                    if (FontType == "SMALL")
                    {

                        Malignspace = FillString(" ", PWidth - Mprintstring.Length) + Mprintstring;
                        return Malignspace;
                    }
                    else if (FontType == "MEDIUM")
                    {
                        Malignspace = FillString(" ", (PWidth / 2) - Mprintstring.Length) + Mprintstring;
                        return Malignspace;
                    }
                    else if (FontType == "BIG")
                    {
                        Malignspace = FillString(" ", (PWidth / 4) - Mprintstring.Length) + Mprintstring;
                        return Malignspace;
                    }
                    break;
                // CENTER subtracts only half the text length from the width, so the padding is
                // what moves the text inward.
                case "CENTER":
                    if (FontType == "SMALL")
                    {
                        // For "ABC" with SMALL at width 60, 3/2 is 1 and 60 - 1 = 59, so
                        // FillString adds 60 spaces before the text.
                        Malignspace = FillString(" ", PWidth - (Mprintstring.Length / 2)) + Mprintstring;
                        return Malignspace;
                    }
                    else if (FontType == "MEDIUM")
                    {
                        Malignspace = FillString(" ", (PWidth / 2) - (Mprintstring.Length / 2)) + Mprintstring;
                        return Malignspace;
                    }
                    else if (FontType == "BIG")
                    {
                        // For "ABC" with BIG at width 60, 15 - 1 = 14, so FillString adds 15
                        // spaces.
                        Malignspace = FillString(" ", (PWidth / 4) - (Mprintstring.Length / 2)) + Mprintstring;
                        return Malignspace;
                    }
                    break;
                // An alignment name that is not recognised falls through to return the empty
                // string.
                default:
                    break;
            }
            // Reached only when the font name is not SMALL, MEDIUM or BIG, so the result is empty.
            return Malignspace;

        }

        /// <summary>
        /// Appends "Only" to the words for a whole number; for example, 45 gives " Forty Five
        /// Only". Zero or a negative number gives " Only".
        /// </summary>
        public string TOWORDS(int Num)
        {
            return NumberToWords(Num) + "Only";
        }

        /// <summary>
        /// Writes a whole number in words using the Indian grouping of hundreds, thousands, lakhs
        /// and crores, by recursion. Each call begins with a space, and each range test adds its
        /// part. For example, 1234 becomes NumberToWords(1), then " Thousand ", then
        /// NumberToWords(234), which produces runs of more than one space between the words.
        /// Numbers below 1 return a single space.
        /// </summary>
        private string NumberToWords(int Num)
        {
            // Index 0 is empty so that tens such as 30 add nothing after "Thirty ".
            string[] lowlimit = {"", "One ", "Two ", "Three ", "Four ", "Five ", "Six ", "Seven ",  
            "Eight ", "Nine ", "Ten ", "Eleven ", "Twelve ", "Thirteen ","Fourteen ", "Fifteen ", 
            "Sixteen ", "Seventeen ", "Eighteen ", "Nineteen "};
            string[] upperTen = {"","","Twenty ", "Thirty ", "Forty ", "Fifty ", "Sixty ", "Seventy ", 
            "Eighty ", "Ninety "};
            // The leading space is part of every result, including the empty result for 0.
            string ret = " ";
            // Numbers from 1 to 19 are looked up directly, each word ending with a space.
            if (Num >= 1 && Num < 20)
            {
                ret += lowlimit[Num];
            }
            // Tens word plus units word: 45 gives upperTen[4] "Forty " and lowlimit[5] "Five ".
            if (Num >= 20 && Num <= 99)
            {
                ret += upperTen[Num / 10] + lowlimit[Num % 10];
            }
            // 234 becomes the words for 2, then " Hundred ", then the words for 34.
            if (Num >= 100 && Num <= 999)
            {
                ret += NumberToWords(Num / 100) + " Hundred " + NumberToWords(Num % 100);
            }
            // The thousands range goes up to 99999, so 99999 reads as "Ninety Nine Thousand"
            // followed by the words for 999.
            if (Num >= 1000 && Num <= 99999)
            {
                ret += NumberToWords(Num / 1000) + " Thousand " + NumberToWords(Num % 1000);
            }
            // From one lakh (100000) to 9999999: 250000 becomes the words for 2, then " Lac ",
            // then the words for 50000.
            if (Num >= 100000 && Num <= 9999999)
            {
                ret += NumberToWords(Num / 100000) + " Lac " + NumberToWords(Num % 100000);
            }
            // Ten million and above is split into crores and the remainder, so 12000000 gives one
            // crore and twenty lakh.
            if (Num >= 10000000)
            {
                ret += NumberToWords(Num / 10000000) + " Crore " + NumberToWords(Num % 10000000);
            }
            // Only one range test matches for a given number, so each call adds at most one part
            // to the leading space.
            return ret;
        }




        /// <summary>
        /// Overwrites c:\TestPrint.txt with the last job's text followed by a line break.
        /// Access-denied and I/O errors are swallowed, so a failed write does not stop printing;
        /// other exception types still propagate.
        /// </summary>
        public void WriteToFile(string Content)
        {

            try
            {
                // File.CreateText creates the file or truncates an existing one, so only the
                // latest job is kept.
                using (System.IO.StreamWriter outputFile = System.IO.File.CreateText("c:" + @"\TestPrint.txt"))
                {
                    // WriteLine adds a final line break after the content; the using block closes
                    // the file even if the write throws.
                    outputFile.WriteLine(Content);
                }
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }


        /// <summary>
        /// Collects the LineContent of every template row tagged #LABLECONF#, in table order, each
        /// followed by a line break, to form the start of a label job. If no row has that tag, the
        /// result is empty.
        /// </summary>
        public string LablePrintHeader(System.Data.DataTable BarcodeTemplateDef)
        {

            string TmpLabelHeaderStr = string.Empty;

            BarcodeLabelTemplateParameters BarcodeTemplateDefPara = new BarcodeLabelTemplateParameters();

            // Every template row is read, but only the tag decides whether it becomes part of the
            // header.
            foreach (System.Data.DataRow dMainRow in BarcodeTemplateDef.Rows)
            {
                // A direct bool cast needs a real boolean in the column; DBNull makes it throw
                // InvalidCastException.
                BarcodeTemplateDefPara.IsData = (bool)dMainRow["IsData"];
                BarcodeTemplateDefPara.IsText = (bool)dMainRow["IsText"];
                BarcodeTemplateDefPara.TextContent = dMainRow["TextContent"].ToString().Trim();
                BarcodeTemplateDefPara.LineContent = dMainRow["LineContent"].ToString().Trim();
                BarcodeTemplateDefPara.LineContentName = dMainRow["LineContentName"].ToString().Trim();

                // The tag is compared after trimming, so padded tags in the table still match.
                if (BarcodeTemplateDefPara.LineContentName.Trim() == "#LABLECONF#")
                {
                    TmpLabelHeaderStr = TmpLabelHeaderStr + BarcodeTemplateDefPara.LineContent + NL;
                }
            }

            // The header is built again on every batch and gives the same text each time for the
            // same template table.
            return TmpLabelHeaderStr;
        }


        /// <summary>
        /// Gathers the LineContent of every row tagged #NOOFCOPIES#, in table order, to close each
        /// label job; with no such row it returns an empty string.
        /// </summary>
        public string LablePrintFooter(System.Data.DataTable BarcodeTemplateDef)
        {

            string TmpLablePrintFooterStr = string.Empty;

            BarcodeLabelTemplateParameters BarcodeTemplateDefPara = new BarcodeLabelTemplateParameters();

            foreach (System.Data.DataRow dMainRow in BarcodeTemplateDef.Rows)
            {
                BarcodeTemplateDefPara.IsData = (bool)dMainRow["IsData"];
                BarcodeTemplateDefPara.IsText = (bool)dMainRow["IsText"];
                BarcodeTemplateDefPara.TextContent = dMainRow["TextContent"].ToString().Trim();
                BarcodeTemplateDefPara.LineContent = dMainRow["LineContent"].ToString().Trim();
                BarcodeTemplateDefPara.LineContentName = dMainRow["LineContentName"].ToString().Trim();

                // Exact comparison on the trimmed tag, as in the header builder.
                if (BarcodeTemplateDefPara.LineContentName == "#NOOFCOPIES#")
                {
                    TmpLablePrintFooterStr = TmpLablePrintFooterStr + BarcodeTemplateDefPara.LineContent + NL;
                }
            }

            return TmpLablePrintFooterStr;
        }

        /// <summary>
        /// Returns a new table with every label row whose Slno is above StartingFlg, so each batch
        /// starts after the labels already printed. CopyToDataTable throws
        /// InvalidOperationException when no row matches.
        /// </summary>
        System.Data.DataTable GetItemBatchWise(System.Data.DataTable ItemData, int StartingFlg)
        {
            System.Data.DataTable tmpdt = new System.Data.DataTable();

            // The quoted number is converted to the integer type of the Slno column by the
            // DataTable expression engine.
            tmpdt = ItemData.Select("Slno > '" + StartingFlg.ToString() + "'").CopyToDataTable();
            return tmpdt;
        }

        /// <summary>
        /// Returns a new table made from the template rows that pass the LineContentName filter;
        /// PrintLabel walks it once per batch to build the label body.
        /// </summary>
        System.Data.DataTable GetLblTemplateBody(System.Data.DataTable BarcodeTemplateDef)
        {
            System.Data.DataTable tmpdt = new System.Data.DataTable();

            // CopyToDataTable throws when the selection is empty, so the template must have at
            // least one row that passes.
            tmpdt = BarcodeTemplateDef.Select("LineContentName <> '#LABLECONF#' Or LineContentName <> '#NOOFCOPIES#'").CopyToDataTable();

            return tmpdt;

        }


        /// <summary>
        /// Prints labels in batches. Each pass takes the header lines, then walks the template
        /// body: text rows print their fixed text, and each placeholder row takes the next unused
        /// value of its own column from the remaining labels. The footer lines follow. Each batch
        /// is sent as its own job, after which the start number moves on by NoLabelsPerPrint. For
        /// example, 7 labels at 3 per print give three jobs starting after Slno 0, 3 and 6, with
        /// the count going 7, 4, 1, then -2.
        /// </summary>
        public void PrintLabel(System.Data.DataTable ItemData, int NoLabelsPerPrint, int BarcodeTemplateId, int TotalNoOfLabels)
        {

            System.Data.DataTable BarcodeTemplateDef = new System.Data.DataTable();
            System.Data.DataTable tmpdtbatchno = new System.Data.DataTable();
            System.Data.DataTable LblTemplateBody = new System.Data.DataTable();


            // Reused for each body row; every field is overwritten before it is read.
            BarcodeLabelTemplateParameters BarcodeTemplateDefPara = new BarcodeLabelTemplateParameters();

            // The highest Slno already printed; rows above it are the ones offered to the next
            // batch.
            int StartingFlg = 0;
            string TmpLabelHeaderStr = string.Empty;
            string TmpLabelFooterStr = string.Empty;
            string TmpLabelBodyStr = string.Empty;
            string PrintStr = string.Empty;


            // The template table supplies header, body and footer rows, and the same table is used
            // for every batch.
            BarcodeTemplateDef = GetData.GetBarcodeTemplateDef(BarcodeTemplateId);



            // The body rows are selected once, before the loop, and reused for every batch.
            LblTemplateBody = GetLblTemplateBody(BarcodeTemplateDef);

            // Runs while labels remain; the final batch can hold fewer labels than
            // NoLabelsPerPrint, and its leftover placeholders print "0000".
            while (TotalNoOfLabels > 0)
            {

                // The header text is built again for each job, because every batch is sent
                // separately.
                TmpLabelHeaderStr = LablePrintHeader(BarcodeTemplateDef);

                // Values are blanked in this new table as they are used, which leaves the caller's
                // ItemData as it was for later batches.
                tmpdtbatchno = GetItemBatchWise(ItemData, StartingFlg);

                // Template rows are processed in table order, so the first #CODEVALUE# row takes
                // the lowest remaining Slno, the next one takes the next, and so on.
                foreach (System.Data.DataRow dMainRow in LblTemplateBody.Rows)
                {
                    BarcodeTemplateDefPara.IsData = (bool)dMainRow["IsData"];
                    BarcodeTemplateDefPara.IsText = (bool)dMainRow["IsText"];
                    BarcodeTemplateDefPara.TextContent = dMainRow["TextContent"].ToString().Trim();
                    BarcodeTemplateDefPara.LineContent = dMainRow["LineContent"].ToString().Trim();
                    BarcodeTemplateDefPara.LineContentName = dMainRow["LineContentName"].ToString().Trim();


                    // Placeholder rows are handled here; text rows go to the else branch, which
                    // prints the fixed TextContent.
                    if (BarcodeTemplateDefPara.IsText == false)
                    {
                        // For example, with remaining labels 4 to 7, the first #CODEVALUE# row
                        // writes label 4's barcode and blanks it, so a second #CODEVALUE# row
                        // writes label 5's.
                        if (BarcodeTemplateDefPara.LineContentName == "#CODEVALUE#")
                        {
                            // Counts rows whose barcode has not yet been used in this batch; when
                            // there are none, the placeholder falls back to "0000".
                            if (tmpdtbatchno.Select("Barcode <> ''").Count() > 0)
                            {
                                // The lowest Slno that still has a barcode is the next label to
                                // fill.
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "Barcode <> ''").ToString());

                                // Normally one row matches, because Slno values are unique in the
                                // table PrintBarcode builds; each match adds one quoted line.
                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno= '" + MinVal + "' And Barcode <> ''").CopyToDataTable().Rows)
                                {
                                    // The value is wrapped in double quotes after the row's
                                    // printer command text.
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["Barcode"] + "\"" + NL;
                                }
                                // Blanking this field marks the label's barcode as used. The cast
                                // needs Slno to be an int column, as PrintBarcode creates it.
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["Barcode"] = "";

                            }
                            else
                            {
                                // When the batch has no barcodes left, the literal "0000" is
                                // printed in quotes in its place.
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }
                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#CODETEXT#")
                        {
                            // The barcode text uses its own column, so the printed code and its
                            // text line each advance through the labels on their own.
                            if (tmpdtbatchno.Select("BarcodeText <> ''").Count() > 0)
                            {
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "BarcodeText <> ''").ToString());

                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno= '" + MinVal + "' And BarcodeText <> ''").CopyToDataTable().Rows)
                                {
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["BarcodeText"] + "\"" + NL;
                                }
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["BarcodeText"] = "";

                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }
                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#ITEMNAME#")
                        {
                            // Item names are taken in Slno order and blanked after use, just like
                            // barcodes.
                            if (tmpdtbatchno.Select("ItemName <> ''").Count() > 0)
                            {
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "ItemName <> ''").ToString());

                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno= '" + MinVal + "' And ItemName <> ''").CopyToDataTable().Rows)
                                {
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["ItemName"] + "\"" + NL;
                                }
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["ItemName"] = "";

                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }
                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#MRPVALUE#")
                        {
                            // MRP values are strings already formatted with two decimals by
                            // PrintBarcode, so they print as, for example, "12.50".
                            if (tmpdtbatchno.Select("MRP <> ''").Count() > 0)
                            {
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "MRP <> ''").ToString());

                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno= '" + MinVal + "' And MRP <> ''").CopyToDataTable().Rows)
                                {
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["MRP"] + "\"" + NL;
                                }
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["MRP"] = "";
                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }
                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#SPLRATEVALUE#")
                        {
                            // The #SPLRATEVALUE# placeholder reads the SelPrice column and
                            // consumes its values in the same way.
                            if (tmpdtbatchno.Select("SelPrice <> ''").Count() > 0)
                            {
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "SelPrice <> ''").ToString());

                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno='" + MinVal + "' And SelPrice <> ''").CopyToDataTable().Rows)
                                {
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["SelPrice"] + "\"" + NL;
                                }
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["SelPrice"] = "";
                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }

                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#EXPDATEVALUE#")
                        {
                            // Expiry dates are printed exactly as the caller supplied them, after
                            // trimming.
                            if (tmpdtbatchno.Select("ExpydDate <> ''").Count() > 0)
                            {
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "ExpydDate <> ''").ToString());
                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno='" + MinVal + "' And ExpydDate <> ''").CopyToDataTable().Rows)
                                {
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["ExpydDate"] + "\"" + NL;
                                }
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["ExpydDate"] = "";
                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }

                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#PKDDATEVALUE#")
                        {
                            // Packed dates follow the same rule of taking the lowest unused label
                            // and then blanking it.
                            if (tmpdtbatchno.Select("PckdDate <> ''").Count() > 0)
                            {
                                int MinVal = Convert.ToInt32(tmpdtbatchno.Compute("min(Slno)", "PckdDate <> ''").ToString());
                                foreach (System.Data.DataRow dliveRow in tmpdtbatchno.Select("Slno='" + MinVal + "' And PckdDate <> ''").CopyToDataTable().Rows)
                                {
                                    TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + (string)dliveRow["PckdDate"] + "\"" + NL;
                                }
                                tmpdtbatchno.AsEnumerable().Where(r => ((int)r["Slno"]).Equals(MinVal)).First()["PckdDate"] = "";

                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"0000\"" + NL;
                            }
                        }

                        else if (BarcodeTemplateDefPara.LineContentName == "#HELPLINE#")
                        {
                            // Prints "Cust Care :" followed by Phone1, which has no leading comma,
                            // inside quotes.
                            TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"Cust Care :" + Phone1 + "\"" + NL;
                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#FIRMNAME#")
                        {
                            // Blank TextContent falls back to the firm name; otherwise the
                            // template's own text is printed.
                            if (BarcodeTemplateDefPara.TextContent.Trim() == "")
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + FirmName + "\"" + NL;
                            }
                            else
                            {
                                TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + BarcodeTemplateDefPara.TextContent + "\"" + NL;
                            }
                        }
                        else if (BarcodeTemplateDefPara.LineContentName == "#CODEPAGE#")
                        {
                            // The command line is printed as it stands, with no quoted value after
                            // it.
                            TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + NL;
                        }
                    }
                    else
                    {
                        // Text rows print their fixed text in quotes after the command, with the
                        // same text on every label.
                        TmpLabelBodyStr = TmpLabelBodyStr + BarcodeTemplateDefPara.LineContent + "\"" + BarcodeTemplateDefPara.TextContent + "\"" + NL;
                    }

                }

                // Moves the start past the labels this batch was meant to cover, so the next
                // batch's table begins after them.
                StartingFlg = StartingFlg + NoLabelsPerPrint;
                // Counting down by the batch size ends the loop once all labels have been covered.
                TotalNoOfLabels = TotalNoOfLabels - NoLabelsPerPrint;
                // The order is header, then body, then footer; the footer is built fresh from the
                // template for each job.
                PrintStr = PrintStr + TmpLabelHeaderStr;
                PrintStr = PrintStr + TmpLabelBodyStr;
                PrintStr = PrintStr + LablePrintFooter(BarcodeTemplateDef);

                // Each batch goes to the system's default printer, which PrinterSettings names.
                PrinterSettings settings = new PrinterSettings();
                RawPrinterHelper.SendStringToPrinter(settings.PrinterName, PrintStr);

                // The disk copy is overwritten for every batch, so only the last batch's text
                // remains there.
                WriteToFile(PrintStr);
                // Clearing the builders keeps text from one batch out of the next.
                PrintStr = string.Empty;
                TmpLabelHeaderStr = string.Empty;
                TmpLabelFooterStr = string.Empty;
                TmpLabelBodyStr = string.Empty;

            }


        }



        /// <summary>
        /// Turns item rows with a Qty into one typed row per physical label, numbered from 1 in
        /// item order, then passes them to PrintLabel with the template's labels-per-print count.
        /// For example, an item with Qty 2 followed by one with Qty 1 gives Slno 1 and 2 for the
        /// first item and Slno 3 for the second, and a total of 3 labels.
        /// </summary>
        public void PrintBarcode(System.Data.DataTable ItemData, int BarcodeTemplateId)
        {
            System.Data.DataTable ItemDataTable = new System.Data.DataTable();

            int ItemQty = 0;
            int NoOfLabelsPerPrint = 0;
            int TotalNoOfLabels = 0;
            int Slno = 0;


            // Sum(Qty) over all rows gives the label total; the result is turned to text and
            // parsed as an Int32, so a fractional sum fails to parse.
            TotalNoOfLabels = System.Convert.ToInt32(ItemData.Compute("Sum(Qty)", "").ToString());

            // The number of labels printed per job comes from the template settings.
            NoOfLabelsPerPrint = GetData.GetLabelsPerPrint(BarcodeTemplateId);

            // Slno must be a typed int, because PrintLabel casts it to int when it blanks values
            // that have been used.
            ItemDataTable.Columns.Add("Slno", typeof(int));
            ItemDataTable.Columns.Add("ItemName", typeof(string));
            ItemDataTable.Columns.Add("MRP", typeof(string));
            ItemDataTable.Columns.Add("SelPrice", typeof(string));
            ItemDataTable.Columns.Add("Barcode", typeof(string));
            ItemDataTable.Columns.Add("BarcodeText", typeof(string));
            ItemDataTable.Columns.Add("PckdDate", typeof(string));
            ItemDataTable.Columns.Add("ExpydDate", typeof(string));

            // Numbering starts at 1 and keeps running across items, so each label has a unique
            // Slno.
            Slno = 1;
            foreach (System.Data.DataRow dMainRow in ItemData.Rows)
            {
                // Qty is parsed as an integer after trimming; a decimal value such as "2.5" throws
                // FormatException.
                ItemQty = Convert.ToInt32(dMainRow["Qty"].ToString().Trim());

                // Adds one row per unit; a Qty of zero or less adds no row.
                while (ItemQty > 0)
                {
                    System.Data.DataRow dr = ItemDataTable.NewRow();
                    dr["Slno"] = Slno;
                    dr["ItemName"] = dMainRow["ItemName"].ToString().Trim();
                    // Prices are parsed and stored as text with two decimals, so 12.5 becomes
                    // "12.50".
                    dr["MRP"] = Convert.ToDouble(dMainRow["MRP"].ToString().Trim()).ToString("0.00");
                    dr["SelPrice"] = Convert.ToDouble(dMainRow["SelPrice"].ToString().Trim()).ToString("0.00");
                    // Going through Int64 drops leading zeros, so "000123" is stored as "123"; a
                    // barcode that is not numeric throws.
                    dr["Barcode"] = Convert.ToInt64(dMainRow["Barcode"].ToString().Trim());
                    // The same number fills the text column, which PrintLabel uses for #CODETEXT#
                    // lines.
                    dr["BarcodeText"] = Convert.ToInt64(dMainRow["Barcode"].ToString().Trim());
                    // Dates are copied as trimmed text, with no parsing.
                    dr["PckdDate"] = dMainRow["PckdDate"].ToString().Trim();
                    dr["ExpydDate"] = dMainRow["ExpydDate"].ToString().Trim();
                    ItemDataTable.Rows.Add(dr);

                    Slno = Slno + 1;
                    ItemQty = ItemQty - 1;
                }
            }


            // The expanded rows, the batch size, the template and the total are all handed on;
            // printing happens inside PrintLabel.
            PrintLabel(ItemDataTable, NoOfLabelsPerPrint, BarcodeTemplateId, TotalNoOfLabels);

        }
    }
}

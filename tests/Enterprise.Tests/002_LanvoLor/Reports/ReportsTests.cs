/*
 * Checks report output as text and values. An export goes from a DataTable through
 * ConvertToRecordset and RecordSetToExcel into an .xls file that NPOI reads back. A label
 * definition table yields header and footer text, and GST invoice fields are changed one at a time
 * with the V checks read after each change.
 */
using System;
using System.Data;
using System.IO;
using LanvoLor;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace Enterprise.Tests.Reports
{
    /// <summary>
    /// The register and report exports, the label print text and the GST row checks.
    /// </summary>
    public class ReportsTests
    {
        [Fact]
        public void Export_writes_title_headings_and_rows_to_the_workbook()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("LedgerName", typeof(string));
            dt.Columns.Add("Amount", typeof(decimal));
            dt.Rows.Add("Bala Traders", 1250.5m);
            dt.Rows.Add("Ravi Stores", 99m);
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);

            new ExcelHelper().RecordSetToExcel(new HUtil().ConvertToRecordset(dt), dir, "Book1.xls", "Sales Register", "From : 01/04/2024", false, true);

            using (FileStream fs = File.OpenRead(Path.Combine(dir, "Book1.xls")))
            {
                ISheet sheet = new HSSFWorkbook(fs).GetSheetAt(0);
                // NPOI counts rows from 0. The title is on row 0, the subtitle on row 1, row 2 is
                // empty, headings are on row 3 and the two data rows are on rows 4 and 5. The
                // decimal comes back as a numeric cell, and the missing row 6 shows nothing is
                // written after the data.
                Assert.Equal("Sales Register", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("From : 01/04/2024", sheet.GetRow(1).GetCell(0).StringCellValue);
                Assert.Equal("Amount", sheet.GetRow(3).GetCell(1).StringCellValue);
                Assert.Equal("Ravi Stores", sheet.GetRow(5).GetCell(0).StringCellValue);
                Assert.Equal(1250.5, sheet.GetRow(4).GetCell(1).NumericCellValue);
                Assert.Null(sheet.GetRow(6));
            }
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Label_job_opens_with_setup_lines_and_closes_with_copies_and_amounts_read_in_words()
        {
            DataTable def = new DataTable();
            def.Columns.Add("IsData", typeof(bool));
            def.Columns.Add("IsText", typeof(bool));
            def.Columns.Add("TextContent", typeof(string));
            def.Columns.Add("LineContent", typeof(string));
            def.Columns.Add("LineContentName", typeof(string));
            // The #LABLECONF# lines form the header in table order and the #NOOFCOPIES# line forms
            // the footer. The #CODEVALUE# data line is in neither.
            def.Rows.Add(false, false, "", "N", "#LABLECONF#");
            def.Rows.Add(true, false, "", "B20,10,0,1,2,4,50,B,", "#CODEVALUE#");
            def.Rows.Add(false, false, "", "q812", "#LABLECONF#");
            def.Rows.Add(false, false, "", "P1", "#NOOFCOPIES#");
            PrintClass prn = new PrintClass();
            string NL = Environment.NewLine;

            Assert.Equal("N" + NL + "q812" + NL, prn.LablePrintHeader(def));
            Assert.Equal("P1" + NL, prn.LablePrintFooter(def));
            // The spacing between words is part of the expected text, so it must match exactly.
            Assert.Equal("  One  Thousand   Two  Hundred  Thirty Four Only", prn.TOWORDS(1234));
        }

        [Fact]
        public void Gst_rows_check_the_gstin_and_the_tax_split_by_state()
        {
            // CompanyInfo.StateName is static, so this value stays set for any later code that
            // reads it.
            HorizonMainClass.CompanyInfo.StateName = "Kerala";
            GSTSalesValidation sale = new GSTSalesValidation { IsRegistered = true };
            sale.GSTIN = "32ABCDE1234F1Z5";
            // The second GSTIN differs only in its fourteenth character, X for Z. The lowercase
            // copy on the purchase side also fails, so the check is case-sensitive.
            Assert.True(sale.VGSTIN);
            sale.GSTIN = "32ABCDE1234F1X5";
            Assert.False(sale.VGSTIN);
            sale.TaxableAmt = 1000;
            sale.CGSTAmt = 89.99;
            sale.SGSTAmt = 90;
            sale.TaxPer = 18;
            // 18% of 1000 is 180, and CGST 89.99 plus SGST 90 is 179.99. That still passes, so a
            // one-paisa shortfall is accepted.
            Assert.True(sale.VTaxvalue);
            sale.StateName = "Tamil Nadu";
            sale.TaxTot = 180;
            sale.IGSTAmt = 0;
            // Tamil Nadu is not the company's Kerala, so the 180 of tax must be IGST: 0 fails and
            // 180 passes.
            Assert.False(sale.VInterState);
            sale.IGSTAmt = 180;
            Assert.True(sale.VInterState);

            GSTPurchaseValidation purchase = new GSTPurchaseValidation { IsRegistered = true };
            purchase.GSTIN = "32abcde1234f1z5";
            Assert.False(purchase.VGSTIN);

            // Paise sums match their total, and tax above the rate is refused.
            sale = new GSTSalesValidation { CompState = "Kerala", StateName = "Kerala", CGSTAmt = 0.1, SGSTAmt = 0.2 };
            // In doubles, 0.1 + 0.2 is 0.30000000000000004, so this passing shows the sum is not
            // compared for exact equality.
            sale.TaxTot = 0.3;
            Assert.True(sale.VTaxvalue);
            sale.IGSTAmt = 0;
            Assert.True(sale.VInterState);
            sale.TaxableAmt = 1000;
            sale.CGSTAmt = 100;
            sale.SGSTAmt = 100;
            sale.TaxPer = 18;
            // CGST 100 plus SGST 100 is 200, more than the 180 that 18% of 1000 allows.
            Assert.False(sale.VTaxvalue);

            purchase = new GSTPurchaseValidation { CompState = "Kerala", StateName = "Kerala", CGSTAmt = 0.1, SGSTAmt = 0.2 };
            purchase.TaxTot = 0.3;
            Assert.True(purchase.VTaxvalue);
            purchase.IGSTAmt = 0;
            Assert.True(purchase.VInterState);
        }
    }
}

/*
 * Reads the first sheet of an Excel workbook into a DataTable through OLE DB, writes an ADODB
 * recordset into a new workbook through Excel interop, and works out the A1-style address of the
 * block of non-empty cells on a sheet. Reading picks the ACE provider for .xlsx files and Jet for
 * any other extension. The interop methods hand the worksheet, workbook, application and each
 * scanned cell to MRCO once they are finished with them.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using _Excel = Microsoft.Office.Interop.Excel;

namespace LanvoLor
{
    class ExcelHelper
    {
        public DataTable exceldata(string filePath)
        {
            int Hnr = 1;
            DataTable dt = new DataTable();

            //header row always true
            string hdr = Hnr != 0 ? "Yes" : "No";
            string strConnection;
            // The extension is cut from the last '.' and lower-cased, so "Report.XLSX" uses ACE
            // while ".xls" or anything else uses Jet; a path with no '.' makes LastIndexOf return
            // -1 and Substring throw.
            if (filePath.Substring(filePath.LastIndexOf('.')).ToLower() == ".xlsx")//works for excel 2007 files
                strConnection = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + filePath + ";Extended Properties=\"Excel 12.0;HDR=" + hdr + ";IMEX=0\"";
            else
                strConnection = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + filePath + ";Extended Properties=\"Excel 8.0;HDR=" + hdr + ";IMEX=0\"";
            OleDbConnection objconn = new OleDbConnection(strConnection);
            objconn.Open();
            // The schema query lists the workbook's tables, and only the first row's name is used,
            // so only that one sheet is read; a workbook with no tables makes Rows[0] throw.
            DataTable dtCOlsSheets = objconn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            string sheetname = dtCOlsSheets.Rows[0]["TABLE_NAME"].ToString();
            // Names ending in "_" are not queried, and the method then returns the empty DataTable
            // created above.
            if (!sheetname.EndsWith("_"))
            {
                OleDbDataAdapter da = new OleDbDataAdapter("SELECT  * FROM [" + sheetname + "]", objconn);
                dt.Locale = CultureInfo.CurrentCulture;
                //fills the excel data into datatable
                da.Fill(dt);
            }
            objconn.Close();
            return dt;
        }

        /// <summary>
        /// Writes the recordset to FileName under FilePath: the title on row 1, the sub title on
        /// row 2, the field names on row 4 and the rows from row 5. ShowExcel leaves the workbook
        /// open in Excel for the user; AutoFit sizes the columns to their contents.
        /// </summary>
        public void RecordSetToExcel(ADODB.Recordset Rs, string FilePath, string FileName, string ReportTitle, string ReportSubTitle, bool ShowExcel, bool AutoFit = false)
        {
            _Excel.Application xlApp = new _Excel.Application();
            _Excel.Workbook xlBook = xlApp.Workbooks.Add();
            _Excel.Worksheet xlSheet = (_Excel.Worksheet)xlBook.Worksheets[1];
            xlSheet.Cells[1, 1] = ReportTitle;
            xlSheet.Cells[2, 1] = ReportSubTitle;
            for (int i = 0; i < Rs.Fields.Count; i++)
                xlSheet.Cells[4, i + 1] = Rs.Fields[i].Name;
            if (Rs.RecordCount > 0)
            {
                // CopyFromRecordset copies from the recordset's current position, so rewinding
                // here makes the output start with the first record on row 5.
                Rs.MoveFirst();
                ((_Excel.Range)xlSheet.Cells[5, 1]).CopyFromRecordset(Rs);
            }
            if (AutoFit)
                xlSheet.Columns.AutoFit();
            xlBook.SaveAs(System.IO.Path.Combine(FilePath, FileName));
            // When shown, Excel and the workbook stay open for the user, but the COM references
            // below are still released.
            if (ShowExcel)
                xlApp.Visible = true;
            else
            {
                xlBook.Close();
                xlApp.Quit();
            }
            MRCO(xlSheet);
            MRCO(xlBook);
            MRCO(xlApp);
        }
      
        /// <summary>
        /// Scans every cell of the used range and returns the address spanning the non-empty cells,
        /// or an empty string when none hold a value or any call throws.
        /// </summary>
        private string GetMinimalUsedRangeAddress(_Excel.Worksheet sheet)
        {
            string result = string.Empty;
            try
            {
                int minRow = 0;
                int minCol = 0;

                _Excel.Range usedRange = sheet.UsedRange;

                _Excel.Range lastRange = usedRange.SpecialCells(
                    _Excel.XlCellType.xlCellTypeLastCell);
                int usedStartRow = lastRange.Row;
                int usedStartCol = lastRange.Column;

                // Starting one past the last cell lets any non-empty cell lower these, while
                // minRow and minCol rise to the largest row and column seen; with values in B3 and
                // D7 the result is "B3:D7".
                int minUsedRow = usedStartRow + 1;
                int minUsedCol = usedStartCol + 1;

                int rowCnt = usedRange.Rows.Count;
                int colCnt = usedRange.Columns.Count;

                for (int row = 1; row <= rowCnt; row++)
                {
                    for (int col = 1; col <= colCnt; col++)
                    {
                        _Excel.Range c = usedRange.Cells[row, col] as _Excel.Range;

                        if (c != null && c.Value != null && !string.IsNullOrEmpty(c.Value.ToString()))
                        {
                            if (c.Row > minRow)
                                minRow = c.Row;
                            if (c.Column > minCol)
                                minCol = c.Column;

                            if (c.Row < minUsedRow)
                                minUsedRow = c.Row;
                            if (c.Column < minUsedCol)
                                minUsedCol = c.Column;
                        }

                        MRCO(c);
                    }
                }

                // These checks only pass once at least one non-empty cell was found, so result
                // stays empty otherwise.
                if (minRow != 0 && minCol != 0 && minUsedRow != usedStartRow + 1 && minUsedCol != usedStartCol + 1)
                {
                    result = Cells2Address(minUsedRow, minUsedCol, minRow, minCol);
                }

                MRCO(lastRange);
                MRCO(usedRange);
            }
            catch (Exception)
            {

            }

            return result;
        }
        private string Cells2Address(int row1, int col1, int row2, int col2)
        {
            return ColNum2Letter(col1) + row1 + ":" + ColNum2Letter(col2) + row2;
        }
        /// <summary>
        /// Converts a 1-based column number to letters; for 28, colNum becomes 27, giving
        /// ColNum2Letter(1) = "A" and ColNum2Letter(2) = "B", so "AB".
        /// </summary>
        private string ColNum2Letter(int colNum)
        {
            if (colNum <= 26)
            {
                return ((char)(colNum + 64)).ToString();
            }
            else
            {
                colNum -= 1;
                return ColNum2Letter(colNum / 26) + ColNum2Letter((colNum % 26 + 1));
            }
        }

        /// <summary>
        /// Ignores null and swallows any release error, so callers can pass each object without
        /// checking it first.
        /// </summary>
        private void MRCO(object obj)
        {
            if (obj == null)
                return;

            try
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
            }
            catch { }
            finally
            {
                obj = null;
            }
        }
    }
}

// Stand-in for the Excel host program's interop API: workbooks kept in memory and written to real .xls/.xlsx files by NPOI; only the members 002 calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlCellType
    {
        xlCellTypeLastCell
    }

    public class Application
    {
        private bool visible;

        public Application()
        {
            Workbooks = new Workbooks();
        }

        public Workbooks Workbooks { get; private set; }

        /// <summary>Showing Excel opens each saved workbook with the program the system has for it.</summary>
        public bool Visible
        {
            get { return visible; }
            set
            {
                visible = value;
                if (value)
                    foreach (Workbook book in Workbooks.Open.Where(b => b.FullName != null))
                        Process.Start(new ProcessStartInfo(book.FullName) { UseShellExecute = true });
            }
        }

        public void Quit()
        {
            Workbooks.Open.Clear();
        }
    }

    public class Workbooks
    {
        internal readonly List<Workbook> Open = new List<Workbook>();

        /// <summary>A new workbook with one empty sheet.</summary>
        public Workbook Add()
        {
            Workbook book = new Workbook(this);
            Open.Add(book);
            return book;
        }
    }

    public class Workbook
    {
        private readonly Workbooks owner;

        internal Workbook(Workbooks owner)
        {
            this.owner = owner;
            Worksheets = new Sheets();
        }

        internal string FullName { get; private set; }

        public Sheets Worksheets { get; private set; }

        /// <summary>Writes the workbook: a .xlsx name gives an Office Open XML workbook, any other an Excel 97-2003 one.</summary>
        public void SaveAs(object Filename)
        {
            string path = Path.GetFullPath(Filename.ToString());
            IWorkbook book = path.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase) ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            for (int i = 1; i <= Worksheets.Count; i++)
                ((Worksheet)Worksheets[i]).WriteTo(book, "Sheet" + i);
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
                book.Write(stream);
            FullName = path;
        }

        public void Close()
        {
            owner.Open.Remove(this);
        }
    }

    /// <summary>The sheets of a workbook; a new workbook has one.</summary>
    public class Sheets
    {
        private readonly List<Worksheet> sheets = new List<Worksheet> { new Worksheet() };

        internal int Count
        {
            get { return sheets.Count; }
        }

        /// <summary>By position, counted from 1.</summary>
        public object this[object Index]
        {
            get { return sheets[Convert.ToInt32(Index) - 1]; }
        }
    }

    public class Worksheet
    {
        internal readonly Dictionary<Tuple<int, int>, object> Values = new Dictionary<Tuple<int, int>, object>();
        internal readonly Dictionary<int, int> Widths = new Dictionary<int, int>();

        /// <summary>Every cell of the sheet; Cells[row, column] counts from 1.</summary>
        public Range Cells
        {
            get { return new Range(this, 1, 1, 1048576, 16384, Range.Kind.Cells); }
        }

        /// <summary>Every column of the sheet.</summary>
        public Range Columns
        {
            get { return Cells.Columns; }
        }

        /// <summary>The smallest block holding every cell that has a value.</summary>
        public Range UsedRange
        {
            get
            {
                if (Values.Count == 0)
                    return new Range(this, 1, 1, 1, 1, Range.Kind.Cells);
                return new Range(this, Values.Keys.Min(k => k.Item1), Values.Keys.Min(k => k.Item2),
                    Values.Keys.Max(k => k.Item1), Values.Keys.Max(k => k.Item2), Range.Kind.Cells);
            }
        }

        internal void WriteTo(IWorkbook book, string name)
        {
            ISheet target = book.CreateSheet(name);
            ICellStyle dateStyle = book.CreateCellStyle();
            dateStyle.DataFormat = book.CreateDataFormat().GetFormat("dd/MM/yyyy");
            foreach (KeyValuePair<Tuple<int, int>, object> entry in Values)
            {
                IRow row = target.GetRow(entry.Key.Item1 - 1) ?? target.CreateRow(entry.Key.Item1 - 1);
                ICell cell = row.CreateCell(entry.Key.Item2 - 1);
                object value = entry.Value;
                if (value is DateTime)
                {
                    cell.SetCellValue((DateTime)value);
                    cell.CellStyle = dateStyle;
                }
                else if (value is bool)
                    cell.SetCellValue((bool)value);
                else if (value is string || value is char || value is Guid)
                    cell.SetCellValue(value.ToString());
                else if (value is IConvertible)
                    cell.SetCellValue(Convert.ToDouble(value));
                else
                    cell.SetCellValue(value.ToString());
            }
            foreach (KeyValuePair<int, int> width in Widths)
                target.SetColumnWidth(width.Key - 1, Math.Min(width.Value + 2, 255) * 256);
        }
    }

    /// <summary>A block of cells from (Row, Column) to (lastRow, lastColumn).</summary>
    public class Range
    {
        internal enum Kind { Cells, Rows, Columns }

        private readonly Worksheet sheet;
        private readonly int lastRow, lastColumn;
        private readonly Kind kind;

        internal Range(Worksheet sheet, int row, int column, int lastRow, int lastColumn, Kind kind)
        {
            this.sheet = sheet;
            Row = row;
            Column = column;
            this.lastRow = lastRow;
            this.lastColumn = lastColumn;
            this.kind = kind;
        }

        public int Row { get; private set; }

        public int Column { get; private set; }

        public Range Rows
        {
            get { return new Range(sheet, Row, Column, lastRow, lastColumn, Kind.Rows); }
        }

        public Range Columns
        {
            get { return new Range(sheet, Row, Column, lastRow, lastColumn, Kind.Columns); }
        }

        public Range Cells
        {
            get { return new Range(sheet, Row, Column, lastRow, lastColumn, Kind.Cells); }
        }

        /// <summary>Rows for Rows, columns for Columns, else cells.</summary>
        public int Count
        {
            get
            {
                int rows = lastRow - Row + 1, columns = lastColumn - Column + 1;
                return kind == Kind.Rows ? rows : kind == Kind.Columns ? columns : rows * columns;
            }
        }

        /// <summary>The cell at (RowIndex, ColumnIndex) counted from 1 within this range; setting it sets the cell's value.</summary>
        public object this[object RowIndex, object ColumnIndex]
        {
            get { return Cell(Row + Convert.ToInt32(RowIndex) - 1, Column + Convert.ToInt32(ColumnIndex) - 1); }
            set { Cell(Row + Convert.ToInt32(RowIndex) - 1, Column + Convert.ToInt32(ColumnIndex) - 1).Value = value; }
        }

        /// <summary>The value of the first cell; setting it fills every cell of the range. Null or DBNull empties.</summary>
        public object Value
        {
            get
            {
                object value;
                return sheet.Values.TryGetValue(Tuple.Create(Row, Column), out value) ? value : null;
            }
            set
            {
                for (int r = Row; r <= lastRow; r++)
                    for (int c = Column; c <= lastColumn; c++)
                        Set(r, c, value);
            }
        }

        public Range SpecialCells(XlCellType Type)
        {
            Range used = sheet.UsedRange;
            return Cell(used.lastRow, used.lastColumn);
        }

        /// <summary>Copies the recordset's rows from its current one to the end, starting at this range's first cell; returns the row count.</summary>
        public int CopyFromRecordset(object Data)
        {
            ADODB.Recordset records = (ADODB.Recordset)Data;
            int count = 0;
            for (; !records.EOF; records.MoveNext(), count++)
                for (int field = 0; field < records.Fields.Count; field++)
                    Set(Row + count, Column + field, records.Fields[field].Value);
            return count;
        }

        /// <summary>Widens each column of the range that holds values to its longest text.</summary>
        public object AutoFit()
        {
            foreach (IGrouping<int, KeyValuePair<Tuple<int, int>, object>> column in sheet.Values
                .Where(v => v.Key.Item2 >= Column && v.Key.Item2 <= lastColumn).GroupBy(v => v.Key.Item2))
                sheet.Widths[column.Key] = column.Max(v => v.Value.ToString().Length);
            return null;
        }

        private Range Cell(int row, int column)
        {
            return new Range(sheet, row, column, row, column, Kind.Cells);
        }

        private void Set(int row, int column, object value)
        {
            if (value == null || value is DBNull)
                sheet.Values.Remove(Tuple.Create(row, column));
            else
                sheet.Values[Tuple.Create(row, column)] = value;
        }
    }
}

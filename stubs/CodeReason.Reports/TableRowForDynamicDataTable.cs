// Stand-in for the CodeReason.Reports dynamic table row: a row of the table's column names, then one row of cells per data row.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace CodeReason.Reports.Document
{
    /// <summary>For report tables whose columns are known only when the report runs.</summary>
    public class TableRowForDynamicDataTable : TableRow
    {
        public string TableName { get; set; }

        /// <summary>Puts the heading and data rows of the report table named TableName in place of this row.</summary>
        internal void Fill(IEnumerable<DataTable> tables)
        {
            TableRowGroup group = (TableRowGroup)Parent;
            int index = group.Rows.IndexOf(this);
            group.Rows.Remove(this);
            DataTable table = tables.FirstOrDefault(t => t.TableName == TableName);
            if (table == null)
                return;
            group.Rows.Insert(index++, NewRow(table.Columns.Cast<DataColumn>().Select(c => (object)c.ColumnName), FontWeights.Bold));
            foreach (DataRow row in table.Rows)
                group.Rows.Insert(index++, NewRow(row.ItemArray, FontWeights.Normal));
        }

        private static TableRow NewRow(IEnumerable<object> values, FontWeight weight)
        {
            TableRow row = new TableRow { FontWeight = weight };
            foreach (object value in values)
                row.Cells.Add(new TableCell(new Paragraph(new Run(ValueText.Of(value, null)))));
            return row;
        }
    }
}

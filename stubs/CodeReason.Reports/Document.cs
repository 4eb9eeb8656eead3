// Stand-in for the CodeReason.Reports template elements: the places in a report template that ReportDocument fills.
using System;
using System.Windows.Documents;

namespace CodeReason.Reports.Document
{
    /// <summary>Shows the report value named PropertyName, formatted with Format if given.</summary>
    public class InlineDocumentValue : Run
    {
        public string PropertyName { get; set; }

        public string Format { get; set; }
    }

    /// <summary>Shows the column named PropertyName of the current row of a TableRowForDataTable.</summary>
    public class InlineTableCellValue : Run
    {
        public string PropertyName { get; set; }

        public string Format { get; set; }
    }

    /// <summary>A table row repeated once for each row of the report table named TableName.</summary>
    public class TableRowForDataTable : TableRow
    {
        public string TableName { get; set; }
    }

    /// <summary>How a value given to the report is shown as text.</summary>
    internal static class ValueText
    {
        public static string Of(object value, string format)
        {
            if (value == null || value is DBNull)
                return "";
            IFormattable formattable = value as IFormattable;
            return formattable != null && !string.IsNullOrEmpty(format) ? formattable.ToString(format, null) : value.ToString();
        }
    }
}

// Stand-in for the CodeReason.Reports engine: fills a FlowDocument report template (XAML) with ReportData's values and tables and writes it as XPS.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using CodeReason.Reports.Document;

namespace CodeReason.Reports
{
    /// <summary>The values and tables one report is filled with.</summary>
    public class ReportData
    {
        public ReportData()
        {
            ReportDocumentValues = new Dictionary<string, object>();
            DataTables = new List<DataTable>();
        }

        /// <summary>Values by name, shown by the template's InlineDocumentValue elements.</summary>
        public IDictionary<string, object> ReportDocumentValues { get; private set; }

        /// <summary>Tables by TableName, repeated by the template's TableRowForDataTable rows.</summary>
        public List<DataTable> DataTables { get; private set; }
    }

    public class ReportDocument
    {
        public string ReportTitle { get; set; }

        public string ReportName { get; set; }

        /// <summary>The template: XAML whose root is a FlowDocument.</summary>
        public string XamlData { get; set; }

        /// <summary>The folder that relative image paths in the template are resolved from.</summary>
        public string XamlImagePath { get; set; }

        /// <summary>The filled report as an XPS document in a temporary file.</summary>
        public XpsDocument CreateXpsDocument(ReportData data)
        {
            return CreateXpsDocument(data, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xps"));
        }

        /// <summary>The filled report written to fileName; the caller closes it.</summary>
        public XpsDocument CreateXpsDocument(ReportData data, string fileName)
        {
            FlowDocument flow = Fill(data);
            if (File.Exists(fileName))
                File.Delete(fileName);
            XpsDocument xps = new XpsDocument(fileName, FileAccess.ReadWrite);
            xps.CoreDocumentProperties.Title = ReportTitle;
            xps.CoreDocumentProperties.Subject = ReportName;
            DocumentPaginator paginator = ((IDocumentPaginatorSource)flow).DocumentPaginator;
            paginator.PageSize = new Size(flow.PageWidth, flow.PageHeight);
            XpsDocument.CreateXpsDocumentWriter(xps).Write(paginator);
            return xps;
        }

        private FlowDocument Fill(ReportData data)
        {
            ParserContext context = new ParserContext();
            if (!string.IsNullOrEmpty(XamlImagePath))
                context.BaseUri = new Uri(Path.GetFullPath(XamlImagePath));
            FlowDocument flow = (FlowDocument)XamlReader.Parse(XamlData, context);
            // A4 where the template sets no page size; one column across the page.
            if (double.IsNaN(flow.PageWidth))
                flow.PageWidth = 793.7;
            if (double.IsNaN(flow.PageHeight))
                flow.PageHeight = 1122.5;
            flow.ColumnWidth = flow.PageWidth;

            foreach (InlineDocumentValue inline in Descendants(flow).OfType<InlineDocumentValue>().ToList())
            {
                object value;
                inline.Text = data.ReportDocumentValues.TryGetValue(inline.PropertyName, out value) ? ValueText.Of(value, inline.Format) : "";
            }

            foreach (TableRowForDataTable template in Descendants(flow).OfType<TableRowForDataTable>().ToList())
            {
                TableRowGroup group = (TableRowGroup)template.Parent;
                DataTable table = data.DataTables.FirstOrDefault(t => t.TableName == template.TableName);
                int index = group.Rows.IndexOf(template);
                group.Rows.Remove(template);
                if (table == null)
                    continue;
                string rowXaml = XamlWriter.Save(template);
                foreach (DataRow dataRow in table.Rows)
                {
                    TableRow row = (TableRow)XamlReader.Parse(rowXaml, context);
                    foreach (InlineTableCellValue cell in Descendants(row).OfType<InlineTableCellValue>())
                        cell.Text = table.Columns.Contains(cell.PropertyName) ? ValueText.Of(dataRow[cell.PropertyName], cell.Format) : "";
                    group.Rows.Insert(index++, row);
                }
            }

            foreach (TableRowForDynamicDataTable dynamicRow in Descendants(flow).OfType<TableRowForDynamicDataTable>().ToList())
                dynamicRow.Fill(data.DataTables);
            return flow;
        }

        private static IEnumerable<DependencyObject> Descendants(DependencyObject parent)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                DependencyObject element = child as DependencyObject;
                if (element == null)
                    continue;
                yield return element;
                foreach (DependencyObject inner in Descendants(element))
                    yield return inner;
            }
        }
    }
}

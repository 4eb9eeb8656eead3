/*
 * Displays a given XPS document in a viewer window. The constructor keeps the document, and on the
 * first activation loading is queued at application-idle priority, so it runs after pending
 * higher-priority dispatcher work.
 */
using System;
using System.Windows;
using TouchBridge;
using DataStructs;
using System.Data;
using cs = Horizon_Iris_GST_Connector.ConstantsStore;
using System.Data.SQLite;

namespace LanvoLor
{
    public partial class frmPrintPreview
    {
        public frmPrintPreview(System.Windows.Xps.Packaging.XpsDocument Xdoc)
        {
            PrintDoc = Xdoc;
            InitializeComponent();            
        }
        bool _firstActivated = true;
        
        private int SalesId; PrnBill BillMDet;
        private SaveSales SaveSales;
        private void Window_Activated(object sender, EventArgs e)
        {
            // Later activations return here, so the document is loaded only once.
            if (!_firstActivated) { return; }
            _firstActivated = false;

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, new Action(() =>
         {
             try
             {
                 this.documentViewer.Document = PrintDoc.GetFixedDocumentSequence();
             } catch (Exception)
             {
             } finally
             {
                 // Placed in finally so the busy indicator clears even when loading throws.
                 this.busyDecorator.IsBusyIndicatorHidden = true;
             }
         }));
        }
        System.Windows.Xps.Packaging.XpsDocument PrintDoc;
        string UserAccessLevel = "";
        FetchData GetData = new FetchData();
        DataTable ItemDet = new DataTable();
        HUtil Util = new HUtil();
    }
}

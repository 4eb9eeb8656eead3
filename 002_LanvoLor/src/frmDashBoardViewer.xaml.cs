/*
 * Opens one of a fixed set of dashboard pages in a window's frame. The constructor stores the page
 * name, builds the XAML content and then calls loadPage, which sets the window title and points
 * DispFrame at the page's XAML. A name that matches no case leaves the title and the frame as the
 * XAML set them.
 */
using System;
using MahApps.Metro.Controls;
using System.Windows;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for frmDashBoardViewer.xaml
    /// </summary>
    public partial class frmDashBoardViewer : MetroWindow
    {
        #region Declaration

        /// <summary>
        /// Must be set before loadPage runs, since the switch reads only this field.
        /// </summary>
        string _PageName = string.Empty;
        #endregion

        #region "Constructor"
        public frmDashBoardViewer(string PageName)
        {
            _PageName = PageName;
            // DispFrame exists only after InitializeComponent, so loadPage must come after it.
            InitializeComponent();
            loadPage();
        }
        #endregion

        private void DormeFenWindowTmpl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void loadPage()
        {

            // Matching is exact and case-sensitive. For example, "PgeOverDueBills" sets the title
            // "Bill Overdue Customers" and loads /Pages/PgeOverDueBills.xaml; each case loads the
            // page file of the same name.
            switch (_PageName)
            {
                case "PgeSalesSummary":
                    this.Title = "Sales Category Wise Summary";
                    // The leading slash makes a relative URI, which the Frame resolves against the
                    // application's own resources.
                    DispFrame.Source = new System.Uri(@"/Pages/PgeSalesSummary.xaml", UriKind.RelativeOrAbsolute);
                    break;
                case "PgeCatWiseNonBilledItems":
                    this.Title = "Non Billed Items";
                    DispFrame.Source = new System.Uri(@"/Pages/PgeCatWiseNonBilledItems.xaml", UriKind.RelativeOrAbsolute);
                    break;
                case "PgeOverDueBills":
                    this.Title = "Bill Overdue Customers";
                    DispFrame.Source = new System.Uri(@"/Pages/PgeOverDueBills.xaml", UriKind.RelativeOrAbsolute);
                    break; 
                case "PgePurchaseSummary":
                    this.Title = "Purchase Category Wise Summary";
                    DispFrame.Source = new System.Uri(@"/Pages/PgePurchaseSummary.xaml", UriKind.RelativeOrAbsolute);
                    break;
                case "PgeRouteWiseNonBilledCounters":
                    this.Title = "Route Wise Non Billed Counters";
                    DispFrame.Source = new System.Uri(@"/Pages/PgeRouteWiseNonBilledCounters.xaml", UriKind.RelativeOrAbsolute);
                    break;
                case "PgeSalesRouteWise":
                    this.Title = "Sales Route Wise";
                    DispFrame.Source = new System.Uri(@"/Pages/PgeSalesRouteWise.xaml", UriKind.RelativeOrAbsolute);
                    break;
                case "PgeCustomerPerformance":
                    this.Title = "Customer Performance";
                    DispFrame.Source = new System.Uri(@"/Pages/PgeCustomerPerformance.xaml", UriKind.RelativeOrAbsolute);
                    break;
                case "PgeItemReorderList":
                    this.Title = "Item Reorder List";
                    DispFrame.Source = new System.Uri(@"/Pages/PgeItemReorderList.xaml", UriKind.RelativeOrAbsolute);
                    // No default case, so any other name shows the window with an empty frame.
                    break;
            }
        }
    }
}

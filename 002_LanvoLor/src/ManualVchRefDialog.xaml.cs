/*
 * Lets the user allocate a received amount across outstanding ledger rows and blocks the caller
 * until the allocation is complete or cancelled. ShowHandlerDialog binds the table and sets AmtAdj
 * to the full receipt amount. Each Space press on a row marked IsAdjusted moves part of AmtAdj
 * onto that row, and Calc refreshes the displayed total. OK returns the edited table only once
 * AmtAdj reaches zero, while Cancel returns an empty table. SetParent must be called beforehand
 * because the parent element is disabled while waiting.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Input;
using System.Data;
using System.Linq;


namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for ManualVchRefDialog.xaml
    /// </summary>
    public partial class ManualVchRefDialog : UserControl
    {


        bool _hideRequest = false;
        DataTable _result = new DataTable();
        UIElement _parent;
        DataGridHelper Dg = new DataGridHelper();
        
        /// <summary>
        /// AmtRec holds the receipt amount, and AmtAdj is the part still left to allocate, counting
        /// down as rows are filled.
        /// </summary>
        double AmtRec=0;
        double AmtAdj=0;

        public ManualVchRefDialog()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }
        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }
        /// <summary>
        /// The Message.
        /// </summary>
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(String), typeof(ManualVchRefDialog),
                new UIPropertyMetadata(String.Empty));


        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }
        /// <summary>
        /// The LedgerSum.
        /// </summary>
        public static readonly DependencyProperty LedgerSumProperty =
DependencyProperty.Register("LedgerSum", typeof(DataTable), typeof(ManualVchRefDialog),
    new UIPropertyMetadata(null));

        public DataTable LedgerSum
        {
            get { return (DataTable)GetValue(LedgerSumProperty); }
            set { SetValue(LedgerSumProperty, value); }
        }
        public DataTable ShowHandlerDialog(string message, DataTable LedSum, double RcptAmt)
        {
            Message = message;
            LedgerSum = LedSum;
            AmtRec = RcptAmt;
            AmtAdj = AmtRec;

            this.Visibility = Visibility.Visible;

            DispGrid.Focus();

            _parent.IsEnabled = false;
            _hideRequest = false;


            // Pumps Background-priority dispatcher work and sleeps 20 ms per pass until a button
            // hides the dialog or the dispatcher shuts down.
            while (!_hideRequest)
            {
                if ((Dispatcher.HasShutdownStarted) || (Dispatcher.HasShutdownFinished))
                {
                    break;
                }
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                System.Threading.Thread.Sleep(20);
            }
            
            return _result;
        }
        private void Calc()
        {
            int AdjRec;
            // The summed AdjAmt, rounded to two places, is shown only when at least one row has
            // IsAdjusted true; otherwise txtAdjAmt keeps its earlier text.
            AdjRec=this.LedgerSum.Select("IsAdjusted = True").Count();
            if (AdjRec >= 1)
            {
                txtAdjAmt.Text = Convert.ToString(Math.Round(Convert.ToDouble(this.LedgerSum.Compute("Sum(AdjAmt)", "").ToString()), 2));
            }
        }

        private void HideHandlerDialog()
        {
            _hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            _parent.IsEnabled = true;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OK requires the whole receipt to be allocated, so any remainder shows the mismatch
            // message and keeps the dialog open.
            if (AmtAdj == 0)
            {
                _result = LedgerSum;
                HideHandlerDialog();

            }
            else
                MessageBox.Show("Mismatch In allocated Amount");
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // Cancel hands back an empty table rather than the partly allocated one.
            _result = new DataTable();
            HideHandlerDialog();
        }

        private void DispGrid_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (DispGrid.SelectedCells.Count == 0)
                return;
            DataGridCell _cell = Dg.GetCell(DispGrid.SelectedCells[0]);

            Dg.GetFocusCell(sender, e);
            Dg.GetRowIndex(_cell);

            // Space allocates to the current row only if it already has IsAdjusted true and no
            // positive AdjAmt, so pressing Space again on a filled row changes nothing.
            if (e.Key == Key.Space)
            {
                DataRowView Drv1 = DispGrid.CurrentCell.Item as DataRowView;
                if (Drv1 != null)
                {
                    double BalAmt=0;
                    // The outstanding amount is read from the balance column, while the remainder
                    // after allocation is written to BalAmt.
                    BalAmt = Convert.ToDouble(Drv1.Row["balance"].ToString());
                    if (Convert.ToBoolean(Drv1.Row["IsAdjusted"].ToString()))
                    {
                        // A DBNull AdjAmt counts as not yet allocated.
                        bool _allocated = Drv1["AdjAmt"] != DBNull.Value && Convert.ToDouble(Drv1["AdjAmt"]) > 0;
                        if (AmtAdj > 0 && !_allocated)
                        {
                            // The row takes the smaller of its balance and the remainder. For
                            // example, with AmtAdj 500, a balance of 300 takes 300, leaving BalAmt
                            // 0 and AmtAdj 200. A next row with balance 800 then takes 200,
                            // leaving BalAmt 600 and AmtAdj 0.
                            if (BalAmt > AmtAdj)
                            {
                                Drv1["AdjAmt"] = AmtAdj;
                                Drv1["BalAmt"] =BalAmt- AmtAdj;
                                AmtAdj = 0;
                            }
                            else if (BalAmt < AmtAdj)
                            {
                                Drv1["AdjAmt"] = BalAmt;
                                Drv1["BalAmt"] = 0;
                                AmtAdj=AmtAdj - BalAmt;
                            }
                            else
                            {
                                Drv1["AdjAmt"] = AmtAdj;
                                Drv1["BalAmt"] = 0;
                                AmtAdj = 0;
                            }  
                        }
                        Calc();
                    }
                    // Once nothing is left to allocate, focus moves to OK.
                    if (AmtAdj == 0)
                        OkButton.Focus();
                }
            }
        }
    }
}

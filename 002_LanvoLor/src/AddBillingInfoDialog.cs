/*
 * A WPF overlay control that collects a billing name, four address lines and a phone number, and
 * holds its caller until the user confirms or cancels. ShowHandlerDialog resets the fields, may
 * preload a stored address, disables the parent given to SetParent and pumps the dispatcher until
 * HideHandlerDialog sets the hide flag. OK saves and hands back the saved id, while Cancel hands
 * back 0. Text boxes bound to a lookup grid fill DisplayGrid with a name and id list, and picking
 * a row with Enter loads that record and switches the save to update mode. SetParent has to be
 * called before the first ShowHandlerDialog.
 */
using System;
using System.CodeDom.Compiler;
using System.Data;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;
using DataStructs;

namespace LanvoLor
{
    public partial class AddBillingInfoDialog : UserControl
    {
        /// <summary>
        /// Set from the message argument each time ShowHandlerDialog runs; defaults to an empty
        /// string.
        /// </summary>
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }


        public static readonly DependencyProperty BillNameProperty = DependencyProperty.Register("BillNameProperty", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));
        public static readonly DependencyProperty BillAdd1Property = DependencyProperty.Register("BillAdd1Property", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty BillAdd2Property = DependencyProperty.Register("BillAdd2Property", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty BillAdd3Property = DependencyProperty.Register("BillAdd3Property", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty BillAdd4Property = DependencyProperty.Register("BillAdd4Property", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));

        public static readonly DependencyProperty BillPhProperty = DependencyProperty.Register("BillPhProperty", typeof(string), typeof(AddBillingInfoDialog), new UIPropertyMetadata(string.Empty));
        
        
        

        public string BillName
        {
            get { return (string)GetValue(BillNameProperty); }
            set { SetValue(BillNameProperty, value); }
        }
        public string BillAdd1
        {
            get { return (string)GetValue(BillAdd1Property); }
            set { SetValue(BillAdd1Property, value); }
        }
        public string BillAdd2
        {
            get { return (string)GetValue(BillAdd2Property); }
            set { SetValue(BillAdd2Property, value); }
        }
        public string BillAdd3
        {
            get { return (string)GetValue(BillAdd3Property); }
            set { SetValue(BillAdd3Property, value); }
        }
        public string BillAdd4
        {
            get { return (string)GetValue(BillAdd4Property); }
            set { SetValue(BillAdd4Property, value); }
        }
        public string BillPh
        {
            get { return (string)GetValue(BillPhProperty); }
            set { SetValue(BillPhProperty, value); }
        }

        #region VARIABLES
        /// <summary>
        /// One instance is reused for every save; SaveAddress overwrites all its fields before each
        /// save call, so no values carry over.
        /// </summary>
        DataStructs.BillingAddress SaveBillingAdd = new DataStructs.BillingAddress();

        /// <summary>
        /// Ends the wait loop in ShowHandlerDialog; cleared when the dialog opens and set by
        /// HideHandlerDialog.
        /// </summary>
        private bool _hideRequest = false;
        /// <summary>
        /// Value ShowHandlerDialog returns: reset to 0 by RefreshScreen, then set by the OK or
        /// Cancel handler.
        /// </summary>
        private int _result;
        /// <summary>
        /// Rows behind DisplayGrid; a new table replaces it each time a grid-bound text box gets
        /// focus.
        /// </summary>
        private DataTable DispGridData = new DataTable();
        private DataTable MastDataViewEdit = new DataTable();

        /// <summary>
        /// Disabled while the dialog is shown and enabled again on hide; if SetParent was never
        /// called, ShowHandlerDialog throws a NullReferenceException when it disables it.
        /// </summary>
        private UIElement _parent;

        WindowControlFlow WinCntrl = new WindowControlFlow();
        HUtil Util = new HUtil();
        FetchData GetData = new FetchData();
        SaveData Save = new SaveData();

        /// <summary>
        /// True sends the save with mode SAVE, false with UPDATE; RefreshScreen sets it and picking
        /// a grid row clears it.
        /// </summary>
        bool SaveFlag = true;
        #endregion

        public AddBillingInfoDialog()
        {
            InitializeComponent();
            // Starts hidden, so it takes no space or input until ShowHandlerDialog makes it
            // visible.
            Visibility = Visibility.Collapsed;
        }

        public void SetParent(UIElement parent)
        {
            _parent = parent;
        }
        /// <summary>
        /// A BillingAddId of 0 opens an empty form; any other value preloads that address. The call
        /// returns only after OK or Cancel, or when the dispatcher shuts down.
        /// </summary>
        public int ShowHandlerDialog(string message, int BillingAddId)
        {
            Message = message;
            RefreshScreen();

            // With a preloaded address focus goes to OK so Enter confirms it; otherwise it goes to
            // the name box.
            if (BillingAddId != 0)
            {
                // SaveFlag stays true here, so confirming a preloaded address sends mode SAVE with
                // the loaded Id.
                LoadScreenData(BillingAddId, "BillingAddress");
                // Focus is queued at Input priority so it runs after the control becomes visible;
                // a collapsed element cannot take keyboard focus.
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate ()
                      { OkButton.Focus(); Keyboard.Focus(OkButton); }));
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Input, new Action(delegate ()
                      { txtBillingName.Focus(); Keyboard.Focus(txtBillingName); }));
            }

            Visibility = Visibility.Visible;
            // Disabling the parent keeps input inside the dialog while the loop below waits.
            _parent.IsEnabled = false;

            _hideRequest = false;

            // Each pass runs an empty delegate synchronously at Background priority, so Invoke
            // returns only after queued input and render work has run, which keeps the UI live.
            // The 20 ms sleep limits CPU use, and on shutdown the loop exits with whatever _result
            // holds.
            while (!_hideRequest)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }
                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }

            return _result;
        }
        private void HideHandlerDialog()
        {
            // Read by the wait loop on its next pass, which then returns _result.
            _hideRequest = true;
            Visibility = Visibility.Collapsed;
            _parent.IsEnabled = true;
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The id SaveAddress returns becomes the dialog's result, or 0 for a blank name.
            _result = SaveAddress();
            HideHandlerDialog();
        }
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            _result = 0;
            HideHandlerDialog();
        }
        /// <summary>
        /// Enter, Back and Down go to the flow handlers with DisplayGrid; any other key on a
        /// grid-bound HTextBox refilters DispGridData for that box.
        /// </summary>
        private void KeyPressHandler(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    WinCntrl.ControlEnterKeyFlowHandler(sender, DisplayGrid);
                }
                else if (e.Key == Key.Back)
                {
                    WinCntrl.ControlBackKeyFlowHandler(sender, DisplayGrid, DispGridData, string.Empty);
                }
                else if (e.Key == Key.Down)
                {
                    WinCntrl.ControlDownArrowFlowHandler(sender, DisplayGrid, DispGridData);
                }
                else if (sender is HTextBox)
                {
                    HTextBox _txtBox = (HTextBox)sender; if (_txtBox.BoundToDataGrid == true)
                    {
                        WinCntrl.FilterDTableData((HTextBox)sender, DisplayGrid, DispGridData, string.Empty);
                    }
                }
            }
            catch (Exception ex) { Util.ErrLogger(ex.Message, this.GetType().FullName + ":" + MethodBase.GetCurrentMethod().Name, true); }
        }

        private void GotFocusHandler(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is HTextBox)
                {
                    // Each newly focused box starts with the grid's row count reset.
                    DisplayGrid.GridRowCount = 0;
                    HTextBox _txtBox = (HTextBox)sender; _txtBox.IsEmpty = false;
                    _txtBox.SelectAll();

                    if (_txtBox.BoundToDataGrid == true)
                    {
                        // The old table is cleared and then replaced with a list fetched for the
                        // box's GridDataName, which also becomes the grid's content name.
                        DispGridData.Clear();
                        DisplayGrid.GridContentName = _txtBox.GridDataName;
                        DispGridData = GetData.GetInv_Name_Id_List(_txtBox.GridDataName, 0, 0, 0, 0);
                        DisplayGrid.ItemsSource = DispGridData.DefaultView;

                        WinCntrl.FormatDisplayGrid(DisplayGrid);
                        WinCntrl.FilterDTableData((HTextBox)sender, DisplayGrid, DispGridData, string.Empty);
                    }
                    else
                    {
                        // Boxes without a lookup grid leave it empty, so stray rows from the
                        // previous box are not shown.
                        this.DispGridData.Clear();
                    }
                }
            }
            catch (Exception ex) { Util.ErrLogger(ex.Message, this.GetType().FullName + ":" + MethodBase.GetCurrentMethod().Name, true); }
        }

        private void KeyPressHandlerDataGrid(object sender, KeyEventArgs e)
        {
            try
            {
                // The text box that opened the grid is found from GridContentName within
                // AddDataDialogGrid.
                HTextBox _souceTxt = WinCntrl.GetSourceTextbox(AddDataDialogGrid, DisplayGrid.GridContentName);

                if (e.Key == Key.Enter)
                {
                    int _result = 0;
                    // Marking the key handled stops the DataGrid's own Enter handling, which would
                    // move the selection to the next row.
                    e.Handled = true;
                    _result = WinCntrl.DataGridEnterKeyFlowHandler(_souceTxt, DisplayGrid);

                    // A nonzero id means a row was chosen. That record is loaded and the save
                    // switches to UPDATE mode. GridContentName has to be read for the load before
                    // it is cleared, and focus then moves past the source box.
                    if (_result != 0)
                    {
                        LoadScreenData(Convert.ToInt32(_result), DisplayGrid.GridContentName);
                        SaveFlag = false;
                        DisplayGrid.GridContentName = string.Empty;
                        _souceTxt.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    }
                }
                else if (e.Key == Key.Back)
                {
                    e.Handled = true; DisplayGrid.IsEnterKeyPressed = true;
                    // Back hands focus to the source box so typing can continue there.
                    _souceTxt.Focus();
                }
            }
            catch (Exception ex) { Util.ErrLogger(ex.Message, this.GetType().FullName + ":" + MethodBase.GetCurrentMethod().Name, true); }
        }

        /// <summary>
        /// Fetches rows for the id and content key and copies them into the text boxes. With no
        /// rows the fields stay as they were; with several, the last row wins.
        /// </summary>
        private void LoadScreenData(int Id, string GridContent)
        {
            try
            {
                MastDataViewEdit.Clear();
                MastDataViewEdit = GetData.GetMastDataForViewEdit(GridContent, Id, 1, 24, 1);

                foreach (DataRow _rw in MastDataViewEdit.Rows)
                {
                    // The id goes in the name box's Tag, where SaveAddress reads it back as the
                    // record Id.
                    txtBillingName.Tag = Convert.ToInt32(_rw["Id"].ToString());
                    txtBillingName.Text = _rw["BillName"].ToString().Trim();
                    txtBillingAdd1.Text = _rw["BillAdd1"].ToString().Trim();
                    txtBillingAdd2.Text = _rw["BillAdd2"].ToString().Trim();
                    txtBillingAdd3.Text = _rw["BillAdd3"].ToString().Trim();
                    txtBillingAdd4.Text = _rw["BillAdd4"].ToString().Trim();
                    txtBillingAddPhone.Text = _rw["BillPh"].ToString().Trim();
                }
            }
            catch (Exception ex) { Util.ErrLogger(ex.Message, this.GetType().FullName + ":" + MethodBase.GetCurrentMethod().Name, true); }
        }

        /// <summary>
        /// Returns 0 when the name is blank or only spaces, even though the save call has already
        /// run. The id comes from the Tag on txtBillingName: a loaded address's id, or 0 (no Tag)
        /// for a new one.
        /// </summary>
        int SaveAddress()
        {
            int _ShipAddrId = 0;

            SaveBillingAdd.Id = Convert.ToInt32(txtBillingName.Tag);
            SaveBillingAdd.BillName = txtBillingName.Text.ToString();
            SaveBillingAdd.BillAdd1 = txtBillingAdd1.Text.ToString();
            SaveBillingAdd.BillAdd2 = txtBillingAdd2.Text.ToString();
            SaveBillingAdd.BillAdd3 = txtBillingAdd3.Text.ToString();
            SaveBillingAdd.BillAdd4 = txtBillingAdd4.Text.ToString();
            SaveBillingAdd.BillPh = txtBillingAddPhone.Text.ToString();

            // SAVE unless a row was picked from the lookup grid since the dialog opened.
            if (SaveFlag == true)
            {
                SaveBillingAdd.SaveMode = "SAVE";
            }
            else
            {
                SaveBillingAdd.SaveMode = "UPDATE";
            }

            // The save runs before the blank-name check below, so its returned id is overridden
            // afterwards.
            _ShipAddrId = Save.SaveBillingName(SaveBillingAdd);

            if (txtBillingName.Text.ToString().Trim() == "")
            {
                _ShipAddrId = 0;
            }
            return _ShipAddrId;
        }

        /// <summary>
        /// Puts every child control back to its defaults, resets the save mode and result, and
        /// empties all six text boxes before each showing.
        /// </summary>
        void RefreshScreen()
        {
            GetChildControlsList ChildList = new GetChildControlsList();
            foreach (object _ctrls in ChildList.GetChildren(AddDataDialogGrid, 5))
            {
                WinCntrl.ApplyDefaults(_ctrls);
            }

            SaveFlag = true;
            _result = 0;

            txtBillingName.Text = string.Empty; txtBillingAdd1.Text = string.Empty;
            txtBillingAdd2.Text = string.Empty; txtBillingAdd3.Text = Convert.ToString(string.Empty);
            txtBillingAdd4.Text = Convert.ToString(string.Empty); txtBillingAddPhone.Text = Convert.ToString(string.Empty);
        }
    }
}

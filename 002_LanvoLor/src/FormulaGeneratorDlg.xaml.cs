/*
 * A formula builder that blocks its caller and returns the formula text, or an empty string on
 * Cancel. Keypad buttons and Return on a variable row add tokens, and ValidateInput with a set of
 * flags decides which token may come next. Accepted symbols are pushed onto FormulaStack. A number
 * or variable is held in TempNumber until the next accepted symbol commits it. UpdateTxtDisplay
 * rebuilds the text box from both after each change. CLR undoes one step and RestoreFlags
 * recomputes the flags. ShowHandlerDialog resets all of this state on each showing.
 */
using System.Collections.Generic;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Collections;
using System.Threading;

namespace LanvoLor
{
    /// <summary>
    /// Interaction logic for FormulaGeneratorDlg.xaml
    /// </summary>
    public partial class FormulaGeneratorDlg : System.Windows.Controls.UserControl
    {
        #region MessageProperty
        public static readonly DependencyProperty MessageProperty = DependencyProperty.Register("Message", typeof(string), typeof(FormulaGeneratorDlg), new System.Windows.UIPropertyMetadata(string.Empty));
        #endregion

        private bool _hideRequest;
        #region Result
        /// <summary>
        /// Every key press in the variable grid sets this to empty. It is set to the formula text
        /// only by a valid OK.
        /// </summary>
        private string _result;
        #endregion
        #region Message_m

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        #endregion Message

        #region Dialog_UI_Utility_Methods_Implementation
        #region DialogParent
        private UIElement _parent;
        #endregion

        #region SetParent

        public void SetParent(UIElement parent)
        {
            this._parent = parent;
        }
        #endregion

        #region ShowHandlerDialog
        public static readonly DependencyProperty FormulaVariablesProperty = DependencyProperty.Register("FormulaVariables", typeof(TaxConfVariableList), typeof(FormulaGeneratorDlg), new System.Windows.UIPropertyMetadata(null));

        /// <summary>
        /// Counts unclosed '(' brackets. Each flag below blocks the next token of its kind while
        /// true: LeftBracketFlg blocks '(', RightBracketFlg blocks ')', OperatorFlg blocks an
        /// operator or '.', and NumberFlg blocks a digit, variable or '.'. A false Decimal blocks a
        /// second '.'. At the start only '(', a digit or a variable is allowed.
        /// </summary>
        private int RightBracketPendingCount;
        private bool LeftBracketFlg;
        private bool RightBracketFlg = true;
        private bool OperatorFlg = true;
        private bool NumberFlg;
        private bool Decimal = true;
        /// <summary>
        /// The number or variable still being entered. It is not yet on FormulaStack, so digits
        /// keep appending to it until an operator or bracket commits it.
        /// </summary>
        private string TempNumber = string.Empty;
        /// <summary>
        /// A non-generic Stack, enumerated from the newest token to the oldest. UpdateTxtDisplay
        /// relies on this order.
        /// </summary>
        private Stack FormulaStack = new Stack();

        public TaxConfVariableList FormulaVariables
        {
            get { return (TaxConfVariableList)GetValue(FormulaVariablesProperty); }
            set { SetValue(FormulaVariablesProperty, value); }
        }

        DataGridHelper Dg = new DataGridHelper();

        public string ShowHandlerDialog(string message, TaxConfVariableList formulaVariables)
        {
            Message = message;
            FormulaVariables = formulaVariables;
            this.Visibility = Visibility.Visible;
            // These values repeat the field initializers. They restore the start state, where only
            // '(', a digit or a variable is accepted.
            RightBracketPendingCount = 0;
            LeftBracketFlg = false;
            RightBracketFlg = true;
            OperatorFlg = true;
            NumberFlg = false;
            Decimal = true;
            TempNumber = string.Empty;
            FormulaStack.Clear();

            // The text box is cleared directly here because UpdateTxtDisplay is not called until
            // the first token arrives.
            this.txtFormula.Text = "";

            this._parent.IsEnabled = false;
            this._hideRequest = false;
            this.DispGrid.Focus();

            while (!this._hideRequest)
            {
                if (Dispatcher.HasShutdownStarted || Dispatcher.HasShutdownFinished)
                {
                    break;
                }

                Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
                Thread.Sleep(20);
            }
            return this._result;
        }

        #endregion

        #region HideHandlerDialog

        private void HideHandlerDialog()
        {
            this._hideRequest = true;
            this.Visibility = Visibility.Collapsed;
            this._parent.IsEnabled = true;
        }
        #endregion HideHandlerDialog
        #endregion Dialog_UI_Utility_Methods_Implementation
        public FormulaGeneratorDlg()
        {
            InitializeComponent();
            this.Visibility = Visibility.Collapsed;
        }

        private void DispGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            _result = string.Empty;
            if (e.Key == Key.Return)
            {
                TaxConfVariable TransSelected = this.DispGrid.CurrentCell.Item as TaxConfVariable;
                // A variable may not follow a number, another variable or ')'. Like a number it allows an
                // operator or ')' next, and NumberFlg also stops digits from following it.
                if (TransSelected != null && !this.NumberFlg && this.TempNumber == string.Empty)
                {
                    this.RightBracketFlg = false;
                    this.LeftBracketFlg = true;
                    this.OperatorFlg = false;
                    this.NumberFlg = true;
                    // TempNumber is known to be empty here, so the variable's
                    // TaxComponentHashString becomes the whole pending token. The next accepted
                    // operator or ')' commits it.
                    this.TempNumber += TransSelected.TaxComponentHashString;
                    this.UpdateTxtDisplay();
                }
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OperatorFlg is false only after a digit, a variable or ')'. For example, "(2+3"
            // fails because one bracket is still open, and "2+", "2." and an empty formula fail on
            // OperatorFlg.
            if (RightBracketPendingCount == 0 && !OperatorFlg)
            {
                // The text already ends with TempNumber, because UpdateTxtDisplay appends it. A
                // trailing number or variable is part of the result even though it was never
                // pushed.
                this._result = this.txtFormula.Text.ToString();
                HideHandlerDialog();
            }
            else
            {
                MessageBox.Show("Invalid Formula");
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            this._result = "";
            HideHandlerDialog();
        }


        private void KeyPadButton_Click(object sender, RoutedEventArgs e)
        {

            // The button's Content text is the token. int.TryParse separates the digit buttons
            // from the symbol buttons and CLR.
            string Value = ((Button)sender).Content.ToString();
            string CurrentValue = string.Empty;
            int nVal;
            bool IsNumber = int.TryParse(Value, out nVal);
            if (Value != "CLR")
            {
                if (!IsNumber)
                {
                    CurrentValue = ValidateInput(Value);
                    if (CurrentValue != string.Empty && CurrentValue != ".")
                    {
                        // Committing the pending number before the symbol keeps the stack in entry
                        // order. For example, pressing 1, 2 and then + pushes "12" and then "+".
                        if (this.TempNumber != string.Empty)
                        {
                            this.FormulaStack.Push(this.TempNumber);
                            this.TempNumber = string.Empty;
                        }
                        this.FormulaStack.Push(CurrentValue);

                    }
                    else if (CurrentValue == ".")
                    {
                        // An accepted '.' stays in TempNumber, so "2." is still one pending number
                        // that later digits extend.
                        this.TempNumber += CurrentValue;
                    }
                }
                else
                {
                    CurrentValue = ValidateInput(Value);
                    // A rejected digit comes back as an empty string, so appending it changes
                    // nothing. This happens, for example, after ')' or a variable.
                    this.TempNumber += CurrentValue;
                }
            }
            else
            {
                // Removes the pending number, or else the top of FormulaStack. Removing a ')' reopens
                // its bracket, so OK again requires it closed. Removing a '(' drops its bracket.
                if (this.TempNumber != string.Empty)
                    this.TempNumber = string.Empty;
                else if (FormulaStack.Count > 0)
                {
                    string Removed = FormulaStack.Pop().ToString();
                    if (Removed == ")")
                        RightBracketPendingCount++;
                    else if (Removed == "(")
                        RightBracketPendingCount--;
                }
                // Runs after every CLR, even one that removed nothing, so the flags always match
                // what is left.
                this.RestoreFlags();
            }
            this.UpdateTxtDisplay();
        }

        private void UpdateTxtDisplay()
        {
            // Copying FormulaStack into st reverses the order, so st enumerates the oldest token
            // first. For example, pushes "(", "2", "+" enumerate as "+", "2", "(" and are
            // re-stacked to give "(2+", followed by TempNumber.
            Stack st = new Stack();
            this.txtFormula.Text = "";
            foreach (var tp in FormulaStack)
            {
                st.Push(tp.ToString());
            }
            foreach (var tp in st)
            {
                this.txtFormula.Text = this.txtFormula.Text.ToString() + tp.ToString();
            }
            this.txtFormula.Text = this.txtFormula.Text.ToString() + this.TempNumber;

        }

        /// <summary>
        /// Returns Value when the token is allowed and sets the flags for the token after it.
        /// Returns an empty string when the token is blocked, leaving every flag and the bracket
        /// count unchanged.
        /// </summary>
        private string ValidateInput(string Value)
        {
            int nVal;
            bool IsNumber = int.TryParse(Value, out nVal);
            if (!IsNumber)
            {
                if (CheckIfArithmeticOperator(Value))
                {
                    if (CheckIfBracket(Value))
                    {
                        if (Value == "(")
                        {
                            if (!LeftBracketFlg)
                            {
                                // After '(' an operator is blocked and OK fails until a value
                                // follows. LeftBracketFlg stays false, so nested brackets such as
                                // "((" are accepted.
                                RightBracketPendingCount++;
                                OperatorFlg = true;
                                return Value;
                            }
                        }
                        else if (Value == ")")
                        {
                            // ')' needs a value directly before it (RightBracketFlg false) and an
                            // open bracket to close. Afterward it blocks digits, variables and
                            // '(', but leaves OperatorFlg false, so an operator or another ')' can
                            // follow.
                            if (!RightBracketFlg && RightBracketPendingCount > 0)
                            {
                                RightBracketPendingCount--;
                                NumberFlg = true;
                                LeftBracketFlg = true;
                                return Value;
                            }
                        }
                    }
                    else if (Value == ".")
                    {
                        // '.' may only extend a pending number that has none yet. It then blocks
                        // brackets, variables and operators until a digit follows.
                        if (Decimal && !NumberFlg && TempNumber != string.Empty)
                        {
                            Decimal = false;
                            OperatorFlg = true;
                            RightBracketFlg = true;
                            LeftBracketFlg = true;
                            return Value;
                        }
                    }
                    else if (!OperatorFlg)
                    {
                        // An operator blocks ')' and operators until another value follows.
                        OperatorFlg = true;
                        RightBracketFlg = true;
                        NumberFlg = false;
                        LeftBracketFlg = false;
                        // Decimal is reset so that the next number may take its own point.
                        Decimal = true;
                        return Value;
                    }
                }

            }
            else
            {

                // A digit is blocked only after a variable or ')'. It sets LeftBracketFlg, so '('
                // cannot follow a number, and it leaves Decimal alone. For "2.5", a second '.' is
                // then rejected.
                if (!NumberFlg)
                {
                    RightBracketFlg = false;
                    LeftBracketFlg = true;
                    OperatorFlg = false;
                    return Value;
                }

            }
            return string.Empty;

        }

        /// <summary>
        /// "X" is the multiplication key text.
        /// </summary>
        private bool CheckIfArithmeticOperator(string Value)
        {
            // Compares against the keypad button text exactly. '.' is listed so that ValidateInput
            // checks it among the symbols.
            if (Value == "+" || Value == "-" || Value == "/" || Value == "X" || Value == "(" || Value == ")" || Value == ".")
                return true;
            else
                return false;

        }

        private void RestoreFlags()
        {
            // Takes back a committed number or variable left on top, then sets the flags for the last token.
            if (FormulaStack.Count > 0 && !CheckIfArithmeticOperator(FormulaStack.Peek().ToString()))
                TempNumber = FormulaStack.Pop().ToString();
            // Example: after CLR removes "+" from "(", "12", "+", the pending "12" is pulled back
            // into TempNumber. The flags then allow an operator, ')' or more digits, and a second
            // CLR removes the whole "12".
            bool Closed = TempNumber == string.Empty && FormulaStack.Count > 0 && FormulaStack.Peek().ToString() == ")";
            bool AfterValue = Closed || TempNumber != string.Empty;
            LeftBracketFlg = AfterValue;
            RightBracketFlg = !AfterValue;
            OperatorFlg = !AfterValue;
            // Trim leaves characters only if TempNumber holds something other than digits and '.',
            // which marks it as a variable. In that case digits stay blocked, while a plain number
            // such as "12" can keep growing.
            NumberFlg = Closed || TempNumber.Trim("0123456789.".ToCharArray()).Length > 0;
            // Decimal is false only if the pending number already has a point, so "2." restored
            // this way still rejects a second '.'.
            Decimal = !TempNumber.Contains(".");
        }

        private bool CheckIfBracket(string Value)
        {
            if (Value == "(" || Value == ")")
                return true;
            else
                return false;
        }
    }
}

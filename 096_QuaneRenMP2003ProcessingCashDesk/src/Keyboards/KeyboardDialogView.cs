/*
 * Abstract input dialog shared by the on-screen keyboards: a captioned text box, an OK button and
 * Enter all run Accept through Run, while the inherited Back path cancels. Accept asks the
 * subclass's ReadValue to parse and store the text. Only on success does it set IsOk, report
 * FormResult.Ok to the controller and hide it; otherwise the dialog stays open for correction.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Экранная клавиатура: поле ввода, «OK» принимает введённое (Enter - то же), «Назад» - отказ.
    /// </summary>
    public abstract class KeyboardDialogView<TController, TPresenter> : ClosedLoopDialogView<TController, TPresenter>
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
    {
        protected readonly TextBox valueBox;
        private bool isOk;

        protected KeyboardDialogView(string caption)
        {
            valueBox = AddInput(caption);
            valueBox.Name = "valueBox";
            // The input's container is brought forward first and the label last, which leaves the
            // label frontmost in the z-order.
            valueBox.Parent.BringToFront();
            textLabel.BringToFront();
            valueBox.KeyDown += new KeyEventHandler(valueBox_KeyDown);
            AddButton(CultureStrings.Ok, delegate { Run(Accept); });
        }

        /// <summary>
        /// Кассир подтвердил ввод.
        /// </summary>
        public bool IsOk
        {
            get { return isOk; }
        }

        /// <summary>
        /// Проверяет и запоминает введённое; false - ввод неверен (кассир предупреждён).
        /// </summary>
        protected abstract bool ReadValue();

        private void Accept()
        {
            if (!ReadValue())
            {
                return;
            }
            // When ReadValue fails, the flag keeps its earlier value; only Back clears it.
            isOk = true;
            Controller.FormResult = FormResult.Ok;
            Controller.Hide();
        }

        protected override void Back()
        {
            isOk = false;
            Controller.FormResult = FormResult.Cancel;
            Controller.Hide();
        }

        protected override void OnShown(System.EventArgs e)
        {
            base.OnShown(e);
            // Selecting all lets the first keystroke replace any initial value a subclass put in
            // the box.
            valueBox.Focus();
            valueBox.SelectAll();
        }

        private void valueBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Enter)
            {
                return;
            }
            // Handled stops the text box from processing Enter itself, so the key only triggers
            // Accept.
            e.Handled = true;
            Run(Accept);
        }
    }
}

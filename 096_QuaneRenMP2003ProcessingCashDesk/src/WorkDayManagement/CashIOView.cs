/*
 * Shows a window for entering a cash-in or cash-out sum, with two ways of working. If the
 * controller's Mode carries the CashIn or CashOut flag, one Execute button runs the operation of
 * that mode through Controller.Ok, and Back calls Controller.Cancel. Otherwise, two buttons let
 * the cashier choose cash in or cash out; either one calls Controller.CashIO and then closes the
 * window with FormResult.Ok. InitView switches the buttons and prefills the suggested sum, and
 * RefreshView sets the title.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.ClosedLoop;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.WorkDayManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.WorkDayManagement
{
    /// <summary>
    /// Окно суммы внесения/изъятия. Открытое рабочим днём (ShowModal с режимом) проводит операцию режима
    /// (CashIOController.Ok); открытое из меню кассира - внесение или изъятие на выбор, записанное в смену (CASHIO).
    /// </summary>
    public class CashIOView : ClosedLoopDialogView<CashIOController, ICashIOPresenter>
    {
        private readonly TextBox sumBox;
        private readonly FlatButton okButton;
        private readonly FlatButton cashInButton;
        private readonly FlatButton cashOutButton;

        public CashIOView()
        {
            sumBox = AddInput(CultureStrings.CashIOSum);
            sumBox.Name = "sumBox";
            // Поле суммы - под заголовком окна.
            sumBox.Parent.BringToFront();
            textLabel.BringToFront();
            okButton = AddButton(CultureStrings.CashIOExecute, delegate { Execute(null); });
            cashOutButton = AddButton(CultureStrings.CashOutButton, delegate { Execute(true); });
            cashInButton = AddButton(CultureStrings.CashInButton, delegate { Execute(false); });
        }

        /// <summary>
        /// Окно открыто с режимом (внесение или изъятие задано).
        /// </summary>
        private bool HasMode
        {
            // The result is true when either flag is set, and false when Mode holds neither of
            // them.
            get { return (Controller.Mode & (CashIOMode.CashIn | CashIOMode.CashOut)) != 0; }
        }

        protected override void InitView()
        {
            base.InitView();
            // Exactly one group of buttons is visible: the single mode button, or the pair of
            // choice buttons.
            okButton.Visible = HasMode;
            cashInButton.Visible = !HasMode;
            cashOutButton.Visible = !HasMode;
            // Starting from zero means that if reading the suggested sum fails, the check below
            // leaves the field as it was.
            Money suggested = new Money(0);
            try
            {
                suggested = Controller.SuggestedSum;
            }
            catch (Exception exception)
            {
                // Без принтера сумма в ящике неизвестна: поле остаётся пустым.
                QuaneRen.Globals.Log.Write(exception, this);
            }
            // Only a positive suggestion is written to the field, so a zero or negative value
            // never appears as a default.
            if (suggested > new Money(0))
            {
                sumBox.Text = suggested.ToString("0.00");
            }
        }

        /// <summary>
        /// cashOut = null - операция режима окна, иначе внесение (false) или изъятие (true) из меню.
        /// </summary>
        private void Execute(bool? cashOut)
        {
            Money sum;
            // If the text cannot be read as money, the method stops here without calling the
            // controller.
            if (!ReadMoney(sumBox, out sum))
            {
                return;
            }
            // Zero and negative sums are rejected with a warning before any controller call.
            if (sum <= new Money(0))
            {
                Controller.MessageService.ShowWarning(CultureStrings.ClosedLoopIncorrectSum, CultureStrings.Warning);
                return;
            }
            Run(delegate
            {
                if (cashOut == null)
                {
                    // On the mode path this method sets no FormResult and does not hide the
                    // window; both are left to the controller.
                    Controller.Ok(sum);
                }
                else
                {
                    Controller.CashIO(sum, cashOut.Value, true, null);
                    Controller.FormResult = FormResult.Ok;
                    Controller.Hide();
                }
            });
        }

        protected override void Back()
        {
            if (HasMode)
            {
                // Окно рабочего дня без Cancel не закрывается (CashIOController.Cancel).
                Controller.Cancel();
            }
            else
            {
                Controller.FormResult = FormResult.Cancel;
                Controller.Hide();
            }
        }

        protected override void RefreshView()
        {
            if (!HasMode)
            {
                textLabel.Text = CultureStrings.CashIOControllerDesc;
            }
            else
            {
                // IsCashOut chooses the title that matches the operation, reusing the button
                // captions.
                textLabel.Text = Controller.IsCashOut ? CultureStrings.CashOutButton : CultureStrings.CashInButton;
            }
        }
    }
}

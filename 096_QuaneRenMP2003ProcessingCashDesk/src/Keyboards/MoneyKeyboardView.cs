/*
 * Sum variant of the keyboard dialog. It pre-fills the box with the controller's Summa and leaves
 * parsing to the inherited ReadMoney, storing the result in MoneyValue only when that call
 * succeeds.
 */
using System.Globalization;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Клавиатура суммы (MoneyKeyboardController): начальная сумма контроллера, введённая - MoneyValue.
    /// </summary>
    public class MoneyKeyboardView : KeyboardDialogView<MoneyKeyboardController, IMoneyKeyboardPresenter>
    {
        private Money moneyValue = new Money(0);

        public MoneyKeyboardView()
            : base(CultureStrings.KeyboardSum)
        {
        }

        public Money MoneyValue
        {
            get { return moneyValue; }
        }

        protected override void InitView()
        {
            base.InitView();
            if (Controller.Summa.HasValue)
            {
                // The "0.00" pattern asks for two decimal places; with no Summa the box keeps the
                // text it started with.
                valueBox.Text = Controller.Summa.Value.ToString("0.00");
            }
        }

        protected override bool ReadValue()
        {
            Money sum;
            if (!ReadMoney(valueBox, out sum))
            {
                // On failure MoneyValue keeps its previous value, and Accept leaves the dialog
                // open.
                return false;
            }
            moneyValue = sum;
            return true;
        }

        protected override void RefreshView()
        {
            textLabel.Text = CultureStrings.MoneyKeyboardControllerDesc;
        }
    }
}

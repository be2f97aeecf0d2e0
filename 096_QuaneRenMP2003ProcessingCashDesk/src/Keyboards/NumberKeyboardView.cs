/*
 * Integer variant of the keyboard dialog. It limits the box length by the controller's MaxLen,
 * pre-fills Number, and parses the trimmed text as an invariant-culture int. When parsing fails it
 * warns and keeps the dialog open.
 */
using System.Globalization;

using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Клавиатура целого числа (NumberKeyboardController): длина не больше MaxLen контроллера.
    /// </summary>
    public class NumberKeyboardView : KeyboardDialogView<NumberKeyboardController, INumberKeyboardPresenter>
    {
        private int numberValue;

        public NumberKeyboardView()
            : base(CultureStrings.KeyboardNumber)
        {
        }

        public int NumberValue
        {
            get { return numberValue; }
        }

        protected override void InitView()
        {
            base.InitView();
            // A missing, zero or negative MaxLen leaves the text box's default limit in place.
            if (Controller.MaxLen.HasValue && Controller.MaxLen.Value > 0)
            {
                valueBox.MaxLength = Controller.MaxLen.Value;
            }
            if (Controller.Number.HasValue)
            {
                // MaxLength only limits typing, so an initial number set here in code can be
                // longer than MaxLen.
                valueBox.Text = Controller.Number.Value.ToString(CultureInfo.InvariantCulture);
            }
        }

        protected override bool ReadValue()
        {
            int value;
            // NumberStyles.Integer accepts an optional sign and surrounding spaces, so "-12" gives
            // -12. Inputs such as "1 000", "12.5" or "3000000000", which is beyond int range, all
            // fail.
            if (!int.TryParse(valueBox.Text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
            {
                Controller.MessageService.ShowWarning(CultureStrings.KeyboardIncorrectNumber, CultureStrings.Warning);
                return false;
            }
            numberValue = value;
            return true;
        }

        protected override void RefreshView()
        {
            textLabel.Text = CultureStrings.NumberKeyboardControllerDesc;
        }
    }
}

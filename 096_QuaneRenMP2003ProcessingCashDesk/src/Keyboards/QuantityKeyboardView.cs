/*
 * Quantity variant of the keyboard dialog. ReadValue parses a non-negative decimal and gives it a
 * unit taken from the controller. Values above MaxQuantity are rejected with a warning that shows
 * the limit, so Accept keeps the dialog open.
 */
using System.Globalization;

using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Клавиатура количества (QuantityKeyboardController): единица - как у начального или наибольшего количества
    /// (без них дробное число - вес, целое - штуки); больше MaxQuantity ввести нельзя.
    /// </summary>
    public class QuantityKeyboardView : KeyboardDialogView<QuantityKeyboardController, IQuantityKeyboardPresenter>
    {
        private Quantity quantityValue;

        public QuantityKeyboardView()
            : base(CultureStrings.EnterQuantity)
        {
        }

        public Quantity QuantityValue
        {
            get { return quantityValue; }
        }

        protected override void InitView()
        {
            base.InitView();
            if (Controller.Quantity.HasValue)
            {
                valueBox.Text = Controller.Quantity.Value.ToString();
            }
        }

        protected override bool ReadValue()
        {
            decimal value;
            // Commas become dots so either decimal separator works: "1,5" parses as 1.5. A comma
            // meant as a thousands separator also turns into a dot, so "1,000" reads as 1.
            string text = valueBox.Text.Trim().Replace(',', '.');
            // Negative values are refused; zero is accepted.
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out value) || value < 0)
            {
                Controller.MessageService.ShowWarning(CultureStrings.KeyboardIncorrectNumber, CultureStrings.Warning);
                return false;
            }
            Quantity quantity;
            if (Controller.Quantity.HasValue)
            {
                // The initial quantity's type and partial type take precedence over MaxQuantity's,
                // so the entry keeps the unit of the value being edited.
                quantity = new Quantity(value, Controller.Quantity.Value.Type, Controller.Quantity.Value.PartialType);
            }
            else if (Controller.MaxQuantity.HasValue)
            {
                quantity = new Quantity(value, Controller.MaxQuantity.Value.Type, Controller.MaxQuantity.Value.PartialType);
            }
            else
            {
                // With no unit to copy, the fraction decides: 3 becomes Piece and 2.5 becomes
                // Weight. "2.0" also equals its truncation, so it becomes Piece.
                quantity = new Quantity(value, value == decimal.Truncate(value) ? Quantity.QuantityTypes.Piece : Quantity.QuantityTypes.Weight);
            }
            if (Controller.MaxQuantity.HasValue && quantity > Controller.MaxQuantity.Value)
            {
                Controller.MessageService.ShowWarning(string.Format(CultureStrings.KeyboardQuantityTooBig, Controller.MaxQuantity.Value),
                    CultureStrings.Warning);
                return false;
            }
            quantityValue = quantity;
            return true;
        }

        protected override void RefreshView()
        {
            textLabel.Text = CultureStrings.QuantityKeyboardControllerDesc;
        }
    }
}

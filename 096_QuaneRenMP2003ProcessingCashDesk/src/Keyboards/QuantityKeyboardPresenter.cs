/*
 * Holds the quantity keyboard's answer for QuantityKeyboardController. ResetAnswer clears IsOk and
 * seeds QuantityValue with the controller's Quantity, or a default-constructed Quantity when there
 * is none. TakeAnswer copies the view's IsOk and replaces QuantityValue only when it is true, so a
 * cancelled input leaves the initial quantity, unit included.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Клавиатура количества: GetQuantity ждёт ввода и читает QuantityValue/IsOk.
    /// </summary>
    public class QuantityKeyboardPresenter : AnswerDialogPresenter<QuantityKeyboardController, IQuantityKeyboardPresenter, QuantityKeyboardView>, IQuantityKeyboardPresenter
    {
        /// <summary>
        /// Holds the default Quantity until ResetAnswer runs.
        /// </summary>
        private Quantity quantityValue;
        private bool isOk;

        public QuantityKeyboardPresenter(MainFormView mainForm, QuantityKeyboardController controller)
            : base(mainForm, controller)
        {
        }

        public Quantity QuantityValue
        {
            get { return quantityValue; }
        }

        public bool IsOk
        {
            get { return isOk; }
        }

        protected override bool WaitsForAnswer
        {
            // False, so nothing is awaited, while the controller's IsSendMessage is set.
            get { return !Controller.IsSendMessage; }
        }

        protected override void ResetAnswer()
        {
            isOk = false;
            quantityValue = Controller.Quantity.HasValue ? Controller.Quantity.Value : new Quantity();
        }

        protected override void TakeAnswer(QuantityKeyboardView view)
        {
            isOk = view.IsOk;
            if (isOk)
            {
                quantityValue = view.QuantityValue;
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // Rebuilt on each read from the quantity-keyboard strings and the keybrd picture.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.QuantityKeyboardControllerName;
                info.Description = CultureStrings.QuantityKeyboardControllerDesc;
                info.Picture = PictureResources.keybrd;
                info.SmallPicture = PictureResources.keybrd;
                return info;
            }
        }
    }
}

/*
 * Holds the integer keyboard's answer for NumberKeyboardController. ResetAnswer clears IsOk and
 * seeds NumberValue from the controller's Number, or 0 when there is none. TakeAnswer copies the
 * view's IsOk and replaces NumberValue only when it is true, so a cancelled input leaves the
 * initial number. Because 0 is also a valid entry, only IsOk tells an entered zero apart from a
 * missing answer.
 */
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Клавиатура числа: GetNumber ждёт ввода и читает NumberValue/IsOk.
    /// </summary>
    public class NumberKeyboardPresenter : AnswerDialogPresenter<NumberKeyboardController, INumberKeyboardPresenter, NumberKeyboardView>, INumberKeyboardPresenter
    {
        private int numberValue;
        private bool isOk;

        public NumberKeyboardPresenter(MainFormView mainForm, NumberKeyboardController controller)
            : base(mainForm, controller)
        {
        }

        public int NumberValue
        {
            get { return numberValue; }
        }

        public bool IsOk
        {
            get { return isOk; }
        }

        protected override bool WaitsForAnswer
        {
            // Returns false, so no answer is awaited, whenever the controller's IsSendMessage is
            // set.
            get { return !Controller.IsSendMessage; }
        }

        protected override void ResetAnswer()
        {
            isOk = false;
            numberValue = Controller.Number.HasValue ? Controller.Number.Value : 0;
        }

        protected override void TakeAnswer(NumberKeyboardView view)
        {
            isOk = view.IsOk;
            if (isOk)
            {
                numberValue = view.NumberValue;
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A fresh ControllerInfo on each read, named and described from the
                // number-keyboard strings.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.NumberKeyboardControllerName;
                info.Description = CultureStrings.NumberKeyboardControllerDesc;
                info.Picture = PictureResources.keybrd;
                info.SmallPicture = PictureResources.keybrd;
                return info;
            }
        }
    }
}

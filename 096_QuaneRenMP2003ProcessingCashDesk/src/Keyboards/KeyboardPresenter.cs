/*
 * Holds the text keyboard's answer for KeyboardController on top of AnswerDialogPresenter.
 * ResetAnswer clears IsOk and seeds StringValue with the controller's initial string, turning null
 * into empty. TakeAnswer copies the view's IsOk and takes the view's StringValue only when IsOk is
 * true, so a cancelled input leaves the initial string in place.
 */
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Буквенная клавиатура: GetString ждёт ввода и читает StringValue/IsOk.
    /// </summary>
    public class KeyboardPresenter : AnswerDialogPresenter<KeyboardController, IKeyboardPresenter, KeyboardView>, IKeyboardPresenter
    {
        private string stringValue = string.Empty;
        private bool isOk;

        public KeyboardPresenter(MainFormView mainForm, KeyboardController controller)
            : base(mainForm, controller)
        {
        }

        public string StringValue
        {
            get { return stringValue; }
        }

        public bool IsOk
        {
            get { return isOk; }
        }

        protected override bool WaitsForAnswer
        {
            // No answer is awaited while the controller's IsSendMessage is set.
            get { return !Controller.IsSendMessage; }
        }

        protected override void ResetAnswer()
        {
            isOk = false;
            stringValue = Controller.StringValue ?? string.Empty;
        }

        protected override void TakeAnswer(KeyboardView view)
        {
            isOk = view.IsOk;
            if (isOk)
            {
                stringValue = view.StringValue;
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A new ControllerInfo is built on each read, so callers never share and change
                // one instance.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.KeyboardControllerName;
                info.Description = CultureStrings.KeyboardControllerDesc;
                info.Picture = PictureResources.keybrd;
                info.SmallPicture = PictureResources.keybrd;
                return info;
            }
        }
    }
}

/*
 * Holds the sum keyboard's answer for MoneyKeyboardController. ResetAnswer clears IsOk and seeds
 * MoneyValue with the controller's Summa, or zero when Summa has no value. TakeAnswer takes the
 * view's IsOk and overwrites MoneyValue only when it is true, so after a cancel callers still read
 * the initial sum or zero.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Клавиатура суммы: GetSumma ждёт ввода и читает MoneyValue/IsOk.
    /// </summary>
    public class MoneyKeyboardPresenter : AnswerDialogPresenter<MoneyKeyboardController, IMoneyKeyboardPresenter, MoneyKeyboardView>, IMoneyKeyboardPresenter
    {
        private Money moneyValue = new Money(0);
        private bool isOk;

        public MoneyKeyboardPresenter(MainFormView mainForm, MoneyKeyboardController controller)
            : base(mainForm, controller)
        {
        }

        public Money MoneyValue
        {
            get { return moneyValue; }
        }

        public bool IsOk
        {
            get { return isOk; }
        }

        protected override bool WaitsForAnswer
        {
            // With the controller's IsSendMessage set, no answer is awaited.
            get { return !Controller.IsSendMessage; }
        }

        protected override void ResetAnswer()
        {
            isOk = false;
            // Example: with Summa unset this gives new Money(0) and IsOk false, so that zero is
            // not an entered sum.
            moneyValue = Controller.Summa.HasValue ? Controller.Summa.Value : new Money(0);
        }

        protected override void TakeAnswer(MoneyKeyboardView view)
        {
            isOk = view.IsOk;
            if (isOk)
            {
                moneyValue = view.MoneyValue;
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // Built fresh on each read; the keyboard presenters here all use the keybrd
                // picture.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.MoneyKeyboardControllerName;
                info.Description = CultureStrings.MoneyKeyboardControllerDesc;
                info.Picture = PictureResources.keybrd;
                info.SmallPicture = PictureResources.keybrd;
                return info;
            }
        }
    }
}

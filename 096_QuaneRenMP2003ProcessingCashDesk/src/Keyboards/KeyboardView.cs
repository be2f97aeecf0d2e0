/*
 * Text variant of the keyboard dialog. It fills the box from KeyboardController.StringValue, masks
 * it with the system password character when IsPassword is set, and accepts whatever is typed.
 */
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Keyboards;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Буквенная клавиатура (KeyboardController): строка контроллера, пароль - скрытыми знаками.
    /// </summary>
    public class KeyboardView : KeyboardDialogView<KeyboardController, IKeyboardPresenter>
    {
        private string stringValue = string.Empty;

        public KeyboardView()
            : base(CultureStrings.KeyboardText)
        {
        }

        public string StringValue
        {
            get { return stringValue; }
        }

        protected override void InitView()
        {
            base.InitView();
            valueBox.UseSystemPasswordChar = Controller.IsPassword;
            // A null controller string shows as an empty box.
            valueBox.Text = Controller.StringValue ?? string.Empty;
        }

        protected override bool ReadValue()
        {
            stringValue = valueBox.Text;
            // Any text, including an empty string, is accepted, so this keyboard never warns.
            return true;
        }

        protected override void RefreshView()
        {
            textLabel.Text = CultureStrings.KeyboardControllerDesc;
        }
    }
}

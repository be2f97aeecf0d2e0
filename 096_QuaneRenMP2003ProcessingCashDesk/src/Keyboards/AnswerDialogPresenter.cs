using System.Threading;
using System.Windows.Forms;

using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards
{
    /// <summary>
    /// Презентер окна, ответ которого контроллер читает сразу после Show (клавиатуры, вопрос об оплате):
    /// Show ждёт закрытия окна, ответ окна запоминается при его скрытии.
    /// </summary>
    public abstract class AnswerDialogPresenter<TController, TPresenter, TForm> : PCashDeskPresenter<TController, TPresenter, TForm>
        where TController : GuiController<TPresenter>
        where TPresenter : IGuiPresenter
        where TForm : PCashDeskBaseForm<TController, TPresenter>, new()
    {
        protected AnswerDialogPresenter(MainFormView mainForm, TController controller)
            : base(mainForm, controller)
        {
        }

        /// <summary>
        /// Контроллер читает ответ после Show: окно ждёт кассира.
        /// </summary>
        protected abstract bool WaitsForAnswer { get; }

        /// <summary>
        /// Сбрасывает прежний ответ перед показом окна.
        /// </summary>
        protected abstract void ResetAnswer();

        /// <summary>
        /// Запоминает ответ скрываемого окна.
        /// </summary>
        protected abstract void TakeAnswer(TForm view);

        public override void Show()
        {
            if (View != null)
            {
                Hide();
            }
            ResetAnswer();
            base.Show();
            if (!WaitsForAnswer)
            {
                return;
            }
            // Как ShowModal: сообщения обрабатываются, пока окно не скрыто.
            while (View != null && !View.IsDisposed)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        public override void ShowModal()
        {
            if (WaitsForAnswer)
            {
                Show();
            }
            else
            {
                base.ShowModal();
            }
        }

        public override void Hide()
        {
            if (View != null)
            {
                TakeAnswer(View);
            }
            base.Hide();
        }
    }
}

/*
 * Presenter for the print controller. It uses the answer-dialog base in waiting mode but keeps no
 * answer of its own: both answer hooks are empty. It also supplies the name, description and
 * printer pictures for the controller's menu entry.
 */
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Keyboards;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.PrintManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.PrintManagement
{
    /// <summary>
    /// Окно вопроса об оплате: ShowPaymentQuestion ждёт, пока кассир его закроет.
    /// </summary>
    public class PrintPresenter : AnswerDialogPresenter<PrintController, IPrintPresenter, PrintView>, IPrintPresenter
    {
        public PrintPresenter(MainFormView mainForm, PrintController controller)
            : base(mainForm, controller)
        {
        }

        protected override bool WaitsForAnswer
        {
            // This is a constant, so every use of this presenter waits.
            get { return true; }
        }

        /// <summary>
        /// There is no stored answer, so there is nothing to clear.
        /// </summary>
        protected override void ResetAnswer()
        {
        }

        /// <summary>
        /// Nothing is read from PrintView, because the presenter has no answer fields to fill.
        /// </summary>
        protected override void TakeAnswer(PrintView view)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                // A new object is built on every read, so a caller that changes it affects no one
                // else.
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.PrintControllerName;
                info.Description = CultureStrings.PrintControllerDesc;
                info.Picture = PictureResources.PrinterPicture;
                info.SmallPicture = PictureResources.PrinterPictureSmall;
                return info;
            }
        }
    }
}

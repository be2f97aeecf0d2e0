/*
 * Describes the client-cards dialog to the main form and binds FindCardController to FindCardView
 * through the base presenter. Only the small picture is set, so Picture keeps whatever a new
 * ControllerInfo holds. The bitmap is one static instance shared by all presenters of this type.
 */
using System.Drawing;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    public class FindCardPresenter : PCashDeskPresenter<FindCardController, IFindCardPresenter, FindCardView>, IFindCardPresenter
    {
        // Картинки в поставке нет: пустая заглушка.
        private static readonly Image smallPicture = new Bitmap(32, 32);

        public FindCardPresenter(MainFormView mainForm, FindCardController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.ClientCards;
                info.Description = CultureStrings.FindCardDesc;
                info.SmallPicture = smallPicture;
                return info;
            }
        }
    }
}

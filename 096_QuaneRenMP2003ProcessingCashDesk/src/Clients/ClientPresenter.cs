/*
 * Presents the clients section to the main form: it forwards a newly chosen client to its view and
 * describes the section through ControllerInfo. Each read of ControllerInfo builds a fresh object,
 * while both images are single static bitmaps shared by every instance of this presenter.
 */
using System.Drawing;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    public class ClientPresenter : PCashDeskPresenter<ClientController, IClientPresenter, ClientView>, IClientPresenter
    {
        // Картинок раздела в поставке нет: пустые заглушки.
        private static readonly Image picture = new Bitmap(64, 64);
        private static readonly Image smallPicture = new Bitmap(32, 32);

        public ClientPresenter(MainFormView mainForm, ClientController controller)
            : base(mainForm, controller)
        {
        }

        public void ShowClient(QuaneRen.MP2003.Entities.Client client)
        {
            // Before the view exists there is nothing to update, so the client is dropped here.
            // ClientView.InitView shows Controller.CurrentClient itself when the view is built.
            if (View != null)
            {
                View.ShowClient(client);
            }
        }

        public ControllerInfo ControllerInfo
        {
            get
            {
                ControllerInfo info = new ControllerInfo();
                info.Name = CultureStrings.ClientControllerName;
                info.Description = CultureStrings.ClientControllerDesc;
                info.Picture = picture;
                info.SmallPicture = smallPicture;
                return info;
            }
        }
    }
}

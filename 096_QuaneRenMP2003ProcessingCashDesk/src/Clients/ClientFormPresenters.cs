/*
 * Four presenters tie the client data, card, form list and form windows to their controllers and
 * views through PCashDeskPresenter. Their ControllerInfo comes from ClientFormInfo.Create, so they
 * differ only by name and description.
 */
using System.Drawing;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.Clients
{
    /// <summary>
    /// Окна раздела «Клиенты», открываемые кнопками ClientView: данные клиента, карта, анкеты, анкета.
    /// </summary>
    internal static class ClientFormInfo
    {
        // Картинок окон в поставке нет: пустые заглушки.
        private static readonly Image picture = new Bitmap(64, 64);
        /// <summary>
        /// Static and readonly: the two images are made once, and every ControllerInfo from this
        /// class refers to the same pair.
        /// </summary>
        private static readonly Image smallPicture = new Bitmap(32, 32);

        public static ControllerInfo Create(string name, string description)
        {
            // Returns a new ControllerInfo on each call; only the name and description differ, and
            // the pictures are the shared pair.
            ControllerInfo info = new ControllerInfo();
            info.Name = name;
            info.Description = description;
            info.Picture = picture;
            info.SmallPicture = smallPicture;
            return info;
        }
    }

    /// <summary>
    /// Each presenter's generic arguments fix the controller, presenter interface and view that it
    /// pairs. The constructors only pass the main form and the controller to the base.
    /// </summary>
    public class ClientFormPresenter : PCashDeskPresenter<ClientFormController, IClientFormPresenter, ClientFormView>, IClientFormPresenter
    {
        public ClientFormPresenter(MainFormView mainForm, ClientFormController controller)
            : base(mainForm, controller)
        {
        }

        /// <summary>
        /// Calls ClientFormInfo.Create on every read; nothing is cached.
        /// </summary>
        public ControllerInfo ControllerInfo
        {
            get { return ClientFormInfo.Create(CultureStrings.ClientFormControllerName, CultureStrings.ClientFormControllerDesc); }
        }
    }

    public class CardFormPresenter : PCashDeskPresenter<CardFormController, ICardFormPresenter, CardFormView>, ICardFormPresenter
    {
        public CardFormPresenter(MainFormView mainForm, CardFormController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get { return ClientFormInfo.Create(CultureStrings.CardFormControllerName, CultureStrings.CardFormControllerDesc); }
        }
    }

    public class FormListPresenter : PCashDeskPresenter<FormListController, IFormListPresenter, FormListView>, IFormListPresenter
    {
        public FormListPresenter(MainFormView mainForm, FormListController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get { return ClientFormInfo.Create(CultureStrings.FormListControllerName, CultureStrings.FormListControllerDesc); }
        }
    }

    public class FormPresenter : PCashDeskPresenter<FormController, IFormPresenter, FormView>, IFormPresenter
    {
        public FormPresenter(MainFormView mainForm, FormController controller)
            : base(mainForm, controller)
        {
        }

        public ControllerInfo ControllerInfo
        {
            get { return ClientFormInfo.Create(CultureStrings.FormControllerName, CultureStrings.FormControllerDesc); }
        }
    }
}

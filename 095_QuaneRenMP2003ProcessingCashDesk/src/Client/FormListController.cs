using System.Collections;
using System.Drawing;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    using Entities = QuaneRen.MP2003.Entities;
    /// <summary>
    /// Управляет действиями формы выбора типа анкеты.
    /// </summary>
    public class FormListController : GuiController<IFormListPresenter>
    {
        private Entities.Client currentClient;
        private FormController formController;

        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="session">сессия.</param>
        public FormListController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Возвращает цвет шрифта для заполненных анкет.
        /// </summary>
        public Color FilledFormColor
        {
            get { return Profile.Colors[UserColors.ActiveForm]; }
        }

        #region IGuiController методы

        /// <summary>
        /// Отображает форму со списком анкет.
        /// </summary>
        /// <param name="client">клиент, для которого необходимо вывести список анкет.</param>
        public void Show(Entities.Client client)
        {
            if (client == null)
            {
                throw new System.ArgumentNullException("Client");
            }
            this.currentClient = client;
            base.Show();
        }

        /// <summary>
        /// Отображает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Show()
        {
            throw new System.Exception("The method is not implemented.");
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Hide()
        {
            throw new System.Exception("The method is not implemented.");
        }

        #endregion

        #region Public методы

        /// <summary>
        /// Загружает список доступных анкет.
        /// </summary>
        /// <returns>предоставленные анкеты.</returns>
        public ClientForm[] LoadClientForms()
        {
            // Only forms that apply to this sales area today are listed.
            ClientForm[] forms = Session.GetGateway<IClientFormGateway>().Load(
                Profile.SareaId, System.DateTime.Today);

            foreach (ClientForm clientForm in forms)
            {
                // One property query per form: a form counts as filled when any stored value
                // exists for this client. The cost grows with the number of forms.
                ClientFormProperty[] properties = Session.GetGateway<IClientFormPropertyGateway>().Load(
                    this.currentClient.ClientID, clientForm.ClientFormID);
                clientForm.IsFilled = (properties.Length > 0);
            }
            return forms;
        }

        /// <summary>
        /// Закрывает форму с действием "Отмена".
        /// </summary>
        public void Cancel()
        {
            Close(FormResult.Cancel);
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        /// <param name="result">Действие для закрытия формы.</param>
        public void Close(FormResult result)
        {
            EventCenter.SendEvent(CashDeskEvents.OpenClientFormListClosed, new Hashtable());
            this.FormResult = result;
            base.Hide();
        }

        /// <summary>
        /// Отображает форму с сетом вопросов.
        /// </summary>
        /// <param name="clientForm">выбранный сет вопросов.</param> 
        public void ShowClientForm(ClientForm clientForm)
        {
            // A null selection is ignored without a message.
            if (clientForm == null)
            {
                return;
            }
            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.Client, currentClient);
            eventInfo.Add(CashDeskEventInfo.ClientForm, clientForm);

            EventCenter.SendEvent(CashDeskEvents.OpenClientFormSuccessfully, eventInfo);

            // Blocks because FormController shows its form modal; the list closes only when the
            // questionnaire was saved, and a cancel keeps the list open.
            FormController.Show(currentClient, clientForm);
            if (FormController.FormResult == FormResult.Ok)
            {
                Close(FormResult.Ok);
            }
        }

        #endregion

        #region Private методы

        /// <summary>
        /// Возвращает контроллер управления набором сет вопросов.
        /// </summary>
        private FormController FormController
        {
            get
            {
                if (formController == null)
                {
                    // Created once and reused for every questionnaire opened from this list.
                    formController = new FormController(Session);
                }
                return formController;
            }
        }

        #endregion
    }
}

/*
 * Runs the questionnaire dialog for one client and one form; Show stores both and opens the dialog
 * with ShowModal. LoadFormItems first caches the client's existing answers for that form and then
 * returns the form's items. GetClientPropertyValue looks answers up in that cache. Save writes the
 * entered answers as a result record, locally or through the server gateway depending on a profile
 * parameter, reports the outcome through EventCenter and closes with Ok. Cancel and Save both
 * close through Close, which sends the form-closed event.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    using Entities = QuaneRen.MP2003.Entities;
    /// <summary>
    /// Управляет действиями формы редактирования анкеты.
    /// </summary>
    public class FormController : GuiController<IFormPresenter>
    {
        /// <summary>
        /// Target system code, set only on locally stored results.
        /// </summary>
        private const int BackofficeTargetSystem = 4;

        /// <summary>
        /// Set by Show. FormName, ClientName, Save and the loaders all read these fields, so Show
        /// must have run first.
        /// </summary>
        private Entities.Client currentClient;
        private ClientForm selectedForm;
        /// <summary>
        /// Answers loaded by LoadFormItems; null before that, which GetClientPropertyValue treats
        /// as having no answers.
        /// </summary>
        private ClientFormProperty[] properties;

        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="session">сессия.</param>
        public FormController(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Возвращает информацию о выбранном типе анкеты.
        /// </summary>
        public string FormName
        {
            get { return selectedForm.ClientFormName; }
        }

        /// <summary>
        /// Возвращает информацию о текущем клиенте.
        /// </summary>
        public string ClientName
        {
            get { return currentClient.ClientName; }
        }

        #region IGuiController методы

        /// <summary>
        /// Отображает форму для заданной анкеты.
        /// </summary>
        /// <param name="client">клиент.</param>
        /// <param name="form">анкета.</param>
        public void Show(Entities.Client client, ClientForm form)
        {
            // Both arguments are required because every other member reads them; a null throws
            // before any field changes.
            if (client == null)
            {
                throw new ArgumentNullException("Client");
            }
            if (form == null)
            {
                throw new ArgumentNullException("ClientForm");
            }

            this.currentClient = client;
            this.selectedForm = form;
            // The dialog is opened with ShowModal rather than base.Show.
            base.ShowModal();
        }

        /// <summary>
        /// Отображает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Show()
        {
            // Only Show(Client, ClientForm) opens the form; this overload always throws.
            throw new System.Exception("The method is not implemented.");
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Hide()
        {
            // Close calls base.Hide directly because this override always throws.
            throw new System.Exception("The method is not implemented.");
        }

        #endregion

        #region Public методы

        /// <summary>
        /// Закрывает форму с действием "Отмена".
        /// </summary>
        public void Cancel()
        {
            // Cancel goes through Close, so the closed event is sent on cancel as well.
            Close(FormResult.Cancel);
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        /// <param name="result">Действие для закрытия формы.</param>
        public void Close(FormResult result)
        {
            // The closed event is sent before the result is set and the form hidden.
            EventCenter.SendEvent(CashDeskEvents.EditClientFormClosed);
            this.FormResult = result;
            base.Hide();
        }

        /// <summary>
        /// Загружает данные об анкете.
        /// </summary>
        /// <returns>Элементы анкеты, которые необходимо заполнить.</returns>
        public ClientFormItems[] LoadFormItems()
        {
            // Properties are reloaded on every call, refreshing the cache that
            // GetClientPropertyValue reads, before the items are returned.
            LoadFormProperties();
            return Session.GetGateway<IClientFormItemsGateway>().Load(selectedForm.ClientFormID);
        }

        /// <summary>
        /// Возвращает значение свойства клиента.
        /// </summary>
        /// <param name="clientFormID">Анкета, к которой относится свойство.</param>
        /// <param name="clientFormItemID">Элемент, значение которого возвращается.</param>
        /// <returns>Значение элемента.</returns>
        public string GetClientPropertyValue(int clientFormID, int clientFormItemID)
        {
            // Until LoadFormItems has run there is no cache, and every lookup yields an empty
            // string.
            if (properties == null)
            {
                return string.Empty;
            }
            foreach (ClientFormProperty property in properties)
            {
                // All three IDs must match. The first matching property wins, and no match returns
                // an empty string.
                if (property.ClientID == this.currentClient.ClientID && property.ClientFormID == clientFormID &&
                    property.ClientFormItemID == clientFormItemID)
                {
                    return property.ClientPropertyValue;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Сохраняет данные, с закрывает форму.
        /// </summary>
        /// <param name="resultItems">данные анкеты.</param>
        public void Save(ClientFormResultItems[] resultItems)
        {
            // Event info names the client and the form; the failure path adds the exception
            // message.
            Hashtable eventInfo = new Hashtable();
            eventInfo.Add(CashDeskEventInfo.Client, currentClient);
            eventInfo.Add(CashDeskEventInfo.ClientForm, selectedForm);
            try
            {
                // Profile switch: true stores a local result with a target system, false saves
                // through the server-side result gateway. Both record the form, the client, the
                // current local time and all answer items.
                if (Profile.Parameters[CashPvg.SaveLocalClientFormResult])
                {
                    ILocalClientFormResultGateway localResultGateway = Session.GetGateway<ILocalClientFormResultGateway>();
                    LocalClientFormResult result = localResultGateway.CreateNew(Profile.SareaId, Profile.CashDeskId);
                    result.ClientFormID = selectedForm.ClientFormID;
                    result.ClientID = currentClient.ClientID;
                    result.TargetSystem = BackofficeTargetSystem;
                    result.FillTime = System.DateTime.Now;
                    result.AddRangeResultItem(resultItems);
                    localResultGateway.Save(result);
                }
                else
                {
                    IClientFormResultGateway gateway = Session.GetGateway<IClientFormResultGateway>();
                    ClientFormResult result = gateway.CreateNew(Profile.SareaId, Profile.CashDeskId);
                    result.ClientFormID = selectedForm.ClientFormID;
                    result.ClientID = currentClient.ClientID;
                    result.FillTime = System.DateTime.Now;
                    result.AddRangeResultItem(resultItems);
                    gateway.Save(result);
                }

                // Success is reported before Close, so listeners receive the success event
                // followed by the closed event.
                EventCenter.SendEvent(CashDeskEvents.SaveClientFormSuccessfully, eventInfo);
                Close(FormResult.Ok);
            }
            catch (Exception ex)
            {
                // On failure the form is not closed: the message is added, the failure event is
                // sent, and the exception is rethrown.
                eventInfo.Add(CashDeskEventInfo.Message, ex.Message);
                EventCenter.SendEvent(CashDeskEvents.SaveClientFormFailed, eventInfo);
                throw;
            }
        }

        #endregion

        #region Private методы

        /// <summary>
        /// Загружает данные о выбранной анкете.
        /// </summary>
        private void LoadFormProperties()
        {
            IClientFormPropertyGateway gateway = Session.GetGateway<IClientFormPropertyGateway>();
            // Loads answers for the current client and form only, replacing any earlier cache.
            properties = gateway.Load(currentClient.ClientID, selectedForm.ClientFormID);
        }

        #endregion
    }
}

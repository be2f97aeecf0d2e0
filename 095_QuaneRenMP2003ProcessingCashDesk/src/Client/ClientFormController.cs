/*
 * Drives the client editing dialog. Show keeps the original client and a clone. Save validates the
 * entered values, applies them to the clone, and writes a new-client or update-client request. A
 * profile parameter decides whether that request goes to the local request table or through the
 * back-request gateway. Client groups are loaded once through the gateway and cached for the
 * controller's lifetime. That cache serves both the presenter's list and the lookup that turns the
 * chosen group ID into an entity. Changing the group of an existing client also needs the
 * FM_ChangeClient permission. Outcomes are reported through EventCenter, and failures are
 * rethrown.
 */
using System;
using System.Collections;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CommonUnits.UserInterface;
using QuaneRen.MP2003.CommonUnits.Permissions;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    using Entities = QuaneRen.MP2003.Entities;
    /// <summary>
    /// Управляет действиями формы редактирования нового клиента.
    /// </summary>
    public class ClientFormController : GuiController<IClientFormPresenter>
    {
        /// <summary>
        /// Request type codes: one for a new client, one for an update of an existing one.
        /// </summary>
        private const int NewClientRequestType = 6;
        private const int UpdateClientRequestType = 7;
        private const int BackofficeTargetSystem = 4;
        /// <summary>
        /// Item type codes for each value in a request, shared by BackSave and LocalSave.
        /// </summary>
        private const int ClientIdItemType = 1;
        private const int ClientGroupItemType = 2;
        private const int ClientNameItemType = 3;
        private const int ClientBirthdayItemType = 4;
        private const int ClientLockedItemType = 5;
        private const int EmailItemType = 6;
        private const int PhoneItemType = 7;

        private Entities.Client currentClient;
        /// <summary>
        /// Working copy that receives the entered values; CurrentClient returns it and Save writes
        /// it.
        /// </summary>
        private Entities.Client clonedClient;
        /// <summary>
        /// Cache behind ClientGroups; null until first read.
        /// </summary>
        private Entities.ClientGroup[] clientGroups;

        /// <summary>
        /// Инициализирует экземпляр.
        /// </summary>
        /// <param name="session">сессия.</param>
        public ClientFormController(CommonUnits.SessionManagement.ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Возвращает текущего клиента.
        /// </summary>
        public Entities.Client CurrentClient
        {
            get { return clonedClient; }
        }

        /// <summary>
        /// Возвращает группы клиентов.
        /// </summary>
        public Entities.ClientGroup[] ClientGroups
        {
            get
            {
                // Loaded on first access only. Later reads reuse the same array, so groups added
                // elsewhere while this controller lives are not seen.
                if (clientGroups == null)
                {
                    clientGroups = LoadAllClientGroups();
                }
                return clientGroups;
            }
        }

        #region IGuiController методы

        /// <summary>
        /// Возвращает свойства флагов в соответствии с культурой установленной в профиле кассира.
        /// </summary>
        /// <returns>список свойств флагов.</returns>
        public CheckProperty[] GetCheckProperties()
        {
            return CheckProperty.GetList();
        }

        /// <summary>
        /// Отображает форму для заданного клиента
        /// </summary>
        /// <param name="client">клиент для отображения</param>
        public void Show(Entities.Client client)
        {
            //текущий клиент
            clonedClient = client.Clone();

            //клиент для редактирования
            currentClient = client;

            //отображает форму
            base.Show();
        }

        /// <summary>
        /// Отображает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Show()
        {
            // Only Show(Client) opens the form; this overload always throws.
            throw new System.Exception("The method is not implemented.");
        }

        #endregion

        #region Public методы

        /// <summary>
        /// Сохраняет изменения и закрывает форму.
        /// </summary>
        /// <param name="clientName">Имя клиента</param>
        /// <param name="clientGroupID">Идентификатор группы клиентов</param>
        /// <param name="isLocked">Флаг блокировки</param>
        /// <param name="birthday">Дата рождения</param>
        /// <param name="email">Эл. почта</param>
        /// <param name="phone">Номер телефона</param>
        public void Save(string clientName, int? clientGroupID, bool isLocked, DateTime birthday, string email, string phone)
        {
            string question = string.Empty;

            // CurrentClient is the clone, so IsNew here is the clone's flag. The create question
            // carries no name, while the update question uses the name typed in the form rather
            // than the stored one.
            if (CurrentClient.IsNew)
            {
                question = CultureStrings.IsClientCreate;
            }
            else
            {
                question = string.Format(CultureStrings.IsClientUpdate, clientName);
            }

            //Предупреждение
            bool isOk = MessageService.ShowQuestion(question, CultureStrings.QuestionCaption);
            if (!isOk)
            {
                return;
            }

            // These checks run after confirmation. A blank or whitespace name, or a missing group,
            // stops Save with a warning and leaves the form open.
            if (clientName == null || clientName.Trim() == string.Empty)
            {
                MessageService.ShowWarning(CultureStrings.ClientNameNotSpecified, CultureStrings.WarningCaption);
                return;
            }

            if (clientGroupID == null)
            {
                MessageService.ShowWarning(CultureStrings.ClientGroupNotSpecified, CultureStrings.WarningCaption);
                return;
            }

            //Проверяем право на редактирования группы цен
            //Если право нельзя редактировать цены, то можно создавать нового клиента, но не менять 
            //группу цен у существующих клиентов.
            if (!CurrentClient.IsNew && 
                clonedClient.ClientGroupID != clientGroupID.Value && 
                !Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.FM_ChangeClient)))
            {
                // Reached only when an existing client's group changes and the FM_ChangeClient
                // permission check fails; new clients and unchanged groups skip the check. Save
                // ends here with no message, nothing is written, and the form stays open.
                return;
            }

            // FindClientGroup returns null when the ID is not among the cached groups, and that
            // null is assigned as the group.
            clonedClient.ClientGroup = FindClientGroup(clientGroupID.Value);
            clonedClient.ClientName = clientName;
            clonedClient.Email = email;
            clonedClient.Phone = phone;
            clonedClient.Locked = isLocked;

            // DateTime.FromOADate(0), the OLE Automation zero date, is taken to mean no birthday
            // and stored as null; any other value is kept.
            if (birthday == DateTime.FromOADate(0))
            {
                clonedClient.ClientBirthday = null;
            }
            else
            {
                clonedClient.ClientBirthday = birthday;
            }

            Hashtable eventInfo = new Hashtable();
            // The clone, carrying the entered values, is the client reported in both the success
            // and the failure event.
            eventInfo.Add(CashDeskEventInfo.Client, clonedClient);

            try
            {
                // A request is written only when the clone and the original compare unequal under
                // Client's != operator; otherwise the form just closes with Ok.
                if (clonedClient != currentClient)
                {
                    if (Profile.Parameters[CashPvg.SaveLocalClientRequest])
                    {
                        LocalSave(clonedClient);
                    }
                    else
                    {
                        BackSave(clonedClient);
                    }

                    EventCenter.SendEvent(CashDeskEvents.SaveClientSuccessfully, eventInfo);
                    // Here IsNew is cleared on the original client passed to Show, not on the
                    // clone, and only after the request is saved and the success event sent.
                    currentClient.IsNew = false;
                }

                this.FormResult = FormResult.Ok;
                // Uses base.Hide because this class's Hide override always throws.
                base.Hide();
            }
            catch (System.Exception ex)
            {
                // On failure the form stays open: the message is added, the failure event is sent,
                // and the exception is rethrown.
                eventInfo.Add(CashDeskEventInfo.Message, ex.Message);
                EventCenter.SendEvent(CashDeskEvents.SaveClientFailed, eventInfo);
                throw;
            }
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        /// <remarks>Этот метод не используется.</remarks>
        public override void Hide()
        {
            throw new System.Exception("The method is not implemented.");
        }

        /// <summary>
        /// Закрывает форму.
        /// </summary>
        public void Cancel()
        {
            //закрывает форму
            this.FormResult = FormResult.Cancel;
            // Closes without saving; base.Hide is called because the Hide override always throws.
            base.Hide();
        }

        #endregion

        #region Private - методы

        /// <summary>
        /// Загружает все доступные группы цен
        /// </summary>
        /// <returns>массив групп клиентов</returns>
        private Entities.ClientGroup[] LoadAllClientGroups()
        {
            // Called only through ClientGroups, so the gateway is queried once per controller.
            return Session.GetGateway<IClientGroupGateway>().LoadAll();
        }

        /// <summary>
        /// Определяет группу цен по заданному идентификатору
        /// </summary>
        /// <param name="clientGroupID">идентификатор группы цен</param>
        /// <returns>группа цен</returns>
        private Entities.ClientGroup FindClientGroup(int clientGroupID)
        {
            // Linear search over the cached groups in which the first matching ID wins; reading
            // ClientGroups here loads the cache if it is still empty.
            foreach (Entities.ClientGroup clientGroup in ClientGroups)
            {
                if (clientGroup.ClientGroupID == clientGroupID)
                {
                    return clientGroup;
                }
            }
            // No match yields null rather than an exception.
            return null;
        }

        #region Сохранение нового клиента на сервере

        /// <summary>
        /// Сохраняет нового клиента на сервер.
        /// </summary>
        /// <param name="client">клиент.</param>
        private void BackSave(Entities.Client client)
        {
            IBackRequestGateway backRequestGateway = this.Session.GetGateway<IBackRequestGateway>();
            BackRequest backRequest = backRequestGateway.CreateNew(this.Profile.SareaId, this.Profile.CashDeskId);

            // A new client has no ID yet, so only updates carry a ClientId item. For example,
            // updating client 42 gives type 7 with item (1, 42), followed by the group, name,
            // email, phone and locked items.
            if (client.IsNew)
            {
                backRequest.RequestType = NewClientRequestType;
            }
            else
            {
                backRequest.RequestType = UpdateClientRequestType;
                backRequest.AddRequestItem(new RequestItem(ClientIdItemType, client.ClientID));
            }

            // The remaining items are added for both new and existing clients, in the same order
            // as in LocalSave.
            backRequest.AddRequestItem(new RequestItem(ClientGroupItemType, client.ClientGroupID));
            backRequest.AddRequestItem(new RequestItem(ClientNameItemType, client.ClientName));
            backRequest.AddRequestItem(new RequestItem(EmailItemType, client.Email));
            backRequest.AddRequestItem(new RequestItem(PhoneItemType, client.Phone));
            // The flag is converted with DataMapperHelper.BoolToDbData before it is stored.
            backRequest.AddRequestItem(new RequestItem(ClientLockedItemType,
                DataMapperHelper.BoolToDbData(client.Locked)));

            // The birthday item is left out entirely when there is no birthday; otherwise the date
            // is formatted with DateTimeHelper.ToLogDate.
            if (client.ClientBirthday.HasValue)
            {
                backRequest.AddRequestItem(new RequestItem(ClientBirthdayItemType, QuaneRen.Globals.DateTimeHelper.ToLogDate(client.ClientBirthday.Value)));
            }

            backRequestGateway.Save(backRequest);
        }

        #endregion

        #region Сохранение файла для последующей передачи на сервер

        /// <summary>
        /// Сохранение клиента на клиенте в локальной таблице приложения.
        /// </summary>
        /// <param name="client">Клиент.</param>
        private void LocalSave(Entities.Client client)
        {
            ILocalRequestGateway localRequestGateway = this.Session.GetGateway<ILocalRequestGateway>();
            LocalRequest localRequest = localRequestGateway.CreateNew(this.Profile.SareaId, this.Profile.CashDeskId);
            // Only the local request records the target system; BackSave has no equivalent.
            localRequest.TargetSystem = BackofficeTargetSystem;

            if (client.IsNew)
            {
                localRequest.RequestType = NewClientRequestType;
            }
            else
            {
                localRequest.RequestType = UpdateClientRequestType;
                localRequest.AddRequestItem(new RequestItem(ClientIdItemType, client.ClientID));
            }

            localRequest.AddRequestItem(new RequestItem(ClientGroupItemType, client.ClientGroupID));
            localRequest.AddRequestItem(new RequestItem(ClientNameItemType, client.ClientName));
            localRequest.AddRequestItem(new RequestItem(EmailItemType, client.Email));
            localRequest.AddRequestItem(new RequestItem(PhoneItemType, client.Phone));
            localRequest.AddRequestItem(new RequestItem(ClientLockedItemType,
                DataMapperHelper.BoolToDbData(client.Locked)));

            // Same birthday handling as BackSave: the item is added only when a birthday is
            // present.
            if (client.ClientBirthday.HasValue)
            {
                localRequest.AddRequestItem(new RequestItem(ClientBirthdayItemType, QuaneRen.Globals.DateTimeHelper.ToLogDate(client.ClientBirthday.Value)));
            }

            // Stores the request locally with the same item layout as BackSave.
            localRequestGateway.Save(localRequest);
        }

        #endregion

        #endregion
    }
}

/*
 * Runs the cash-desk accounts screen. It holds the current client and that client's current
 * account, and every change to either is written to shared data, sent through EventCenter and
 * raised as a .NET event. Most actions first send a "show" event, then check a cashier permission;
 * on refusal they send a matching NoPermission event that carries the error and stop. Child
 * controllers are built on first use and report back through ControllerHide handlers, which set
 * the current client or account or pass on the form result. Server calls go through a cached
 * IAccountService inside the presenter's wait display, and a failed call is shown, logged and
 * clears the current client.
 */
using System;
using System.Collections;

using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Accounts
{
    using Entities = QuaneRen.MP2003.Entities;
    /// <summary>
    /// Presenter is typed as IAccountsPresenter through the generic base, so ShowWait and the form
    /// calls below go to that presenter.
    /// </summary>
    public class AccountsController : GuiController<IAccountsPresenter>
    {
        #region Fields

        /// <summary>
        /// Written only by the CurrentClient setter, so shared data, events and the current account
        /// stay in step with it.
        /// </summary>
        private Entities.Client currentClient;
        /// <summary>
        /// Written only by the CurrentAccount setter, which sends the change event and raises
        /// FindAccount.
        /// </summary>
        private Account currentAccount;        

        /// <summary>
        /// Child controllers stay null until their properties in the Child controllers region first
        /// create them and subscribe to ControllerHide once.
        /// </summary>
        private MovementAccountController movementAccountController;
        private FindClientController findClientController;
        private OpenAccountController openAccountController;
        private FindAccountController findAccountController;
        #endregion

        #region Remote service

        /// <summary>
        /// Cached remote service, built on first access and reused for the life of this controller.
        /// </summary>
        private IAccountService accountService;
        private IAccountService AccountService
        {
            get
            {
                if (accountService == null)
                {
                    // When the ReqTimeOutSecs parameter has no value, the timeout falls back to 5.
                    int timeout = Profile.Parameters.GetIntParameter(CashPvg.ReqTimeOutSecs) ?? 5;
                    // The server URL is read only here, so a change to ProcServerUrl after the
                    // first call has no effect on this controller.
                    accountService = AccountFactory.CreateRemoteService(Profile.Parameters[CashSPvg.ProcServerUrl], timeout);
                }

                return accountService;
            }
        }
        #endregion

        #region Events

        #region
        /// <summary>
        /// An explicit backing delegate lets OnFindClient copy the handler list and invoke it.
        /// </summary>
        private EventHandler<FindClientEventArgs> findClientEvent;
        public event EventHandler<FindClientEventArgs> FindClient
        {
            add
            {
                findClientEvent += value;
            }
            remove
            {
                findClientEvent -= value;
            }
        }
        #endregion 
        #region
        private EventHandler<FindAccountEventArgs> findAccountEvent;
        public event EventHandler<FindAccountEventArgs> FindAccount
        {
            add
            {
                findAccountEvent += value;
            }
            remove
            {
                findAccountEvent -= value;
            }
        }
        #endregion
        #region
        /// <summary>
        /// Raised when the open-account or money-movement child form closes, carrying that form's
        /// FormResult.
        /// </summary>
        private EventHandler<FormResultEventArgs> childFormResultEvent;
        public event EventHandler<FormResultEventArgs> ChildFormClosed
        {
            add
            {
                childFormResultEvent += value;
            }
            remove
            {
                childFormResultEvent -= value;
            }
        }
        #endregion
        #endregion

        #region Constructors

        public AccountsController(ISession session) : base(session) {}

        #endregion

        #region public methods
        /// <summary>
        /// Отображает форму и контроллер и
        /// Проверяет на наличие валютыконвертации и программы лояльности. Выдает предупреждение если чего то нету
        /// </summary>
        public override void Show()
        {
            // The same table is used for both events: the show event goes out before the
            // permission check, so listeners also see refused attempts, followed by the
            // NoPermission event with the Error entry added.
            var evnt = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.CM_AccountsShow, evnt);
            if (!Session.PermissionChecker.Check(CashDeskPermissions.GetPermission(CashierPermissions.AccountsShow)))
            {
                evnt.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_AccountsShow_NoPermission, evnt);
                return;
            }

            // The form is shown only after the permission check passes.
            base.Show();

            // Builds one warning from whichever settings are missing; with both missing the text
            // is LimitedMode + BaseCurrency + "; " + LoyaltyClub + ".". The form stays open in
            // either case.
            string warningText = string.Empty;
            if (!BaseCurrencyID.HasValue)
            {
                warningText = CultureStrings.BaseCurrency;
            }
            if (!LoyaltyClubID.HasValue)
            {
                if (warningText != string.Empty)
                {
                    warningText += "; ";
                }
                warningText += CultureStrings.LoyaltyClub;
            }
            if (warningText != string.Empty)
            {
                MessageService.ShowWarning(CultureStrings.LimitedMode + warningText + ".", CultureStrings.WarningCaption);
            }
        }



        public override void Hide()
        {
            // Removes the "Client" entry that the CurrentClient setter keeps in shared data; the
            // currentClient field itself is not cleared here.
            ApplicationConroller.SharedData.Delete("Client");
            base.Hide();
        }

        public void Exit()
        {
            // The exit event is sent before the form is hidden.
            EventCenter.SendEvent(CashDeskEvents.CM_AccountsExit, new Hashtable());
            this.Hide();
        }
        #endregion

        #region public properties

        public Entities.Client CurrentClient
        {
            get
            {
                return currentClient;
            }

            private set
            {
                currentClient = value;
                // Shared data is updated before any event, so listeners reading "Client" from it
                // already see the new value.
                ApplicationConroller.SharedData.AddOrUpdate("Client", currentClient);

                var evnt = new Hashtable { { CashDeskEventInfo.Client, currentClient } };
                EventCenter.SendEvent(CashDeskEvents.CM_CurrentClientChange, evnt);

                // Any change of client also replaces the current account: null clears it,
                // otherwise the client's preferred account is loaded from the server.
                if (currentClient == null)
                {
                    CurrentAccount = null;
                }
                else
                {
                    // If loading fails, GetBasicAccount sets CurrentClient to null re-entrantly.
                    // By the time this setter resumes, the field is already null, so the account
                    // becomes null and FindClient below is raised with null.
                    CurrentAccount = GetBasicAccount(currentClient.ClientID, this.Profile.BonusAccountTypeId);
                }

                //create event args class and assign account 
                OnFindClient(new FindClientEventArgs(currentClient));
            }
        }

        public Account CurrentAccount
        {
            get
            {
                return currentAccount;
            }

            private set
            {
                currentAccount = value;

                // The event carries the current client along with the account, so listeners get
                // both without reading the controller.
                var evnt = new Hashtable
                    {
                        { CashDeskEventInfo.Client, CurrentClient },
                        { CashDeskEventInfo.Account, currentAccount }
                    };
                EventCenter.SendEvent(CashDeskEvents.CM_CurrentAccountChange, evnt);

                //create event args class and assign account 
                OnFindAccount(new FindAccountEventArgs(currentAccount));
            }
        }
        #endregion

        #region client form display

        /// <summary>
        /// Отображает форму списка поиска клиентов
        /// </summary>
        public void ShowClientList()
        {
            // The chosen client is not handled here; it is applied in
            // FindClientController_ControllerHide when the child form hides.
            var evnt = new Hashtable();
            EventCenter.SendEvent(CashDeskEvents.CM_ClientListShow, evnt);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.ClientListShow)))
            {
                evnt.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_ClientListShow_NoPermission, evnt);

                return;
            }
            // The same child instance is reused on every call; its hide handler was attached once,
            // when it was created.
            FindClientController.Show();
        }

        /// <summary>
        /// Отображает форму списка счетов клиента
        /// </summary>
        public void ShowFindAccountForm()
        {
            var eventArguments = new Hashtable();
            eventArguments.Add(CashDeskEventInfo.Client, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.CM_FindAccountShow, eventArguments);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.FindAccountShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_FindAccountShow_NoPermission, eventArguments);

                return;
            }

            // CurrentClient is passed as it stands; the chosen account returns through
            // FindAccountController_ControllerHide.
            FindAccountController.Show(CurrentClient);
        }

        /// <summary>
        /// Показывает форму для открытия счета у клиента
        /// </summary>
        public void ShowOpenAccountForm()
        {
            // Without a client, the method returns before any event is sent.
            if (CurrentClient == null)
            {
                return;
            }

            var eventArguments = new Hashtable();
            eventArguments.Add(CashDeskEventInfo.Client, CurrentClient);
            EventCenter.SendEvent(CashDeskEvents.CM_OpenAccountShow, eventArguments);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.OpenAccountShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_OpenAccountShow_NoPermission, eventArguments);

                return;
            }

            IAccountGateway accGref = Session.GetGateway<IAccountGateway>();
            // Only the Person client type counts as a person account; Organization and any other
            // type pass false.
            bool isPersonAccount = (CurrentClient.ClientTypeValue == ClientGrpType.Person);

            // The gateway builds a new account for the client and it is flagged IsNew; it is not
            // saved here but handed to OpenAccountController, whose close is reported through
            // OnControllerHide.
            Entities.Account account = accGref.CreateNew(CurrentClient.ClientID, isPersonAccount);
            account.IsNew = true;
            this.OpenAccountController.Show(account, CurrentClient);
        }

        /// <summary>
        /// Эта функция отображает форму начисления/ввода денег на счет. 
        /// </summary>
        public void ShowChargeAccountForm()
        {
            var eventArguments = new Hashtable();
            eventArguments.Add(CashDeskEventInfo.Client, CurrentClient);
            // Charge, withdraw and shifting share one pattern: announce, check permission, reload
            // the account from the server, then open the shared movement form in the matching
            // mode.
            eventArguments.Add(CashDeskEventInfo.Account, CurrentAccount);
            EventCenter.SendEvent(CashDeskEvents.CM_ChargeShow, eventArguments);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.ChargeShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_ChargeShow_NoPermission, eventArguments);
                return;
            }
            // The account is reloaded so the form shows the server's current balance. If the
            // reload fails, RefreshAccountData has already cleared the client and returns null, so
            // CurrentAccount becomes null before the form opens.
            CurrentAccount = this.RefreshAccountData(this.CurrentAccount);
            // One MovementAccountController instance serves charge, withdraw and shifting;
            // MovementType picks the mode.
            CommonMovementAccountController.Show(CurrentAccount, CurrentClient, MovementType.Charge);

        }

        /// <summary>
        /// Эта функция отображает форму списания/вывода денег со счета. 
        /// </summary>
        public void ShowWithdrawAccountForm()
        {
            var eventArguments = new Hashtable();
            eventArguments.Add(CashDeskEventInfo.Client, CurrentClient);
            eventArguments.Add(CashDeskEventInfo.Account, CurrentAccount);
            EventCenter.SendEvent(CashDeskEvents.CM_WithdrawShow, eventArguments);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.WithdrawShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_WithdrawShow_NoPermission, eventArguments);
                return;
            }

            // Same reload as in ShowChargeAccountForm, so the withdraw form starts from the server
            // balance.
            CurrentAccount = this.RefreshAccountData(this.CurrentAccount);


            CommonMovementAccountController.Show(CurrentAccount, CurrentClient, MovementType.Withdraw);
        }

        /// <summary>
        /// Эта функция отображает форму перемещения денег со 1 счета на другой. 
        /// </summary>
        public void ShowShiftingAccountForm()
        {
            var eventArguments = new Hashtable();
            eventArguments.Add(CashDeskEventInfo.Client, CurrentClient);
            // For shifting, the current account is recorded as the source under the AccountOut key
            // rather than Account.
            eventArguments.Add(CashDeskEventInfo.AccountOut, CurrentAccount);
            EventCenter.SendEvent(CashDeskEvents.CM_ShiftingShow, eventArguments);
            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.ShiftingShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_ShiftingShow_NoPermission, eventArguments);

                return;
            }
            // Same reload as in ShowChargeAccountForm, so the shift starts from the server
            // balance.
            CurrentAccount = this.RefreshAccountData(this.CurrentAccount);

            CommonMovementAccountController.Show(CurrentAccount, CurrentClient, MovementType.Shifting);
        }

        /// <summary>
        /// Эта функция закрывает счет. 
        /// </summary>
        public void CloseAccount(Account account)
        {
            // A null account returns before any event or permission check.
            if (account == null)
            {
                return;
            }

            var eventArguments = new Hashtable();
            // The events carry CurrentAccount, not the account parameter; the two can differ when
            // a caller passes another account.
            eventArguments.Add(CashDeskEventInfo.Client, CurrentClient);
            eventArguments.Add(CashDeskEventInfo.Account, CurrentAccount);
            EventCenter.SendEvent(CashDeskEvents.CM_CloseAccountShow, eventArguments);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.CloseAccountShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_CloseAccountShow_NoPermission, eventArguments);
                return;
            }

            // IsAccountClose is formatted with the account number, and nothing is changed unless
            // the cashier confirms.
            bool isConfirm = this.MessageService.ShowQuestion(string.Format(CultureStrings.IsAccountClose, account.AccountNumber)
                , CultureStrings.QuestionCaption);
            if (!isConfirm)
            {
                return;
            }
            try
            {
                // The balance is read fresh from the server, not from the passed object. An account
                // that cannot be found throws here, and the catch below shows the error.
                bool isZeroSum = this.CheckIsZeroSum(account);

                // Closing goes on only when CheckIsZeroSum returns true, meaning the server
                // balance is exactly zero; any other balance shows the warning and stops.
                if (!isZeroSum)
                {
                    MessageService.ShowWarning(CultureStrings.AccountSumIsZero, CultureStrings.WarningCaption);
                    return;

                }
                bool isRootServer = false;

                // The lambda writes into the local flag, so its value is ready once ShowWait
                // returns.
                this.Presenter.ShowWait(CultureStrings.ProcessingServerWait, () => { isRootServer = this.AccountService.GetIsRootProcessing(); });

                // On the root processing server, or for a local account, the account is closed
                // with a direct service call. Otherwise a LocalRequest is built and saved through
                // the local gateway instead of calling the server.
                if (isRootServer || account.IsLocal)
                {
                    this.Presenter.ShowWait(CultureStrings.ProcessingServerWait,
                                            () => { this.AccountService.CloseAccount(account.AccountID, true); });
                }
                else
                {
                    ILocalRequestGateway localReqGateway = Session.GetGateway<ILocalRequestGateway>();
                    // The request is keyed by the profile's SareaId and CashDeskId.
                    LocalRequest request = localReqGateway.CreateNew(this.Profile.SareaId, this.Profile.CashDeskId);
                    request.TargetSystem = 10;
                    request.RequestType = 2;
                    // The request items carry the account ID and a true value converted with
                    // DataMapperHelper.BoolToDbData.
                    request.AddRequestItem(new RequestItem(1, account.AccountID));
                    request.AddRequestItem(new RequestItem(9, DataMapperHelper.BoolToDbData(true)));
                    localReqGateway.Save(request);
                }
                // After either path succeeds, the CloseAccountWith event reuses the same argument
                // table, and ResetState clears both client and account.
                account.IsNew = false;
                EventCenter.SendEvent(CashDeskEvents.CM_CloseAccountWith, eventArguments);
                this.ResetState();
            }
            catch (Exception err)
            {
                // When the exception wraps another, the inner one is shown and its message
                // recorded; otherwise the outer one is used.
                if (err.InnerException == null)
                {
                    MessageService.ShowAndLogException(err);
                    eventArguments.Add(CashDeskEventInfo.Error, err.Message);
                }
                else
                {
                    MessageService.ShowAndLogException(err.InnerException);
                    eventArguments.Add(CashDeskEventInfo.Error, err.InnerException.Message);
                }
                // A failure is reported with the CloseAccountShow_NoPermission event, with the
                // Error entry holding the exception message.
                EventCenter.SendEvent(CashDeskEvents.CM_CloseAccountShow_NoPermission, eventArguments);

                // Any failure also clears the current client, and with it the account and shared
                // "Client" entry.
                CurrentClient = null;
            }
        }
        #endregion

        /// <summary>
        /// Эта функция обнуляет Client'a для операционной является "обнулением" состояния кассового терминала,
        /// в момент окончания работы с текущим Client.
        /// </summary>
        public void ResetState()
        {
            // Going through the setter stores null under "Client" in shared data, clears the
            // account and sends the change events; it does not hide the form.
            CurrentClient = null;
        }

        #region public check methods
        /// <summary>
        /// Проверяет не заблокирован ли клиент 
        /// </summary>
        /// <remarks>
        /// Если заблокирован клиент то сбрасывает состояние с клиента и изменяет интерфейс таким образом что не позволяет клиенту что-либо делать 
        /// </remarks>
        /// <param name="client">Клиент которого нужно проверить</param>
        public void CheckClientLock(Entities.Client client)
        {
            // A null client is ignored.
            if (client == null)
            {
                return;
            }

            // IsClientLocked shows the warning itself, so this method only needs to reset.
            bool isClientBlocked = IsClientLocked(client);

            if (isClientBlocked)
            {
                ResetState();
            }
        }

        /// <summary>
        /// Проверяет является ли карта правильной 
        /// </summary>
        /// <remarks>
        /// Если карта правильная то получает ее Client и прорисовывает правильный интерфейс, 
        /// в противном случае выдает соответствующее сообщение
        /// </remarks>
        /// <param name="cardCode">Код карты которую нужно проверить</param>
        public bool SearchCard(string cardCode)
        {
            // A null or empty code returns false before any event is sent.
            if (string.IsNullOrEmpty(cardCode))
            {
                return false;
            }

            var eventArguments = new Hashtable();
            eventArguments.Add(CashDeskEventInfo.CardCode, cardCode);
            EventCenter.SendEvent(CashDeskEvents.CM_FindCardShow, eventArguments);

            if (!Session.PermissionChecker.Check(
                CashDeskPermissions.GetPermission(CashierPermissions.FindCardShow)))
            {
                eventArguments.Add(CashDeskEventInfo.Error, CultureStrings.LogPermissionsDenied);
                EventCenter.SendEvent(CashDeskEvents.CM_FindCardShow_NoPermission, eventArguments);

                return false;
            }

            // The card is looked up through the local IDCardGateway by its code.
            DCard card = LoadCardByCode(cardCode);

            // Three outcomes reset the state: card not found, card locked, or its client locked.
            // Each of the first two shows a warning with the card code.
            if (card == null)
            {
                string message = string.Format(CultureStrings.CardNotFound, cardCode);
                MessageService.ShowWarning(message, CultureStrings.WarningCaption);
                ResetState();
            }
            else if (card.Locked)
            {
                string message = string.Format(CultureStrings.CardIsLocked, cardCode);
                MessageService.ShowWarning(message, CultureStrings.WarningCaption);
                ResetState();
            }
            else
            {
                // If no client is found, IsClientLocked returns false, so CurrentClient is set to
                // null and the method returns false.
                Entities.Client client = LoadClient(card.ClientID);

                if (IsClientLocked(client))
                {
                    ResetState();
                }
                else
                {
                    // Setting the client also loads its account, and that load can clear the
                    // client again on a server error.
                    CurrentClient = client; // set find client
                }
            }
            // The result reflects the final state after the setter runs, so true means a client is
            // still current.
            return CurrentClient != null;
        }
        #endregion

        #region Properties of access
        /// <summary>
        /// Проверяет включена ли возможность (разрешена ли кнопка) для
        /// Регистрации нового счета
        /// </summary>
        /// <remarks>
        /// проверяет вхождение счета в счет доп услуг
        /// </remarks>
        public bool IsOpenAccountAccessible()
        {
            // Opening an account needs a current client, because GetPrivilegeAvailability reads
            // its type.
            if (CurrentClient == null)
            {
                return false;
            }
            // Opening needs both the base currency and the loyalty club configured and the
            // NoOCAccountOperations parameter true, before the client-type check.
            var currentAvailability = BaseCurrencyID.HasValue && LoyaltyClubID.HasValue && IsOCOperationAccessible;

            return GetPrivilegeAvailability(currentAvailability);
        }

        /// <summary>
        /// Проверяет включена ли возможность (разрешена ли кнопка) для
        /// Закрытия счета 
        /// </summary>
        /// <remarks>
        /// проверяет вхождение счета в счет доп услуг
        /// </remarks>
        public bool IsCloseAccountAccessible()
        {
            if (CurrentAccount == null)
            {
                return false;
            }

            // Accounts of the profile's accumulation or bonus type can never be closed from here.
            var currentAvailability = !HaveAccountAccumType && !HaveAccountBonusType && IsOCOperationAccessible;

            return GetPrivilegeAvailability(currentAvailability);
        }

        /// <summary>
        /// Проверяет включена ли возможность (разрешена ли кнопка) для
        /// Фиксированное (ручное) изменение суммы счета
        /// </summary>
        public bool IsChangeAccountAccessible()
        {
            // Only needs a current account; no profile setting or client-type check applies.
            if (CurrentAccount == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Проверяет включена ли возможность (разрешена ли кнопка) для
        /// Внесение денег на счет
        /// </summary>
        public bool IsAddToAccountAccessible()
        {
            if (CurrentAccount == null)
            {
                return false;
            }

            // Example: a non-bonus account in the base currency that is blocked gives false, and
            // unblocking it gives true, subject to the client-type check.
            var currentAvailability = IsAccountNotBlocked && IsAccountNotCashless
                                      && HaveAccountBaseCurrency && !HaveAccountAccumType;

            return GetPrivilegeAvailability(currentAvailability);
        }

        /// <summary>
        /// Проверяет включена ли возможность (разрешена ли кнопка) для
        /// Снятие (вывод) денег с счета
        /// </summary>
        public bool IsSubFromAccountAccessible()
        {
            if (CurrentAccount == null)
            {
                return false;
            }

            // Uses the same conditions as IsAddToAccountAccessible.
            var currentAvailability = IsAccountNotBlocked && IsAccountNotCashless
                                      && HaveAccountBaseCurrency && !HaveAccountAccumType;

            return GetPrivilegeAvailability(currentAvailability);
        }

        /// <summary>
        /// Проверяет включена ли возможность (разрешена ли кнопка) для
        /// Перемещения денег на другой счет
        /// </summary>
        public bool IsMoveToAccountAccessible()
        {
            if (CurrentAccount == null)
            {
                return false;
            }

            // Unlike adding or withdrawing, moving money does not require the account to be in the
            // base currency.
            var currentAvailability = IsAccountNotBlocked && IsAccountNotCashless && !HaveAccountAccumType;

            return GetPrivilegeAvailability(currentAvailability);
        }

        #endregion

        #region private functions

        #region common properties	

        /// <summary>
        /// Null means the profile has no base currency; Show then warns about limited mode and
        /// opening accounts is disabled.
        /// </summary>
        private int? BaseCurrencyID
        {
            get { return this.Profile.CurrencyId; }
        }

        /// <summary>
        /// Null means no loyalty club is configured, with the same effect as a missing base
        /// currency.
        /// </summary>
        private int? LoyaltyClubID
        {
            get { return this.Profile.LoyaltyClubId; }
        }

        private bool IsGlobalAccountAccessible
        {
            get
            {
                // The parameter value is unboxed directly, so it must hold a bool.
                return (bool)(Profile.Parameters[CashPvg.GlobalAccessible]);
            }
        }

        private bool IsLocalAccountAccessible
        {
            get
            {
                return (bool)(Profile.Parameters[CashPvg.LocalAccessible]);
            }
        }
        #endregion

        #region common check methods

        /// <summary>
        /// Проверяет на безналичность счет
        /// </summary>
        /// <remarks>
        /// Если счет только бонусный то он считается безналичным
        /// </remarks>
        /// <param name="account">Счет который нужно проверить на безналичность</param>
        private bool IsCashlessAccount(Account account)
        {
            // Only the Bonus account kind counts as cashless; every other kind counts as cash.
            return account.AccountKindValue == AccountKind.Bonus;
        }

        /// <summary>
        /// Gives false when the profile has no accumulation type. It reads CurrentAccount without a
        /// null check, so callers test CurrentAccount first, as every Is...Accessible method here
        /// does.
        /// </summary>
        private bool HaveAccountAccumType
        {
            get
            {
                if (Profile.AccumAccountTypeId.HasValue)
                {
                    return CurrentAccount.AccountTypeID == Profile.AccumAccountTypeId.Value;
                }

                return false;
            }
        }

        /// <summary>
        /// Same rule as HaveAccountAccumType, applied to the profile's bonus account type.
        /// </summary>
        private bool HaveAccountBonusType
        {
            get
            {
                if (Profile.BonusAccountTypeId.HasValue)
                {
                    return CurrentAccount.AccountTypeID == Profile.BonusAccountTypeId.Value;
                }

                return false;
            }
        }

        /// <summary>
        /// False when no base currency is configured; otherwise true only if the account's currency
        /// matches it.
        /// </summary>
        private bool HaveAccountBaseCurrency
        {
            get
            {
                if (BaseCurrencyID.HasValue)
                {
                    return CurrentAccount.CurrencyID == BaseCurrencyID.Value;
                }

                return false;
            }
        }

        private bool IsAccountNotBlocked
        {
            get
            {
                return !CurrentAccount.IsBlocked;
            }
        }

        private bool IsAccountNotCashless
        {
            get
            {
                return !IsCashlessAccount(CurrentAccount);
            }
        }

        /// <summary>
        /// Unboxed the same way as the other profile flags, so the parameter must hold a bool.
        /// </summary>
        private bool IsOCOperationAccessible
        {
            get
            {
                return (bool)(Profile.Parameters[CashPvg.NoOCAccountOperations]);
            }
        }

        /// <summary>
        /// A false input stays false. A true input is narrowed by client type: Person needs
        /// LocalAccessible, Organization needs GlobalAccessible, and any other type passes
        /// unchanged. CurrentClient must be set whenever the input is true.
        /// </summary>
        private bool GetPrivilegeAvailability(bool currentAvailability)
        {
            if (currentAvailability)
            {
                if (CurrentClient.ClientTypeValue == ClientGrpType.Person)
                {
                    return currentAvailability && IsLocalAccountAccessible;
                }

                if (CurrentClient.ClientTypeValue == ClientGrpType.Organization)
                {
                    return currentAvailability && IsGlobalAccountAccessible;
                }
            }

            return currentAvailability;
        }

        /// <summary>
        /// Проверяет является ли клиент заблокированным
        /// </summary>
        /// <remarks>
        /// Проверяет только на то что он Blocked 
        /// </remarks>
        /// <param name="client">Клиент которого нужно проверить</param>
        private bool IsClientLocked(Entities.Client client)
        {
            // A null client gives false with no warning; a locked client shows a warning with its
            // name and gives true.
            if ((client != null) && (client.Locked))
            {
                string message = string.Format(CultureStrings.ClientIsLocked, client.ClientName);
                MessageService.ShowWarning(message, CultureStrings.WarningCaption);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Проверяет closeSum Счета, если она равна нулю то возвращает true
        /// </summary>
        /// <remarks>
        /// Функция обращается к серверной базе чтобы получить closeSum
        /// </remarks>
        /// <param name="account">Счет closeSum которого нужно проверить</param>
        private bool CheckIsZeroSum(Account account)
        {
            // The exact comparison means a balance of 0.00 gives true and 0.01 gives false.
            Account searchAccount = null;
            this.Presenter.ShowWait(CultureStrings.ProcessingServerWait, () => searchAccount = this.AccountService.GetAccountData(account.AccountID));
            if (searchAccount == null)
            {
                throw new ArgumentException("Account not found");
            }

            return searchAccount.AccountSum.DecimalAmount == decimal.Zero;
        }
        #endregion
        #region Get obligatory Entities
        private DCard LoadCardByCode(string code)
        {
            // The card is looked up through the session's IDCardGateway by its code.
            return Session.GetGateway<IDCardGateway>().LoadByCode(code);
        }

        private Entities.Client LoadClient(int ID)
        {
            // The client is loaded by ID through the session's IClientGateway.
            return Session.GetGateway<IClientGateway>().LoadByID(ID);
        }

        /// <summary>
        /// Получает Счет по определенному типу у клиента определенного Client
        /// </summary>
        /// <remarks>
        /// Первым делом вытаскивает все Счета клиента, а 
        /// затем проверяет какие счета попадают в определенную группу. предпочтительная выборка у бонуса.
        /// </remarks>
        /// <param name="clientID">ID клиента счета которого нужно забрать</param>
        /// <param name="bonusAccountTypeID">Тип счета по котрому идет выборка счета</param>
        private Account GetBasicAccount(int clientID, int? bonusAccountTypeID)
        {
            // Loads all of the client's accounts from the server and returns the first one of the
            // bonus type. If none matches, or no bonus type is set, it returns the first account.
            // Example: types [3, 7, 7] with bonus type 7 give index 1; with bonus type 9 they give
            // index 0.
            Account[] accounts = null;
            try
            {
                this.Presenter.ShowWait(CultureStrings.ProcessingServerWait, () => accounts = this.AccountService.LoadAccounts(clientID, false));

                // A client with no accounts gets a null current account without an error.
                if (accounts == null || accounts.Length == 0)
                {
                    return null;
                }

                int returnIndex = 0;

                if (bonusAccountTypeID.HasValue)
                {
                    for (int i = 0; i < accounts.Length; i++)
                    {
                        if (accounts[i].AccountTypeID == bonusAccountTypeID.Value)
                        {
                            returnIndex = i;
                            break;
                        }
                    }
                }

                return accounts[returnIndex];
            }
            catch (Exception err)
            {
                if (err.InnerException == null)
                {
                    MessageService.ShowAndLogException(err);
                }
                else
                {
                    MessageService.ShowAndLogException(err.InnerException);
                }

                // Clearing the client here runs the CurrentClient setter again, even when this
                // method was called from that setter.
                CurrentClient = null;
            }

            return null;
        }

        #endregion
        #region Child controllers

        /// <summary>
        /// Created on first use with its hide handler attached once, so repeated Show calls do not
        /// stack handlers.
        /// </summary>
        private FindClientController FindClientController
        {
            get
            {
                if (findClientController == null)
                {
                    findClientController = new FindClientController(Session);
                    findClientController.ControllerHide += FindClientController_ControllerHide;
                }

                return findClientController;
            }
        }

        private FindAccountController FindAccountController
        {
            get
            {
                if (findAccountController == null)
                {
                    findAccountController = new FindAccountController(Session);
                    findAccountController.ControllerHide += FindAccountController_ControllerHide;
                }

                return findAccountController;
            }
        }

        /// <summary>
        /// The open-account and movement controllers share OnControllerHide, which only passes on
        /// their FormResult.
        /// </summary>
        private OpenAccountController OpenAccountController
        {
            get
            {
                if (openAccountController == null)
                {
                    openAccountController = new OpenAccountController(this.Session);
                    openAccountController.ControllerHide += this.OnControllerHide;
                }
                return openAccountController;
            }
        }

        private MovementAccountController CommonMovementAccountController
        {
            get
            {
                if (movementAccountController == null)
                {
                    movementAccountController = new MovementAccountController(Session);
                    movementAccountController.ControllerHide += OnControllerHide;
                }

                return movementAccountController;
            }
        }
        #endregion
        #region Handlers

        /// <summary>
        /// Устанавливает текущего клиента по выбранной записи из таблицы выбора клиентов
        /// </summary>
        private void FindClientController_ControllerHide(object sender, EventArgs args)
        {
            // Only a non-null selection changes the client; closing the list without one keeps the
            // current client, and the closed event is sent either way.
            FindClientController findController = sender as FindClientController;
            if ((findController != null) && (findController.SelectedClient != null))
            {
                CurrentClient = findController.SelectedClient;
            }

            EventCenter.SendEvent(CashDeskEvents.CM_ClientListShow_Closed, new Hashtable());
        }

        /// <summary>
        /// Устанавливает текущий счет по выбранной записи из таблицы выбора счетов
        /// </summary>
        private void FindAccountController_ControllerHide(object sender, EventArgs args)
        {
            // Only a non-null selection replaces the current account, which does not touch the
            // client; the closed event is sent either way.
            FindAccountController findController = sender as FindAccountController;
            if ((findController != null) && (findController.SelectedAccount != null))
            {
                CurrentAccount = findController.SelectedAccount;
            }

            EventCenter.SendEvent(CashDeskEvents.CM_FindAccountShow_Closed, new Hashtable());
        }

        private void OnControllerHide(object sender, EventArgs args)
        {
            // Senders that are not IGuiController are ignored, so ChildFormClosed is raised only
            // when a FormResult is available.
            IGuiController guiController = sender as IGuiController;
            if (guiController != null)
            {
                OnChildFormClosed(new FormResultEventArgs(guiController.FormResult));
            }
        }
        #endregion
        #region event invoke's

        protected virtual void OnFindClient(FindClientEventArgs args)
        {
            // The delegate is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            EventHandler<FindClientEventArgs> handler = findClientEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnFindAccount(FindAccountEventArgs args)
        {
            EventHandler<FindAccountEventArgs> handler = findAccountEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }

        protected virtual void OnChildFormClosed(FormResultEventArgs args)
        {
            EventHandler<FormResultEventArgs> handler = childFormResultEvent;
            if (handler != null)
            {
                handler(this, args);
            }
        }
        #endregion
        #region refresh account data
        /// <summary>
        /// Получение данных со счета с сервеара
        /// </summary>
        /// <remarks>
        /// Это нужно для того о шоп данные о счете всегда были актуальными
        /// </remarks>
        private Account RefreshAccountData(Account targetAccount)
        {
            // A null account returns null without calling the server.
            if (targetAccount == null)
            {
                return null;
            }

            Account searchAccount = null;
            try
            {
                // A null reply is turned into an exception so it takes the same error path as a
                // failed call.
                this.Presenter.ShowWait(CultureStrings.ProcessingServerWait, () => searchAccount = this.AccountService.GetAccountData(targetAccount.AccountID));
                if (searchAccount == null)
                {
                    throw new ArgumentException("Account not found");
                }
            }
            catch (Exception err)
            {
                if (err.InnerException == null)
                {
                    MessageService.ShowAndLogException(err);
                }
                else
                {
                    MessageService.ShowAndLogException(err.InnerException);
                }
                // On any failure the client and account are cleared and null is returned, since
                // searchAccount is then still null or was null.
                CurrentClient = null;
            }
            return searchAccount;
        }

        #endregion
        #endregion
    }
}

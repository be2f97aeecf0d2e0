using System;
using System.Collections.Generic;
using QuaneRen.MP2003.CommonUnits;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.CommonUnits.UserInterface;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Gateways;
using QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
    using Entities = QuaneRen.MP2003.Entities;
    using Globals = QuaneRen.MP2003.Globals;
    /// <summary>
    /// Управляет действиями формы поиска клиента.
    /// </summary>
    public class FindClientController : GuiController<IFindClientPresenter>
    {
        #region Fields

        /// <summary>
        /// clientsList and findClientName form the search cache: the list last loaded for a prefix,
        /// which FindClient narrows locally when it can.
        /// </summary>
        private Entities.Client selectedClient = null;
        private Entities.Client[] clientsList = null;    
        private IAccountService accountService = null;

        //Переменные используются при изменении строки поиска.
        //Изменение строки это - удаление символов с конца,
        //добавление символов в конец или удаление символов
        //в начале строки.
        private String findClientName = String.Empty;
        /// <summary>
        /// Признак необходимости повторной загрузки данных о клиентах, т.к. 
        /// часть из них уже загружена.
        /// </summary>
        private Boolean isNeedLoadArt = true;

        #endregion // Fields

        #region Constructors

        /// <summary>
        /// Инициализация экземпляра.
        /// </summary>
        /// <param name="session">Сессия.</param>
        public FindClientController(ISession session)
            : base(session)
        {

        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Выбранный клиент.
        /// </summary>
        public Entities.Client SelectedClient
        {
            get { return this.selectedClient; }
        }

        #endregion // Properties

        #region IGuiController Members

        /// <summary>
        /// Отображает форму.
        /// </summary>
        public override void Show()
        {
            // Clears the previous selection so that closing without a choice returns null.
            this.selectedClient = null;
            base.Show();
        }

        #endregion // IGuiController Members

        #region Public methods

        /// <summary>
        /// Установка выбранного клиента.
        /// </summary>
        /// <param name="client">Клиент.</param>
        public void SetSelectedClient(Entities.Client client)
        {
            this.selectedClient = client;
            this.Hide();
        }

        /// <summary>
        /// Завершение поиска клиентов.
        /// </summary>
        public void EndFindClient()
        {
            // Resets the cache so that the next search always queries the database.
            findClientName = String.Empty;
            isNeedLoadArt = true;
            clientsList = null;
        }

        /// <summary>
        /// Поиск клиентов по заданному имени клиента.
        /// </summary>
        /// <param name="clientName">Имя клиента.</param>
        /// <returns>Список выбранных клиентов.</returns>
        public Entities.Client[] FindClient(String clientName)
        {
            //Получаем длину строки, обнуляем соответветствующий список клиентов и 
            //вызываем поиск клиентов.
            Int32 digitCount = clientName.Length;
            // Below the minimum length no query is made and the last list is returned unchanged;
            // it may be null before any search. A null parameter, or null clientName, would throw
            // here.
            if (digitCount >= Profile.Parameters.GetIntParameter(Globals.CashDesk.CashPvg.CountStringForSearchClient))
            {
                // Shorter text than the cached prefix means a reload. Text that starts with the
                // cached prefix is filtered in memory only when the prefix is not empty and the
                // last load was complete. Example: a limit of 500, "Iv" loaded 120 rows, then
                // "Iva" filters those 120 rows; with 500 rows loaded, "Iva" reloads.
                return findClientName.Length > clientName.Length 
                    ? LoadClients(clientName) : 
                    (clientName.Substring(0, findClientName.Length) == findClientName
                     && findClientName.Length != 0 && !isNeedLoadArt) 
                        ? FiltreClients(clientName) : LoadClients(clientName);
            }
            return clientsList;
        }

        /// <summary>
        /// Загрузка начального списка клиентов.
        /// </summary>
        /// <returns>Список выбранных клиентов.</returns>
        public Entities.Client[] BeginFindClient()
        {
            IClientGateway gateway = Session.GetGateway<IClientGateway>();
            
            //Определяем количество возвращаемых записей.
            Int32 findArtCount = Profile.Parameters.GetIntParameter(Globals.CashDesk.CashPvg.QuantityClientsInSearch) != null 
                ? Profile.Parameters.GetIntParameter(Globals.CashDesk.CashPvg.QuantityClientsInSearch).Value : 500;
            clientsList = gateway.LoadTop(findArtCount);
            // A top-N load counts as possibly incomplete, so the first typed search always
            // queries.
            isNeedLoadArt = true;
            return clientsList;
        }

        /// <summary>
        /// Поиск клиентов по коментарию.
        /// </summary>
        /// <param name="searchText">Текст для поиска клиентов.</param>
        /// <returns>Список выбранных клиентов.</returns>
        public Entities.Client[] FindClientByComment(string searchText)
        {
            if (string.IsNullOrEmpty(searchText))
            {
                MessageService.ShowWarning(CultureStrings.SearchParamIsEmpty, CultureStrings.WarningCaption);
                return new Entities.Client[0];
            }

            ICollection<int> clientIDArray = null;
            List<Entities.Client> clientList = new List<Entities.Client>();

            try
            {
                // The remote call runs inside the wait dialog; clientIDArray is read after
                // ShowWait returns, so this assumes ShowWait runs the action before returning.
                Presenter.ShowWait(CultureStrings.ProcessingServerWait, () =>
                    {
                        clientIDArray = this.AccountService.FindClient(searchText, true);
                    });

                if (clientIDArray == null || clientIDArray.Count == 0)
                {
                    return clientList.ToArray();
                }

                //Получаем информацию о найденных клиентах.
                IClientGateway clientGateway = Session.GetGateway<IClientGateway>();
                // IDs with no local record are skipped, so the result can be shorter than the
                // server's list.
                foreach (int clientID in clientIDArray)
                {
                    Entities.Client tmpClient = clientGateway.LoadByID(clientID);
                    if (tmpClient != null)
                    {
                        clientList.Add(tmpClient);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The inner exception is shown when there is one. The error is not rethrown, and
                // the caller gets the clients collected so far.
                if (ex.InnerException == null)
                {
                    MessageService.ShowAndLogException(ex);
                }
                else
                {
                    MessageService.ShowAndLogException(ex.InnerException);
                }
            }

            return clientList.ToArray();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Загружает список клиентов начинающихся на определенный символ.
        /// </summary>
        /// <param name="clientName">Символ для поиска.</param>
        /// <returns>Список клиентов.</returns>
        private Entities.Client[] LoadClients(String clientName)
        {
            IClientGateway gateway = Session.GetGateway<IClientGateway>();
            
            //Определяем количество возвращаемых записей.
            Int32 findArtCount = Profile.Parameters.GetIntParameter(Globals.CashDesk.CashPvg.QuantityClientsInSearch) != null 
                ? Profile.Parameters.GetIntParameter(Globals.CashDesk.CashPvg.QuantityClientsInSearch).Value : 500;
            this.Presenter.ShowWait(CultureStrings.WaitFindArt, delegate
                {
                    clientsList = gateway.LoadTop(clientName, findArtCount);
                });

            // A result shorter than the limit is complete, so later narrower text can be filtered
            // locally; exactly the limit may be cut off.
            isNeedLoadArt = clientsList.Length < findArtCount ? false : true;
            findClientName = clientName;
            return clientsList;
        }

        /// <summary>
        /// Фильтрует знечения в массиве clientsList по именам клиентов.
        /// </summary>
        /// <param name="clientName">Имя клиента.</param>
        /// <returns>Список клиентов.</returns>
        private Entities.Client[] FiltreClients(String clientName)
        {
            List<Entities.Client> clientsListUp = new List<Entities.Client>(clientsList.Length);
            foreach (Entities.Client client in clientsList)
            {
                // Filtering uses a culture-aware, case-insensitive substring match anywhere in the
                // name, and clients with no name are dropped.
                if (!String.IsNullOrEmpty(client.ClientName) && 
                    client.ClientName.IndexOf(clientName, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    clientsListUp.Add(client);
                }
            }
            return clientsListUp.ToArray();
        }

        /// <summary>
        /// Получение экземпляра сервиса аналитики.
        /// </summary>
        private IAccountService AccountService
        {
            get
            {
                // Created once with the timeout read at that moment; later profile changes do not
                // affect it. The default timeout is 5 when the parameter is not set.
                if (this.accountService == null)
                {
                    //Получаем таймаут сервиса аналитики. Напомню, что данный интерфейс
                    //ориентирован только на поиск клиента на клиенте аналитики по коментарию.
                    //Поэтому используем настройку ResursesTimeOutStartPointService.
                    Int32 timeOutSetting = Profile.Parameters.GetIntParameter(
                        Globals.CashDesk.CashPvg.ResursesTimeOutStartPointService) != null
                            ? Profile.Parameters.GetIntParameter(
                                Globals.CashDesk.CashPvg.ResursesTimeOutStartPointService).Value
                            : 5;
                    this.accountService = AccountFactory.CreateRemoteService(
                        Profile.Parameters[Globals.CashDesk.CashSPvg.ProcServerUrl], timeOutSetting);
                }
                return this.accountService;
            }
        }

        #endregion // Private methods
    }
}

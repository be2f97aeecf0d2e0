using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService;
using static QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using QuaneRen.MP2003.Wrappers;
using Article = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;

namespace ScoPlugin.ReceiptWrapper
{
    /// <summary>
    /// Общий класс
    /// </summary>
    public class DomainCommon: IDomainCommon
    {
        /// <summary>
        /// Синхронизирующий объект дисконтной библиотеки
        /// </summary>
        private static readonly object DiscountSyncObj = new object();
        /// <summary>
        /// Объект для синхронизации потоков поиска с сервера
        /// </summary>
        private static readonly object _syncsSearch = new object();

        /// <summary>
        /// Флаг ошибки выполнения метода
        /// </summary>
        protected bool DomainMessageFlag { get; set; }

        /// <summary>
        /// Текст последнего сообщения
        /// </summary>
        public string LastMessage { get; set; } = "";

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="sareaId">Идентификатор торговой точки</param>
        /// <param name="systemId">Номер системы</param>
        /// <param name="cashProfileId">Профиль кассы</param>
        /// <param name="dataServerAdress">Адрес сервера данных</param>
        /// <param name="loadHall">Загружать схему зала</param>
        /// <param name="devicesSetting">Настройки устройств</param>
        public DomainCommon(int sareaId, int systemId, int cashProfileId, string dataServerAdress, bool loadHall, DevicesSettingInfo devicesSetting)
        {
            // The same devicesSetting object is stored here and passed to both profile calls
            // below.
            DevicesSetting = devicesSetting;
          
            // The shared data holder is process-wide. The guard serializes its lazy creation, so
            // two instances built at once cannot both initialize it. The profile is also built
            // under the lock because it reads LocalDB from that holder.
            lock (SharedDataHolder.Guard)
            {
                // Only the first instance in the process creates the holder; later instances reuse
                // it.
                if (SharedDataHolder.Instance.DataHolder == null) SharedDataHolder.Instance.InitDataHolder(null);

                // The profile is built before device initialization runs for the same profile,
                // area and system ids.
                CurrentCashProfile = ReceiptProfileFactory.GetProfile(cashProfileId, sareaId, systemId, dataServerAdress, devicesSetting, SharedDataHolder.Instance.DataHolder.LocalDB, loadHall);
                ReceiptProfileFactory.InitCashProfileForDevices(SharedDataHolder.Instance.DataHolder.LocalDB, cashProfileId, sareaId, systemId, dataServerAdress, devicesSetting);
                // The profile's devices (printer, terminals) are opened for this domain, as the till opens them.
                DeviceManager.GetUniqueInstance().DomainCommon = this;
                DeviceManager.GetUniqueInstance().Init();
            }                
        }

        /// <summary>
        /// Вход кассира
        /// </summary>
        /// <param name="cashierPsw">Пароль</param>
        public void Login(string cashierPsw)
        {
            lock (SharedDataHolder.Guard)
            {
                // The local cashier is replaced first, so if the service login below throws,
                // CurrentCashierId and the permission checks already reflect this password.
                _cashier = SimpleCashierLoader.Load(cashierPsw, CurrentCashProfile.SareaId);
                // No device is tied to the login; the default Device value is passed.
                CashDeskDomainService.GetUniqueInstance().Login(cashierPsw, default(CashProfile.Device));
            }                
        }

        /// <summary>
        /// Установить кассира
        /// </summary>
        /// <param name="cashierId">Код кассира</param>
        public void SetCashier(int cashierId)
        {
            lock (SharedDataHolder.Guard)
            {
                // This uses the same order as Login: the local record is set first, then the
                // service is updated.
                _cashier = SimpleCashierLoader.Load(cashierId, CurrentCashProfile.SareaId);
                CashDeskDomainService.GetUniqueInstance().SetCashier(cashierId);
            }
        }

        /// <summary>
        /// Получить кассира по паролю
        /// </summary>
        /// <param name="cashierPsw">Пароль</param>
        /// <returns>Интерфейс кассира</returns>
        public SimpleCashier GetCashier(string cashierPsw)
        {
            lock (SharedDataHolder.Guard)
            {
               // This only looks the cashier up; the current cashier is not changed.
               return SimpleCashierLoader.Load(cashierPsw, CurrentCashProfile.SareaId);
            }
        }

        /// <summary>
        /// Код текущего кассира
        /// </summary>
        public int CurrentCashierId => _cashier.CashierId;
        /// <summary>
        /// Имя текущего кассира
        /// </summary>
        public string CurrentCashierName => _cashier.Name;

        /// <summary>
        /// Проверка наличия привилегии
        /// </summary>
        /// <param name="pvg">Привилегия</param>
        /// <returns>Успех</returns>
        public bool CheckPermission(CashierPermissions pvg)
        {
            // Requires Login or SetCashier to have run first, because _cashier is null until then.
            return _cashier.CheckPermission(pvg);
        }

        /// <summary>
        /// Проверка разрешения без вызова сообщения без диалога о повышении привилегий
        /// </summary>
        /// <param name="pvg">Привилегия</param>
        /// <returns>Успех</returns>
        public bool CheckPermissionNotRisePermissions(CashierPermissions pvg)
        {
            // The check is the same as CheckPermission; neither method asks for raised privileges.
            return _cashier.CheckPermission(pvg);
        }
       
        /// <summary>
        /// Событие сообщения
        /// </summary>
        public event MessageEventHandler MessageEvent;
        /// <summary>
        /// Аргументы сообщения
        /// </summary>
        public class MessageEventArgs : EventArgs
        {
            /// <summary>
            /// Конструктор
            /// </summary>
            /// <param name="messageType">Тип сообщения</param>
            /// <param name="message">Текст сообщения</param>
            public MessageEventArgs(MessageType messageType, string message)
            {
                MessageType = messageType;
                Message = message;
            }

            public MessageType MessageType { get; }
            public string Message { get;}
        }
        /// <summary>
        /// Делегат обработчика сообщения
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="arg">Аргументы события</param>
        public delegate void MessageEventHandler(object sender, MessageEventArgs arg);

        /// <summary>
        /// Показ сообщения
        /// </summary>
        /// <param name="msgType">Тип сообщения</param>
        /// <param name="message">Сообщение</param>
        /// <returns>Успех</returns>
        public bool ShowDomainMessage(MessageType msgType, string message)
        {
            // An Error message also sets DomainMessageFlag and LastMessage in OnMessage. That is
            // how the lookup and print methods detect a failure.
            OnMessage(new MessageEventArgs(msgType, message));

            // Always returns true, whatever the handlers do.
            return true;
        }

        /// <summary>
        /// Показ сообщения
        /// </summary>
        /// <param name="msgType">Тип сообщения</param>
        /// <param name="useStackMsg">Использовать стэк сообщений</param>
        /// <param name="message">Сообщение</param>
        /// <returns>Успех</returns>
        public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message)
        {
            // The message-stack flag is ignored, and the message is raised once through the same
            // path.
            return ShowDomainMessage(msgType, message);
        }

        /// <summary>
        /// Закрыть все сообщения
        /// </summary>
        public void CloseAllMessageForm()
        {
        }

        /// <summary>
        /// Режимы поведения для параметров действия
        /// </summary>
        private enum DomainActionParametersMode
        {
            /// <summary>
            /// Не предусмотрено
            /// </summary>
            None = 0,
            /// <summary>
            /// Прервать при ошибке
            /// </summary>
            BreakByError = 3
        }
        /// <summary>
        /// Режим поведения для параметров действия
        /// </summary>
        private DomainActionParametersMode _domainActionParametersMode;

        /// <summary>
        /// Дискретное выполнение действия
        /// </summary>
        /// <param name="action">Действие</param>
        public void RunDomainAction(DomainActions action)
        {
            // Only CashIOEnded has an effect; every other action is ignored.
            if (action == DomainActions.CashIOEnded)
            {

                CashDeskDomainService.GetUniqueInstance().CashIOEnded();
            }
        }

        /// <summary>
        /// Дискретное выполнение действия
        /// </summary>
        /// <param name="action">Действие</param>
        /// <param name="extData">Дополнительные данные</param>
        /// <returns>Дополнительные данные</returns>
        public object[] RunDomainAction(DomainActions action, object extData)
        {
            // SetBreakByError must be called before each call of this overload, because one call
            // consumes the mode.
            if (_domainActionParametersMode == DomainActionParametersMode.None)
                throw new InvalidOperationException($@"{nameof(DomainActionParametersMode)}=None");
            try
            {
                if (action == DomainActions.CashIOEnded)
                {
                    CashDeskDomainService.GetUniqueInstance().CashIOEnded();
                }
                if (_domainActionParametersMode == DomainActionParametersMode.BreakByError)
                    return new object[] { false };
                return new object[] {true};
            }
            finally
            {
                // The mode is reset even when CashIOEnded throws, so the next call throws unless
                // the mode is armed again.
                _domainActionParametersMode = DomainActionParametersMode.None;
            }
        }

        /// <summary>
        /// Обработчик события выеолнения действий
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="arg">Аргументы действия</param>
        public void OnRunAction(object sender, RunActionEventArgs arg)
        {
            // Only the fiscal-close action is handled; other actions fall through without effect.
            switch (arg.Action)
            {
                case DomainActions.CashIOEnded:
                    CashDeskDomainService.GetUniqueInstance().CashIOEnded();
                    break;
            }
        }

        /// <summary>
        /// Возвращает информацию о сессии
        /// </summary>
        /// <param name="sessionId">Идентификатор рабочей сессии</param>
        /// <returns>Информация о сессии</returns>
        public SessionInfo GetSeesionInfo(int sessionId)
        {
            return CashDeskDomainService.GetUniqueInstance().GetSeesionInfo(sessionId);
        }
        /// <summary>
        /// Все валюты
        /// </summary>
        public List<CurrencyInfo> AllCurrencies => CashDeskDomainService.GetUniqueInstance()?.AllCurrencies ?? new List<CurrencyInfo>();

        /// <summary>
        /// Показать окно ожидания
        /// </summary>
        /// <param name="message">Сообщение</param>
        public void ShowWait(string message)
        {
        }

        /// <summary>
        /// Спрятать окно ожидания
        /// </summary>
        public void HideWait()
        {
        }

        /// <summary>
        /// Повторно открыть рабочий день
        /// </summary>
        public void ReOpenWorkDay()
        {
        }

        /// <summary>
        /// Информация о сессии
        /// </summary>
        public SessionInfo SessionInfo => CashDeskDomainService.GetUniqueInstance().SessionInfo;
        /// <summary>
        /// Признок, что рабочий день открыт
        /// </summary>
        public bool IsOpenWorkDay => CashDeskDomainService.GetUniqueInstance().IsOpenWorkDay();
        /// <summary>
        /// Признок, что рабочий день должен быть закрыт
        /// </summary>
        public bool IsWorkDayExceed => CashDeskDomainService.GetUniqueInstance().IsWorkDayExceed;
        /// <summary>
        /// Текст о состоянии рабочего дня
        /// </summary>
        public string WorkDayStatusString => CashDeskDomainService.GetUniqueInstance().WorkDayStatusString;

        /// <summary>
        /// Тип дисконтной библиотеки, чтобы создавать экземплярь без лока
        /// </summary>
        private static Type _discountLibType;

        /// <summary>
        /// Null until Login or SetCashier runs. CurrentCashierId, CurrentCashierName and the
        /// permission checks all dereference it.
        /// </summary>
        private SimpleCashier _cashier;
        
        /// <summary>
        /// Дисконтная библиотека
        /// </summary>
        public IDiscount DiscountLib
        {
            get
            {
                // The first successful call scans the folder and keeps only the type. Later calls
                // create a fresh instance from that type, so callers never share one discount
                // object.
                lock (DiscountSyncObj)
                {
                    // If no library matched, the type stays null. Every later read then rescans
                    // all DLLs and returns null again.
                    if (_discountLibType == null)
                    {
                        var discountLib = LoadDiscountLib();
                        if (discountLib != null)
                            _discountLibType = discountLib.GetType();
                        return discountLib;
                    }
                    // Needs a public parameterless constructor, which the scan already used to
                    // create the first instance.
                    return (IDiscount)Activator.CreateInstance(_discountLibType);
                }
            }
        }

        /// <summary>
        /// Параметры платежа картой
        /// </summary>
        private PaymentParameters _paymentParameters;
        /// <summary>
        /// Проиводит оплату с использование терминала банковской карты
        /// </summary>
        /// <param name="paymentData">Данные для проведения оплаты</param>
        public void BankTerminalPayment(PaymentData paymentData)
        {
            // This does not drive the terminal. It only copies whatever was last assigned to
            // PaymentParameters, which is null if nothing was set.
            paymentData.CardPaymentParameters = _paymentParameters;
        }

        /// <summary>
        /// Менеджер печати
        /// </summary>
        public IPrintManager PrintManager => DeviceManager.GetUniqueInstance().PrintManager;

        /// <summary>
        /// Хранитель данных
        /// </summary>
        public DataHolder DataHolder => SharedDataHolder.Instance.DataHolder;

        /// <summary>
        /// Параметры платежа по карте
        /// </summary>
        public PaymentParameters PaymentParameters
        {
            get => _paymentParameters;
            set => _paymentParameters = value;
        }

        /// <summary>
        /// Настройки устройств
        /// </summary>
        public DevicesSettingInfo DevicesSetting { get; }

        /// <summary>
        /// Менеджер устройств
        /// </summary>
        public DeviceManager DeviceManager => DeviceManager.GetUniqueInstance();

        /// <summary>
        /// Идентификатор устройства банковского терминала
        /// </summary>
        private const int BankTerminalDeviceId = 2;
        /// <summary>
        /// Идентификатор устройства бонусного терминала
        /// </summary>
        private const int BonusTerminalDeviceId = 3;
        /// <summary>
        /// Идентификатор устройства телефонного QR терминала
        /// </summary>
        private const int PhoneQrTerminalDeviceId = 4;
        /// <summary>
        /// Идентификатор устройства кассового QR терминала
        /// </summary>
        private const int CashQrTerminalDeviceId = 5;
        /// <summary>
        /// Идентификатор устройства терминала сертификатов
        /// </summary>
        private const int CertificateTerminalDeviceId = 6;

        /// <summary>
        /// Терминал банковской карты
        /// </summary>
        public BankTerminal BankTerminal
        {
            get
            {
                // All five terminal properties scan the holder on every read. The first terminal
                // with the matching device id is returned, and null means none in the list has it.
                // Here the id is 2.
                foreach(var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                    if (bankTerminal.Device.IdDevice == BankTerminalDeviceId)
                        return bankTerminal;
                return null;
            }
        }
        /// <summary>
        /// Терминал бонусной карты
        /// </summary>
        public BankTerminal BonusTerminal
        {
            get
            {
                // Same lookup with device id 3.
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                    if (bankTerminal.Device.IdDevice == BonusTerminalDeviceId)
                        return bankTerminal;
                return null;
            }
        }

        /// <summary>
        /// Терминал телефонного QR-кода
        /// </summary>
        public BankTerminal PhoneQrTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                    if (bankTerminal.Device.IdDevice == PhoneQrTerminalDeviceId)
                        return bankTerminal;
                return null;
            }
        }

        /// <summary>
        /// Терминал кассового QR-кода
        /// </summary>
        public BankTerminal CashQrTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                    if (bankTerminal.Device.IdDevice == CashQrTerminalDeviceId)
                        return bankTerminal;
                return null;
            }
        }

        /// <summary>
        /// Терминал сертификатов
        /// </summary>
        public BankTerminal CertificateTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                    if (bankTerminal.Device.IdDevice == CertificateTerminalDeviceId)
                        return bankTerminal;
                return null;
            }
        }

        /// <summary>
        /// Печатать гарантийный талон
        /// </summary>
        /// <param name="receipt">Чек продажи</param>
        public void PrintReceiptWarrany(Receipt receipt)
        {
            CashDeskDomainService.GetUniqueInstance().PrintReceiptWarrany(receipt, IntPtr.Zero);
        }

        /// <summary>
        /// Номер последнего чека
        /// </summary>
        public string LastRecNum => CashDeskDomainService.GetUniqueInstance().LastRecNum;

        /// <summary>
        /// Кассовый профиль
        /// </summary>
        public CashProfile CurrentCashProfile { get; }

        /// <summary>
        /// Интерфейс доступа к веб-сервисам онлайн операций
        /// </summary>
        public ICashDeskOnlineService CashDeskOnlineService => null;

        /// <summary>
        /// Признак блокировки открытия чеков
        /// </summary>
        public bool IsBlockReceiptOpening => false;

        /// <summary>
        /// Arms the next RunDomainAction(action, extData) call; without it, that overload throws.
        /// </summary>
        internal void SetBreakByError()
        {
            _domainActionParametersMode = DomainActionParametersMode.BreakByError;
        }

        /// <summary>
        /// Получает информацию об артикуле
        /// </summary>
        /// <param name="barcode">Штриходод</param>
        /// <param name="article">Найденный артикул</param>
        /// <returns>Успех</returns>
        public bool GetArtInfo(string barcode, out Article article)
        {
            // The flag is cleared, the lookup runs, and any Error message raised during it through
            // OnMessage or OnShowMessage sets the flag, which becomes a false return. The out
            // value is whatever the service returned, even when the call fails.
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().ShowFindArticleExt();
            article = CashDeskDomainService.GetUniqueInstance().FindArtExt(barcode);
            CashDeskDomainService.GetUniqueInstance().HideFindArticleExt();
            return !DomainMessageFlag;
        }

        /// <summary>
        /// Получает информацию о скидочной карте 
        /// </summary>
        /// <param name="barcode">Штриходод</param>
        /// <param name="client">Наибольшая найденная карта</param>
        /// <returns>Успех</returns>
        public bool GetDiscountInfo(string barcode, out Client client)
        {
            // This uses the same flag pattern and the same find indicator as the article lookup.
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().ShowFindArticleExt();
            client = CashDeskDomainService.GetUniqueInstance().FindDiscountExt(barcode);
            CashDeskDomainService.GetUniqueInstance().HideFindArticleExt();
            return !DomainMessageFlag;
        }
        
        /// <summary>
        /// Получить дочерние группы из группы
        /// </summary>
        /// <param name="extGrpId">Код родительской группы. Если null, то возращаются группы первого уровня</param>
        /// <param name="groups">Список позиций с подгруппами</param>
        /// <returns>Успешно или нет</returns>
        public bool GetExtGroups(int? extGrpId, out GrpInfo[] groups)
        {
            // One static lock serializes server searches across all instances, so only one group
            // or article query runs at a time.
            lock (_syncsSearch)
            {
                DomainMessageFlag = false;
                groups = CashDeskDomainService.GetUniqueInstance().GetExtGroups(extGrpId, false);
                return !DomainMessageFlag;
            }
        }

        /// <summary>
        /// Получить артикулы из группы
        /// </summary>
        /// <param name="extGrpId">Код группы</param>
        /// <param name="arts">Коды артикулов</param>
        /// <returns>Успешно или нет</returns>
        public bool GetArtsFromExtGroup(int extGrpId, out ArtFullScoInfo[] arts)
        {
            lock (_syncsSearch)
            {
                DomainMessageFlag = false;
                arts = CashDeskDomainService.GetUniqueInstance().GetFullArticlesFromExtGroup(extGrpId);
                return !DomainMessageFlag;
            }
        }

        /// <summary>
        /// Получает информацию об артикулах по их идентификаторам
        /// </summary>
        /// <param name="artsId">Идентефикаторы артикулов</param>
        /// <param name="arts">Найденные артикулы</param>
        /// <returns>Успешно или нет</returns>
        public bool GetArtsFromId(List<ArtIdInfo> artsId, out ArtFullScoInfo[] arts)
        {
            lock (_syncsSearch)
            {
                DomainMessageFlag = false;
                arts = CashDeskDomainService.GetUniqueInstance().GetFullArticles(artsId);
                return !DomainMessageFlag;
            }
        }

        /// <summary>
        /// Получить артикулы из группы без новых свойств
        /// </summary>
        /// <param name="extGrpId">Код группы</param>
        /// <param name="arts">Коды артикулов</param>
        /// <returns>Успешно или нет</returns>
        public bool GetArtsFromExtGroupNotProperty(int extGrpId, out ArtFullScoInfo[] arts)
        {
            // Unlike the other article queries, this one does not take the search lock.
            DomainMessageFlag = false;
            arts = CashDeskDomainService.GetUniqueInstance().GetArtsFromExtGroupNotProperty(extGrpId);
            return !DomainMessageFlag;
        }
        
        /// <summary>
        /// Получить артикулы по кодам
        /// </summary>
        /// <param name="artCodes">Коды артикулов</param>
        /// <param name="arts">Найденные артикулы</param>
        /// <returns>Успешно или нет</returns>
        public bool GetFullArticles(int[] artCodes, out ArtFullScoInfo[] arts)
        {
            lock (_syncsSearch)
            {
                DomainMessageFlag = false;
                arts = CashDeskDomainService.GetUniqueInstance().GetFullArticles(artCodes);
                return !DomainMessageFlag;
            }
        }

        /// <summary>
        /// Закрывает рабочий день
        /// </summary>
        public bool CloseWorkDay()
        {
            DomainMessageFlag = false;
            
            // Закрытие рабочего дня
            CashDeskDomainService.GetUniqueInstance().CloseWorkDay();

            return !DomainMessageFlag;
        }

        /// <summary>
        /// Печать Х отчета
        /// </summary>
        /// <returns>Успех</returns>
        public bool PrintXReport()
        {
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().PrintReport(ReportType.X);
            return !DomainMessageFlag;
        }

        /// <summary>
        /// Ищет аннулированный чек в базе
        /// </summary>
        /// <param name="fiscalNumber">Введенный фискальный номер</param>
        /// <returns>Результат поиска</returns>
        public bool FindNulabelReceipt(string fiscalNumber)
        {
            // The refund and cancellation searches leave DomainMessageFlag untouched and return
            // the service's own result.
            return CashDeskDomainService.GetUniqueInstance().FindNulabel(new NulabelReceiptFindData { FiscalNumber = fiscalNumber });
        }

        /// <summary>
        /// Ищет возвращаемый чек в базе
        /// </summary>
        /// <param name="fiscalNumber">Введенный фискальный номер</param>
        /// <returns>Результат поиска</returns>
        public bool FindRefundReceipt(string fiscalNumber)
        {
            // The receipt date is always the current moment; callers cannot search by another
            // date.
            return CashDeskDomainService.GetUniqueInstance().FindRefundSco(new RefundReceiptFindData { FiscalNumber = fiscalNumber, ReceiptDate = DateTime.Now});
        }
        
        /// <summary>
        /// Ищет возвращаемые чеки на текущей рабочей сессии на сервере
        /// </summary>
        /// <param name="cashDeskId">Идентификатор кассы на возвращаемом чеке</param>
        /// <param name="fiscalNumber">Фискальный номер</param>
        /// <returns>Список найденных чеков</returns>
        public List<RefundReceiptCaption> FindRefundScoServer(int cashDeskId, string fiscalNumber)
        {
            return CashDeskDomainService.GetUniqueInstance().FindRefundScoServer(cashDeskId, fiscalNumber);
        }

        /// <summary>
        /// Загружает возвращаемый чек с сервера на рабочую станцию и в домен регистрации. 
        /// </summary>
        /// <param name="index">Индекс чека в списке эл-тов OpenReceiptFindData, полученный в методе FindRefundScoServer</param>
        public void LoadRefundScoServer(int index)
        {
            CashDeskDomainService.GetUniqueInstance().LoadRefundScoServer(index);
        }


        /// <summary>
        /// Деактивирует ранее загруженный чек
        /// </summary>
        public void ExitNulabelReceipt()
        {
            CashDeskDomainService.GetUniqueInstance().ExitNulabelReceipt();
        }

        /// <summary>
        /// Сохраняет открытый чек
        /// </summary>
        /// <returns>Успешно или нет</returns>
        public bool SavePostponedReceipt()
        {
            DomainMessageFlag = false;

            CashDeskDomainService.GetUniqueInstance().SavePostponedReceipt();

            return !DomainMessageFlag;
        }


        /// <summary>
        /// Выполняет открытие рабочего дня
        /// </summary>
        /// <param name="time">Время открытия</param>
        /// <returns>Успешно или нет</returns>
        public bool OpenWorkDay(DateTime time)
        {
            DomainMessageFlag = false;

            //время принтера
            if (CurrentCashProfile.Parameters[CashPvg.SyncPrintTimeKKM])
            {
                var localTime = new QuaneRen.MP2003.SyncService.DataSyncClient.DataSyncClientThread.LocalTime();
                // Converts with the current time zone. For example, 12:00 local at UTC+3 becomes
                // 09:00 UTC.
                localTime.SetUtcTime(TimeZone.CurrentTimeZone.ToUniversalTime(time));
                // The printer gets the unconverted local value.
                DeviceManager.GetUniqueInstance().PrintManager.PrimaryPrinter.PrinterTime = time;
            }

            if (!CashDeskDomainService.GetUniqueInstance().CheckOpenSession())
            {
                // A specific text already set by an Error message is kept. The generic text is
                // used only when the session check failed without one.
                if (!DomainMessageFlag)
                {
                    DomainMessageFlag = true;
                    LastMessage = @"Не удалось открыть рабочий день!";                    
                }
            }

            return !DomainMessageFlag;
        }

        /// <summary>
        /// Сумма в кассе
        /// </summary>
        public long SumInCashBox => (long)CashDeskDomainService.GetUniqueInstance().SumInCashBox.DecimalAmount;

        /// <summary>
        /// Внесение / изъятие денег из кассы
        /// </summary>
        /// <param name="sum">Сумма</param>
        /// <param name="isCashIn">true - внесение, false - изъятие</param>
        /// <returns>Успешно или нет</returns>
        public bool CashIO(long sum, bool isCashIn)
        {
            DomainMessageFlag = false;
            // The direction is passed as 1 for a deposit and 0 for a withdrawal, with zero codes
            // and empty text in the info object. The generic failure text is set only when the
            // service returns false and no Error message has already set the flag.
            if (!CashDeskDomainService.GetUniqueInstance().CashIO(new Money(sum), isCashIn ? 1 : 0, new TxtBinInfo(0, default(TxtBinCls), 0, "")) && !DomainMessageFlag)
            {
                DomainMessageFlag = true;
                // The lowercase word is inserted mid-sentence into the failure text.
                var msgType = isCashIn ? "внесение" : "изъятие";
                LastMessage = @"Не выполнить служебное " + msgType + "!";
            }

            return !DomainMessageFlag;
        }

        /// <summary>
        /// Печать копии чека продажи
        /// </summary>
        /// <param name="frecNum">Номер чека продажи</param>
        /// <returns>Успех</returns>
        public bool PrintCopyReceipt(int frecNum)
        {
            DomainMessageFlag = false;

            CashDeskDomainService.GetUniqueInstance().PrintCopyReceipt(frecNum);

            return !DomainMessageFlag;
        }

        /// <summary>
        /// Печать тестового чека
        /// </summary>
        /// <returns>Успех</returns>
        public bool PrintTestReceipt()
        {
            // Unlike the other print methods, the result comes only from the service's return
            // value. Error messages raised during the call do not change it.
            DomainMessageFlag = false;
            if (CashDeskDomainService.GetUniqueInstance().PrintTestReceipt())
                return true;
            return false;
        }

        /// <summary>
        /// Only Error messages set the flag and text. Other types are forwarded and logged but
        /// leave both unchanged. Handlers run before the trace line is written.
        /// </summary>
        protected virtual void OnMessage(MessageEventArgs arg)
        {
            // запоминаем последнее сообщение
            if (arg.MessageType == MessageType.Error)
            {
                LastMessage = arg.Message;
                DomainMessageFlag = true;
            }

            MessageEvent?.Invoke(this, arg);

            Log.Write($@"{arg.MessageType}: {arg.Message}", Log.MessageType.Trace);
        }

        /// <summary>
        /// Обработчик события показа сообщения
        /// </summary>
        /// <param name="sender">Отправитель</param>
        /// <param name="arg">Аргументы сообщения</param>
        public virtual void OnShowMessage(object sender, ShowMessageEventArgs arg)
        {
            // запоминаем последнее сообщение
            if (arg.MessageType == MessageType.Error)
            {
                LastMessage = arg.Message;
                DomainMessageFlag = true;
            }
            // Every prompt is answered yes before the handlers run. They receive a new args
            // object, so they cannot change the answer.
            arg.Result = true;
            MessageEvent?.Invoke(this, new MessageEventArgs(arg.MessageType, arg.Message));

            Log.Write($@"{arg.MessageType}: {arg.Message}", Log.MessageType.Trace);
        }

        /// <summary>
        /// Загрузка дисконтной библиотеки
        /// </summary>
        /// <returns>Интерфейс дисконтной библиотеки</returns>
        private static IDiscount LoadDiscountLib()
        {
            // Scans every DLL in the application base directory for exported IDiscount types whose
            // DiscountName equals the profile setting. Returns null when none match.
            IDiscount result = null;
            var currentDir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            foreach (var file in currentDir.GetFiles("*.dll"))
            {
                try
                {
                    // Files that fail to load or to list their types throw, and the outer catch
                    // skips them.
                    foreach (var exportedType in Assembly.LoadFile(file.FullName).GetExportedTypes())
                    {
                        try
                        {
                            if (exportedType.GetInterface(typeof(IDiscount).FullName) != null)
                            {
                                // Each candidate is instantiated only to read its name, and
                                // non-matching instances are dropped. Types that fail to construct
                                // are skipped by the inner catch.
                                var lib = (IDiscount)Activator.CreateInstance(exportedType);
                                if (lib.DiscountName == CashProfile.GetUniqueInstance().Parameters.DiscountName)
                                {
                                    result = lib;
                                    // This leaves only the type loop, and the file loop goes on.
                                    // If several DLLs match, the last one scanned is returned.
                                    break;
                                }
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            return result;
        }
    }
}

/*
 * Adapts the shared cash-desk domain service, its device manager and the shared data holder to the
 * IDomainCommon interface, so a self-checkout plugin can drive receipts, sessions, cash operations
 * and bank terminals. The constructor must run first: under SharedDataHolder.Guard it creates the
 * data holder once, builds the cash profile and starts the devices. Most operations delegate to
 * the CashDeskDomainService singleton and report success through DomainMessageFlag: it is cleared,
 * the service is called, and any Error message passed to OnMessage or OnShowMessage during that
 * call sets the flag and LastMessage, making the method return false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices;
using QuaneRen.MP2003.CashDesk.Globals;
using static QuaneRen.MP2003.CashDesk.Globals.CashProfile;
using QuaneRen.Globals.Units;
using QuaneRen.Globals;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.Wrappers;
using Article = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Article;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;
namespace SstScoPlugin.ReceiptWrapper
{
    public class DomainCommon : IDomainCommon
    {

        /// <summary>
        /// Immutable payload of MessageEvent; both values are fixed at construction and have no
        /// setters.
        /// </summary>
        public class MessageEventArgs : EventArgs
        {
            #region Construction

            public MessageEventArgs(MessageType messageType, string message)
            {
                this.MessageType = messageType;
                this.Message = message;
            }

            #endregion
            #region Props

            public MessageType MessageType { get; }

            public string Message { get; }
            #endregion

        }

        public delegate void MessageEventHandler(object sender, MessageEventArgs arg);
        public event MessageEventHandler MessageEvent;

        /// <summary>
        /// Stays null until Login runs, so CurrentCashierId, CurrentCashierName and CheckPermission
        /// throw NullReferenceException if used before a login.
        /// </summary>
        private SimpleCashier _cashier;
        /// <summary>
        /// Set through PaymentParameters and copied into each PaymentData by BankTerminalPayment.
        /// </summary>
        private PaymentParameters _paymentParameters = null;

        /// <summary>
        /// Set only by an Error message in OnMessage or OnShowMessage; each wrapper clears it
        /// before calling the service and reads it afterwards to decide its boolean result.
        /// </summary>
        protected bool DomainMessageFlag { get; set; }


        /// <summary>
        /// Keeps the text of the latest Error message, or a fixed fallback text set by OpenWorkDay
        /// or CashIO, so a caller can show why a call returned false.
        /// </summary>
        public string LastMessage { get; set; } = "";
        #region Construction

        public DomainCommon(int sareaId, int systemId, int cashProfileId, string dataServerAdress, bool loadHall, DevicesSettingInfo devicesSetting)
        {
            DevicesSetting = devicesSetting;

            // The data holder must exist before GetProfile because its LocalDB is passed in; the
            // lock keeps two instances built at once from both creating it.
            lock (SharedDataHolder.Guard)
            {
                if (SharedDataHolder.Instance.DataHolder == null)
                {
                    SharedDataHolder.Instance.InitDataHolder(null);
                }

                CurrentCashProfile = ReceiptProfileFactory.GetProfile(cashProfileId, sareaId, systemId, dataServerAdress, devicesSetting, SharedDataHolder.Instance.DataHolder.LocalDB, loadHall);
                ReceiptProfileFactory.InitCashProfileForDevices(SharedDataHolder.Instance.DataHolder.LocalDB, cashProfileId, sareaId, systemId, dataServerAdress, devicesSetting);
                // the profile's devices (the printer) open on the process's device manager, as 113's wrappers open them
                DeviceManager.GetUniqueInstance().Init(CurrentCashProfile);
            }
        }
        #endregion
        #region Methods

        public void Login(string cashierPsw)
        {
            lock (SharedDataHolder.Guard)
            {
                // The cashier is loaded by password within the profile's area before the service
                // login, so CheckPermission works from this object's own cashier record.
                _cashier = SimpleCashierLoader.Load(cashierPsw, CurrentCashProfile.SareaId);

                CashDeskDomainService.GetUniqueInstance().Login(cashierPsw, null);
            }
        }

        public int CurrentCashierId => _cashier.CashierId;

        public string CurrentCashierName => _cashier.Name;

        public bool CheckPermission(CashierPermissions pvg)
        {
            return _cashier.CheckPermission(pvg);
        }
        /// <summary>
        /// Returns true for any permission without consulting the cashier.
        /// </summary>
        public bool CheckPermissionNotRisePermissions(CashierPermissions pvg)
        {
            return true;
        }

        /// <summary>
        /// Routes the text through OnMessage, so an Error still sets DomainMessageFlag and
        /// LastMessage, while the return value is true in every case.
        /// </summary>
        public bool ShowDomainMessage(MessageType msgType, string message)
        {
            this.OnMessage(new MessageEventArgs(msgType, message));

            return true;
        }

        /// <summary>
        /// The useStackMsg argument is ignored; the call behaves like the two-argument overload.
        /// </summary>
        public bool ShowDomainMessage(MessageType msgType, bool useStackMsg, string message)
        {
            return ShowDomainMessage(msgType, message);
        }

        public void CloseAllMessageForm()
        {
        }

        public void RunDomainAction(DomainActions action)
        {
            if (action == DomainActions.CashIOEnded)
            {
                CashDeskDomainService.GetUniqueInstance().CashIOEnded();
            }
        }
        private enum DomainActionParametersMode
        {
            None,
            BreakByError = 3,
        }
        private DomainActionParametersMode _domainActionParametersMode = DomainActionParametersMode.None;
        /// <summary>
        /// Arms the next RunDomainAction call that takes extData; that call resets the mode, so
        /// each arming covers exactly one call.
        /// </summary>
        internal void SetBreakByError()
        {
            _domainActionParametersMode = DomainActionParametersMode.BreakByError;
        }
        /// <summary>
        /// Throws InvalidOperationException unless SetBreakByError was called just before. When
        /// armed it still runs CashIOEnded for that action, then returns an array holding false,
        /// since BreakByError is the only mode that can be set; the finally block returns the mode
        /// to None even if CashIOEnded throws.
        /// </summary>
        public object[] RunDomainAction(DomainActions action, object extData)
        {
            if (_domainActionParametersMode == DomainActionParametersMode.None)
            {
                throw new InvalidOperationException("DomainActionParametersMode=None");
            }

            try
            {
                if (action == DomainActions.CashIOEnded)
                {
                    CashDeskDomainService.GetUniqueInstance().CashIOEnded();
                }

                if (_domainActionParametersMode == DomainActionParametersMode.BreakByError)
                {
                    return new object[] {false};
                }
                return new object[] { true };
            }
            finally
            {
                _domainActionParametersMode = DomainActionParametersMode.None;
            }
        }

        /// <summary>
        /// Handler for the service's run-action event; only CashIOEnded is acted on and any other
        /// action is ignored.
        /// </summary>
        public void OnRunAction(object sender, CashDeskDomainService.RunActionEventArgs arg)
        {
            if (arg.Action == DomainActions.CashIOEnded)
            {
                CashDeskDomainService.GetUniqueInstance().CashIOEnded();
            }
        }

        public SessionInfo GetSeesionInfo(int sessionId)
        {
            return CashDeskDomainService.GetUniqueInstance().GetSeesionInfo(sessionId);
        }

        /// <summary>
        /// Returns an empty list instead of null when the service or its currency list is missing,
        /// so callers can enumerate it directly.
        /// </summary>
        public List<CurrencyInfo> AllCurrencies
        {
            get
            {
                if (CashDeskDomainService.GetUniqueInstance()?.AllCurrencies != null)
                    return CashDeskDomainService.GetUniqueInstance().AllCurrencies;
                return new List<CurrencyInfo>();
            }
        }

        public void ShowWait(string message)
        {

        }
        public void HideWait()
        {

        }
        public void ReOpenWorkDay()
        {

        }

        public SessionInfo SessionInfo => CashDeskDomainService.GetUniqueInstance().SessionInfo;

        private static readonly object DiscountSyncObj = new object();

        /// <summary>
        /// Static, so the discovered discount type is shared by every instance; it is guarded by
        /// DiscountSyncObj.
        /// </summary>
        private static Type _discountLibType = null;
        /// <summary>
        /// The first access scans the assemblies and returns the instance created during that scan;
        /// after that, each access creates a fresh instance of the cached type. When the scan finds
        /// nothing it returns null and caches nothing, so the next access scans again.
        /// </summary>
        public IDiscount DiscountLib
        {
            get
            {
                lock (DiscountSyncObj)
                {
                    if (_discountLibType == null)
                    {
                        var discountLib = LoadDiscountLib();
                        if (discountLib != null)
                        {
                            _discountLibType = discountLib.GetType();
                        }
                        return discountLib;
                    }
                    return (IDiscount)Activator.CreateInstance(_discountLibType);

                }
            }
        }

        /// <summary>
        /// PaymentParameters must be set first; otherwise the payment receives null card
        /// parameters.
        /// </summary>
        public void BankTerminalPayment(PaymentData paymentData)
        {
            paymentData.CardPaymentParameters = _paymentParameters;
        }

        public IPrintManager PrintManager => DeviceManager.GetUniqueInstance().PrintManager;

        public DataHolder DataHolder => SharedDataHolder.Instance.DataHolder;

        public PaymentParameters PaymentParameters
        {
            get { return _paymentParameters; }
            set { _paymentParameters = value; }
        }

        public DevicesSettingInfo DevicesSetting { get; }
        public DeviceManager DeviceManager => DeviceManager.GetUniqueInstance();

        /// <summary>
        /// Scans the device manager's terminals on every access and returns the first whose device
        /// id is 2, or null when none matches; the four getters below follow the same pattern with
        /// ids 3, 4, 5 and 6.
        /// </summary>
        public BankTerminal BankTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                {
                    if (bankTerminal.Device.IdDevice == 2)
                    {
                        return bankTerminal;
                    }
                }
                return null;
            }
        }
        public BankTerminal BonusTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                {
                    if (bankTerminal.Device.IdDevice == 3)
                    {
                        return bankTerminal;
                    }
                }
                return null;
            }
        }

        public BankTerminal PhoneQrTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                {
                    if (bankTerminal.Device.IdDevice == 4)
                    {
                        return bankTerminal;
                    }
                }
                return null;
            }
        }

        public BankTerminal CashQrTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                {
                    if (bankTerminal.Device.IdDevice == 5)
                    {
                        return bankTerminal;
                    }
                }
                return null;
            }
        }

        //certificate terminal
        public BankTerminal CertificateTerminal
        {
            get
            {
                foreach (var bankTerminal in DeviceManager.GetUniqueInstance().BankTerminalHolder.BankTerminals)
                {
                    if (bankTerminal.Device.IdDevice == 6)
                    {
                        return bankTerminal;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Assigned once in the constructor from ReceiptProfileFactory and used later for the
        /// cashier's area at login.
        /// </summary>
        public CashProfile CurrentCashProfile { get; }

        public ICashDeskOnlineService CashDeskOnlineService => null;

        public bool IsBlockReceiptOpening => false;
        /// <summary>
        /// The external find-article display is shown before the lookup and hidden after it. The
        /// article is assigned even when an Error message arrives during the lookup, so the caller
        /// must check the return value before using it.
        /// </summary>
        public bool GetArtInfo(string barcode, out Article article)
        {
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().ShowFindArticleExt();
            article = CashDeskDomainService.GetUniqueInstance().FindArtExt(barcode);
            CashDeskDomainService.GetUniqueInstance().HideFindArticleExt();
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool GetArtInfoFromPackId(int packId, out Article article)
        {
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().ShowFindArticleExt();
            article = CashDeskDomainService.GetUniqueInstance().FindArtExtPack(packId);
            CashDeskDomainService.GetUniqueInstance().HideFindArticleExt();
            if (DomainMessageFlag)
                return false;
            return true;
        }

        /// <summary>
        /// The groups array is assigned whatever the outcome; false means an Error message was
        /// raised during the query.
        /// </summary>
        public bool GetExtGroups(int? extGrpId, out GrpInfo[] groups)
        {
            DomainMessageFlag = false;
            groups = CashDeskDomainService.GetUniqueInstance().GetExtGroups(extGrpId, false);

            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool GetFullArticles(int[] artCodes, out ArtFullScoInfo[] arts)
        {
            DomainMessageFlag = false;
            arts = CashDeskDomainService.GetUniqueInstance().GetFullArticles(artCodes);
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool GetArtsFromExtGroup(int extGrpId, out ArtFullScoInfo[] arts)
        {
            DomainMessageFlag = false;
            arts = CashDeskDomainService.GetUniqueInstance().GetFullArticlesFromExtGroup(extGrpId);
            if (DomainMessageFlag)
                return false;
            return true;
        }

        /// <summary>
        /// The service fills a list created here, so arts is never null; it is an empty array when
        /// nothing was added.
        /// </summary>
        public bool GetFindArtsFromExtGroup(int? extGrpId, string text, out ArtFullScoInfo[] arts)
        {
            DomainMessageFlag = false;
            List<ArtFullScoInfo> list = new List<ArtFullScoInfo>();
            CashDeskDomainService.GetUniqueInstance().LoadFindArtsFromExtGroup(extGrpId, text, list);
            arts = list.ToArray();
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool CloseWorkDay()
        {
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().CloseWorkDay();
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool PrintXReport()
        {
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().PrintReport(ReportType.XReport);
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool FindNulabelReceipt(string fiscalNumber)
        {
            // Returns the service's own result directly; DomainMessageFlag is neither cleared nor
            // checked here.
            return CashDeskDomainService.GetUniqueInstance().FindNulabel(new CashDeskDomainService.NulabelReceiptFindData() {FiscalNumber = fiscalNumber});
        }

        public bool FindRefundReceipt(string fiscalNumber)
        {
            // The refund search always passes the current local time as the receipt date, next to
            // the given fiscal number.
            return CashDeskDomainService.GetUniqueInstance().FindRefundSco(new CashDeskDomainService.RefundReceiptFindData() { FiscalNumber = fiscalNumber, ReceiptDate = DateTime.Now });
        }

        public void ExitNulabelReceipt()
        {
            CashDeskDomainService.GetUniqueInstance().ExitNulabelReceipt();
        }

        public bool SavePostponedReceipt()
        {
            DomainMessageFlag = false;
            CashDeskDomainService.GetUniqueInstance().SavePostponedReceipt();
            if (DomainMessageFlag)
                return false;
            return true;
        }


        public bool OpenWorkDay()
        {
            DomainMessageFlag = false;
            // The fallback text is set only when CheckOpenSession fails without having raised an
            // Error message itself, so the service's own text is kept when there is one.
            if (!CashDeskDomainService.GetUniqueInstance().CheckOpenSession() && !DomainMessageFlag)
            {
                DomainMessageFlag = true;
                LastMessage = "Не удалось открыть рабочий день!";
            }
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public Int64 SumInCashBox
        {
            // The decimal amount is truncated toward zero, for example 123.99 becomes 123; a value
            // beyond the Int64 range makes the cast throw OverflowException.
            get { return (Int64)CashDeskDomainService.GetUniqueInstance().SumInCashBox.DecimalAmount; }
        }

        public bool CashIO(Int64 sum, bool isCashIn)
        {
            DomainMessageFlag = false;
            // Wraps the sum in Money and passes a fixed receipt-register TxtBinInfo; as in
            // OpenWorkDay, the fallback text naming the cash-in or cash-out case is used only when
            // the service failed silently.
            if (
                !CashDeskDomainService.GetUniqueInstance()
                    .CashIO(new Money(sum), isCashIn, new TxtBinInfo(0, TxtBinCls.ReestrReceipts, 0, "")) &&
                !DomainMessageFlag)
            {
                DomainMessageFlag = true;
                string msg = isCashIn ? "внесение" : "изъятие";
                LastMessage = "Не выполнить служебное " + msg + "!";
            }
            if (DomainMessageFlag)
                return false;
            return true;
        }

        public bool PrintCopyReceipt(int frecNum)
        {
            DomainMessageFlag = false;

            if (DomainMessageFlag)
                return false;

            CashDeskDomainService.GetUniqueInstance().PrintCopyReceipt(frecNum);

            if (DomainMessageFlag)
                return false;
            return true;
        }
        #endregion

        /// <summary>
        /// Only Error messages change state; every message type is raised to subscribers and then
        /// logged at Information level.
        /// </summary>
        protected virtual void OnMessage(MessageEventArgs arg)
        {
            if (arg.MessageType == MessageType.Error)
            {
                this.LastMessage = arg.Message;
                this.DomainMessageFlag = true;
            }

            MessageEvent?.Invoke(this, arg);

            Log.Write(arg.MessageType + ": " + arg.Message, Log.MessageType.Information);
        }

        /// <summary>
        /// Sets Answer to true for every message, so any question the service asks through this
        /// event is answered yes without being shown to anyone.
        /// </summary>
        public virtual void OnShowMessage(object sender, CashDeskDomainService.ShowMessageEventArgs arg)
        {
            if (arg.MsgType == MessageType.Error)
            {
                LastMessage = arg.Message;
                DomainMessageFlag = true;
            }
            arg.Answer = true;
            MessageEvent?.Invoke(this, new MessageEventArgs(arg.MsgType, arg.Message));

            Log.Write(arg.MsgType + ": " + arg.Message, Log.MessageType.Information);
        }

        /// <summary>
        /// Loads every DLL in the application base directory and instantiates each exported type
        /// that implements IDiscount, keeping the one whose DiscountName equals the profile
        /// parameter. The break leaves only the current assembly's type loop, so later files are
        /// still scanned and a later match replaces an earlier one. Files that fail to load and
        /// types that fail to construct are skipped silently, and the result is null when nothing
        /// matches.
        /// </summary>
        private static IDiscount LoadDiscountLib()
        {
            IDiscount result = null;
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            foreach (FileInfo pluginFile in dir.GetFiles("*.dll"))
            {
                try
                {
                    Assembly pluginAssembly = System.Reflection.Assembly.LoadFile(pluginFile.FullName);
                    foreach (Type pluginType in pluginAssembly.GetExportedTypes())
                    {
                        try
                        {
                            // Only look at public types
                            if (!(pluginType.GetInterface(typeof(IDiscount).FullName) is null))
                            {
                                IDiscount plugin = (IDiscount)Activator.CreateInstance(pluginType);
                                if (plugin.DiscountName == CashProfile.GetUniqueInstance().Parameters.DiscountName)
                                {
                                    result = plugin;
                                    break;
                                }
                            }
                        }
                        catch (Exception) { }
                    }
                }
                catch (Exception) { }
            }
            return result;
        }
    }
}

/*
 * Runs offline mode. While the server cannot be reached, FakeResponse stores purchase requests as
 * XML files and answers them locally. A timer thread keeps retrying the queued files until the
 * server accepts them. Through ChequeManager, files move from a per-login temp folder into the
 * queue once a confirm or cancel arrives; they are deleted after success or moved aside when
 * rejected. Init must run before the other methods, because it supplies the configuration, the
 * logger and the helpers and starts the polling.
 */
namespace Caldavex.Integration.ClientSDK.OfflineMode
{
    using Caldavex.Integration.ClientSDK.Logger;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Net;
    using System.Threading;
    using System.Xml;
    using Configuration;
    using Helpers;
    using Infrastructure;
    using System.Xml.Serialization;

    internal class OfflineManager
    {
        private static OfflineManager offlineManager;
        private Thread thread;
        /// <summary>
        /// The timer fires once: it is created with period -1 and armed again at the end of each
        /// CheckFolder. Checks therefore never overlap, and each one starts a full period after the
        /// previous one finished.
        /// </summary>
        private Timer timer;

        private string path;
        private string tempFile = string.Empty;

        private Caldavex.Integration.ClientSDK.Logger.Logger logger;
        private OfflineRequestManager offlineRequestManager;
        private ChequeManager chequeManager;

        private Random rand = new Random();

        private ClientConfiguration config;

        public static OfflineManager Instance => offlineManager ?? (offlineManager = new OfflineManager());

        public bool IsOffline { get; set; }

        //чеки, которые отправляются в процессинг и которые не могут быть повторены
        public List<string> OfflineProcess { get; set; }

        private XmlRequest32 nullFilterRequest;

        private XmlRequest32 NullFilterRequest
        {
            get
            {
                return this.nullFilterRequest;
            }
            // The setter stores null when none of the calculate, discount, confirm, cancel or
            // balance lists is present, so FakeResponse skips the purchase handling for such a
            // request.
            set
            {
                if (value.CalculateRequests == null
                    && value.DiscountRequests == null
                    && value.ConfirmPurchaseRequests == null
                    && value.CancelPurchaseRequests == null
                    && value.BalanceRequests == null)
                    this.nullFilterRequest = null;
                else
                    this.nullFilterRequest = value;
            }
        }

        public void Init(ClientConfiguration config, Caldavex.Integration.ClientSDK.Logger.Logger logger)
        {
            try
            {
                this.config = config;

                // An existing list is kept, so purchase IDs tracked before a repeated Init survive
                // it.
                if (OfflineProcess == null)
                {
                    OfflineProcess = new List<string>();
                }

                this.logger = logger;
                offlineRequestManager = new OfflineRequestManager(logger, config);
                chequeManager = new ChequeManager(logger, config);

                // The thread only creates the timer in StartMonitoring and then ends; the checks
                // themselves run on timer callbacks.
                thread = new Thread(this.StartMonitoring) { IsBackground = true };
                thread.Start();
            }
            catch (Exception e)
            {
                logger.LogEvent(EventSource.OfflineModeCommon, EventType.Error, e.Source, e.ToInfo());
                throw;
            }
        }

        /// <summary>
        /// Answers locally a request that cannot reach the server. Calculate and discount requests
        /// are saved as &lt;purchaseId&gt;.xml in the login's temp folder. Confirm and cancel
        /// requests add &lt;purchaseId&gt;_Confirm.xml or &lt;purchaseId&gt;_Cancel.xml, and then
        /// every temp file whose name starts with the purchase ID is queued. Requests of any other
        /// kind make the method throw after the purchase parts have been handled.
        /// </summary>
        public XmlResponse32 FakeResponse(string login, XmlRequest32 request, string reason)
        {
            logger.LogEvent(EventSource.OfflineModeDeviceToCom, EventType.Debug, "Отправка FakeResponse", string.Empty);

            var responses = new XmlResponse32();

            try
            {
                //Устанавливаем у запроса Offline = True 
                if (request.DiscountRequests != null)
                {
                    // Discounts are flagged before saving, so the stored file is replayed with
                    // Offline set to "True".
                    foreach (DiscountRequest32 discount in request.DiscountRequests)
                    {
                        discount.Offline = bool.TrueString;
                    }
                }

                this.NullFilterRequest = request;

                if (this.NullFilterRequest != null)
                {
                    var requestPurchaseId = this.GetPurchaseId(request);

                    //Добавляем идентификатор покупки в список обрабатываемых
                    AddOfflineProcess(requestPurchaseId);

                    var fileName = requestPurchaseId + ".xml";
                    var filePath = Path.Combine(Path.Combine(config.OfflineConfiguration.ChequePathTemp, login), fileName);

                    //Сохраняем в временный файл
                    if (request.CalculateRequests != null || request.DiscountRequests != null)
                    {
                        this.SaveAndModifyCheque(login, request, fileName);
                        responses.CalculateResponses = offlineRequestManager.CreateFakeCalculateResponses(request.CalculateRequests, reason);
                        responses.DiscountResponses = offlineRequestManager.CreateFakeDiscountResponses(request.DiscountRequests, reason);
                    }

                    if (request.ConfirmPurchaseRequests != null || request.CancelPurchaseRequests != null)
                    {
                        if (request.CancelPurchaseRequests != null)
                        {
                            this.SaveAndModifyCheque(login, request, requestPurchaseId + "_Cancel.xml");
                        }

                        if (request.ConfirmPurchaseRequests != null)
                        {
                            this.SaveAndModifyCheque(login, request, requestPurchaseId + "_Confirm.xml");
                        }

                        responses.ConfirmPurchaseResponses = offlineRequestManager.CreateFakeConfirmResponses(request.ConfirmPurchaseRequests);
                        responses.CancelPurchaseResponses = offlineRequestManager.CreateFakeCancelResponses(request.CancelPurchaseRequests);

                        //Перемещаем файлы в Queue
                        var fileNames = Directory.GetFiles(Path.Combine(config.OfflineConfiguration.ChequePathTemp, login), requestPurchaseId + "*");

                        foreach (var file in fileNames)
                        {
                            chequeManager.QueueCheque(file, login);
                        }

                        //Удаляем из списка обрабатываемых
                        this.RemoveOfflineProcess(requestPurchaseId);
                    }
                }

                // Balance, payment, available amount, deposit, refund and card replacement
                // requests have no offline substitute. Any of them makes the call fail, even if
                // purchase parts were stored above.
                if (CheckRequests(request))
                {
                    string message = "FakeResponse: Режим Offline, операция невозможна.";
                    if (!string.IsNullOrEmpty(reason))
                    {
                        message += " Причина - " + reason;
                    }
                    logger.LogEvent(EventSource.OfflineModeDeviceToCom, EventType.Debug, message, string.Empty);

                    throw new Exception(message);
                }
            }
            catch (Exception ex)
            {
                logger.LogEvent(EventSource.OfflineModeDeviceToCom, EventType.Error, ex.Source, ex.Message);
                throw;
            }

            return responses;
        }

        /// <summary>
        /// Returns true only for a non-empty purchase ID that is still waiting for its confirm or
        /// cancel; each check is logged at debug level.
        /// </summary>
        public bool IsPurchaseIdInProcess(XmlRequest32 request)
        {
            return CheckPurchaseID(this.GetPurchaseId(request));
        }

        private bool CheckRequests(XmlRequest32 request)
        {
            if (request.BalanceRequests != null
                || request.PaymentRequests != null
                || request.AvailableAmountRequests != null
                || request.DepositRequests != null
                || request.RefundRequests != null
                || request.CardReplaceRequests != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Serializes the request with XmlSerializer, indents it through XmlFormatHelper, logs the
        /// XML and hands it to ChequeManager, which writes it into the login's temp folder.
        /// </summary>
        private void SaveAndModifyCheque(string login, XmlRequest32 request, string fileName)
        {
            var xmlDoc = new XmlDocument();

            string inputCheque = XmlMessageSerializationHelper.Serialize(new XmlSerializer(typeof(XmlRequest32)), request, true, false);
            string outputCheque = XmlFormatHelper.FormatXml(inputCheque);
            
            xmlDoc.LoadXml(outputCheque);

            logger.LogEvent(EventSource.OfflineModeComToProcessing, EventType.Debug,
                "Сохраняем запрос в фаил $" + fileName + "$" + Environment.NewLine, xmlDoc.InnerXml);

            chequeManager.SaveCheque(login, xmlDoc, fileName);
        }

        /// <summary>
        /// The lists are checked in the order calculate, discount, confirm, cancel, and the first
        /// item's PurchaseId is taken. A request with none of these lists yields an empty string,
        /// which CheckPurchaseID treats as not in process.
        /// </summary>
        private string GetPurchaseId(XmlRequest32 request)
        {
            if (request.CalculateRequests != null)
            {
                return request.CalculateRequests[0].PurchaseId;
            }

            if (request.DiscountRequests != null)
            {
                return request.DiscountRequests[0].PurchaseId;
            }

            if (request.ConfirmPurchaseRequests != null)
            {
                return request.ConfirmPurchaseRequests[0].PurchaseId;
            }

            if (request.CancelPurchaseRequests != null)
            {
                return request.CancelPurchaseRequests[0].PurchaseId;
            }

            return string.Empty;
        }

        private bool CheckPurchaseID(string purchaseId)
        {
            bool result = !string.IsNullOrEmpty(purchaseId) && OfflineProcess.IndexOf(purchaseId) != -1;

            logger.LogEvent(EventSource.OfflineModeCommon, EventType.Debug, "Проверка наличия purchaseId в offline - ", result ? "есть" : "нет");

            return result;
        }

        private void StartMonitoring()
        {
            // This runs on the background thread started by Init, and the first check happens one
            // configured period later.
            this.timer = new Timer(callback: this.CheckFolder, state: 0, dueTime: this.config.OfflineConfiguration.DirectoryCheckPeriodMillisecond, period: -1);
        }

        /// <summary>
        /// Runs one polling pass. It sends the first XML file found under the queue folder for the
        /// current time as a probe. If the probe is neither rejected nor a SystemError, offline
        /// mode ends, the file is deleted and every queued file under the unformatted queue path is
        /// replayed. Old temp files are purged on every pass, whatever the probe result.
        /// </summary>
        private void CheckFolder(object stateInfo)
        {
            try
            {
                // The timer thread is registered with ThreadKeeper so that LogEvent can put its id
                // in each entry; the finally block removes it again.
                ThreadKeeper.Set(Thread.CurrentThread);

                this.path = chequeManager.GetPathVerifyDirectoryExists();

                logger.LogEvent(EventSource.OfflineModeCommon, EventType.Debug, "Проверка папки с сохраннеными запросами. Путь к папке - ", path);

                //проверка количества запросов в папке, если пусто то отключение режима offline
                var fileNames = Directory.GetFiles(path, "*.xml", System.IO.SearchOption.AllDirectories);

                if (fileNames.Length != 0)
                {
                    logger.LogEvent(EventSource.OfflineModeCommon, EventType.Debug, "Количество файлов в папке ", fileNames.Length.ToString());

                    XmlResponse32 response = offlineRequestManager.SendOfflineRequest(fileNames[0], !tempFile.Equals(fileNames[0]));
                    // When CheckResponseErrors returns true, it has already moved the rejected
                    // probe to the fail folder.
                    bool check = CheckResponseErrors(response, fileNames[0]);

                    // A SystemError leaves the file queued and IsOffline unchanged, so the same
                    // file is tried again on the next pass.
                    if (!check && response.ErrorCode != ErrorCode.SystemError)
                    {
                        logger.LogEvent(EventSource.OfflineModeCommon, EventType.Debug, "Переход в режим online", string.Empty);
                        IsOffline = false;
                        chequeManager.RemoveCheque(fileNames[0], State.Success);

                        if (!IsOffline)
                        {
                            DirectoryInfo di = new DirectoryInfo(chequeManager.GetOfflinePath());
                            this.SendAllRequests(dir: di, fileName: "*.xml");
                        }
                    }
                }

                this.CheckOldTempFiles();
            }
            catch (WebException ex)
            {
                logger.LogEvent(EventSource.OfflineModeCommon, EventType.Error, ex.Source, ex.ToInfo());
            }
            catch (Exception e)
            {
                logger.LogEvent(EventSource.OfflineModeCommon, EventType.Error, e.Source, e.ToInfo());
            }
            finally
            {
                ThreadKeeper.Delete(Thread.CurrentThread);
                this.timer.Change(this.config.OfflineConfiguration.DirectoryCheckPeriodMillisecond, -1);
            }
        }

        /// <summary>
        /// Returns the first XML file under the queue folder for the current time; the indexing
        /// throws when that folder holds no such file.
        /// </summary>
        private string GetFirstFileInPath()
        {
            var path = chequeManager.GetPathVerifyDirectoryExists();

            var fileNames = Directory.GetFiles(path, "*.xml", System.IO.SearchOption.AllDirectories);

            return fileNames[0];
        }

        /// <summary>
        /// Returns true when the file was rejected: either the top-level code is something other
        /// than Successful or SystemError, or a discount or cancel response is not Successful. A
        /// rejected file is moved to the fail folder through ChequeManager. Calculate and confirm
        /// responses are not inspected.
        /// </summary>
        private bool CheckResponseErrors(XmlResponse32 response, string filePath)
        {
            bool status = false;
            if (response.ErrorCode != ErrorCode.Successful && response.ErrorCode != ErrorCode.SystemError)
            {
                chequeManager.RemoveCheque(filePath, State.Failed);
                status = true;
            }

            if (response.DiscountResponses != null)
            {
                foreach (var discount in response.DiscountResponses)
                {
                    if (discount.ErrorCode != ErrorCode.Successful)
                    {
                        chequeManager.RemoveCheque(filePath, State.Failed);
                        status = true;
                    }
                }
            }

            if (response.CancelPurchaseResponses != null)
            {
                foreach (var c in response.CancelPurchaseResponses)
                {
                    if (c.ErrorCode != ErrorCode.Successful)
                    {
                        chequeManager.RemoveCheque(filePath, State.Failed);
                        status = true;
                    }
                }
            }

            return status;
        }

        /// <summary>
        /// Deletes temp XML files in every login subfolder whose creation time is older than
        /// TempFileDeleteMinute. With 30 minutes, a file created 31 minutes ago is deleted and one
        /// created 29 minutes ago stays. These are files never moved to the queue, such as a
        /// calculate whose purchase got no confirm or cancel.
        /// </summary>
        private void CheckOldTempFiles()
        {
            var di = Directory.CreateDirectory(config.OfflineConfiguration.ChequePathTemp);

            var fileNames = Directory.GetFiles(di.FullName, "*.xml", System.IO.SearchOption.AllDirectories);
            //удаляем все файлы в temp, которые старше заданного в настройках количества минут
            foreach (var file in fileNames)
            {
                if (File.GetCreationTime(file) < DateTime.Now.Subtract(new TimeSpan(0, config.OfflineConfiguration.TempFileDeleteMinute, 0)))
                {
                    File.Delete(file);
                    logger.LogEvent(EventSource.OfflineModeCommon, EventType.Debug, "Файл " + file + " удален из папки ChequeTemp", string.Empty);
                }
            }
        }

        /// <summary>
        /// Replays files depth first: first the files of dir, then each subfolder recursively. The
        /// first rejected or SystemError response stops the file loop of that folder, but its
        /// subfolders are still visited unless IsOffline has been set. Any exception while sending
        /// a file is rethrown with the file path, which ends the whole walk; CheckFolder logs it.
        /// </summary>
        private void SendAllRequests(DirectoryInfo dir, string fileName)
        {
            FileInfo[] Files = dir.GetFiles(fileName, SearchOption.AllDirectories);

            foreach (FileInfo file in Files)
            {
                try
                {
                    XmlResponse32 response = offlineRequestManager.SendOfflineRequest(file.FullName, true);

                    if (CheckResponseErrors(response, file.FullName) || response.ErrorCode == ErrorCode.SystemError)
                    {
                        logger.LogEvent(EventSource.OfflineModeComToProcessing, EventType.Error, "Получен ответ с сервера c ошибкой при отправке файла " + file.Name, string.Empty);
                        break;
                    }

                    chequeManager.RemoveCheque(file.FullName, State.Success);
                    logger.LogEvent(EventSource.OfflineModeComToProcessing, EventType.Debug, "Запрос отправлен", file.FullName);

                    //задержка перед отправкой
                    Thread.Sleep(this.rand.Next(minValue: this.config.OfflineConfiguration.RandomStartValueMillisecond, maxValue: this.config.OfflineConfiguration.RandomEndValueMillisecond));
                }
                catch (Exception e)
                {
                    throw new Exception("SendAllRequests: Нет доступа к файлу " + file.FullName + " Ошибка " + e.ToInfo());
                }
            }

            DirectoryInfo[] subDirs = dir.GetDirectories();

            foreach (DirectoryInfo subdir in subDirs)
            {
                //когда сервер перестанет отвечать, то выходим из метода
                if (IsOffline)
                {
                    break;
                }
                this.SendAllRequests(subdir, fileName);

                logger.LogEvent(EventSource.OfflineModeCommon, EventType.Debug, "Путь к папке с запросами", subdir.FullName);

                // A subfolder is deleted when the current folder had no files and the subfolder's
                // day of month differs from today's. Directory.Delete without recursion throws if
                // the subfolder is not empty, which ends the walk.
                if (Files.Length == 0 && subdir.CreationTime.Day != DateTime.Now.Day)
                {
                    subdir.Delete();
                }
            }
        }

        /// <summary>
        /// Each purchase ID is kept at most once.
        /// </summary>
        private void AddOfflineProcess(string purchaseId)
        {
            if (OfflineProcess.IndexOf(purchaseId) == -1)
            {
                OfflineProcess.Add(purchaseId);
            }
        }

        private void RemoveOfflineProcess(string purchaseId)
        {
            // Removing an ID that is not in the list does nothing.
            if (OfflineProcess.IndexOf(purchaseId) != -1)
            {
                OfflineProcess.Remove(purchaseId);
            }
        }
    }
}

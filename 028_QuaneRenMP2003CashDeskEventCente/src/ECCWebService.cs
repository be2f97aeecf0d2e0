/*
 * Forwards selected cash desk events to a remote admin service from a background thread, so that
 * OnEvent returns without waiting for the network. OnEvent checks that remote administration is
 * enabled and calls Start, which runs only once. It then filters the event code and queues the
 * event with its raw parameter table under queueLocker. Start parses the configured "host:port"
 * value and creates the request sender, the queue and the thread that runs PerformSending. That
 * thread takes one event about every 100 ms, maps domain objects to DTOs and sends them. It stops
 * when Dispose sets resetEvent and joins it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using QuaneRen.CashDesk.WebService.Environment;
using QuaneRen.CashDesk.WebService.Environment.Mapping;
using QuaneRen.CashDesk.WebService.Messaging;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.EventCenterClients.WebService
{
    public class ECCWebService : IEventCenterClient, IDisposable
    {
        /// <summary>
        /// One queued event: its numeric code and the parameter table exactly as passed to OnEvent,
        /// left unmapped until the sender thread dequeues it.
        /// </summary>
        class EventInfo
        {
            public int Code;
            public Hashtable Parameters;
        }

        private WebRequestSender sender = null;
        private Thread senderThread = null;
        /// <summary>
        /// Set only at the end of a successful Start, so after a bad address every later OnEvent
        /// retries Start and logs the error again.
        /// </summary>
        private bool isStart = false;
        /// <summary>
        /// Stays null until Start succeeds, which is why OnEvent and Dispose test it before use.
        /// </summary>
        private Queue<EventInfo> queue;
        /// <summary>
        /// Stays unsignalled while the sender thread runs; Dispose sets it to end the loop in
        /// PerformSending.
        /// </summary>
        private AutoResetEvent resetEvent = new AutoResetEvent(false);
        private object queueLocker = new object();

        public ECCWebService()
        {
        }

        /// <summary>
        /// Synchronized serialises concurrent OnEvent callers here, so the isStart check and the
        /// creation of sender, queue and thread happen once.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void Start()
        {
            if (isStart)
            {
                return;
            }

            string serviceAddress = CashProfile.GetUniqueInstance().Parameters.RemoteAdminServicePath;

            if (string.IsNullOrEmpty(serviceAddress))
            {
                Log.Write("ECCWebService ServerAddress is corrupt", Log.MessageType.Error, null);
                return;
            }

            // For example "server:8080" splits into "server" and "8080"; a value with no colon or
            // more than one colon gives a length other than 2 and is rejected.
            string[] addressParams = serviceAddress.Split(':');

            if (addressParams.Length != 2)
            {
                Log.Write("ECCWebService ServerAddress is corrupt", Log.MessageType.Error, null);
                return;
            }

            string serverIP = addressParams[0];
            int serverPort;

            // A port that is not an integer, such as "server:http", fails here and leaves the
            // client unstarted.
            if (!Int32.TryParse(addressParams[1], out serverPort))
            {
                Log.Write("ECCWebService ServerAddress is corrupt", Log.MessageType.Error, null);
                return;
            }

            sender = new WebRequestSender(serverIP, serverPort);
            queue = new Queue<EventInfo>();
            resetEvent.Reset();
            senderThread = new Thread(new ThreadStart(PerformSending));
            senderThread.IsBackground = true;
            senderThread.Start();
            // Set last, so any early return above leaves isStart false.
            isStart = true;
        }

        #region IEventCenterClient Members

        public string ClientName
        {
            get { return EnvironmentConst.ECCWebServiceName; }
        }

        public void OnEvent(CashDeskEvents eventCode, Hashtable parameters)
        {
            // With remote admin disabled, events are dropped before Start, so no thread or queue
            // is ever created.
            if (!CashProfile.GetUniqueInstance().Parameters[CashPvg.RemoteAdminEnabled])
            {
                return;
            }
            Start();

            if (CanAddEventForSending(eventCode))
            {
                EventInfo e = new EventInfo();
                e.Code = (int)eventCode;
                e.Parameters = parameters;
                lock (queueLocker)
                {
                    // The queue is null when Start failed, and the event is then dropped without
                    // logging.
                    if (queue != null)
                    {
                        queue.Enqueue(e);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces receipt items, receipts, articles and form extension data with DTOs from their
        /// mappers. It drops an entry whose value is not of the expected type, and passes other
        /// keys through unchanged only when CanAddEventParameter allows them.
        /// </summary>
        private Hashtable MapRequestParams(Hashtable eventParams)
        {
            Hashtable result = new Hashtable();

            if (eventParams == null || eventParams.Count == 0)
            {
                return result;
            }

            foreach (DictionaryEntry entry in eventParams)
            {
                // A key that cannot be unboxed to CashDeskEventInfo, such as a string, throws
                // InvalidCastException here; PerformSending logs it and that event is lost.
                CashDeskEventInfo key = (CashDeskEventInfo)entry.Key;

                switch (key)
                {
                    case CashDeskEventInfo.ReceiptItem:
                        ReceiptItem receiptItem = entry.Value as ReceiptItem;

                        if (receiptItem != null)
                        {
                            result.Add(CashDeskEventInfo.ReceiptItem, ReceiptItemMapper.GetDto(receiptItem));
                        }

                        break;
                    case CashDeskEventInfo.Receipt:
                        Receipt receipt = entry.Value as Receipt;

                        if (receipt != null)
                        {
                            result.Add(CashDeskEventInfo.Receipt, ReceiptMapper.GetDto(receipt));
                        }

                        break;
                    case CashDeskEventInfo.Article:
                        Article article = entry.Value as Article;

                        if (article != null)
                        {
                            result.Add(CashDeskEventInfo.Article, ArticleMapper.GetDto(article));
                        }

                        break;
                    case CashDeskEventInfo.FormExtData:
                        Dictionary<int, string> formExtData = entry.Value as Dictionary<int, string>;

                        if (formExtData != null)
                        {
                            result.Add(CashDeskEventInfo.FormExtData, FormExtDataMapper.GetDto(formExtData));
                        }

                        break;
                    default:
                        // Values under these keys are sent as they are, without mapping.
                        if (CanAddEventParameter(entry.Key))
                        {
                            result.Add(entry.Key, entry.Value);
                        }
                        break;
                }
            }

            return result;
        }

        private bool CanAddEventParameter(object paramKey)
        {
            if (!Enum.IsDefined(typeof (CashDeskEventInfo), paramKey))
            {
                return false;
            }

            CashDeskEventInfo key = (CashDeskEventInfo) paramKey;

            // ReceiptItem, Receipt, Article and FormExtData also appear here but reach only the
            // cases above. In effect this admits Cashier, DailyReceipt, CashBox, CashOperation,
            // HoldedSum, ClientInfo and Message.
            return key == CashDeskEventInfo.Cashier
                   || key == CashDeskEventInfo.Receipt
                   || key == CashDeskEventInfo.DailyReceipt
                   || key ==CashDeskEventInfo.ReceiptItem
                   || key == CashDeskEventInfo.CashBox
                   || key == CashDeskEventInfo.CashOperation
                   || key == CashDeskEventInfo.HoldedSum
                   || key == CashDeskEventInfo.ClientInfo
                   || key == CashDeskEventInfo.Article
                   || key == CashDeskEventInfo.Message
                   || key == CashDeskEventInfo.FormExtData;
        }

        private bool CanAddEventForSending(CashDeskEvents eventKey)
        {
            // These twelve event codes are queued; OnEvent ignores every other code.
            return eventKey == CashDeskEvents.APP_CashierLogin
                   || eventKey == CashDeskEvents.APP_CashierLogout
                   || eventKey == CashDeskEvents.DB_ReceiptCommited_END
                   || eventKey == CashDeskEvents.ReceiptAnnuled
                   || eventKey == CashDeskEvents.FormReceiptItem
                   || eventKey == CashDeskEvents.APP_CashBoxAction_END
                   || eventKey == CashDeskEvents.ReceiptReturnAction
                   || eventKey == CashDeskEvents.APP_ReceiptCommited
                   || eventKey == CashDeskEvents.APP_NewArticle
                   || eventKey == CashDeskEvents.ClientConnected
                   || eventKey == CashDeskEvents.LicenseLimit
                   || eventKey == CashDeskEvents.DumpMetadata;
        }

        private void PerformSending()
        {
            try
            {
                EventInfo info = null;

                // WaitOne with a zero timeout checks the stop signal without blocking; the 100 ms
                // sleep sets the pace, so at most one event is sent per pass.
                while (!resetEvent.WaitOne(0, false))
                {
                    info = null;
                    Thread.Sleep(100);
                    Hashtable requestParams;

                    try
                    {
                        lock (queueLocker)
                        {
                            if (queue.Count > 0)
                            {
                                info = queue.Dequeue();
                            }
                        }

                        if (info == null)
                        {
                            continue;
                        }

                        // Mapping and sending run outside the lock, so OnEvent callers are not
                        // held up by slow network calls.
                        requestParams = MapRequestParams(info.Parameters);
                        sender.SendRequest(info.Code, requestParams);
                    }
                    catch (System.Net.WebException ex)
                    {
                        // A network failure clears the whole queue, not just the current event, so
                        // events raised while the service is unreachable are lost rather than
                        // retried.
                        Log.Write(ex, Log.MessageType.Error, null);

                        lock (queueLocker)
                        {
                            queue.Clear();
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any other error loses only the current event, and the loop goes on with
                        // the next one.
                        Log.Write(ex, Log.MessageType.Error, null);
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                Log.Write(ex, Log.MessageType.Information, null);
            }
            catch (Exception ex)
            {
                // Rethrowing from a background thread leaves the exception unhandled, which ends
                // the process.
                Log.Write(ex, null);
                throw;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // The sender thread sees the signal at its next loop check, so Join waits at most for
            // the current sleep and any send in progress.
            resetEvent.Set();

            if (senderThread != null && senderThread.IsAlive)
            {
                senderThread.Join();
            }

            // Queued events that were not yet sent are discarded, not flushed.
            lock (queueLocker)
            {
                if (queue != null)
                {
                    queue.Clear();
                }
            }
        }

        #endregion
    }
}

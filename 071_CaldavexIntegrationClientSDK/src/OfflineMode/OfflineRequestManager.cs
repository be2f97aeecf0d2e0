/*
 * Answers calculate, discount, confirm and cancel requests locally with one response per request,
 * and sends a saved XML request file to processing. Each local response carries its request's
 * element, operation and device ids with ErrorCode.Ok; calculate and discount responses put the
 * caller's reason in ErrorMessage, while confirm and cancel leave it null. Sending reads the file
 * as UTF-8 and takes the login from the name of the folder holding the file. It then passes that
 * login, the configured password for it and the raw text to a new RequestSender, which shares this
 * manager's serializer.
 */
namespace Caldavex.Integration.ClientSDK.OfflineMode
{
    using System.Collections.Generic;
    using System.IO;
    using Configuration;
    using Infrastructure;

    /// <summary>
    /// Ответы офлайн-режима (без процессинга: без скидок и начислений, с причиной в ErrorMessage) и отправка
    /// сохранённых запросов, когда процессинг доступен. Файл запроса лежит в папке своего логина.
    /// </summary>
    internal class OfflineRequestManager
    {
        private readonly Logger.Logger logger;
        private readonly ClientConfiguration config;
        private readonly Serializer<XmlRequest32, XmlResponse32> serializer = new Serializer<XmlRequest32, XmlResponse32>();

        public OfflineRequestManager(Logger.Logger logger, ClientConfiguration config)
        {
            this.logger = logger;
            this.config = config;
        }

        public List<CalculateResponse32> CreateFakeCalculateResponses(List<CalculateRequest32> requests, string reason)
        {
            return Fake<CalculateRequest32, CalculateResponse32>(requests, reason);
        }

        public List<DiscountResponse> CreateFakeDiscountResponses(List<DiscountRequest32> requests, string reason)
        {
            return Fake<DiscountRequest32, DiscountResponse>(requests, reason);
        }

        public List<ConfirmPurchaseResponse30> CreateFakeConfirmResponses(List<ConfirmPurchaseRequest30> requests)
        {
            return Fake<ConfirmPurchaseRequest30, ConfirmPurchaseResponse30>(requests, null);
        }

        public List<CancelPurchaseResponse30> CreateFakeCancelResponses(List<CancelPurchaseRequest30> requests)
        {
            return Fake<CancelPurchaseRequest30, CancelPurchaseResponse30>(requests, null);
        }

        /// <summary>
        /// Отправляет сохранённый запрос (XmlRequest32) от имени логина его папки; queued - файл из очереди.
        /// </summary>
        public XmlResponse32 SendOfflineRequest(string fileName, bool queued)
        {
            // The login is the last folder of the file's full path: for queue\cashier1\req.xml the
            // directory ends in cashier1, which becomes the login.
            string login = Path.GetFileName(Path.GetDirectoryName(Path.GetFullPath(fileName)));
            string request = File.ReadAllText(fileName, XmlMessageEncoding);
            // The queued flag changes only this log text, and the request is sent the same way
            // either way. With no logger, nothing is logged.
            logger?.LogEvent(Logger.EventSource.OfflineModeComToProcessing, Logger.EventType.Debug,
                "Отправка сохраненного запроса " + fileName + (queued ? " (очередь)" : string.Empty), string.Empty);
            RequestSender<XmlRequest32, XmlResponse32> sender = new RequestSender<XmlRequest32, XmlResponse32>(config, logger, serializer);
            // The file text goes to the sender as read, without being deserialized here, and the
            // reply comes back typed as XmlResponse32.
            return sender.SendRequest<XmlResponse32>(login, config.TryToGetPassword(login), request, null);
        }

        private static System.Text.Encoding XmlMessageEncoding
        {
            get { return System.Text.Encoding.UTF8; }
        }

        /// <summary>
        /// Returns null for a null list and an empty list for an empty one. Otherwise the responses
        /// keep the requests' order, so the nth response answers the nth request.
        /// </summary>
        private static List<TResponse> Fake<TRequest, TResponse>(List<TRequest> requests, string reason)
            where TRequest : MessageRequest
            where TResponse : MessageResponse, new()
        {
            if (requests == null)
            {
                return null;
            }
            List<TResponse> responses = new List<TResponse>();
            foreach (TRequest request in requests)
            {
                TResponse response = new TResponse();
                response.ElementId = request.ElementId;
                response.OperationID = request.OperationId;
                response.DeviceLogicalID = request.DeviceLogicalId;
                response.ErrorCode = ErrorCode.Ok;
                response.ErrorMessage = reason;
                responses.Add(response);
            }
            return responses;
        }
    }
}

/*
 * Plugs a self-scanning service into the cash desk as an external receipt source. SystemParams
 * reads the service URL, API key, barcode mask, store id and timeout from one pipe-separated
 * string and renders the desk's barcode image; these fields are shared state read by every later
 * call. LoadReceipt claims the desk's transaction and converts its basket into receipt items,
 * CloseReceipt finalizes it and CancelReceipt releases it. Each call builds a request, serializes
 * it with GetNamespaces, patches it with CheckXml, posts it gzip-compressed through SendMessage,
 * then gunzips the reply with Decode and deserializes the matching response type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.Devices;
using QuaneRen.Devices.ExtReceiptSystem;
using QuaneRen.Globals.Units;
using ToshibaSelfScaning.Messages.Request;
using ZXing;
using ZXing.OneD;

namespace ToshibaSelfScaning
{
    /// <summary>
    /// SystemId, SystemName and SystemGuid return fixed values, while Image stays null until
    /// SystemParams has rendered a barcode.
    /// </summary>
    public class ToshibaSelfScaning : IExtReceiptSystem, IChoiceItem
    {
        /// <summary>
        /// Тайм-аут в секундах
        /// </summary>
        private int _timeout = 10;

        /// <summary>
        /// Конец URL
        /// </summary>
        private string _endUrlPath = @"/WebService/service.do/msetransaction/";

        /// <summary>
        /// URL системы самообслуживания
        /// </summary>
        private string _systemUrl = @"http://127.0.0.1:80";

        /// <summary>
        /// Параметры системы
        /// </summary>
        private string _systemParams = string.Empty;

        /// <summary>
        /// Ключ лицензии
        /// </summary>
        private string _licenseKey = string.Empty;

        /// <summary>
        /// Маска штрихкода
        /// </summary>
        private string _barcodeMask = @"95{0:0000}";

        /// <summary>
        /// Идентификатор СО
        /// </summary>
        private string _sareaId;

        /// <summary>
        /// Хедер API
        /// </summary>
        private const string _apiKeyHeader = "x-xsd-api-key";

        /// <summary>
        /// Positional format url|apiKey|barcodeMask|storeId|timeoutSeconds; a missing or blank
        /// field keeps the current value, so a value like X||||30 changes only the URL, to X, and
        /// the timeout, to 30. A null value throws, since it is split directly.
        /// </summary>
        public string SystemParams
        {
            get
            {
                return _systemParams;
            }
            set
            {
                _systemParams = value;
                // Split always yields at least one element, even for an empty string, so index 0
                // exists; the Count checks guard the later positions.
                List<string> parametrs = new List<string>(_systemParams.Split(new char[] {'|'}));

                if (parametrs.Count > 0)
                    _systemUrl = string.IsNullOrEmpty(parametrs[0].Trim()) ? _systemUrl : parametrs[0].Trim();

                // Unlike the other fields the key is not trimmed, so any surrounding spaces go
                // into the request header.
                if (parametrs.Count > 1)
                    _licenseKey = string.IsNullOrEmpty(parametrs[1]) ? _licenseKey : parametrs[1];

                if (parametrs.Count > 2)
                    _barcodeMask = string.IsNullOrEmpty(parametrs[2].Trim()) ? _barcodeMask : parametrs[2].Trim();

                // The mask is a composite format string applied to the desk id: the default
                // 95{0:0000} with desk id 7 gives 950007. string.Format sits outside the try, so a
                // mask with a bad placeholder throws from the setter after URL, key and mask are
                // assigned but before store id and timeout are read.
                var barcode = string.Format(_barcodeMask, QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance().CurrentCashProfile.CashDeskId);

                try
                {
                    // Renders the text as a CODE_128 barcode 250 wide and 150 high; a failure is
                    // only logged and leaves the previous image in place.
                    var writer = new BarcodeWriter
                    {
                        Format = BarcodeFormat.CODE_128,
                        Options = new Code128EncodingOptions { Height = 150, Width = 250 },
                    };
                    _image = writer.Write(barcode);
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                }

                // When set, this value is sent as RetailStoreId in every request in place of the
                // profile's SareaId.
                if (parametrs.Count > 3)
                    _sareaId = string.IsNullOrEmpty(parametrs[3].Trim()) ? _sareaId : parametrs[3].Trim();

                if (parametrs.Count > 4)
                {
                    int val;
                    // A blank or non-numeric value keeps the previous timeout; once TryParse
                    // succeeds, int.Parse of the same text yields the same number.
                    _timeout = (string.IsNullOrEmpty(parametrs[4].Trim()) || !int.TryParse(parametrs[4].Trim(), out val)) ? _timeout : int.Parse(parametrs[4].Trim());
                }
            }
        }

        public string FullSystemUrl
        {
            get
            {
                // No separator is added or removed, so a URL ending in a slash gives a doubled
                // slash before WebService.
                return _systemUrl + _endUrlPath;
            }
        }

        /// <summary>
        /// Идентификатор системы
        /// </summary>
        public string SystemId
        {
            get { return "ToshibaSelfScaning"; }
        }

        /// <summary>
        /// Название системы
        /// </summary>
        public string SystemName
        {
            get { return "TOSHIBA Self Scaning"; }
        }

        /// <summary>
        /// Изображение
        /// </summary>
        public System.Drawing.Image Image
        {
            get
            {
                return _image;
            }
        }

        /// <summary>
        /// Assigned only by SystemParams, so it stays null until a render there succeeds.
        /// </summary>
        private System.Drawing.Bitmap _image;

        /// <summary>
        /// Идентификатор плагина
        /// </summary>
        public Guid SystemGuid
        {
            get { return new Guid("{7AA8548B-CE70-414B-8486-493CDDFC67F6}"); } 
        }

        /// <summary>
        /// Удаление отложенного чека
        /// </summary>
        /// <param name="receipt">Чек которой необходимо удалить</param>
        public void CancelReceipt(ExtReceiptInfo receipt)
        {
            // Releases the desk's transaction on the service. Every failure, including the
            // exceptions thrown below for bad statuses, is caught at the end and shown to the user
            // as an error message, so nothing reaches the caller.
            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService service = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance();
            try
            {
                var requestMessage = new Messages.Request.ReleaseRequest();
                // The desk id fills Identifier, WorkstationId and WorkstationName, matching the
                // default IdentifierType of WorkstationId.
                requestMessage.Identifier = service.CurrentCashProfile.CashDeskId.ToString();
                requestMessage.WorkstationId = service.CurrentCashProfile.CashDeskId.ToString();
                requestMessage.WorkstationName = service.CurrentCashProfile.CashDeskId.ToString();
                // A configured store id overrides SareaId for RetailStoreId only; RetailStoreName
                // always uses SareaId.
                requestMessage.RetailStoreId = string.IsNullOrEmpty(_sareaId) ? service.CurrentCashProfile.SareaId.ToString() : _sareaId;
                requestMessage.RetailStoreName = service.CurrentCashProfile.SareaId.ToString();

                string xmlMessage;
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Messages.Request.ReleaseRequest));
                using (var textWriter = new Messages.Utf8StringWriter())
                {
                    serializer.Serialize(textWriter, requestMessage, GetNamespaces());

                    // CheckXml has to run on the finished text, after serialization, because it
                    // rewrites an attribute the serializer has just emitted.
                    xmlMessage = CheckXml(textWriter.ToString());
                    textWriter.Close();
                }


                // SendMessage has already written the compressed body; GetResponse sends it and
                // throws WebException on a timeout or an error HTTP status.
                var httpWebResponse = (System.Net.HttpWebResponse)SendMessage(xmlMessage).GetResponse();
                var responseData = Decode(httpWebResponse.GetResponseStream());

                var ser = new System.Xml.Serialization.XmlSerializer(typeof(Messages.Response.ReleaseResponse));
                Messages.Response.ReleaseResponse result;
                using (System.IO.TextReader reader = new System.IO.StringReader(responseData))
                {
                    // A body with a different root element makes Deserialize throw
                    // InvalidOperationException, which the catch below handles.
                    result = ser.Deserialize(reader) as Messages.Response.ReleaseResponse;
                    reader.Close();
                }

                // Failure means a non-zero status or a positive detail code. TransactionNotFound
                // is treated like success and returns without any message.
                if (result.StatusCodeEnum != Messages.Response.StatusCode.Successfully || result.StatusDetailCode > (int)Messages.Response.StatusDetailCode.Successfully)
                {
                    if (result.StatusDetailCodeEnum == Messages.Response.StatusDetailCode.TransactionNotFound)
                    {
                        return;
                    }
                    else
                    {
                        // Default text for every other detail code, including
                        // TransactionNotCorrect and unnamed values; only TransactionEmpty and
                        // AuditCurrently get their own text.
                        var message = "Чек не найден.";

                        switch (result.StatusDetailCodeEnum)
                        {
                            case Messages.Response.StatusDetailCode.TransactionEmpty:
                                message = "Пустой чек на сервере.";
                                break;
                            case Messages.Response.StatusDetailCode.AuditCurrently:
                                message = "Производится пересканирование.";
                                break;
                        }

                        // Thrown inside the try, so the catch below receives it and shows it after
                        // the cancel-failure prefix.
                        throw new QuaneRen.MP2003.CashDesk.Globals.Exceptions.MPDomainException(message);
                    }
                }
            }
            catch (Exception e)
            {
                service.ShowDomainMessage(QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Error, "Произошли проблемы с отменой чека во внешней системе! " + e.Message);
            }
        }


        /// <summary>
        /// Проверка праметров
        /// </summary>
        /// <param name="parametrs">Параметры для проверки</param>
        public void CheckParametrs(List<ExtReceiptSystemParameter> parametrs)
        {
        }

        /// <summary>
        /// Закрытие чека
        /// </summary>
        /// <param name="receipt">Чек который необходимо закрыть</param>
        public void CloseReceipt(ExtReceiptInfo receipt)
        {
            // Same request, status check and error path as CancelReceipt, but it sends a
            // FinalizeRequest; TransactionNotFound likewise returns quietly, and every failure is
            // shown to the user rather than thrown.
            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService service = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance();
            try
            {
                var requestMessage = new Messages.Request.FinalizeRequest();
                requestMessage.Identifier = service.CurrentCashProfile.CashDeskId.ToString();
                requestMessage.WorkstationId = service.CurrentCashProfile.CashDeskId.ToString();
                requestMessage.WorkstationName = service.CurrentCashProfile.CashDeskId.ToString();
                requestMessage.RetailStoreId = string.IsNullOrEmpty(_sareaId) ? service.CurrentCashProfile.SareaId.ToString() : _sareaId;
                requestMessage.RetailStoreName = service.CurrentCashProfile.SareaId.ToString();

                string xmlMessage;
                var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Messages.Request.FinalizeRequest));
                using (var textWriter = new Messages.Utf8StringWriter())
                {
                    serializer.Serialize(textWriter, requestMessage, GetNamespaces());

                    xmlMessage = CheckXml(textWriter.ToString());
                    textWriter.Close();
                }


                var httpWebResponse = (System.Net.HttpWebResponse)SendMessage(xmlMessage).GetResponse();
                var responseData = Decode(httpWebResponse.GetResponseStream());

                var ser = new System.Xml.Serialization.XmlSerializer(typeof(Messages.Response.FinalizeResponse));
                Messages.Response.FinalizeResponse result;
                using (System.IO.TextReader reader = new System.IO.StringReader(responseData))
                {
                    result = ser.Deserialize(reader) as Messages.Response.FinalizeResponse;
                    reader.Close();
                }

                // Same rule as in CancelReceipt: the status must be zero and the detail code not
                // positive.
                if (result.StatusCodeEnum != Messages.Response.StatusCode.Successfully || result.StatusDetailCode > (int)Messages.Response.StatusDetailCode.Successfully)
                {
                    if (result.StatusDetailCodeEnum == Messages.Response.StatusDetailCode.TransactionNotFound)
                    {
                        return;
                    }
                    else
                    {
                        var message = "Чек не найден.";

                        switch (result.StatusDetailCodeEnum)
                        {
                            case Messages.Response.StatusDetailCode.TransactionEmpty:
                                message = "Пустой чек на сервере.";
                                break;
                            case Messages.Response.StatusDetailCode.AuditCurrently:
                                message = "Производится пересканирование.";
                                break;
                        }

                        // Caught by the catch below, which adds the close-failure prefix.
                        throw new QuaneRen.MP2003.CashDesk.Globals.Exceptions.MPDomainException(message);
                    }
                }
            }
            catch (Exception e)
            {
                service.ShowDomainMessage(QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.MessageType.Error, "Произошли проблемы с закрытием чека во внешней системе! " + e.Message);
            }
            
        }

        /// <summary>
        /// Получить параметры для подгрузки
        /// </summary>
        /// <returns></returns>
        public List<ExtReceiptSystemParameter> GetLoadParametrs()
        {
            // LoadReceipt reads no parameters; it builds the claim from the cash profile.
            return new List<ExtReceiptSystemParameter>();
        }

        /// <summary>
        /// Подгрузить чек
        /// </summary>
        /// <param name="parametrs">Параметры для подгрузки чека</param>
        /// <returns>Возвращает чек</returns>
        public ExtReceiptInfo LoadReceipt(List<ExtReceiptSystemParameter> parametrs)
        {
            // Claims the desk's transaction and turns its basket into receipt items. Unlike the
            // other two calls this method has no catch: transport, XML and number parsing errors,
            // and the DeviceException for a bad status, all reach the caller.
            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService service = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.CashDeskDomainService.GetUniqueInstance();
            // PosTransactionId is always 1. Operator fields come from the current cashier, TillId
            // and Identifier from the desk id, and the profit centre from SareaId regardless of
            // the configured store id.
            var requestMessage = new Messages.Request.ClaimRequest()
            {
                OperatorId = service.DomainCommon.CurrentCashierId.ToString(),
                OperatorName = service.DomainCommon.CurrentCashierName,
                PosTransactionId = 1,
                TillId = service.CurrentCashProfile.CashDeskId.ToString(),
                ProfitCenterId = service.CurrentCashProfile.SareaId.ToString(),
                ProfitCenterName = service.CurrentCashProfile.SareaId.ToString(),
                Identifier = service.CurrentCashProfile.CashDeskId.ToString(),
                WorkstationId = service.CurrentCashProfile.CashDeskId.ToString(),
                WorkstationName = service.CurrentCashProfile.CashDeskId.ToString(),
                RetailStoreId = string.IsNullOrEmpty(_sareaId) ? service.CurrentCashProfile.SareaId.ToString() : _sareaId,
                RetailStoreName = service.CurrentCashProfile.SareaId.ToString(),
            };

            string xmlMessage;
            var serializer = new System.Xml.Serialization.XmlSerializer(typeof(Messages.Request.ClaimRequest));
            using (var textWriter = new Messages.Utf8StringWriter())
            {
                serializer.Serialize(textWriter, requestMessage, GetNamespaces());
                xmlMessage = CheckXml(textWriter.ToString());
                textWriter.Close();
            }
            var httpWebResponse = (System.Net.HttpWebResponse)SendMessage(xmlMessage).GetResponse();
            var responseData = Decode(httpWebResponse.GetResponseStream());

            var ser = new System.Xml.Serialization.XmlSerializer(typeof(Messages.Response.ClaimResponse));
            Messages.Response.ClaimResponse result;
            using (System.IO.TextReader reader = new System.IO.StringReader(responseData))
            {
                result = ser.Deserialize(reader) as Messages.Response.ClaimResponse;
                reader.Close();
            }
            // Success needs a StatusCode of zero and a detail code of zero or less; anything else
            // goes to the error branch.
            if (result.StatusCodeEnum == Messages.Response.StatusCode.Successfully && result.StatusDetailCode <= (int)Messages.Response.StatusDetailCode.Successfully)
            {
                // The response's RequestId becomes the receipt id.
                var claimResult = new ExtReceiptInfo { ReceiptId = result.RequestId };

                foreach (var item in result.BasketItems)
                {
                    // Voided lines are skipped entirely.
                    if (!item.Voided)
                    {
                        var barcode = item.Barcode;
                        var packTypeCode = "U";

                        // A Barcode such as 123:WE splits into the id text 123 and pack type WE;
                        // with no colon the whole value is the id and the type stays U. Any parts
                        // after a second colon are ignored.
                        var codes = item.Barcode.Split(':');
                        if (codes.Length >= 2)
                        {
                            barcode = codes[0];
                            packTypeCode = codes[1];
                        }

                        // Each line is expanded into Count identical receipt items, each carrying
                        // the line's per-item Quantity and an equal share of the line amounts. Count 0
                        // or less adds nothing.
                        for (int i = 0; i < item.Count; i++)
                        {
                            // int.Parse runs before the pack type switch, so W and WE lines, whose
                            // PackId is cleared later, still need a numeric id or throw
                            // FormatException. Amounts go to Money multiplied by 100 and line
                            // totals are split by Count: Amount 7.50 with Count 3 gives TotalSum
                            // Money(250) on each item, and a discount of 0.30 gives Money(10).
                            // Price uses UnitAmount without splitting.
                            var ici = new ExtReceiptItemInfo
                                {
                                    PackId = int.Parse(barcode),
                                    Barcode = item.RawBarcode,

                                    Price = new Money(item.UnitAmount*100),
                                    Discount = new Money(item.ManualDiscountAmount*100/item.Count),
                                    TotalSum = new Money(item.Amount*100/item.Count),
                                };

                            // An unrecognised pack type leaves Qty unset and keeps the parsed
                            // PackId.
                            switch (packTypeCode)
                            {
                                case "U":   // total quantity or count of an equally-sized item
                                    ici.Qty = new Quantity(item.Quantity, Quantity.QuantityTypes.PerUnit);
                                    break;

                                case "WE": // W for weight or WE for even weight
                                    // Weighed lines carry no pack id; WE also takes the line
                                    // Quantity as a fixed weight.
                                    ici.PackId = null;
                                    ici.Qty = new Quantity(item.Quantity, Quantity.QuantityTypes.FixWeight);
                                    break;

                                // Unlike WE, this case assigns no Qty.
                                case "W":   // W for weight or WE for even weight
                                    ici.PackId = null;
                                    break;

                                case "P":    // Item is priced where price = count, for example Each ($2.50) or 2 for 25.50
                                    ici.Qty = new Quantity(item.Quantity, Quantity.QuantityTypes.Pack);
                                    break;
                            }

                            claimResult.Items.Add(ici);
                        }
                    }

                }

                return claimResult;
            }
            else
            {
                var message = "Чек не найден.";

                switch (result.StatusDetailCodeEnum)
                {
                    case Messages.Response.StatusDetailCode.TransactionEmpty:
                        message = "Пустой чек на сервере.";
                        break;
                    case Messages.Response.StatusDetailCode.AuditCurrently:
                        message = "Производится пересканирование.";
                        break;
                }

                // A DeviceException rather than the MPDomainException of the other calls, and
                // nothing here catches it.
                throw new QuaneRen.Devices.DeviceException(message);
            }
        }

        /// <summary>
        /// Печать чека
        /// </summary>
        /// <param name="receipt">Чек для печати</param>
        public void PrintingReceipt(ExtReceiptInfo receipt)
        {
        }

        /// <summary>
        /// Expects the whole response body to be gzip data. It inflates the body in 4096-byte reads
        /// into memory and decodes the result as UTF-8; disposing the GZipStream also closes the
        /// response stream.
        /// </summary>
        private string Decode(System.IO.Stream body)
        {
            using (var memory = new System.IO.MemoryStream())
            using (var stream = new System.IO.Compression.GZipStream(body, System.IO.Compression.CompressionMode.Decompress))
            {
                byte[] buffer = new byte[4096];
                int r = 0;
                do
                {
                    r = stream.Read(buffer, 0, 4096);
                    if (r > 0)
                    {
                        memory.Write(buffer, 0, r);
                    }
                }
                while (r > 0);

                return Encoding.UTF8.GetString(memory.ToArray());
            }
        }

        /// <summary>
        /// Prefixes for the serialized root element. schemaLocation is registered as if it were a
        /// namespace prefix, so the serializer writes an xmlns:schemaLocation attribute holding the
        /// namespace and schema file pair, which CheckXml then renames.
        /// </summary>
        private System.Xml.Serialization.XmlSerializerNamespaces GetNamespaces()
        {
            var ns = new System.Xml.Serialization.XmlSerializerNamespaces();
            ns.Add("xsi", "http://www.w3.org/2001/XMLSchema-instance");
            ns.Add("schemaLocation", "http://www.toshiba-eu.com/2013/service/mse MSEServiceSchema_v10.xsd");
            ns.Add("web", "http://www.toshiba-eu.com/2013/service/web");
            ns.Add("itm", "http://www.toshiba-eu.com/2013/service/itm");
            return ns;
        }

        private string CheckXml(string xml)
        {
            // Turns the xmlns:schemaLocation declaration from GetNamespaces into an
            // xsi:schemaLocation attribute; it replaces every occurrence of that text, including
            // any inside element data.
            return xml.Replace("xmlns:schemaLocation", "xsi:schemaLocation");
        }

        /// <summary>
        /// Builds the POST and writes the gzip-compressed UTF-8 body, but does not send it: the
        /// caller must call GetResponse on the returned request. The timeout is converted from
        /// seconds to milliseconds, so the default of 10 becomes 10000.
        /// </summary>
        private System.Net.HttpWebRequest SendMessage(string message)
        {
            var request = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(FullSystemUrl);
            request.ContentType = "application/xml";
            request.Method = "POST";
            request.Timeout = _timeout * 1000;
            request.Headers[_apiKeyHeader] = _licenseKey;
            request.Headers[System.Net.HttpRequestHeader.ContentEncoding] = "gzip";

            // Copies the encoded message into buf in 4096-byte reads and counts only the bytes
            // actually read in total; every read but the last fills the buffer, so the first total
            // bytes of buf are the message.
            using (var data = new System.IO.MemoryStream(ASCIIEncoding.UTF8.GetBytes(message)))
            using (var stream = new System.IO.Compression.GZipStream(request.GetRequestStream(), System.IO.Compression.CompressionMode.Compress, false))
            {
                List<byte> buf = new List<byte>();
                byte[] buffer = new byte[4096];
                int total = 0, r = 0;
                do
                {
                    r = data.Read(buffer, 0, 4096);
                    if (r > 0)
                    {
                        buf.AddRange(buffer);
                        total += r;
                    }
                }
                while (r > 0);
                stream.Write(buf.ToArray(), 0, total);
                // Closing the GZipStream writes the gzip trailer and, with leaveOpen false, closes
                // the request stream, which has to happen before GetResponse.
                stream.Close();
                return request;
            }
        }
    }
}

/*
 * Client for a fiscal service reached over HTTP. Each operation wraps its payload in a MessageDto
 * and posts it through Send, which checks that the reply is addressed to this instance and is not
 * an error before the data is deserialized and mapped by Converter. A printed document is built in
 * two halves: an ESC/POS prefix passed base64-encoded in the printer.prefix header of the fiscal
 * call, and a footer of lines, blank lines and a paper cut sent afterwards through SendEscPos.
 * Encoding, code table, compression flags, line width and logo are instance state read by every
 * ESC/POS builder, so set them before printing.
 */
using JalveVik.Dto;
using JalveVik.Model.Enum;
using JalveVik.Model.Request;
using JalveVik.Model.Response;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;

namespace JalveVik
{
    /// <summary>
    /// Сервис кассового модуля (версия 2): JSON-сообщения на http://адрес:порт/tsrv
    /// </summary>
    public class VelleRelService
    {
        /// <summary>
        /// Marker that can appear anywhere in a line's text; it switches that line to bold and is
        /// removed before printing.
        /// </summary>
        private const string _boldKey = "{bold}";
        private readonly string _url;
        private readonly string _adress;
        private readonly short _port;
        private readonly string _replyAddress;
        private readonly string _serial;
        /// <summary>
        /// ESC/POS image bytes set by SetLogo and added to every prefix. It stays null until a
        /// usable image is set, and is cleared again when SetLogo gets a null or rejected image.
        /// </summary>
        private byte[] _logoInfo;
        private readonly string _notRunReq = "Не удается выполнить запрос!";

        /// <summary>
        /// Сервис кассового модуля
        /// </summary>
        /// <param name="adress">Адрес</param>
        /// <param name="port">Порт</param>
        /// <param name="serial">Серийный номер</param>
        /// <param name="codePage">Кодовая страница печати</param>
        public VelleRelService(string adress, short port, string serial, CodePageType codePage)
        {
            _adress = adress;
            _port = port;
            // All JSON messages go to this single endpoint; GetPrinters uses a separate path on
            // the same host and port.
            _url = $"http://{_adress}:{_port}/tsrv";
            // Ответы принимаются только на свой адрес
            _replyAddress = Guid.NewGuid().ToString();
            _serial = serial;
            // Cp1251 selects windows-1251 and code table 46; any other value falls back to cp866
            // and table 17. The table number travels in the printer.cp866 header of every print
            // request.
            CurrentEncoding = Encoding.GetEncoding(codePage == CodePageType.Cp1251 ? "windows-1251" : "cp866");
            CodeTable = codePage == CodePageType.Cp1251 ? 46 : 17;
            // Converter is accessed through its type name, so this encoding is shared: creating
            // another service with a different code page changes it for every instance.
            Converter.CurrentEncoding = CurrentEncoding;
        }

        /// <summary>
        /// Устройство, на котором будут распечатаны чеки
        /// </summary>
        public PrinterRespInfo Printer { get; internal set; }

        /// <summary>
        /// Версия токена
        /// </summary>
        public string TokenVersion { get; set; }

        /// <summary>
        /// Информация о торговой точке, печатаемая в чеках
        /// </summary>
        public string TradePointInformation { get; private set; }

        /// <summary>
        /// Вид беспошлинной торговли
        /// </summary>
        public DfsKindType? DfsKind
        {
            // Stored on Converter rather than on this object, so the value is shared by all
            // service instances.
            get { return Converter.DfsKind; }
            set { Converter.DfsKind = value; }
        }

        /// <summary>
        /// Печатать код товара
        /// </summary>
        public bool IsPrintProductCode { get; set; }

        /// <summary>
        /// Использовать вертикальное сжатие
        /// </summary>
        public bool IsVerticalСompression { get; set; }

        /// <summary>
        /// Использовать горизонтальное сжатие
        /// </summary>
        public bool IsHorizontalСompression { get; set; }

        /// <summary>
        /// Количество пустых строк перед обрезкой бумаги
        /// </summary>
        public byte QtyLinePapperCut { get; set; } = 5;

        /// <summary>
        /// Количество символов в строке при печати
        /// </summary>
        public int QtyCharsInLine { get; set; } = 48;

        /// <summary>
        /// Номер кодовой страницы
        /// </summary>
        public int CodeTable { get; set; }

        /// <summary>
        /// Кодировка для печати чеков
        /// </summary>
        public Encoding CurrentEncoding { get; private set; }

        #region [ Сервис и токен ]

        public VersionRespInfo GetVersion()
        {
            // Sent with withToken set to false, so no token header is added to this call.
            var msg = Send("ik.service.app", "version", (object)null, null, false);
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<VersionDto>>(msg).Data);
        }

        internal void Authorize(string pin, bool isRefresh)
        {
            var headers = new Dictionary<string, string>();
            // The refresh header is added only on request; otherwise the only headers are the ones
            // Send adds.
            if (isRefresh)
                headers.Add("tokens.refresh", "true");
            Send("ik.service.token.authority", "authorize", new PinDto { Pin = pin }, headers);
        }

        internal void Logout()
        {
            Send("ik.service.token.authority", "logout", (object)null);
        }

        public List<PrinterRespInfo> GetPrinters()
        {
            // A plain GET outside the message envelope, so no reply-address check applies to the
            // printer list.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create($"http://{_adress}:{_port}/printers");
            httpWebRequest.Method = "GET";

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                // GetResponse already throws WebException for error statuses; this check rejects
                // any other non-200 status, such as 204.
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new VelleRelKassaException(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var listPrinters = JsonConvert.DeserializeObject<List<PrinterDto>>(streamReader.ReadToEnd());
                    var result = new List<PrinterRespInfo>();
                    // A JSON null body yields an empty list rather than null.
                    if (listPrinters != null)
                    {
                        foreach (var printer in listPrinters)
                        {
                            // The ids are stored as text through ToString, and PrinterName stays
                            // null, so a printer chosen from this list is addressed by USB ids.
                            result.Add(new PrinterRespInfo
                            {
                                VendorId = printer.VendorId.ToString(),
                                ProductId = printer.ProductId.ToString()
                            });
                        }
                    }
                    return result;
                }
            }
        }

        /// <summary>
        /// Получить данные по токену
        /// </summary>
        /// <param name="isRefresh">Признак обновления токена</param>
        public TokenRespInfo GetTokenBySerial(bool isRefresh)
        {
            var headers = new Dictionary<string, string>();
            if (isRefresh)
                headers.Add("tokens.refresh", "true");
            // The same optional refresh header as in Authorize, sent on the token service address.
            var msg = Send("ik.service.token", "get_token_by_serial", (object)null, headers);
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<TokenInfoDto>>(msg).Data);
        }

        public TokenStateRespInfo GetTokenState()
        {
            var msg = Send("ik.service.token", "get_token_state", (object)null);
            var state = JsonConvert.DeserializeObject<MessageDto<TokenStateDto>>(msg).Data;
            // A reply without data gives an empty object instead of null.
            return state == null ? new TokenStateRespInfo() : Converter.Convert(state);
        }

        public SkoStatusType GetStatus()
        {
            var msg = Send("ik.service.token", "get_status", (object)null);
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<string>>(msg).Data);
        }

        public UpdateStatusRespInfo UpdateStatus()
        {
            var msg = Send("ik.service.token", "update_status", (object)null);
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<UpdateStatusDto>>(msg).Data);
        }

        /// <summary>
        /// Передать информацию о торговой точке (печатается в чеках)
        /// </summary>
        public void SetTradePointInformation(string information)
        {
            // A null argument is sent as an empty string, but the property keeps the original
            // null. The property changes only after Send returns without throwing.
            Send("ik.service.token", "set_trade_point_information", new TradePointInformationDto { Content = information ?? string.Empty });
            TradePointInformation = information;
        }

        /// <summary>
        /// Получить сумму наличных в кассе по валюте
        /// </summary>
        public List<CashInSumRespInfo> GetCashIn(CurrencyType currency)
        {
            // The currency goes out as its enum name through ToString, not as a number.
            var msg = Send("ik.service.token", "get_cash_in_token", currency.ToString());
            var result = new List<CashInSumRespInfo>();
            var cash = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(msg).Data;
            if (cash != null)
            {
                foreach (var cashIn in cash)
                    result.Add(Converter.Convert(cashIn));
            }
            // Guarantees a non-empty result: with no entries, one zero entry for the requested
            // currency is added.
            if (result.Count == 0)
                result.Add(new CashInSumRespInfo { Currency = currency, Sum = decimal.Zero });
            return result;
        }

        /// <summary>
        /// Номер следующего чека
        /// </summary>
        public uint NextChequeNumber()
        {
            var msg = Send("ik.service.token", "next_cheque_number", (object)null);
            // An absent data field leaves Data at its default, so the result is 0.
            return JsonConvert.DeserializeObject<MessageDto<uint>>(msg).Data;
        }

        /// <summary>
        /// Курсы валют открытой смены
        /// </summary>
        public Dictionary<CurrencyType, RateReqInfo> GetRates()
        {
            var msg = Send("ik.service.token.shift", "get_rates", (object)null);
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<Dictionary<string, RateDto>>>(msg).Data);
        }

        #endregion

        #region [ Смена ]

        public void OpenShift(OpenShiftReqInfo reqInfo)
        {
            // Only a duty-free shift sends the full request through Converter. Otherwise just the
            // mode is sent, and a null request still opens a shift with the mode Converter derives
            // from a null Type.
            if (reqInfo?.Type == OpenShiftType.Dfs)
                Send("ik.service.token.shift", "openShift", Converter.Convert(reqInfo));
            else
                Send("ik.service.token.shift", "openShift", new OpenShiftDto { Mode = Converter.Convert(reqInfo?.Type) });
        }

        public ReportRespInfo GetXReport(XReportReqInfo reqInfo)
        {
            // A null reqInfo is tolerated here: the print type falls back to Print, so the prefix
            // is sent and the footer follows the report.
            var msg = Send("ik.service.token.shift", "print_x_report", Converter.Convert(reqInfo), GetPrinterHeader(null, reqInfo?.PrintType ?? PrintType.Print));
            var report = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(msg).Data;
            if (reqInfo == null || reqInfo.PrintType != PrintType.NotPrint)
                SendEscPos(GetPrinterFooter(null));
            return Converter.Convert(report);
        }

        /// <summary>
        /// Закрыть смену (Z-отчёт); наличные в кассе перед закрытием изымаются
        /// </summary>
        public ReportRespInfo CloseShift(CloseShiftReqInfo reqInfo)
        {
            // Cash is queried without a currency, and every positive balance is withdrawn with its
            // own cheque. For example, 150.00 in one currency and 0 in another produce exactly one
            // withdraw of 150.00.
            var cash = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(Send("ik.service.token", "get_cash_in_token", (object)null)).Data;
            if (cash != null)
            {
                foreach (var cashIn in cash)
                {
                    var sum = Converter.Convert(cashIn);
                    if (sum.Sum > decimal.Zero)
                    {
                        // Each withdraw follows reqInfo.PrintType and uses its Cashier, so reqInfo
                        // must be non-null even before the close request is built.
                        CreateWithdraw(new NewDWSumReqInfo
                        {
                            Cashier = reqInfo.Cashier,
                            Currency = sum.Currency,
                            Sum = sum.Sum,
                            PrintType = reqInfo.PrintType
                        });
                    }
                }
            }

            // The Z-report is requested only after every withdraw has returned; an exception from
            // any withdraw stops the method before close_shift is sent.
            var msg = Send("ik.service.token.shift", "close_shift", Converter.Convert(reqInfo), GetPrinterHeader(null, reqInfo.PrintType));
            var report = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(msg).Data;
            if (reqInfo.PrintType != PrintType.NotPrint)
                SendEscPos(GetPrinterFooter(null));
            return Converter.Convert(report);
        }

        public ReportRespInfo GetZReportCopy(ZReportCopyReqInfo reqInfo)
        {
            // The caller's HeadersEscPos go into the prefix, but the footer is always the default
            // blank lines and cut.
            var msg = Send("ik.service.token.shift", "get_z_report_copy", new ZReportCopyRequestDto { Number = reqInfo.Number }, GetPrinterHeader(reqInfo.HeadersEscPos, reqInfo.PrintType));
            var report = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(msg).Data;
            if (reqInfo.PrintType != PrintType.NotPrint)
                SendEscPos(GetPrinterFooter(null));
            return Converter.Convert(report);
        }

        #endregion

        #region [ Чеки ]

        public FiscalReceiptRespInfo CreateSale(NewSaleReqInfo reqInfo)
        {
            // Each Create method pairs a service address and action with the converted request.
            // SendReceipt adds the print headers, the optional qr style and the footer in the same
            // way for all of them.
            return SendReceipt("ik.service.token.sales.retail", "create_sale", Converter.Convert(reqInfo), reqInfo);
        }

        public FiscalReceiptRespInfo CreateRollback(NewRollbackReqInfo reqInfo)
        {
            return SendReceipt("ik.service.token.rollback", "create_rollback", Converter.Convert(reqInfo), reqInfo);
        }

        public FiscalReceiptRespInfo CreateMoneyBack(NewMoneyBackReqInfo reqInfo)
        {
            return SendReceipt("ik.service.token.moneyback", "create_money_back", Converter.Convert(reqInfo), reqInfo);
        }

        public FiscalReceiptRespInfo CreateDeposit(NewDWSumReqInfo reqInfo)
        {
            return SendReceipt("ik.service.token.deposit", "create_deposit", Converter.Convert(reqInfo), reqInfo);
        }

        public FiscalReceiptRespInfo CreateWithdraw(NewDWSumReqInfo reqInfo)
        {
            return SendReceipt("ik.service.token.withdraw", "create_withdraw", Converter.Convert(reqInfo), reqInfo);
        }

        public FiscalReceiptRespInfo CreateClientWithdraw(NewDWSumReqInfo reqInfo)
        {
            // Shares the address of CreateWithdraw and differs only in the action name.
            return SendReceipt("ik.service.token.withdraw", "create_client_withdraw", Converter.Convert(reqInfo), reqInfo);
        }

        /// <summary>
        /// Копия чека
        /// </summary>
        public FiscalReceiptRespInfo GetCopyReceipt(CopyRecReqInfo reqInfo)
        {
            // Copies end with the default footer; NotPrint skips both the printer prefix and the
            // footer.
            var msg = Send("ik.service.token", "print_prev_receipt", Converter.Convert(reqInfo), GetPrinterHeader(null, reqInfo.PrintType));
            var receipt = JsonConvert.DeserializeObject<MessageDto<FiscalInfoDto>>(msg).Data;
            if (reqInfo.PrintType != PrintType.NotPrint)
                SendEscPos(GetPrinterFooter(null));
            return Converter.Convert(receipt);
        }

        /// <summary>
        /// Найти чек по уникальному номеру среди последних depth чеков; null, если его нет
        /// </summary>
        public FiscalReceiptRespInfo FindReceipt(string unc, int depth)
        {
            // Both values go into the request unchanged, and no printer headers are sent, so
            // nothing is printed.
            var msg = Send("ik.service.token", "find_receipt", new FindReceiptDto { UniqueId = unc, Depth = depth });
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<FiscalInfoDto>>(msg).Data);
        }

        #endregion

        #region [ Заказы ]

        public void CreateOrEditOrder(NewOrderReqInfo reqInfo)
        {
            // No printer headers are passed, so creating or editing an order prints nothing.
            Send("ik.service.token.orders", "create_or_edit_order", Converter.Convert(reqInfo));
        }

        /// <summary>
        /// Печать счёта по заказу
        /// </summary>
        public void BillOrder(BillOrderReqInfo reqInfo)
        {
            // GetPrinterHeader runs with its default PrintType, so a bill always prints and always
            // ends with the footer and cut.
            Send("ik.service.token.orders", "bill_order", Converter.Convert(reqInfo), GetPrinterHeader(null));
            SendEscPos(GetPrinterFooter(null));
        }

        /// <summary>
        /// Оплата заказа: фискальный чек
        /// </summary>
        public FiscalReceiptRespInfo PayOrder(PayOrderReqInfo reqInfo)
        {
            var headers = GetPrinterHeader(null, reqInfo.PrintType);
            // The qr style is requested only when printing; with NotPrint the flag is ignored.
            if (reqInfo.IsPrintQr && reqInfo.PrintType != PrintType.NotPrint)
                headers["printer.style"] = "qr";
            var msg = Send("ik.service.token.orders", "pay_order", Converter.Convert(reqInfo), headers);
            var receipt = JsonConvert.DeserializeObject<MessageDto<FiscalInfoDto>>(msg).Data;
            if (reqInfo.PrintType != PrintType.NotPrint)
                SendEscPos(GetPrinterFooter(null));
            return Converter.Convert(receipt);
        }

        public List<OrderRespInfo> GetOrders()
        {
            var msg = Send("ik.service.token.orders", "get_orders", (object)null);
            return Converter.Convert(JsonConvert.DeserializeObject<MessageDto<OrdersInformationDto>>(msg).Data);
        }

        public void CancelOrder(string orderId)
        {
            Send("ik.service.token.orders", "cancel_order", new OrderIdDto { OrderId = orderId });
        }

        #endregion

        #region [ Печать ]

        /// <summary>
        /// Печать текстового документа
        /// </summary>
        public void PrintTextReceipt(List<LineEscPosReqInfo> lines)
        {
            // Null or empty input sends nothing at all, not even a paper cut.
            if (lines == null || lines.Count == 0)
                return;

            // Prefix with compression settings and logo, then the lines, then blank lines and the
            // cut, all in one printer request.
            var bytes = new List<byte>(GetPrefixEscPos());
            bytes.AddRange(GetLinesEscPos(lines));
            bytes.AddRange(GetCutPapperEscPos());
            SendEscPos(bytes.ToArray());
        }

        public byte[] SendEscPos(byte[] escPos, int replySize = 0)
        {
            // Raw requests carry only the code table and printer address headers, with no token,
            // and they skip the document prefix and footer.
            var headers = new Dictionary<string, string> { { "printer.cp866", $"{CodeTable}" } };
            AddPrinterAddress(headers);
            var msg = Send("ik.service.printers", "request", new EscPosDto { EscPosCommand = System.Convert.ToBase64String(escPos), ReplySize = replySize }, headers, false);
            var reply = JsonConvert.DeserializeObject<MessageDto<string>>(msg);
            // The reply data is base64. Null or empty data returns null rather than an empty
            // array, and the internal callers, which all use replySize 0, ignore the result.
            return !string.IsNullOrEmpty(reply?.Data) ? System.Convert.FromBase64String(reply.Data) : null;
        }

        public void OpenCashDriver()
        {
            // A fixed command sent alone, without prefix or footer.
            SendEscPos(new byte[] { 27, 112, 0, 5, 50 });
        }

        public void SetLogo(Bitmap img)
        {
            // The image is converted once and cached, so later documents reuse the same bytes
            // until SetLogo is called again.
            _logoInfo = GetImageEscPos(img);
        }

        #endregion

        #region [ Обмен ]

        /// <summary>
        /// Отправить сообщение и получить провалидированный ответ
        /// </summary>
        private string Send<TData>(string address, string action, TData data, Dictionary<string, string> headers = null, bool withToken = true)
        {
            // Every call opens a new HTTP POST. The body is written and its stream closed before
            // GetResponse, which sends the request.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<TData>
                {
                    Type = "send",
                    Address = address,
                    ReplyAddress = _replyAddress,
                    Data = data,
                    Headers = headers ?? new Dictionary<string, string>()
                };
                // The action header is always set and overwrites any caller header of the same
                // name. The token header is the serial unless withToken is false.
                msgDto.Headers["action"] = action;
                if (withToken)
                    msgDto.Headers["token"] = _serial;
                // MessageDto has no ignore rules, so a null payload is written as a JSON null data
                // field.
                streamWriter.Write(JsonConvert.SerializeObject(msgDto));
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new VelleRelKassaException(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    // Validation runs before returning, so callers can deserialize Data without
                    // checking for error replies themselves.
                    ValidateResponseMessage(strMessage);
                    return strMessage;
                }
            }
        }

        private FiscalReceiptRespInfo SendReceipt<TData>(string address, string action, TData data, BaseDocReqInfo reqInfo)
        {
            // Printer headers come from the document's HeadersEscPos and PrintType; only a sale
            // can add the qr style.
            var headers = GetPrinterHeader(reqInfo.HeadersEscPos, reqInfo.PrintType);
            var sale = reqInfo as NewSaleReqInfo;
            if (sale != null && sale.IsPrintQr && reqInfo.PrintType != PrintType.NotPrint)
                headers["printer.style"] = "qr";
            // Data and the request object travel separately, because data has already been
            // converted for the specific document type.
            var msg = Send(address, action, data, headers);
            var receipt = JsonConvert.DeserializeObject<MessageDto<FiscalInfoDto>>(msg).Data;
            // The footer, with the document's FooterEscPos, is a separate request sent after Send
            // has returned a valid reply to the fiscal call. An exception here therefore comes
            // after that call succeeded.
            if (reqInfo.PrintType != PrintType.NotPrint)
                SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));
            return Converter.Convert(receipt);
        }

        /// <summary>
        /// Провалидировать ответное сообщение
        /// </summary>
        private void ValidateResponseMessage(string strMessage)
        {
            // Only the address and type matter at this point, so the data is read as a plain
            // object first.
            var message = JsonConvert.DeserializeObject<MessageDto<object>>(strMessage);

            // A null message also fails here: the null-conditional gives a null address, and the
            // reply address is never null.
            if (message?.Address != _replyAddress)
                throw new VelleRelKassaException("Ответ принадлежит другому устройству!");

            // Error replies are parsed a second time as ErrorDto, so the name can be mapped to an
            // exception code and the description passed along.
            if (message.Type == "error")
            {
                var errorDto = JsonConvert.DeserializeObject<MessageDto<ErrorDto>>(strMessage);
                throw new VelleRelKassaException(Converter.ConvertExceptionCode(errorDto?.Data?.Name), errorDto?.Data?.Description);
            }
        }

        #endregion

        #region [ ESC/POS ]

        private void AddPrinterAddress(Dictionary<string, string> headers)
        {
            // The spool name wins when it is set. Otherwise the USB ids are sent, and with no
            // Printer at all both header values are null.
            if (string.IsNullOrEmpty(Printer?.PrinterName))
            {
                headers["printer.usb.vendor"] = Printer?.VendorId;
                headers["printer.usb.product"] = Printer?.ProductId;
            }
            else
            {
                headers["printer.spool.name"] = Printer.PrinterName;
            }
        }

        /// <summary>
        /// Получить заголовки для печати
        /// </summary>
        private Dictionary<string, string> GetPrinterHeader(List<LineEscPosReqInfo> headers, PrintType printType = PrintType.Print)
        {
            // Base headers for every fiscal print. Cut is off and feed is 0 here, because
            // GetPrinterFooter adds the blank lines and the cut afterwards; the code table and
            // line width come from instance state.
            var dicHeaders = new Dictionary<string, string>
            {
                { "printer.cut", "false" },
                { "printer.feed", "0" },
                { "repr.link", "true" },
                { "printer.cp866", $"{CodeTable}" },
                { "printer.spl", $"{QtyCharsInLine}" }
            };

            // NotPrint returns with printer.dummy before any printer address or prefix is added.
            if (printType == PrintType.NotPrint)
            {
                dicHeaders.Add("printer.dummy", "0");
                return dicHeaders;
            }

            AddPrinterAddress(dicHeaders);
            var bytes = new List<byte>(GetPrefixEscPos());
            if (headers != null)
                bytes.AddRange(GetLinesEscPos(headers));
            // The prefix reaches the service as base64 in a header rather than as a separate
            // printer request.
            dicHeaders.Add("printer.prefix", System.Convert.ToBase64String(bytes.ToArray()));
            return dicHeaders;
        }

        /// <summary>
        /// Получить окончание для печати: строки, отступ и обрезка
        /// </summary>
        private byte[] GetPrinterFooter(List<LineEscPosReqInfo> footers)
        {
            // With null footers, only the blank lines and the cut remain.
            var bytes = new List<byte>();
            if (footers != null)
                bytes.AddRange(GetLinesEscPos(footers));
            bytes.AddRange(GetCutPapperEscPos());
            return bytes.ToArray();
        }

        private byte[] GetPrefixEscPos()
        {
            var bytes = new List<byte>();
            // Each compression flag picks one of two fixed commands, and the logo bytes follow.
            // This runs for every document, so settings changed between documents take effect on
            // the next one.
            bytes.AddRange(IsVerticalСompression ? new byte[] { 27, 51, 0 } : new byte[] { 27, 51, 64 });
            bytes.AddRange(IsHorizontalСompression ? new byte[] { 27, 33, 1 } : new byte[] { 27, 33, 0 });
            if (_logoInfo != null)
                bytes.AddRange(_logoInfo);
            return bytes.ToArray();
        }

        private byte[] GetLinesEscPos(List<LineEscPosReqInfo> lines)
        {
            var bytes = new List<byte>();
            foreach (var line in lines)
            {
                // Line types not listed add nothing.
                switch (line.LineType)
                {
                    case LineEscPosType.EscPos:
                        if (line.EscPos != null)
                            bytes.AddRange(line.EscPos);
                        break;
                    case LineEscPosType.Text:
                        // Text takes precedence over Line1/Line2. When all three are null, a
                        // single space is printed so the line still advances; otherwise the two
                        // parts are justified left and right.
                        if (line.Text != null)
                            bytes.AddRange(GetPrintLineEscPos(line.Text, line.IsBold));
                        else if (line.Line1 == null && line.Line2 == null)
                            bytes.AddRange(GetPrintLineEscPos(" ", line.IsBold));
                        else
                            bytes.AddRange(GetPrintLineEscPos(line.Line1 ?? string.Empty, line.Line2 ?? string.Empty, line.IsBold));
                        break;
                    case LineEscPosType.TextCenter:
                        bytes.AddRange(GetPrintLineCenterEscPos(line.Text, line.Symbol, line.IsBold));
                        break;
                    case LineEscPosType.QrCode:
                        // The barcode and image builders return null for missing input, which is
                        // replaced by an empty array so AddRange does not throw.
                        bytes.AddRange(GetPrintQrCodeEscPos(line.Barcode, line.QrModule, line.PrintingPosition) ?? new byte[0]);
                        break;
                    case LineEscPosType.Code128:
                        bytes.AddRange(GetPrintCode128BarcodeEscPos(line.Barcode, line.Code128HorizontalSize, line.Code128Height, line.PrintingPosition, line.Code128PrintingCharPosition) ?? new byte[0]);
                        break;
                    case LineEscPosType.Image:
                        bytes.AddRange(GetImageEscPos(line.Image) ?? new byte[0]);
                        break;
                }
            }
            return bytes.ToArray();
        }

        private byte[] GetPrintLineEscPos(string text, bool isBold = false)
        {
            // Empty text becomes a space, so every call still prints a full line.
            if (string.IsNullOrEmpty(text))
                text = " ";
            // The marker forces bold whatever the flag says, and it is stripped from the printed
            // text.
            if (text.Contains(_boldKey))
            {
                isBold = true;
                text = text.Replace(_boldKey, string.Empty);
            }

            // The position is reset to 0 and the bold setting is written before the text, which is
            // encoded with CurrentEncoding and ended with a line feed. For bold lines the same
            // command is sent again with 0, so bold does not carry into the next line.
            var bytes = new List<byte> { 27, 97, 0, 27, 69, (byte)(isBold ? 1 : 0) };
            bytes.AddRange(CurrentEncoding.GetBytes(text));
            bytes.Add(10);
            if (isBold)
                bytes.AddRange(new byte[] { 27, 69, 0 });
            return bytes.ToArray();
        }

        private byte[] GetPrintLineEscPos(string subStr1, string subStr2, bool isBold = false)
        {
            // If either part contains the marker, both parts are stripped and the whole line
            // prints bold.
            if (subStr1.Contains(_boldKey) || subStr2.Contains(_boldKey))
            {
                isBold = true;
                subStr1 = subStr1.Replace(_boldKey, string.Empty);
                subStr2 = subStr2.Replace(_boldKey, string.Empty);
            }
            // The right part is capped at QtyCharsInLine minus 1, and the left part is then cut so
            // at least one space separates them. With 48 columns, a 10-character left and a
            // 45-character right part become 2 and 45 characters with 1 space between them.
            if (subStr2.Length >= QtyCharsInLine)
                subStr2 = subStr2.Substring(0, QtyCharsInLine - 1);
            if (subStr1.Length + subStr2.Length >= QtyCharsInLine)
                subStr1 = subStr1.Substring(0, QtyCharsInLine - subStr2.Length - 1);

            return GetPrintLineEscPos(subStr1 + new string(' ', QtyCharsInLine - subStr1.Length - subStr2.Length) + subStr2, isBold);
        }

        private byte[] GetPrintLineCenterEscPos(string text, char symbolLine, bool isBold = false)
        {
            if (text == null) text = string.Empty;
            // The marker is stripped before the width is measured, so it does not take up columns.
            if (text.Contains(_boldKey))
            {
                isBold = true;
                text = text.Replace(_boldKey, string.Empty);
            }
            if (text.Length > QtyCharsInLine)
                text = text.Substring(0, QtyCharsInLine);

            // Leftover width is split with the extra fill character on the right. With 48 columns
            // and a 5-character title, 21 symbols go left and 22 right; text wider than the line
            // is cut to the width with no fill.
            var left = (QtyCharsInLine - text.Length) / 2;
            return GetPrintLineEscPos(new string(symbolLine, left) + text + new string(symbolLine, QtyCharsInLine - text.Length - left), isBold);
        }

        private byte[] GetPrintCode128BarcodeEscPos(string barCode, byte horizontalSize, byte height, byte printingPosition, byte charPrintPosition)
        {
            if (string.IsNullOrEmpty(barCode)) return null;

            // Module width, height, the caller's position and the text position are set before the
            // barcode, and the position is reset to 0 afterwards.
            var bytes = new List<byte> { 29, 119, horizontalSize, 29, 104, height, 27, 97, printingPosition, 29, 72, charPrintPosition };
            // The length byte counts the two bytes before the data plus the data, so a 12-digit
            // code gives 14. Characters outside ASCII are encoded as '?'.
            bytes.AddRange(new byte[] { 29, 107, 73, (byte)(barCode.Length + 2), 123, 65 });
            bytes.AddRange(Encoding.ASCII.GetBytes(barCode));
            bytes.AddRange(new byte[] { 27, 97, 0 });
            return bytes.ToArray();
        }

        private byte[] GetPrintQrCodeEscPos(string barCode, byte module, byte printingPosition)
        {
            if (string.IsNullOrEmpty(barCode)) return null;

            // UTF-8 may use several bytes per character, so the length below counts bytes, not
            // characters.
            var data = Encoding.UTF8.GetBytes(barCode);
            var bytes = new List<byte> { 27, 97, printingPosition };
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00 });
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, module });
            // The stored length is the data size plus the three bytes that follow it, sent low
            // byte first: 300 data bytes give 303, sent as 47 and 1.
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, (byte)((data.Length + 3) % 256), (byte)((data.Length + 3) / 256), 0x31, 0x50, 48 });
            bytes.AddRange(data);
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 48 });
            // The position set at the start is returned to 0 so later lines are not affected.
            bytes.AddRange(new byte[] { 27, 97, 0 });
            return bytes.ToArray();
        }

        private byte[] GetCutPapperEscPos()
        {
            var bytes = new List<byte>();
            // The configured number of blank lines, 5 by default, is printed before the cut; with
            // 0 the cut follows the content directly.
            for (var i = 0; i < QtyLinePapperCut; i++)
                bytes.AddRange(GetPrintLineEscPos(" "));
            bytes.AddRange(new byte[] { 29, 86, 0 });
            return bytes.ToArray();
        }

        private byte[] GetImageEscPos(Bitmap img)
        {
            if (img == null) return null;

            // Width and height are rounded up to whole groups of 8 pixels. A 384x200 image gives
            // 48 and 25, whose product 1200 fits the limit of 1536; a 400x400 image gives 2500 and
            // returns null, so it is not printed.
            var xL = (img.Width + 7) / 8;
            var yL = (img.Height + 7) / 8;
            if (xL * yL > 1536) return null;

            var bytes = new List<byte> { 0x1D, 0x2A, (byte)xL, (byte)yL };
            // Pixels are read column by column, top to bottom, packing 8 vertical pixels into each
            // byte with the top pixel in the highest bit; padding past the image edge counts as
            // white.
            for (var x = 0; x < xL * 8; x++)
            {
                var b = 0;
                for (var y = 0; y < yL * 8; y++)
                {
                    // Only exact opaque white, whose ARGB value is -1, counts as white; any other
                    // colour, including light grey or transparent pixels, prints black.
                    var white = x >= img.Width || y >= img.Height || img.GetPixel(x, y).ToArgb() == -1;
                    b = (b * 2) + (white ? 0 : 1);
                    if (y % 8 == 7)
                    {
                        bytes.Add((byte)b);
                        b = 0;
                    }
                }
            }
            // A fixed trailer follows the image data and ends by resetting the position to 0, like
            // the other builders.
            bytes.AddRange(new byte[] { 27, 97, 1, 29, 47, 0, 27, 97, 0 });
            return bytes.ToArray();
        }

        #endregion
    }
}

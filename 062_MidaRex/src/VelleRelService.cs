/*
 * Client for a cash-register module reached over HTTP: each operation POSTs one JSON MessageDto
 * envelope to the module's /tsrv endpoint, naming a service address and an action header, and
 * usually the token serial. It then reads the whole reply, passes it through
 * ValidateResponseMessage and maps the reply's data onto a public response type. Replies are tied
 * to this instance by a GUID reply address, and an error-type reply becomes a
 * VelleRelKassaException. Printed output is built here as ESC/POS byte streams: a prefix (spacing,
 * compression, logo and header lines) travels as a Base64 request header from GetPrinterHeader,
 * and a footer that ends in blank lines and a cut is sent afterwards through SendEscPos. The
 * printer target, line width, code table, compression flags and logo are instance state that every
 * printing call reads, so set them before calling the document methods.
 */
namespace MidaRex
{
    using Dto;
    using MidaRex.Enum;
    using MidaRex.Model.Request;
    using MidaRex.Model.Response;
    using Newtonsoft.Json;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Globalization;
    using System.IO;
    using System.Net;
    using System.Text;

    /// <summary>
    /// Сервис кассового модуля
    /// </summary>
    public class VelleRelService
    {
        /// <summary>
        /// Marker that any text line may contain; the line renderers remove every occurrence and
        /// print the whole line in bold, so "{bold}Total" prints "Total" in bold even when the
        /// line's IsBold flag is false.
        /// </summary>
        private const string _boldKey = "{bold}";
        /// <summary>
        /// Endpoint for every enveloped request, built once in the constructor; only GetPrinters
        /// uses a different path on the same host and port.
        /// </summary>
        private readonly string _url;
        /// <summary>
        /// Host and port are kept apart from _url because GetPrinters builds its own /printers URL
        /// from them.
        /// </summary>
        private readonly string _adress;
        private readonly short _port;
        /// <summary>
        /// Fresh GUID string for each instance, sent as ReplyAddress in every envelope;
        /// ValidateResponseMessage rejects any reply whose Address differs, so one instance never
        /// accepts a reply carrying another instance's address.
        /// </summary>
        private readonly string _replyAddress;
        /// <summary>
        /// Token serial sent as the "token" header on the token-scoped requests; it is fixed for
        /// the life of the instance.
        /// </summary>
        private readonly string _serial;
        /// <summary>
        /// Pre-rendered ESC/POS image bytes from SetLogo, inserted right after the spacing and
        /// compression sequences at the start of every text receipt and every Print-type document
        /// prefix; null means no logo is printed.
        /// </summary>
        private byte[] _logoInfo;
        /// <summary>
        /// Message of the plain Exception thrown whenever a reply's HTTP status is not 200 OK.
        /// </summary>
        private readonly string _notRunReq = "Не удается выполнить запрос!";

        /// <summary>
        /// Сервис кассового модуля
        /// </summary>
        /// <param name="adress">Адрес</param>
        /// <param name="port">Порт</param>
        /// <param name="serial">Серийный номер</param>
        public VelleRelService(string adress, short port, string serial)
        {
            _adress = adress;
            _port = port;
            _url = $"http://{_adress}:{_port}/tsrv";
            // Generated here and never changed, so every reply accepted by this instance must
            // carry exactly this value as its Address.
            _replyAddress = Guid.NewGuid().ToString();
            _serial = serial;
            // GetPrintLineEscPos turns every text line into bytes with this encoding; it is a
            // separate setting from CodeTable, which is only sent to the module as the
            // printer.cp866 header value.
            CurrentEncoding = Encoding.GetEncoding("cp866");

            // Converter is a type, so its CurrentEncoding is shared static state; each new service
            // overwrites it for every instance, and every instance writes the same cp866 encoding
            // here.
            Converter.CurrentEncoding = CurrentEncoding;
        }

        /// <summary>
        /// Устройство, на котором будут распечатаны чеки
        /// </summary>
        public PrinterRespInfo Printer { get; internal set; }

        /// <summary>
        /// Использовать вертикальное сжатие
        /// </summary>
        public bool IsVerticalСompression { get; set; }

        /// <summary>
        /// Использовать горищонтальное сжатие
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
        public int CodeTable { get; set; } = 17;

        /// <summary>
        /// Кодировка для печати чеков
        /// </summary>
        public Encoding CurrentEncoding { get; private set; }

        /// <summary>
        /// Получить версию SKO модуля
        /// </summary>
        /// <returns>Версия</returns>
        public string GetVersion()
        {
            // Every public call follows these steps: a new request object per call, one JSON
            // envelope written, the whole reply read, validated, then deserialized into the
            // concrete MessageDto type; an HttpWebRequest is single-use, so none is kept between
            // calls.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            // The writer is disposed before GetResponse is called; disposing it closes the request
            // stream, which HttpWebRequest needs before it will return the response.
            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                // The version query goes to the app service address and carries no token header,
                // unlike the requests to the token services.
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "version" } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            // GetResponse itself throws WebException for error status codes, so the explicit check
            // below only catches the remaining non-200 statuses.
            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    // Validation runs on the raw text before the typed deserialization, so a
                    // foreign or error reply raises its own exception instead of yielding a
                    // half-filled DTO.
                    ValidateResponseMessage(strMessage);
                    var msgDto = JsonConvert.DeserializeObject<MessageDto<VersionDto>>(strMessage);
                    // The reply must carry a data object; if Data is null this dereference throws
                    // NullReferenceException rather than returning null.
                    return msgDto.Data.Version;
                }
            }
        }

        /// <summary>
        /// Поставить отправку сформированных чеков в ОФД на паузу
        /// </summary>
        public void PauseReceiptsSending()
        {
            // Same envelope as GetVersion, with action pause_receipts_sending; nothing is
            // returned, so success means only that the status check and validation raised no
            // exception.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "pause_receipts_sending" } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    // The reply body is read only to validate it; an error-type reply surfaces as
                    // VelleRelKassaException.
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Возобновить отправку сформированных чеков в ОФД
        /// </summary>
        public void ResumeReceiptsSending()
        {
            // Counterpart of PauseReceiptsSending, differing only in the action header; this class
            // keeps no record of whether sending is paused.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "resume_receipts_sending" } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Печать текстового чека
        /// </summary>
        /// <param name="lines">Список строк</param>
        public void PrintTextReceipt(List<LineReqInfo> lines)
        {
            // Builds one complete ESC/POS stream and sends it in a single SendEscPos call:
            // line-spacing and compression sequences, the logo, each requested line in order, then
            // blank lines and a cut.
            var bytes = new List<byte>();
            // A null or empty list sends nothing at all, not even the paper cut.
            if (lines != null && lines.Count > 0)
            {
                // The vertical flag chooses between the two {27,51,n} sequences and the horizontal
                // flag between the two {27,33,n} sequences; one of each pair is always written, so
                // each receipt sets both settings explicitly.
                if (IsVerticalСompression)
                {
                    bytes.AddRange(new byte[] { 27, 51, 0 });
                }
                else
                {
                    bytes.AddRange(new byte[] { 27, 51, 64 });
                }

                if (IsHorizontalСompression)
                {
                    bytes.AddRange(new byte[] { 27, 33, 1 });
                }
                else
                {
                    bytes.AddRange(new byte[] { 27, 33, 0 });
                }

                // The logo comes after the spacing and compression settings and before the first
                // line, so it is printed at the top of every text receipt while one is set.
                if (_logoInfo != null)
                {
                    bytes.AddRange(_logoInfo);
                }

                // Lines are rendered in list order; GetPrinterHeader and GetPrinterFooter hold the
                // same switch, so a new LineType needs a case in all three, and a line whose type
                // matches no case is skipped without error.
                foreach (var line in lines)
                {
                    switch (line.LineType)
                    {
                        case LineType.EscPos:
                            // Raw bytes from the caller are copied unchanged, with no check of
                            // their content.
                            bytes.AddRange(line.EscPos);
                            break;
                        case LineType.Text:
                            // Text takes precedence: when it is set, Line1 and Line2 are ignored;
                            // when both columns are null too, a one-space line is printed so the
                            // blank line still advances the paper.
                            if (line.Text != null)
                            {
                                bytes.AddRange(GetPrintLineEscPos(line.Text, line.IsBold));
                            }
                            else
                            {
                                if (line.Line1 == null && line.Line2 == null)
                                {
                                    bytes.AddRange(GetPrintLineEscPos(" ", line.IsBold));
                                }
                                else
                                {
                                    // A missing side becomes an empty string, so a line with only
                                    // Line2 is printed right-aligned and one with only Line1
                                    // left-aligned, padded to the full line width.
                                    bytes.AddRange(GetPrintLineEscPos(line.Line1 ?? string.Empty, line.Line2 ?? string.Empty, line.IsBold));
                                }
                            }
                            break;
                        case LineType.TextCenter:
                            // Text is centred within QtyCharsInLine characters and padded on both
                            // sides with the line's Symbol character.
                            bytes.AddRange(GetPrintLineCenterEscPos(line.Text, line.Symbol, line.IsBold));
                            break;
                        case LineType.QrCode:
                            // QrModule and PrintingPosition are passed through as the QR module
                            // size and the alignment value.
                            bytes.AddRange(GetPrintQrCodeEscPos(line.Barcode, line.QrModule, line.PrintingPosition));
                            break;
                        case LineType.Code128:
                            bytes.AddRange(GetPrintCode128BarcodeEscPos(line.Barcode, line.Code128HorizontalSize, line.Code128Height, line.PrintingPosition, line.Code128PrintingCharPosition));
                            break;
                        case LineType.Image:
                            // A null image, or one whose 8x8 tile count exceeds 1536, yields null
                            // and is left out, so an oversized image disappears from the receipt
                            // without an error.
                            var escPos = GetImageEscPos(line.Image);
                            if (escPos != null)
                            {
                                bytes.AddRange(escPos);
                            }
                            break;
                    }
                }
                // The receipt always ends with QtyLinePapperCut blank lines followed by the cut
                // sequence.
                bytes.AddRange(GetCutPapperEscPos());
                // Sent with the default replySize of 0, and the method ignores whatever SendEscPos
                // returns.
                SendEscPos(bytes.ToArray());
            }
        }

        /// <summary>
        /// Получить принтеры
        /// </summary>
        /// <returns>Список принтеров</returns>
        public List<PrinterRespInfo> GetPrinters()
        {
            // The one call outside the envelope protocol: a plain GET to /printers whose body is a
            // bare JSON array, so ValidateResponseMessage is not applied and no reply address is
            // checked.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create($"http://{_adress}:{_port}/printers");
            httpWebRequest.Method = "Get";
            httpWebRequest.ContentType = "application/json";

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    // A body of the JSON literal null deserializes to null and yields an empty
                    // list.
                    var listPrinters = JsonConvert.DeserializeObject<List<PrinterInfoDto>>(streamReader.ReadToEnd());
                    var resultPrinters = new List<PrinterRespInfo>();
                    if (listPrinters != null)
                    {
                        foreach (var printer in listPrinters)
                        {
                            // Only the vendor and product ids are copied, as strings; PrinterName
                            // is not assigned here, and the USB headers are the ones sent whenever
                            // PrinterName is null or empty.
                            resultPrinters.Add(new PrinterRespInfo
                            {
                                ProductId = printer.ProductId.ToString(),
                                VendorId = printer.VendorId.ToString()
                            });
                        }
                    }
                    return resultPrinters;
                }
            }
        }

        /// <summary>
        /// Отправка esc/pos команд
        /// </summary>
        /// <param name="escPos">esc/pos команды</param>
        /// <param name="replySize">Кол-во байт ответа</param>
        /// <returns>Ответ от принтера</returns>
        public byte[] SendEscPos(byte[] escPos, int replySize = 0)
        {
            // Raw bytes go to the printers service address rather than the token service; the
            // target printer is chosen by headers, not by URL.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<EscPosDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.printers",
                    ReplyAddress = _replyAddress,
                };

                msgDto.Headers.Add("action", "request");
                // The header is named printer.cp866 but its value is CodeTable (17 by default), a
                // code-table number rather than an encoding name.
                msgDto.Headers.Add("printer.cp866", $"{CodeTable}");

                // A non-empty PrinterName selects a spooled printer by name; otherwise the USB
                // vendor and product ids are sent, and while Printer is unset both header values
                // are null.
                if (string.IsNullOrEmpty(Printer?.PrinterName))
                {
                    msgDto.Headers.Add("printer.usb.vendor", Printer?.VendorId);
                    msgDto.Headers.Add("printer.usb.product", Printer?.ProductId);
                }
                else
                {
                    msgDto.Headers.Add("printer.spool.name", Printer.PrinterName);
                }

                // The bytes travel Base64-encoded inside the JSON body; ReplySize carries the
                // requested count of printer reply bytes, and every call inside this class leaves
                // it at 0.
                msgDto.Data = new EscPosDto
                {
                    EscPosCommand = Convert.ToBase64String(escPos),
                    ReplySize = replySize
                };
                var request = JsonConvert.SerializeObject(msgDto);

                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<string>>(strMessage);

                    // The printer's answer arrives Base64-encoded in Data; an absent or empty
                    // value returns null rather than an empty array, so callers must check for
                    // null.
                    return !string.IsNullOrEmpty(responseMessageDto?.Data) ? Convert.FromBase64String(responseMessageDto.Data) : null;
                }
            }
        }

        /// <summary>
        /// Открыть денежный ящик
        /// </summary>
        public void OpenCashDriver()
        {
            // A fixed five-byte command sent as its own request; it does not use the compression
            // flags, the logo or the line settings, and it adds no cut.
            SendEscPos(new byte[] { 27, 112, 0, 5, 50 });
        }

        /// <summary>
        /// Установка лого печати
        /// </summary>
        /// <param name="img">Изображение</param>
        public void SetLogo(Bitmap img)
        {
            // The image is converted once here, so later receipts reuse the bytes; passing null,
            // or an image over 1536 tiles of 8x8 dots, sets _logoInfo to null and removes any logo
            // set before.
            _logoInfo = GetImageEscPos(img);
        }

        /// <summary>
        /// Получить список токенов
        /// </summary>
        /// <returns>Список токенов</returns>
        public List<TokenRespInfo> GetTokens()
        {
            // Lists every token the module reports; unlike most token-service calls it sends no
            // token header, because it is not scoped to this instance's serial.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "get_tokens" } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var tokenDtos = JsonConvert.DeserializeObject<MessageDto<List<TokenInfoDto>>>(strMessage);

                    var respInfos = new List<TokenRespInfo>();

                    // Missing data yields an empty list; each DTO is copied field by field into
                    // the public TokenRespInfo type.
                    if (tokenDtos?.Data != null)
                    {
                        foreach (var val in tokenDtos.Data)
                        {
                            respInfos.Add(new TokenRespInfo
                            {
                                DeviceId = val.DeviceId,
                                OperatorCode = val.OperatorCode,
                                Organization = val.Organization,
                                PinCodeLength = val.PinCodeLength,
                                PukCodeLength = val.PukCodeLength,
                                Serial = val.Serial,
                                TaxNumber = val.TaxNumber,
                                TradePointName = val.TradePointName
                            });
                        }
                    }
                    return respInfos;
                }
            }
        }

        /// <summary>
        /// Получить данные по токену
        /// </summary>
        /// <param name="isRefresh">Признак обновления токена</param>
        /// <returns>Данные по токену</returns>
        public TokenRespInfo GetTokenBySerial(bool isRefresh)
        {
            // Looks up the token named by the serial given to the constructor; isRefresh adds
            // tokens.refresh=true, and the header is left out entirely rather than sent as false.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress
                };
                msgDto.Headers.Add("action", "get_token_by_serial");
                msgDto.Headers.Add("token", _serial);
                if (isRefresh) msgDto.Headers.Add("tokens.refresh", "true");

                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var tokenDtos = JsonConvert.DeserializeObject<MessageDto<TokenInfoDto>>(strMessage);

                    // The reply must carry a data object; when Data is null the first property
                    // read throws NullReferenceException.
                    return new TokenRespInfo
                    {
                        TradePointName = tokenDtos.Data.TradePointName,
                        TaxNumber = tokenDtos.Data.TaxNumber,
                        Serial = tokenDtos.Data.Serial,
                        PukCodeLength = tokenDtos.Data.PukCodeLength,
                        PinCodeLength = tokenDtos.Data.PinCodeLength,
                        DeviceId = tokenDtos.Data.DeviceId,
                        OperatorCode = tokenDtos.Data.OperatorCode,
                        Organization = tokenDtos.Data.Organization
                    };
                }
            }
        }

        /// <summary>
        /// Получить сумму наличных в кассе
        /// </summary>
        /// <param name="currency">валюта денег в кассе</param>
        /// <returns>доступно денег для выдачи</returns>
        public decimal GetCashIn(CurrencyType currency)
        {
            // The currency is sent in Data as the enum member's name string, produced by ToString.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<string>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = currency.ToString(),
                    Headers = { { "action",  "get_cash_in_token"}, { "token", _serial } }
                };

                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(strMessage);

                    // Only the first list entry is read, even when the reply holds more. Parsing
                    // uses the invariant culture, so "1500.50" gives 1500.50 on any machine
                    // locale; no data or an empty list gives zero.
                    return responseMessageDto?.Data != null && responseMessageDto.Data.Count > 0 ? decimal.Parse(responseMessageDto.Data[0].Cash, CultureInfo.InvariantCulture) : decimal.Zero;
                }
            }
        }

        /// <summary>
        /// Получить данные по токену и всем валютам
        /// </summary>
        /// <returns>доступно денег для выдачи в разных валютах</returns>
        public Dictionary<CurrencyType, decimal> GetCashIn()
        {
            // Same action as the one-currency overload but with no Data, and the result keeps
            // every currency the reply lists.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<string>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "get_cash_in_token"}, { "token", _serial } }
                };

                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(strMessage);

                    var result = new Dictionary<CurrencyType, decimal>();

                    if (responseMessageDto?.Data != null)
                    {
                        foreach (var cashIn in responseMessageDto.Data)
                        {
                            // Each entry is parsed with the invariant culture; Dictionary.Add
                            // throws ArgumentException if the reply lists the same currency twice,
                            // and missing data yields an empty dictionary.
                            result.Add(cashIn.Currency, decimal.Parse(cashIn.Cash, CultureInfo.InvariantCulture));
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Получить след. номер чека.
        /// </summary>
        /// <returns>Следующий номер чека для печати</returns>
        public uint NextChequeNumber()
        {
            // Asks the token service for the next receipt number; it only reads the number and
            // does not itself issue a receipt.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "next_cheque_number"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<uint>>(strMessage);

                    // Data is a non-nullable uint, so the ?. lifts it to uint? only to cover a
                    // null envelope; a missing data field also deserializes to 0, so a result of 0
                    // cannot tell "no number" from a real 0.
                    return responseMessageDto?.Data ?? 0;
                }
            }
        }

        /// <summary>
        /// Получить кол-во сохранненных документов.
        /// </summary>
        /// <returns>Кол-во сохранненных документов</returns>
        public ushort GetStoredDocuments()
        {
            // Same request shape as NextChequeNumber, with action get_stored_documents and a
            // ushort result.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "get_stored_documents"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<ushort>>(strMessage);

                    // As in NextChequeNumber, a null envelope and a missing count both come back
                    // as 0.
                    return responseMessageDto?.Data ?? 0;
                }
            }
        }

        /// <summary>
        /// Получить самый ранний неотправленный чек (uid и фискальный признак) отправленный, но не получивший ответ о регистрации в ОФД.
        /// </summary>
        /// <returns>Самый ранний неотправленный чек (uid и фискальный признак)</returns>
        public OldestDocumentRespInfo GetOldestDocument()
        {
            // Returns the earliest document the token service reports with action
            // get_oldest_document.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "get_oldest_document"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<OldestDocumentDto>>(strMessage);

                    // No data means no such document, and the caller receives null instead of an
                    // empty object.
                    if (responseMessageDto?.Data == null)
                        return null;

                    // Only the timestamp and the uid are copied into the public type.
                    return new OldestDocumentRespInfo
                    {
                        DateTime = responseMessageDto.Data.DateTime,
                        Uid = responseMessageDto.Data.Uid
                    };
                }
            }
        }

        /// <summary>
        /// Получить состояние кассового модуля
        /// </summary>
        /// <returns>Состояние кассового модуля</returns>
        public TokenStateRespInfo GetTokenState()
        {
            // Reads the module's state for this token, including the open shift and its cash
            // balances.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "get_token_state"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<TokenStateDto>>(strMessage);

                    var cashIn = new Dictionary<CurrencyType, decimal>();
                    // Cash balances arrive as a map keyed by currency name; Enum.Parse is
                    // case-sensitive and throws ArgumentException on a name CurrencyType lacks,
                    // and each value is parsed with the invariant culture.
                    if (responseMessageDto.Data?.ShiftStateDto?.CashIn != null)
                    {
                        foreach (var val in responseMessageDto.Data.ShiftStateDto.CashIn)
                        {
                            cashIn.Add((CurrencyType)System.Enum.Parse(typeof(CurrencyType), val.Key), decimal.Parse(val.Value, CultureInfo.InvariantCulture));
                        }
                    }

                    // ShiftState is null when the reply has no shift data; otherwise its CashIn is
                    // the dictionary filled above, which is empty when the reply listed no
                    // balances.
                    return new TokenStateRespInfo
                    {
                        LastUid = responseMessageDto?.Data?.LastUid,
                        ShiftState = responseMessageDto?.Data?.ShiftStateDto != null ? new ShiftStateRespInfo
                        {
                            NextChequeNumber = responseMessageDto.Data.ShiftStateDto.NextChequeNumber,
                            ShiftNumber = responseMessageDto.Data.ShiftStateDto.ShiftNumber,
                            ShiftOpenDate = responseMessageDto.Data.ShiftStateDto.ShiftOpenDate,
                            CashIn = cashIn
                        } : null,
                    };
                }
            }
        }

        /// <summary>
        /// Оповестить SKO-модуль о состоянии в ККМ
        /// </summary>
        /// <returns>Ответ о состоявнии касссы</returns>
        public UpdateStatusRespInfo UpdateStatus()
        {
            // Reports to the module and reads back its view of the register, including block
            // reasons and the company details.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "update_status"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<UpdateStatusDto>>(strMessage);
                    // BlockReasons is built only when the reply has them; every other field is
                    // read straight from Data, which must be present.
                    return new UpdateStatusRespInfo
                    {
                        BlockReasons = responseMessageDto.Data?.BlockReasons != null ? new BlockReasonsRespInfo
                        {
                            Code = responseMessageDto.Data.BlockReasons.Code,
                            Message = responseMessageDto.Data.BlockReasons.Message
                        } : null,
                        ChwMaxValue = responseMessageDto.Data.ChwMaxValue,
                        CompanyName = responseMessageDto.Data.CompanyName,
                        IsActive = responseMessageDto.Data.IsActive,
                        RegNumber = responseMessageDto.Data.RegNumber,
                        TaxNumber = responseMessageDto.Data.TaxNumber,
                        TradeAddr = responseMessageDto.Data.TradeAddr,
                        TradeName = responseMessageDto.Data.TradeName,
                    };
                }
            }
        }

        /// <summary>
        /// Получить доход
        /// </summary>
        /// <param name="currency">Валюта</param>
        /// <returns>Сумма дохода</returns>
        public decimal GetTotalIncome(CurrencyType currency)
        {
            // The currency is sent as its enum name; the income comes back as a decimal string.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<string>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = currency.ToString(),
                    Headers = { { "action",  "get_total_income"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);

                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<string>>(strMessage);
                    // Parsed with the invariant culture, so a dot is always the decimal separator;
                    // a null or empty value gives zero.
                    return !string.IsNullOrEmpty(responseMessageDto?.Data) ? decimal.Parse(responseMessageDto.Data, CultureInfo.InvariantCulture) : decimal.Zero;
                }
            }
        }

        /// <summary>
        /// Получить состояние кассового модуля
        /// </summary>
        /// <returns>состояние кассового модуля</returns>
        public SkoStatusType GetStatus()
        {
            // Unlike GetTokenState, this returns only a status enum value.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "get_status"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    // Json.NET reads the enum straight from the data field, accepting its member
                    // name or its numeric value; a missing field gives the enum's default value.
                    return JsonConvert.DeserializeObject<MessageDto<SkoStatusType>>(strMessage).Data;
                }
            }
        }

        /// <summary>
        /// Установить имя торговой точки.
        /// </summary>
        /// <param name="name">Имя торговой точки</param>
        public void SetTradePointName(string name)
        {
            // The new name is the whole Data payload; the method returns nothing, and a rejection
            // surfaces through ValidateResponseMessage.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<string>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = name,
                    Headers = { { "action",  "set_trade_point_name"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Получить первый и последний чек смены.
        /// </summary>
        /// <param name="shiftNumber">номер смены.</param>
        /// <returns>первый и последний чек смены</returns>
        public MinMaxReceiptsRespInfo GetMinMaxReceipts(ushort? shiftNumber = null)
        {
            // Data is the nullable shift number itself, so leaving shiftNumber out sends the
            // request with null data.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<ushort?>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = shiftNumber,
                    Headers = { { "action",  "get_minmax_receipts"}, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<MinMaxReceiptsDto>>(strMessage);

                    // Only Min and Max are copied; the reply must carry a data object, or this
                    // line throws NullReferenceException.
                    return new MinMaxReceiptsRespInfo
                    {
                        Max = responseMessageDto.Data.Max,
                        Min = responseMessageDto.Data.Min
                    };
                }
            }
        }

        /// <summary>
        /// Получение копии чека
        /// </summary>
        /// <param name="reqInfo">Чек для получения копии</param>
        /// <returns>Копия чека</returns>
        public ReceiptRespInfo<BaseReceiptRespInfo> GetCopyReceipt(CopyReceiptReqInfo reqInfo)
        {
            // Reprints a stored receipt identified by number, shift and Unc, and returns its
            // parsed content; the printer headers come from GetPrinterHeader with the caller's
            // header lines and PrintType.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<ReceiptRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = new ReceiptRequestDto
                    {
                        Number = reqInfo.ReceiptNumber,
                        ShiftNumber = reqInfo.ShiftNumber,
                        Id = reqInfo.Unc
                    },
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos, reqInfo.PrintType)
                };
                // action and token are added after the printer headers; GetPrinterHeader never
                // sets these keys, so the Add calls cannot collide.
                msgDto.Headers.Add("action", "print_prev_receipt");
                msgDto.Headers.Add("token", _serial);
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    // Two-pass deserialization: the first pass reads only the receipt Type so the
                    // right content class can be chosen, then the same text is parsed again as a
                    // ReceiptDto of that class.
                    var receiptTypeDto = JsonConvert.DeserializeObject<MessageDto<ReceiptTypeDto>>(strMessage);

                    if (receiptTypeDto?.Data != null)
                    {

                        ReceiptRespInfo<BaseReceiptRespInfo> receiptResp = null;
                        // Every case has the same shape: the concrete DTO is converted to its
                        // matching RespInfo type. A type with no case leaves receiptResp null, yet
                        // the footer below is still sent and null is returned.
                        switch (receiptTypeDto.Data.Type)
                        {
                            case ReceiptType.withdraw:
                                receiptResp = new ReceiptRespInfo<BaseReceiptRespInfo>(receiptTypeDto.Data.Type);
                                var withdrawDto = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<WithdrawDto>>>(strMessage);
                                receiptResp.Receipt = Converter.Convert<ReceiptWithdrawRespInfo, WithdrawDto>(receiptTypeDto.Data.Type, withdrawDto.Data.Content);
                                break;
                            case ReceiptType.client_withdraw:
                                receiptResp = new ReceiptRespInfo<BaseReceiptRespInfo>(receiptTypeDto.Data.Type);
                                var clientWithdrawDto = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<ClientWithdrawDto>>>(strMessage);
                                receiptResp.Receipt = Converter.Convert<ReceiptClientWithdrawRespInfo, ClientWithdrawDto>(receiptTypeDto.Data.Type, clientWithdrawDto.Data.Content);
                                break;
                            case ReceiptType.deposit:
                                receiptResp = new ReceiptRespInfo<BaseReceiptRespInfo>(receiptTypeDto.Data.Type);
                                var depositDto = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<DepositDto>>>(strMessage);
                                receiptResp.Receipt = Converter.Convert<ReceiptDepositRespInfo, DepositDto>(receiptTypeDto.Data.Type, depositDto.Data.Content);
                                break;
                            case ReceiptType.sale:
                                receiptResp = new ReceiptRespInfo<BaseReceiptRespInfo>(receiptTypeDto.Data.Type);
                                var saleDto = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<SaleDto>>>(strMessage);
                                receiptResp.Receipt = Converter.Convert<ReceiptSaleRespInfo, SaleDto>(receiptTypeDto.Data.Type, saleDto.Data.Content);
                                break;
                            case ReceiptType.rollback:
                                receiptResp = new ReceiptRespInfo<BaseReceiptRespInfo>(receiptTypeDto.Data.Type);
                                var rollbackDto = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<RollbackDto>>>(strMessage);
                                receiptResp.Receipt = Converter.Convert<ReceiptRollbackRespInfo, RollbackDto>(receiptTypeDto.Data.Type, rollbackDto.Data.Content);
                                break;
                            case ReceiptType.money_back:
                                receiptResp = new ReceiptRespInfo<BaseReceiptRespInfo>(receiptTypeDto.Data.Type);
                                var moneyBackDto = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<MoneyBackDto>>>(strMessage);
                                receiptResp.Receipt = Converter.Convert<ReceiptMoneyBackRespInfo, MoneyBackDto>(receiptTypeDto.Data.Type, moneyBackDto.Data.Content);
                                break;
                        }

                        // The footer, and with it the blank lines and cut, is sent only when
                        // printing was requested; with NotPrint no bytes reach the printer from
                        // this call.
                        if (reqInfo is null || reqInfo.PrintType != PrintType.NotPrint)
                        {
                            SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));
                        }

                        return receiptResp;
                    }

                    // A reply without data returns null without sending any footer.
                    return null;
                }
            }
        }

        /// <summary>
        /// Авторизация
        /// </summary>
        /// <param name="pin">Пин код</param>
        /// <param name="isRefresh">Обновить токен</param>
        internal void Authorize(string pin, bool isRefresh)
        {
            // PIN login for this token on the authority service; the PIN travels in Data, and the
            // refresh header is added only when requested.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<PinDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.authority",
                    ReplyAddress = _replyAddress,
                    Data = new PinDto { Pin = pin }
                };
                msgDto.Headers.Add("action", "authorize");
                msgDto.Headers.Add("token", _serial);
                if (isRefresh)
                    msgDto.Headers.Add("tokens.refresh", "true");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Ends the session for this token on the authority service; it is the counterpart of
        /// Authorize, with no data and no refresh option.
        /// </summary>
        internal void Logout()
        {
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.authority",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "logout" }, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Изменить пин-код.
        /// </summary>
        /// <param name="puk">puk-код</param>
        /// <param name="newPin">новый пин-код</param>
        public void ChangePinCode(string puk, string newPin)
        {
            // The PUK and the new PIN travel together in one ChangePinDto; a rejection arrives as
            // an error-type reply and is thrown by ValidateResponseMessage.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<ChangePinDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.authority",
                    ReplyAddress = _replyAddress,
                    Data = new ChangePinDto { Pin = newPin, Puk = puk },
                    Headers = { { "action", "change_pin_code" }, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Отправка команды об открытии смены
        /// </summary>
        public void OpenShift()
        {
            // Opens a shift with no data and no printer headers, so nothing is printed; the action
            // value is camel-case, unlike the snake_case actions elsewhere, and must be sent
            // exactly as written.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<object>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "openShift" }, { "token", _serial } }
                };
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                }
            }
        }

        /// <summary>
        /// Получить X отчет
        /// </summary>
        /// <param name="reqInfo">Запрос для формирования X отчета</param>
        /// <returns>X отчет</returns>
        public ReportRespInfo GetXReport(XReportReqInfo reqInfo)
        {
            // The X report request is built by Converter from reqInfo, with printer headers that
            // honour reqInfo.PrintType.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<PrintXReportRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos, reqInfo.PrintType)
                };
                msgDto.Headers.Add("action", "print_x_report");
                msgDto.Headers.Add("token", _serial);
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(strMessage);


                    // The footer and cut follow only when printing was requested, so with NotPrint
                    // the report is fetched without touching the paper.
                    if (reqInfo is null || reqInfo.PrintType != PrintType.NotPrint)
                    {
                        SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));
                    }

                    // The report is converted after the footer has been sent, so a failure in the
                    // footer request prevents the result from being returned.
                    return Converter.Convert(responseMessageDto.Data);
                }
            }
        }

        /// <summary>
        /// Закрытие смены
        /// </summary>
        /// <param name="reqInfo">Запрос на закрытие смены</param>
        /// <returns>Z отчет</returns>
        public ReportRespInfo CloseShift(CloseShiftReqInfo reqInfo)
        {
            // Closing runs three phases against the module: read the cash balance per currency,
            // withdraw each positive balance as its own printed receipt, then send close_shift and
            // print its footer.
            var listCashIn = new Dictionary<CurrencyType, decimal>();

            var getCashHttpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            getCashHttpWebRequest.Method = "POST";
            getCashHttpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(getCashHttpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<string>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action",  "get_cash_in_token"}, { "token", _serial } }
                };

                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var getCachHttpResponse = (HttpWebResponse)getCashHttpWebRequest.GetResponse())
            {
                // Unlike every other call here, a non-200 status on this balance query is skipped
                // silently: listCashIn stays empty, no withdrawals are made and the shift is still
                // closed.
                if (getCachHttpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(getCachHttpResponse.GetResponseStream()))
                    {
                        var strMessage = streamReader.ReadToEnd();
                        ValidateResponseMessage(strMessage);

                        var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(strMessage);

                        if (responseMessageDto?.Data != null && responseMessageDto.Data.Count > 0)
                        {
                            foreach (var cashIn in responseMessageDto.Data)
                            {
                                // Balances are parsed with the invariant culture; a currency
                                // listed twice makes Dictionary.Add throw and aborts the close
                                // before anything is withdrawn.
                                listCashIn.Add(cashIn.Currency, decimal.Parse(cashIn.Cash, CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
            }

            foreach (var cashIn in listCashIn)
            {
                // Only positive balances are withdrawn: with 1000 in one currency and 0 in
                // another, exactly one withdrawal of 1000 is created.
                if (cashIn.Value > decimal.Zero)
                {
                    // Each withdrawal takes the cashier and both comment blocks from the close
                    // request, and the full balance of its currency as the sum.
                    var newDwSumReqInfo = new NewDWSumReqInfo
                    {
                        Cashier = reqInfo.Cashier,
                        Currency = cashIn.Key,
                        Sum = cashIn.Value,
                        AfterComments = reqInfo.AfterComments,
                        BeforeComments = reqInfo.BeforeComments
                    };
                    var withdrawHttpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
                    withdrawHttpWebRequest.Method = "POST";
                    withdrawHttpWebRequest.ContentType = "application/json";

                    using (var streamWriter = new StreamWriter(withdrawHttpWebRequest.GetRequestStream()))
                    {
                        // GetPrinterHeader(null) defaults to PrintType.Print, so each withdrawal
                        // receipt gets the spacing, compression and logo prefix but no caller
                        // header lines.
                        var msgDto = new MessageDto<NewSumChequeRequestDto>
                        {
                            Type = MidaRex.Enum.MessageType.send,
                            Address = "ik.service.token.withdraw",
                            ReplyAddress = _replyAddress,
                            Data = Converter.Convert(newDwSumReqInfo),
                            Headers = GetPrinterHeader(null)
                        };
                        msgDto.Headers.Add("token", _serial);
                        msgDto.Headers.Add("action", "create_withdraw");
                        var request = JsonConvert.SerializeObject(msgDto);
                        streamWriter.Write(request);
                    }

                    using (var withdrawHttpResponse = (HttpWebResponse)withdrawHttpWebRequest.GetResponse())
                    {
                        // A non-200 status on a withdrawal is ignored rather than thrown; an
                        // error-type reply still throws from ValidateResponseMessage and stops the
                        // close.
                        if (withdrawHttpResponse.StatusCode == HttpStatusCode.OK)
                        {
                            using (var streamReader = new StreamReader(withdrawHttpResponse.GetResponseStream()))
                            {
                                var strMessage = streamReader.ReadToEnd();
                                ValidateResponseMessage(strMessage);
                            }
                        }
                    }

                    // A footer with no lines is just the blank lines and cut, so each withdrawal
                    // receipt is cut off on its own.
                    SendEscPos(GetPrinterFooter(null));
                }
            }


            var closeShiftHttpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            closeShiftHttpWebRequest.Method = "POST";
            closeShiftHttpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(closeShiftHttpWebRequest.GetRequestStream()))
            {
                // The Z report request takes reqInfo's header lines with the default Print type;
                // CloseShift never consults a PrintType.
                var msgDto = new MessageDto<CloseShiftDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "close_shift");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var closeShiftHttpResponse = (HttpWebResponse)closeShiftHttpWebRequest.GetResponse())
            {
                if (closeShiftHttpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(closeShiftHttpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var responseMessageDto = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(strMessage);

                    // The footer with reqInfo's lines and the cut is always sent after a
                    // successful close, since there is no PrintType check here.
                    SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));

                    return Converter.Convert(responseMessageDto.Data);
                }
            }
        }

        /// <summary>
        /// Получение копии Z-отчета
        /// </summary>
        /// <param name="reqInfo">Информация для получения Z отчета</param>
        /// <returns>Копия Z отчета</returns>
        public ReportRespInfo GetZReportCopy(ZReportCopyReqInfo reqInfo)
        {
            // A Z report copy is requested with printer headers that honour reqInfo.PrintType,
            // like GetXReport.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<ZReportCopyRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos, reqInfo.PrintType)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "get_z_report_copy");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var depositDto = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(strMessage);

                    // The footer is printed only when the reply has report data and printing was
                    // requested.
                    if (depositDto.Data != null)
                    {
                        if (reqInfo is null || reqInfo.PrintType != PrintType.NotPrint)
                        {
                            SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));
                        }
                    }

                    // Converter receives Data even when it is null; what it returns for null is
                    // decided by Converter.
                    return Converter.Convert(depositDto.Data);
                }
            }
        }

        /// <summary>
        /// Отправка команды о регистрации нового чека о внесении денежных средств
        /// </summary>
        /// <param name="reqInfo">Информация для создания запроса</param>
        /// <returns>Информация о чеке</returns>
        public ReceiptDepositRespInfo CreateDeposit(NewDWSumReqInfo reqInfo)
        {
            // Deposit receipts always print: GetPrinterHeader is called without a PrintType, so
            // the default Print applies, and the footer below is sent unconditionally.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<NewSumChequeRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.deposit",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "create_deposit");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var depositDto = JsonConvert.DeserializeObject<MessageDto<DepositDto>>(strMessage);

                    // The footer is sent after validation, so an error reply leaves the printer
                    // without the closing blank lines and cut.
                    SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));

                    return Converter.Convert<ReceiptDepositRespInfo, DepositDto>(ReceiptType.deposit, depositDto.Data);
                }
            }
        }

        /// <summary>
        /// Отправка команды о регистрации нового чека Вырплаты денежных средств
        /// </summary>
        /// <param name="reqInfo">Информация для создания запроса</param>
        /// <returns>Информация о чеке</returns>
        public ReceiptWithdrawRespInfo CreateWithdraw(NewDWSumReqInfo reqInfo)
        {
            // Same flow as CreateDeposit, sent to the withdraw service with action
            // create_withdraw; CloseShift builds the same kind of request for each currency
            // balance.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<NewSumChequeRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.withdraw",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "create_withdraw");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var withdrawDto = JsonConvert.DeserializeObject<MessageDto<WithdrawDto>>(strMessage);

                    SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));

                    return Converter.Convert<ReceiptWithdrawRespInfo, WithdrawDto>(ReceiptType.withdraw, withdrawDto.Data);
                }
            }
        }

        /// <summary>
        /// Отправка команды о регистрации нового чека о выплате клиенту
        /// </summary>
        /// <param name="reqInfo">Информация для создания запроса</param>
        /// <returns>Информация о чеке</returns>
        public ReceiptClientWithdrawRespInfo CreateClientWithdraw(NewDWSumReqInfo reqInfo)
        {
            // Goes to the same withdraw service address as CreateWithdraw; only the action
            // create_client_withdraw tells the two requests apart.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<NewSumChequeRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.withdraw",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "create_client_withdraw");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var clientWithdrawDto = JsonConvert.DeserializeObject<MessageDto<ClientWithdrawDto>>(strMessage);

                    SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));

                    return Converter.Convert<ReceiptClientWithdrawRespInfo, ClientWithdrawDto>(ReceiptType.client_withdraw, clientWithdrawDto.Data);
                }
            }
        }

        /// <summary>
        /// Отправка команды о регистрации нового чека о продаже
        /// </summary>
        /// <param name="reqInfo">Информация для создания запроса</param>
        /// <returns>Информация о чеке</returns>
        public ReceiptSaleRespInfo CreateSale(NewSaleReqInfo reqInfo)
        {
            // Sales go to the retail sales service and, unlike deposits and withdrawals, honour
            // reqInfo.PrintType for both the headers and the footer.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<SaleRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.sales.retail",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos, reqInfo.PrintType)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "create_sale");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var saleDto = JsonConvert.DeserializeObject<MessageDto<SaleDto>>(strMessage);
                    // With NotPrint the sale is registered and returned without any footer bytes
                    // reaching the printer.
                    if (reqInfo is null || reqInfo.PrintType != PrintType.NotPrint)
                    {
                        SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));
                    }

                    return Converter.Convert<ReceiptSaleRespInfo, SaleDto>(ReceiptType.sale, saleDto.Data);
                }
            }
        }

        /// <summary>
        /// Отправка команды о регистрации нового чека о возврате
        /// </summary>
        /// <param name="reqInfo">Информация для создания запроса</param>
        /// <returns>Информация о чеке</returns>
        public ReceiptRollbackRespInfo CreateRollback(NewRollbackReqInfo reqInfo)
        {
            // Rollbacks always print: no PrintType is passed to GetPrinterHeader, and the footer
            // is sent unconditionally.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                var msgDto = new MessageDto<NewRollbackRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.rollback",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "create_rollback");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var rollbackDto = JsonConvert.DeserializeObject<MessageDto<RollbackDto>>(strMessage);
                    SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));

                    return Converter.Convert<ReceiptRollbackRespInfo, RollbackDto>(ReceiptType.rollback, rollbackDto.Data);
                }
            }
        }

        /// <summary>
        /// Отправка команды о регистрации нового чека о возврате средств
        /// </summary>
        /// <param name="reqInfo">Информация для создания запроса</param>
        /// <returns>Информация о чеке</returns>
        public ReceiptMoneyBackRespInfo CreateMoneyBack(NewMoneyBackReqInfo reqInfo)
        {
            // Money-back receipts always print, like rollbacks; before sending, payment types are
            // rewritten in place.
            var httpWebRequest = (HttpWebRequest)WebRequest.Create(_url);
            httpWebRequest.Method = "POST";
            httpWebRequest.ContentType = "application/json";

            using (var streamWriter = new StreamWriter(httpWebRequest.GetRequestStream()))
            {
                // Every payment of type other is changed to cashless on the caller's own objects,
                // so the caller sees the changed types after the call; this runs after the request
                // stream is opened and before Converter builds the DTO.
                foreach (var payment in reqInfo.Payments)
                {
                    if (payment.PaymentType == PaymentType.other)
                    {
                        payment.PaymentType = PaymentType.cashless;
                    }
                }

                var msgDto = new MessageDto<NewMoneyBackRequestDto>
                {
                    Type = MidaRex.Enum.MessageType.send,
                    Address = "ik.service.token.moneyback",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(reqInfo),
                    Headers = GetPrinterHeader(reqInfo.HeadersEscPos)
                };
                msgDto.Headers.Add("token", _serial);
                msgDto.Headers.Add("action", "create_money_back");
                var request = JsonConvert.SerializeObject(msgDto);
                streamWriter.Write(request);
            }

            using (var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse())
            {
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                    throw new Exception(_notRunReq);

                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                {
                    var strMessage = streamReader.ReadToEnd();
                    ValidateResponseMessage(strMessage);
                    var moneyBackDto = JsonConvert.DeserializeObject<MessageDto<MoneyBackDto>>(strMessage);

                    SendEscPos(GetPrinterFooter(reqInfo.FooterEscPos));

                    return Converter.Convert<ReceiptMoneyBackRespInfo, MoneyBackDto>(ReceiptType.money_back, moneyBackDto.Data);
                }
            }
        }

        /// <summary>
        /// Провалидировать ответное сообщени
        /// </summary>
        /// <param name="strMessage">Ответ сервиса</param>
        private void ValidateResponseMessage(string strMessage)
        {
            // Every response passes through this method before it is deserialized into its
            // specific type. It rejects a reply that is not addressed to this instance's reply
            // address, and turns an error-type message into a VelleRelKassaException.
            var message = JsonConvert.DeserializeObject<MessageDto<object>>(strMessage);

            // A body that deserializes to null, such as an empty one, also fails here, because a
            // null Address never equals the GUID; the address is checked before the type, so an
            // error reply meant for another client is reported as a mismatch.
            if (message?.Address != _replyAddress)
            {
                throw new Exception("Ответ принадлежит другому устройству!");
            }

            if (message?.Type == MidaRex.Enum.MessageType.error)
            {
                var errorDto = JsonConvert.DeserializeObject<MessageDto<ErrorDto>>(strMessage);
                var exceptionType = ExceptionType.Unknown;
                // Enum.Parse is case-sensitive and throws on a null or unknown name; the empty
                // catch keeps ExceptionType.Unknown in those cases, so the error is still raised
                // with the module's description.
                try
                {
                    exceptionType = (ExceptionType)System.Enum.Parse(typeof(ExceptionType), errorDto?.Data?.Name);
                }
                catch 
                { }

                throw new VelleRelKassaException(exceptionType, errorDto?.Data?.Description);
            }
        }

        /// <summary>
        /// Получить заголовки для печати
        /// </summary>
        /// <param name="headers">Список строчек заголовка</param>
        /// <param name="printType">Тип печати</param>
        /// <param name="email">Группа email</param>
        /// <returns>Заголовки</returns>
        private Dictionary<string, string> GetPrinterHeader(List<LineReqInfo> headers, PrintType printType = PrintType.Print, string email = "")
        {
            // Base headers for every printing request: cut and feed are turned off for the
            // module's own part, because each caller finishes the document with GetPrinterFooter,
            // which adds its own blank lines and cut; the code table and characters per line come
            // from the instance properties.
            var dicHeaders = new Dictionary<string, string>
            {
                { "printer.cut", "false" },
                { "printer.feed", "0" },
                { "repr.link", "true" },
                { "printer.cp866", $"{CodeTable}" },
                { "printer.spl", $"{QtyCharsInLine}" }
            };

            // The email header is added only for a value that is not blank after trimming, and
            // every caller in this class leaves the empty default.
            if (!string.IsNullOrEmpty(email?.Trim()))
            {
                dicHeaders.Add("dreceipt.emails", email);
            }

            // The printer target is chosen the same way as in SendEscPos: a spool name when
            // PrinterName is set, else the USB ids.
            switch (printType)
            {
                // QrPrint names the printer and adds the qr style, but gets no printer.prefix
                // below, so no logo or header lines are sent for it.
                case PrintType.QrPrint:
                    if (string.IsNullOrEmpty(Printer?.PrinterName))
                    {
                        dicHeaders.Add("printer.usb.vendor", Printer?.VendorId);
                        dicHeaders.Add("printer.usb.product", Printer?.ProductId);
                    }
                    else
                    {
                        dicHeaders.Add("printer.spool.name", Printer.PrinterName);
                    }
                    dicHeaders.Add("printer.style", "qr");
                    break;
                // NotPrint sends printer.dummy and no printer target at all.
                case PrintType.NotPrint:
                    dicHeaders.Add("printer.dummy", "0");
                    break;
                case PrintType.Print:
                    if (string.IsNullOrEmpty(Printer?.PrinterName))
                    {
                        dicHeaders.Add("printer.usb.vendor", Printer?.VendorId);
                        dicHeaders.Add("printer.usb.product", Printer?.ProductId);
                    }
                    else
                    {
                        dicHeaders.Add("printer.spool.name", Printer.PrinterName);
                    }
                    break;
                // Any other PrintType value is treated like Print for targeting, but without the
                // prefix built below.
                default:
                    if (string.IsNullOrEmpty(Printer?.PrinterName))
                    {
                        dicHeaders.Add("printer.usb.vendor", Printer?.VendorId);
                        dicHeaders.Add("printer.usb.product", Printer?.ProductId);
                    }
                    else
                    {
                        dicHeaders.Add("printer.spool.name", Printer.PrinterName);
                    }
                    break;
            }

            // Only Print builds a prefix: spacing, compression, logo, then the caller's header
            // lines, in the same order as PrintTextReceipt.
            if (printType == PrintType.Print)
            {
                var bytes = new List<byte>();
                if (IsVerticalСompression)
                {
                    bytes.AddRange(new byte[] { 27, 51, 0 });
                }
                else
                {
                    bytes.AddRange(new byte[] { 27, 51, 64 });
                }

                if (IsHorizontalСompression)
                {
                    bytes.AddRange(new byte[] { 27, 33, 1 });
                }
                else
                {
                    bytes.AddRange(new byte[] { 27, 33, 0 });
                }

                if (_logoInfo != null)
                {
                    bytes.AddRange(_logoInfo);
                }

                // The header lines use the same rendering switch as PrintTextReceipt and
                // GetPrinterFooter; a null list adds only the settings and the logo.
                if (headers != null && headers.Count > 0)
                {
                    foreach (var line in headers)
                    {
                        switch (line.LineType)
                        {
                            case LineType.EscPos:
                                bytes.AddRange(line.EscPos);
                                break;
                            case LineType.Text:
                                if (line.Text != null)
                                {
                                    bytes.AddRange(GetPrintLineEscPos(line.Text, line.IsBold));
                                }
                                else
                                {
                                    if (line.Line1 == null && line.Line2 == null)
                                    {
                                        bytes.AddRange(GetPrintLineEscPos(" ", line.IsBold));
                                    }
                                    else
                                    {
                                        bytes.AddRange(GetPrintLineEscPos(line.Line1 ?? string.Empty, line.Line2 ?? string.Empty, line.IsBold));
                                    }
                                }
                                break;
                            case LineType.TextCenter:
                                bytes.AddRange(GetPrintLineCenterEscPos(line.Text, line.Symbol, line.IsBold));
                                break;
                            case LineType.QrCode:
                                bytes.AddRange(GetPrintQrCodeEscPos(line.Barcode, line.QrModule, line.PrintingPosition));
                                break;
                            case LineType.Code128:
                                bytes.AddRange(GetPrintCode128BarcodeEscPos(line.Barcode, line.Code128HorizontalSize, line.Code128Height, line.PrintingPosition, line.Code128PrintingCharPosition));
                                break;
                            case LineType.Image:
                                var escPos = GetImageEscPos(line.Image);
                                if (escPos != null)
                                {
                                    bytes.AddRange(escPos);
                                }
                                break;
                        }
                    }
                }
                if (bytes.Count > 0)
                {
                    // The prefix bytes are Base64-encoded into the printer.prefix header.
                    dicHeaders.Add("printer.prefix", Convert.ToBase64String(bytes.ToArray()));
                }
            }

            return dicHeaders;
        }

        /// <summary>
        /// Получить окончания для печати
        /// </summary>
        /// <param name="footers">Список строчек окончания</param>
        /// <returns>окончания для печати</returns>
        private byte[] GetPrinterFooter(List<LineReqInfo> footers)
        {
            // Footer bytes are built here but sent by the callers through SendEscPos.
            var bytes = new List<byte>();
           
            // A null or empty list gives a footer that is only the blank lines and the cut.
            if (footers != null && footers.Count > 0)
            {
                foreach (var line in footers)
                {
                    switch (line.LineType)
                    {
                        case LineType.EscPos:
                            bytes.AddRange(line.EscPos);
                            break;
                        case LineType.Text:
                            if (line.Text != null)
                            {
                                bytes.AddRange(GetPrintLineEscPos(line.Text, line.IsBold));
                            }
                            else
                            {
                                if (line.Line1 == null && line.Line2 == null)
                                {
                                    bytes.AddRange(GetPrintLineEscPos(" ", line.IsBold));
                                }
                                else
                                {
                                    bytes.AddRange(GetPrintLineEscPos(line.Line1 ?? string.Empty, line.Line2 ?? string.Empty, line.IsBold));
                                }
                            }
                            break;
                        case LineType.TextCenter:
                            bytes.AddRange(GetPrintLineCenterEscPos(line.Text, line.Symbol, line.IsBold));
                            break;
                        case LineType.QrCode:
                            bytes.AddRange(GetPrintQrCodeEscPos(line.Barcode, line.QrModule, line.PrintingPosition));
                            break;
                        case LineType.Code128:
                            bytes.AddRange(GetPrintCode128BarcodeEscPos(line.Barcode, line.Code128HorizontalSize, line.Code128Height, line.PrintingPosition, line.Code128PrintingCharPosition));
                            break;
                        case LineType.Image:
                            var escPos = GetImageEscPos(line.Image);
                            if (escPos != null)
                            {
                                bytes.AddRange(escPos);
                            }
                            break;
                    }
                }
            }

            // The cut is always appended, so every footer ends the paper, even when no lines were
            // given.
            bytes.AddRange(GetCutPapperEscPos());
            return bytes.ToArray();
        }

        /// <summary>
        /// Конструктор команды ЭСС/ПОС для печати строки
        /// </summary>
        /// <param name="text">Текст</param>
        /// <param name="isBold">Применить полужирный тип шрифта</param>
        /// <returns>Команды строки</returns>
        private byte[] GetPrintLineEscPos(string text, bool isBold = false)
        {
            // Renders one left-aligned line in CurrentEncoding, ended by a line feed, with bold
            // switched on around it when requested.
            var bytes = new List<byte>();

            // An empty or null text becomes a single space, so the line still prints and advances
            // the paper.
            if (string.IsNullOrEmpty(text))
                text = " ";

            // The marker forces bold and is removed from the text before encoding, whatever the
            // isBold argument says.
            if (text.Contains(_boldKey))
            {
                isBold = true;
                text = text.Replace(_boldKey, string.Empty);
            }

            // Every line starts with {27,97,0}, the left-alignment value used elsewhere in this
            // class, so an alignment left by an earlier command does not carry into the text.
            bytes.AddRange(new byte[] { 27, 97, 0 });

            // isBold chooses between the two {27,69,n} sequences, so the weight is set explicitly
            // on every line.
            if (isBold)
            {
                bytes.AddRange(new byte[] { 27, 69, 1 });
            }
            else
            {
                bytes.AddRange(new byte[] { 27, 69, 0 });
            }

            var newBytes = new List<byte>();
            // Text is encoded with CurrentEncoding (cp866), so characters that code page cannot
            // hold are replaced by the encoder's fallback before printing.
            newBytes.AddRange(CurrentEncoding.GetBytes(text));
            newBytes.Add(10);
            bytes.AddRange(newBytes.ToArray());

            // After a bold line the non-bold sequence is sent again, so bold never carries into
            // the next line.
            if (isBold)
            {
                bytes.AddRange(new byte[] { 27, 69, 0 });
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Конструктор команды ЭСС/ПОС для печати строки
        /// </summary>
        /// <param name="subStr1">Левая часть строки</param>
        /// <param name="subStr2">Правая часть строки</param>
        /// <param name="isBold">Применить полужирный тип шрифта</param>
        /// <returns>Команды строки</returns>
        private byte[] GetPrintLineEscPos(string subStr1, string subStr2, bool isBold = false)
        {
            // Lays out a left part and a right part on one line exactly QtyCharsInLine characters
            // wide, with spaces between them.
            if (subStr1 == null) subStr1 = string.Empty;
            if (subStr2 == null) subStr2 = string.Empty;

            // A marker in either part makes the whole line bold and is removed before the widths
            // are measured.
            if (subStr1.Contains(_boldKey))
            {
                isBold = true;
                subStr1 = subStr1.Replace(_boldKey, string.Empty);
            }

            if (subStr2.Contains(_boldKey))
            {
                isBold = true;
                subStr2 = subStr2.Replace(_boldKey, string.Empty);
            }

            // The right part is cut to QtyCharsInLine - 1 characters so at least one position is
            // left for a space.
            if (subStr2.Length >= QtyCharsInLine)
            {
                subStr2 = subStr2.Substring(0, QtyCharsInLine - 1);
            }

            // When the two parts do not fit, the left part is cut: with a width of 48, a
            // 40-character left and a 10-character right become 37 + 1 space + 10.
            if ((subStr1.Length + subStr2.Length) >= QtyCharsInLine)
            {
                subStr1 = subStr1.Substring(0, QtyCharsInLine - subStr2.Length - 1);
            }

            // The gap fills the rest of the line: a 20-character left and a 10-character right at
            // width 48 get 18 spaces, and the gap is always at least one space.
            var str = subStr1 + new string(' ', QtyCharsInLine - subStr1.Length - subStr2.Length) + subStr2;

            return GetPrintLineEscPos(str, isBold);
        }

        /// <summary>
        /// Конструктор команды ЭСС/ПОС для печати строки с выравниванием по центру
        /// </summary>
        /// <param name="text">Текст</param>
        /// <param name="symbolLine">Символ для заполнения строки</param>
        /// <param name="isBold">Применить полужирный тип шрифта</param>
        /// <returns>Команды строки</returns>
        private byte[] GetPrintLineCenterEscPos(string text, char symbolLine, bool isBold = false)
        {
            // Centres the text in a line of QtyCharsInLine characters, padded on both sides with
            // symbolLine.
            if (text is null) text = string.Empty;

            if (text.Contains(_boldKey))
            {
                isBold = true;
                text = text.Replace(_boldKey, string.Empty);
            }

            // Text longer than the line is cut to exactly the line width, leaving no room for fill
            // characters.
            if (text.Length > QtyCharsInLine)
            {
                text = text.Substring(0, QtyCharsInLine);
            }

            // The left fill is half of the free space rounded down and the right fill takes the
            // rest: at width 48 a 10-character text gets 19 + 19, and an 11-character text gets 18
            // on the left and 19 on the right.
            var str = new string(symbolLine, (QtyCharsInLine - text.Length) / 2) + text + new string(symbolLine, QtyCharsInLine - text.Length - ((QtyCharsInLine - text.Length) / 2));

            return GetPrintLineEscPos(str, isBold);
        }

        /// <summary>
        /// печать штрих-кода CODE128
        /// </summary>
        /// <param name="barCode">Данные бар-кода</param>
        /// <param name="horizontalSize">Ширина штрихов: от 1 до 4</param>
        /// <param name="height">Высота штрихкода: от 1 до 255 </param>
        /// <param name="printingPosition">Печать бар-кода с 0 - по левому краю по умолчанию, с 1 - по центру, с 2 - по правому краю</param>
        /// <param name="charPrintPosition">Положение печати данных бар-кода: 0 - не печатать, 1 - над штрих-кодом, 2 - под штрих-кодом.</param>
        /// <remarks>
        /// Смотреть https://yandex.ru/dev/market/partner_pos/doc/dg/reference/print-text.html#barcodes
        /// </remarks>
        /// <returns>Команды для печати штрих-кода</returns>
        private byte[] GetPrintCode128BarcodeEscPos(string barCode, byte horizontalSize = 2, byte height = 50, byte printingPosition = 1, byte charPrintPosition = 2)
        {
            // An empty or null barcode returns null instead of an empty array.
            if (string.IsNullOrEmpty(barCode)) return null;

            var bytes = new List<byte>();


            // Bar width and height are written first, taken straight from the arguments with no
            // range check.
            bytes.AddRange(new byte[] { 29, 119, horizontalSize });
            bytes.AddRange(new byte[] { 29, 104, height });

            //Печать бар-кода с 0 - по левому краю по умолчанию, с 1 - по центру, с 2 - по правому краю
            bytes.AddRange(new byte[] { 27, 97, printingPosition });
            //Положение печати данных бар-кода: 0 - не печатать, 1 - над штрих-кодом, 2 - под штрих-кодом.
            bytes.AddRange(new byte[] { 29, 72, charPrintPosition });

            var printData = new List<byte>();
            // The length byte is barCode.Length + 2 because two bytes, 123 and 65, precede the
            // barcode data: "12345" gives a length byte of 7.
            printData.AddRange(new byte[] { 29, 107, 73, (byte)(barCode.Length + 2), 123, 65 });
            // The data is written as UTF-8 bytes after the two-byte lead-in.
            printData.AddRange(Encoding.UTF8.GetBytes(barCode));
            bytes.AddRange(printData.ToArray());

            //Выставляем выравнивание по левому краю.
            bytes.AddRange(new byte[] { 27, 97, 0 });

            return bytes.ToArray();
        }

        /// <summary>
        /// Конструктор команды ЭСС/ПОС для печати QR - кода
        /// </summary>
        /// <param name="barCode">Данные QR-кода</param>
        /// <param name="module">Размерность QR-кода</param>
        /// <param name="printingPosition">Печать QR - кода с 0 - по левому краю по умолчанию, с 1 - по центру, с 2 - по правому краю</param>
        /// <returns>Команды для печати QR - кода</returns>
        private byte[] GetPrintQrCodeEscPos(string barCode, byte module = 5, byte printingPosition = 1)
        {
            // An empty or null text returns null instead of an empty array.
            if (string.IsNullOrEmpty(barCode)) return null;

            var bytes = new List<byte>();

            var barCodeData = System.Text.Encoding.UTF8.GetBytes(barCode);

            // The stored length is the data byte count plus 3 for the three bytes that follow the
            // length (0x31, 0x50, 48), split into low and high bytes: 300 data bytes give 303, so
            // L=47 and H=1.
            var strlenH = (barCodeData.Length + 3) / 256;
            var strlenL = (barCodeData.Length + 3) % 256;

            // Alignment is set from printingPosition before the QR commands and reset to left at
            // the end, so later lines are not affected.
            bytes.AddRange(new byte[] { 27, 97, printingPosition });

            //Set the QR-Code model, here is Model 2
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00 });
            //Set the size of the QR code module
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, module });
            //Save the data into the symbol storage area

            var printData = new List<byte>();
            // The data length counts UTF-8 bytes, not characters, so non-ASCII text yields a
            // larger length than its character count.
            printData.AddRange(new byte[] { 0x1D, 0x28, 0x6B, (byte)strlenL, (byte)strlenH, 0x31, 0x50, 48 });
            printData.AddRange(barCodeData);
            bytes.AddRange(printData.ToArray());

            //PrintQR code
            bytes.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x51, 48 });

            //Выставляем позиционирование для печати QR - code слева.
            bytes.AddRange(new byte[] { 27, 97, 0 });

            return bytes.ToArray();
        }

        /// <summary>
        /// Конструктор команды ЭСС/ПОС для печати отступа перед обрезкой
        /// </summary>
        /// <returns>
        /// Команды для печати
        /// </returns>
        private byte[] GetCutPapperEscPos()
        {
            // Produces the common tail of every receipt and footer: QtyLinePapperCut one-space
            // lines, then the cut sequence {29,86,0}.
            var bytes = new List<byte>();

            // Each blank line is a full GetPrintLineEscPos call, so it also resets alignment and
            // bold; with QtyLinePapperCut of 0 the cut follows the content directly.
            for (var i = 0; i < QtyLinePapperCut; i++)
                bytes.AddRange(GetPrintLineEscPos(" "));


            bytes.AddRange(new byte[] { 29, 86, 0 });

            return bytes.ToArray();
        }

        /// <summary>
        /// Конструктор команды ЭСС/ПОС для печати изображения
        /// </summary>
        /// <param name="img">Изображение</param>
        /// <returns>
        /// Команды для печати
        /// </returns>
        private byte[] GetImageEscPos(Bitmap img)
        {
            // A null image returns null, which every caller treats as "print no image".
            if (img == null) return null;

            // Width and height are rounded up to whole 8-dot tiles; a 20x10 image gives 3 tiles
            // across and 2 down, 6 in all, and more than 1536 tiles returns null.
            var bytes = new List<byte>();
            //size of column
            var width = img.Width;
            //size of rows
            var hight = img.Height;
            // Image must be divided in tiles 8*8 dots
            //count of columns bytes
            var xL = width / 8;
            //count of rows bytes
            var yL = hight / 8;
            //incomplete lock fix
            if (width % 8 > 0) { xL++; }
            //incomplete lock fix
            if (hight % 8 > 0) { yL++; }
            // No more than 1536 blocks of image data.
            if (xL * yL > 1536) { return null; }

            //GS * Define downloaded bit image
            bytes.Add(0x1D);
            // The command is followed by the tile counts across and down, then the bitmap data.
            bytes.Add(0x2A);
            bytes.Add((byte)xL);
            bytes.Add((byte)yL);

            // Data is written column by column, each column running top to bottom over all yL*8
            // rows, so the 20x10 example writes 24 columns of 2 bytes, 48 bytes in all.
            for (var x = 0; x <= (xL * 8) - 1; x++)
            {
                int argb;
                var b = 0;
                var l = 0;

                for (var y = 0; y <= (yL * 8) - 1; y++)
                {
                    // Positions outside the real image, created by rounding up to whole tiles, are
                    // treated like white pixels.
                    argb = x < width & y < hight
                        ? img.GetPixel(x, y).ToArgb()
                        : -1;
                    // Only a pixel whose ARGB value is -1, opaque white, stays blank; every other
                    // colour, including transparent and near-white pixels, prints as a dot.
                    argb = (argb == -1) ? 0 : 1;

                    // Bits are shifted in most significant first, so the top pixel of each group
                    // of eight becomes bit 7: a dot followed by seven blanks makes 0x80.
                    b = (b * 2) + argb;
                    l++;

                    // Every eight rows complete one byte, which is then emptied for the next
                    // group.
                    if (l == 8)
                    {
                        bytes.Add((byte)b);
                        b = 0;
                        l = 0;
                    }
                }

                // Pads a partial byte with zero bits up to eight; every column runs a whole number
                // of 8-dot tiles, so each column ends on a byte boundary.
                if (l != 0)
                {
                    do { b *= 2; l++; }
                    while (l != 8);

                    bytes.Add((byte)b);
                }
            }

            // The image commands are wrapped in {27,97,1} and {27,97,0}, the centre and left
            // alignment values, so the image prints centred and the text after it returns to the
            // left.
            bytes.AddRange(new byte[] { 27, 97, 1 });
            bytes.AddRange(new byte[] { 29, 47, 0 });
            bytes.AddRange(new byte[] { 27, 97, 0 });

            return bytes.ToArray();
        }
    }
}

/*
 * Drives a fiscal cash-register service and a receipt printer over HTTP. Almost every operation
 * posts one JSON MessageDto to the /tsrv endpoint, routed by its Address and an "action" header;
 * calls to the token services send the stored session id as "sid", usually with the serial as
 * "token". Each reply passes ValidateResponseMessage, which checks it against this instance's
 * reply GUID and turns error replies into exceptions, before its Data is deserialized and mapped
 * to model objects. Printing is split: the service prints fiscal documents using the headers and
 * ESC/POS prefix from GetPrinterHeader, then this class builds its own ESC/POS (footers, feed and
 * cut) and sends it through SendEscPos. The session id is shared state kept under a lock and
 * mirrored in a file, so InitSession or a stored id must come before calls that send "sid".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using DorneLix.Dto;
using DorneLix.Enum;
using DorneLix.Model;
using Newtonsoft.Json;
using PrinterInfo = DorneLix.Model.PrinterInfo;

namespace DorneLix.Service
{
    /// <summary>
    /// One instance serves one service endpoint as one client. The reply GUID created in the
    /// constructor tags every request and is checked on every reply, and the printer settings and
    /// cached logo below shape every ESC/POS byte sequence the instance builds, both for local
    /// printing and for the prefix handed to the service.
    /// </summary>
    public class VelleRelService
    {
        /// <summary>
        /// Single POST endpoint used by every message-based call; only GetPrinters builds a
        /// different URL from _adress and _port.
        /// </summary>
        private readonly string _url;
        private readonly string _adress;
        private readonly short _port;

        /// <summary>
        /// Per-instance GUID sent as ReplyAddress; ValidateResponseMessage rejects any reply whose
        /// Address differs, so a reply meant for another instance is refused even when it reports
        /// success.
        /// </summary>
        private readonly string _replyAddress;
        /// <summary>
        /// Sent as the "token" header to select the fiscal token on the service; GetTokenBySerial
        /// also uses it to look that token up.
        /// </summary>
        private readonly string _serial;
        /// <summary>
        /// Backing field for LocalSessionId; outside the constructor it is read and written only
        /// under _lockSessionId. It stays null until the session file is read or InitSession stores
        /// an id.
        /// </summary>
        private string _sessionId;
        /// <summary>
        /// Combined with _sessionFileDirectory; with an empty directory Path.Combine yields the
        /// bare file name, which resolves against the process's current directory.
        /// </summary>
        private const string _sessionFileName = "SessionId.ini";

        /// <summary>
        /// ESC/POS bytes produced by SetLogo; null means no logo. When set, the bytes follow the
        /// style commands in every PrintTextReceipt buffer and in the printer.prefix of every
        /// service print of type Print.
        /// </summary>
        private byte[] _logoInfo;
        /// <summary>
        /// Generic failure text thrown when a reply arrives whose status is not 200 OK.
        /// </summary>
        private readonly string _notRunReq = "Не удается выполнить запрос!";
        private readonly string _sessionFileDirectory = string.Empty;

        private readonly object _lockSessionId = new object();

        /// <summary>
        /// Number of blank lines fed before each cut. GetCutPapperEscPos prints this many
        /// single-space lines of 8 bytes each, so the default 5 adds 40 bytes before the 3-byte cut
        /// command; 0 cuts right after the last printed line.
        /// </summary>
        public byte QtyLinePapperCut { get; set; } = 5;
        /// <summary>
        /// Printable characters per line: two-column and centered lines are padded to exactly this
        /// width, and the value is sent to the service as printer.spl so its own output uses the
        /// same width.
        /// </summary>
        public int QtyCharsInLine { get; set; } = 48;
        /// <summary>
        /// Sent verbatim as the printer.cp866 header; the text bytes built here are cp866, so this
        /// value is meant to match the printer's code table for that encoding.
        /// </summary>
        public int CodeTableCp866 { get; set; } = 17;
        /// <summary>
        /// Chooses the image path in GetImageEscPos: true defines a downloaded bit image with GS *
        /// and prints it with GS /, false streams 24-dot ESC * bands scaled to 576 dots. The choice
        /// is fixed into the bytes when an image is converted, so changing it after SetLogo leaves
        /// the cached logo unchanged.
        /// </summary>
        public bool IsLoadBuferImage { get; set; } = true;
        /// <summary>
        /// Line spacing in dots set with ESC 3 before the bands of the non-buffered image path; the
        /// buffered path does not use it.
        /// </summary>
        public byte LineSpacingImage { get; set; } = 48;

        /// <summary>
        /// Builds the endpoint URL, a fresh reply GUID and the cp866 encoding, then tries to
        /// restore a session id saved by an earlier run. Because each instance gets a new GUID,
        /// replies are matched per instance, while the session id is shared through the file by all
        /// instances using the same directory.
        /// </summary>
        public VelleRelService(string adress, short port, string serial, string sessionFileDirectory)
        {
            _adress = adress;
            _port = port;
            _url = $@"http://{_adress}:{_port}/tsrv";
            _replyAddress = Guid.NewGuid().ToString();
            _serial = serial;
            _sessionFileDirectory = sessionFileDirectory ?? string.Empty;
            
            try
            {
                // Line breaks anywhere in the file are removed, not only at the ends. Any failure,
                // such as a missing directory or file or denied access, is swallowed and leaves
                // _sessionId null; a file emptied by ClearSession gives an empty string instead.
                var pathSessionFile = Path.Combine(_sessionFileDirectory, _sessionFileName);
                _sessionId = File.ReadAllText(pathSessionFile).Trim().Replace("\n", string.Empty).Replace("\r", string.Empty);
            }
            catch (Exception){}
           
            
            
            // cp866 is the encoding for every text line sent to the printer; Encoding.GetEncoding
            // throws here if that code page is not available to the runtime, so construction fails
            // rather than printing wrong bytes later.
            CurrentEncoding = Encoding.GetEncoding("cp866");
            
            // Converter is a type, so this sets a static member: the encoding used by Converter is
            // the one from the most recently constructed instance.
            Converter.CurrentEncoding = CurrentEncoding;
        }

        /// <summary>
        /// Target printer for both SendEscPos and service printing. A non-empty PrinterName selects
        /// a spooler printer by name; otherwise the USB vendor and product ids are sent, and with
        /// Printer null those headers carry null values.
        /// </summary>
        public PrinterInfo Printer { get; set; }

        /// <summary>
        /// Session id sent as the sid header. Reads and writes share one lock, and each write also
        /// rewrites the session file so a restarted process resumes the same session; null is
        /// written as an empty file. File errors are ignored, so the in-memory value can differ
        /// from the file.
        /// </summary>
        public string LocalSessionId
        {
            get
            {
                lock (_lockSessionId)
                {
                    return _sessionId;
                }
            }
            internal set
            {
                lock (_lockSessionId)
                {
                    _sessionId = value;
                    try
                    {
                        var pathSessionFile = Path.Combine(_sessionFileDirectory, _sessionFileName);
                        File.WriteAllText(pathSessionFile, value ?? string.Empty);
                    }
                    catch { }
                }
            }
        }

        /// <summary>
        /// Width for fiscal receipt lines, four characters narrower than QtyCharsInLine: 48 gives
        /// 44, and any value below 4 gives 4.
        /// </summary>
        public int QtyCharsInLineFiscalRec => (QtyCharsInLine < 4) ? 4 : (QtyCharsInLine - 4);
        /// <summary>
        /// When set, every local print and service prefix starts with ESC 3 0 (zero line spacing)
        /// instead of ESC 3 64.
        /// </summary>
        public bool IsVerticalСompression { get; set; }
        /// <summary>
        /// When set, ESC ! 1 selects the smaller font through bit 0 of the print-mode byte instead
        /// of ESC ! 0.
        /// </summary>
        public bool IsHorizontalСompression { get; set; }
        public Encoding CurrentEncoding { get; private set; }

        /// <summary>
        /// Asks the app service for its version. It needs no session or token, so it can run before
        /// InitSession, and it shows the shape every call here follows: write the JSON to the
        /// request stream, call GetResponse, validate, deserialize, map.
        /// </summary>
        public string GetVersion()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                // Headers = { ... } inside an object initializer adds to the dictionary MessageDto
                // already holds rather than assigning a new one, so these calls rely on MessageDto
                // creating Headers in its constructor.
                var data = JsonConvert.SerializeObject( new MessageDto<object>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { {"action", "version"}}
                });
                streamWriter.Write(data);
            }

            // HttpWebRequest.GetResponse throws WebException for error statuses, so the throw
            // after this block is reached only for non-200 statuses it returns normally, such as
            // 204.
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        // Validation must come before the typed deserialization, which by itself
                        // would accept a reply addressed to another instance or an error reply
                        // whose Data has a different shape.
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<VersionDto>>(resData);
                        return dataObject.Data.Version;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Opens a new session and stores its id in LocalSessionId, and so in the session file.
        /// Only creating and writing the request is retried: up to four attempts, with a 500 ms
        /// pause after each failure, so four failures rethrow after about 2 s of pauses. A failure
        /// in GetResponse is not retried.
        /// </summary>
        public string InitSession()
        {
            HttpWebRequest httpReq = null;
            var i = 0;
            while (true)
            {
                try
                {
                    httpReq = (HttpWebRequest) WebRequest.Create(_url);
                    httpReq.Method = "POST";
                    httpReq.ContentType = "application/json";
                    using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
                    {
                        var data = JsonConvert.SerializeObject(new MessageDto<object>
                        {
                            Type = Enum.MessageType.send,
                            Address = "ik.service.app",
                            ReplyAddress = _replyAddress,
                            Headers = { { "action", "init_session" } }
                        });
                        streamWriter.Write(data);
                    }
                }
                catch (Exception ex)
                {
                    System.Threading.Thread.Sleep(500);
                    // i counts earlier failures: attempts run with i at 0, 1, 2 and 3, and the
                    // failure at 3 rethrows after its pause.
                    if (i >= 3)
                    {
                        throw ex;
                    }
                    else
                    {
                        i++;
                        continue;
                    }
                }

                // Reached only after the request body was written; httpReq then holds the request
                // whose response is read below.
                break;

            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<string>>(resData);
                        // Storing through the property persists the id, so the next construction
                        // reads it back from the file.
                        LocalSessionId = dataObject.Data;
                        return dataObject.Data;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Reads the session hash the service reports as active without touching LocalSessionId;
        /// storing it is left to the caller.
        /// </summary>
        public string GetActiveSession()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "get_active_session_hash" }}
                });
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<string>>(resData);
                        return dataObject.Data;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Closes the locally known session; the id travels in Data rather than an sid header. On
        /// success LocalSessionId becomes null and the file is emptied, so a second call throws
        /// before sending anything until InitSession runs again.
        /// </summary>
        public void ClearSession()
        {
            // Read once so the check and the request use the same value even if another thread
            // replaces the session meanwhile.
            var sid = LocalSessionId;
            if (string.IsNullOrEmpty(sid))
                throw new Exception("Идентификатор сессии для закрытия не известен! Перезапустити службу программной кассы для продолжения работы!");
            
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<string>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Data = sid,
                    Headers = {{"action", "clear_session"}}
                });
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        LocalSessionId = null;
                        return;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Unlike the token calls, the session id comes from the caller rather than from
        /// LocalSessionId, and no serial is sent.
        /// </summary>
        public void PauseReceiptsSending(string sId)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { {"action", "pause_receipts_sending"}, {"sid", sId}}
                });
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Counterpart of PauseReceiptsSending with the same header layout; the caller again
        /// supplies the session id.
        /// </summary>
        public void ResumeReceiptsSending(string sId)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.app",
                    ReplyAddress = _replyAddress,
                    Headers = { {"action", "resume_receipts_sending"}, {"sid", sId}}
                });
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Prints a free-form document entirely on the client: all lines go into one ESC/POS buffer
        /// sent by a single SendEscPos call, so nothing reaches the printer if building any line
        /// throws. A null or empty list sends nothing, not even a cut. The buffer holds line
        /// spacing and print mode, then the cached logo, the lines in order, and finally the feed
        /// and cut.
        /// </summary>
        public void PrintTextReceipt(List<LineInfo> lines)
        {
            var lstPrintData = new List<byte>();
            if (lines != null && lines.Count > 0)
            {
                // ESC 3 n sets line spacing in dots. GetPrinterHeader repeats the same two choices
                // so locally built and service-printed documents share one spacing and font.
                if (IsVerticalСompression)
                {
                    lstPrintData.AddRange(new byte[] {0x1b, 0x33, 0});
                }
                else
                {
                    lstPrintData.AddRange(new byte[] {0x1b, 0x33, 64});
                }
                if (IsHorizontalСompression)
                {
                    lstPrintData.AddRange(new byte[] {0x1b, 0x21, 0x01});
                }
                else
                {
                    lstPrintData.AddRange(new byte[] {0x1b, 0x21, 0x00});
                }
                
                if (_logoInfo != null)
                {
                    lstPrintData.AddRange(_logoInfo);
                }

                foreach (var line in lines)
                {
                    switch (line.LineType)
                    {
                        case LineType.EscPos:
                            // Raw bytes are passed through unchanged, so styles they set, such as
                            // alignment or emphasis, can stay in effect for the following lines.
                            lstPrintData.AddRange(line.EscPos);
                            break;
                        case LineType.Text:
                            // Text wins when set. With Text, Line1 and Line2 all null a single
                            // space is printed so the line still takes its height; otherwise Line1
                            // and Line2 become left and right columns, a missing one counting as
                            // empty.
                            if (line.Text != null)
                            {
                                lstPrintData.AddRange(GetPrintLineEscPos(line.Text, line.IsBold));
                            }
                            else if(line.Line1 == null && line.Line2 == null)
                            {
                                lstPrintData.AddRange(GetPrintLineEscPos(" ", line.IsBold));
                            }
                            else
                            {
                                lstPrintData.AddRange(GetPrintLineEscPos(line.Line1 ?? string.Empty, line.Line2 ?? string.Empty, line.IsBold));
                            }
                            break;
                        case LineType.TextCenter:
                            // Line1 is centered and flanked by runs of Symbol; Line2 is not used
                            // for this type.
                            lstPrintData.AddRange(GetPrintLineCenterEscPos(line.Line1, line.Symbol, line.IsBold));
                            break;
                        case LineType.QrCode:
                            // QR and Code128 lines take their sizes and positions from the
                            // LineInfo, while footer and header items use the method defaults.
                            lstPrintData.AddRange(GetPrintQrCodeEscPos(line.Barcode, line.QrModule, line.PrintingPosition));
                            break;
                        case LineType.Code128:
                            lstPrintData.AddRange(GetPrintCode128BarcodeEscPos(line.Barcode, line.Code128HorizontalSize, line.Code128Height, line.PrintingPosition, line.Code128PrintingCharPosition));
                            break;
                        case LineType.Image:
                            // GetImageEscPos returns null for a missing image or, in buffered
                            // mode, one too large for the GS * limit; such a line is skipped.
                            byte[] imgData = GetImageEscPos(line.Image);
                            if(imgData != null)
                                lstPrintData.AddRange(imgData);
                            break;
                    }
                }
                
                lstPrintData.AddRange(GetCutPapperEscPos());
                SendEscPos(lstPrintData.ToArray());
            }
        }
        /// <summary>
        /// Lists printers from a separate GET endpoint. Its body is a plain JSON array rather than
        /// a MessageDto, so it is not passed to ValidateResponseMessage. Vendor and product ids are
        /// turned into strings to fit PrinterInfo and the USB headers built from it; a null body
        /// gives an empty list.
        /// </summary>
        public List<PrinterInfo> GetPrinters()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create($@"http://{_adress}:{_port}/printers");
            httpReq.Method = "Get";
            httpReq.ContentType = "application/json";
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();

                        var lstPrinterInfoDto = JsonConvert.DeserializeObject<List<PrinterInfoDto>>(resData);
                        var lstPrinterInfo = new List<PrinterInfo>();
                        if (lstPrinterInfoDto != null)
                        {
                            foreach (var printerInfoDto in lstPrinterInfoDto)
                            {
                                lstPrinterInfo.Add(new PrinterInfo()
                                {
                                    ProductId = printerInfoDto.ProductId.ToString(),
                                    VendorId = printerInfoDto.VendorId.ToString()
                                });
                            }
                        }

                        return lstPrinterInfo;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Sends raw ESC/POS bytes through the printer service and returns any bytes read back. The
        /// payload travels base64-encoded in EscPosDto together with replySize; the default 0 suits
        /// print-only commands. An empty or missing reply Data gives null, otherwise the base64 is
        /// decoded. Every locally built print in this class ends here.
        /// </summary>
        public byte[] SendEscPos(byte[] escPos, int replySize = 0)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<EscPosDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.printers",
                    ReplyAddress = _replyAddress
                };
                request.Headers.Add("action", "request");
                // Uses the current LocalSessionId, which is null when no session file was read and
                // InitSession has not run.
                request.Headers.Add("sid", LocalSessionId);
                // A spooler name takes priority; the USB branch uses ?. so a null Printer sends
                // null ids instead of throwing.
                if (string.IsNullOrEmpty(Printer?.PrinterName))
                {
                    request.Headers.Add("printer.usb.vendor", Printer?.VendorId);
                    request.Headers.Add("printer.usb.product", Printer?.ProductId);
                }
                else
                {
                    request.Headers.Add("printer.spool.name", Printer.PrinterName);
                }
                request.Data = new EscPosDto()
                {
                    EscPosCommand = Convert.ToBase64String(escPos),
                    ReplySize = replySize
                };
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);

                        var dataObject = JsonConvert.DeserializeObject<MessageDto<string>>(resData);
                        if (!string.IsNullOrEmpty(dataObject?.Data))
                        {
                            return Convert.FromBase64String(dataObject.Data);
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Sends ESC p, the drawer-kick pulse command, as its own job with no feed or cut.
        /// </summary>
        public void OpenCashDriver()
        {
            SendEscPos(new byte[]{ 0x1b, 0x70, 0, 0x05, 0x32});
        }
        /// <summary>
        /// Converts the bitmap once and caches the bytes; passing null clears the logo. Later
        /// changes to IsLoadBuferImage or LineSpacingImage do not reach the cached bytes until
        /// SetLogo is called again.
        /// </summary>
        public void SetLogo(Bitmap img)
        {
            _logoInfo = GetImageEscPos(img);
        }

        /// <summary>
        /// Lists every token the service knows. Only the session id is sent, not _serial, so tokens
        /// other than the configured one are included. Each DTO is copied field by field into a
        /// TokenInfo, and missing Data yields an empty list.
        /// </summary>
        public List<TokenInfo> GetTokens()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = { { "action", "get_tokens" }, { "sid", LocalSessionId } }
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse)httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<List<TokenInfoDto>>>(resData);
                        var lstTokenInfo = new List<TokenInfo>();
                        if (dataObject?.Data != null)
                        {
                            foreach (var message in dataObject.Data)
                            {
                                lstTokenInfo.Add(new TokenInfo()
                                {
                                    DeviceId = message.DeviceId,
                                    OperatorCode =  message.OperatorCode,
                                    Organization = message.Organization,
                                    PinCodeLength = message.PinCodeLength,
                                    PukCodeLength = message.PukCodeLength,
                                    Serial = message.Serial,
                                    TaxNumber = message.TaxNumber,
                                    TradePointName = message.TradePointName
                                });
                            }
                        }
                        return lstTokenInfo;
                    }
                }
            }

            throw  new Exception(_notRunReq);
        }
        /// <summary>
        /// Fetches the token matching _serial. isRefresh adds the same tokens.refresh header that
        /// Authorize can send; the reply's Data is copied field by field, so a reply without Data
        /// throws at the first field.
        /// </summary>
        public TokenInfo GetTokenBySerial(bool isRefresh)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress
                };
                request.Headers.Add("action", "get_token_by_serial");
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                if (isRefresh)
                {
                    request.Headers.Add("tokens.refresh", "true");    
                }
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<TokenInfoDto>>(resData);
                        return new TokenInfo()
                        {
                            TradePointName =  dataObject.Data.TradePointName,
                            TaxNumber = dataObject.Data.TaxNumber,
                            Serial = dataObject.Data.Serial,
                            PukCodeLength = dataObject.Data.PukCodeLength,
                            PinCodeLength = dataObject.Data.PinCodeLength,
                            DeviceId = dataObject.Data.DeviceId,
                            OperatorCode = dataObject.Data.OperatorCode,
                            Organization = dataObject.Data.Organization
                        };
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Asks for the cash held in one currency, named by the enum's ToString in Data. Only the
        /// first list entry is used; Cash is a string parsed with the invariant culture, so
        /// "1250.50" gives 1250.50 on any machine culture. An empty or missing list gives 0, and an
        /// unparsable string throws FormatException.
        /// </summary>
        public decimal GetCashIn(CurrencyType currency)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject( new MessageDto<string>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = currency.ToString(),
                    Headers = {{"action", "get_cash_in_token"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);

                        var taxObject = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(resData);
                        if (taxObject?.Data != null && taxObject.Data.Count > 0)
                        {
                            return decimal.Parse(taxObject.Data[0].Cash, CultureInfo.InvariantCulture);
                        }

                        return decimal.Zero;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Returns the number the next receipt will get; FindReceipt counts back from it and treats
        /// 0 as no receipts to search.
        /// </summary>
        public uint NextChequeNumber()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = {{"action", "next_cheque_number"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<uint>>(resData);
                        // Data is a non-nullable uint, so ?? only covers a null dataObject; a
                        // reply without a Data field still deserializes to 0.
                        return dataObject?.Data ?? 0;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public int GetStoredDocuments()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = {{"action", "get_stored_documents"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<int>>(resData);
                        // As above, the fallback applies only when the whole reply object is null.
                        return dataObject?.Data ?? 0;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Copies the last document uid and, when the reply has shift data, the shift number, next
        /// receipt number and opening date; without shift data ShiftState is null.
        /// </summary>
        public TokenState GetTokenState()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = {{"action", "get_token_state"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<TokenStateDto>>(resData);
                        return new TokenState()
                        {
                            LastUid = dataObject?.Data?.LastUid,
                            ShiftState = dataObject?.Data?.ShiftStateDto != null ? new ShiftState()
                            {
                                NextChequeNumber = dataObject.Data.ShiftStateDto.NextChequeNumber, 
                                ShiftNumber = dataObject.Data.ShiftStateDto.ShiftNumber,
                                ShiftOpenDate  = dataObject.Data.ShiftStateDto.ShiftOpenDate
                            } : null
                        };
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public OldestDocument GetOldestDocument()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = {{"action", "get_oldest_document"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<OldestDocumentDto>>(resData);
                        // Returns null rather than an empty object when the reply has no Data.
                        if (dataObject?.Data == null)
                            return null;
                        return new OldestDocument()
                        {
                            DateTime = dataObject.Data.DateTime,
                            Uid = dataObject.Data.Uid
                        };
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Same request shape as GetCashIn, but Data comes back as one decimal string, parsed with
        /// the invariant culture; an empty or missing value gives 0.
        /// </summary>
        public decimal GetTotalIncome(CurrencyType currency)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject( new MessageDto<string>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = currency.ToString(),
                    Headers = {{"action", "get_total_income"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var taxObject = JsonConvert.DeserializeObject<MessageDto<string>>(resData);
                        if (!string.IsNullOrEmpty(taxObject?.Data))
                        {
                            return decimal.Parse(taxObject.Data, CultureInfo.InvariantCulture);
                        }

                        return decimal.Zero;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public SkoStatusType GetStatus()
        {
           var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject( new MessageDto<object>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = {{"action", "get_status"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        // Json.NET maps the Data value onto SkoStatusType; a reply object that is
                        // null throws at the dereference below.
                        var dataObject = JsonConvert.DeserializeObject<MessageDto<SkoStatusType>>(resData);
                        return dataObject.Data;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// The name goes in Data; success carries no result, and a rejection surfaces from
        /// ValidateResponseMessage.
        /// </summary>
        public void SetTradePointName(string name)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject( new MessageDto<string>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = name,
                    Headers = {{"action", "set_trade_point_name"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public MinMaxReceipts GetMinMaxReceipts(ushort? shiftNumber = null)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                // With no shift number Data serializes as null, leaving the choice of shift to the
                // service; the reply's Min and Max are copied unchanged.
                var data = JsonConvert.SerializeObject( new MessageDto<ushort?>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = shiftNumber,
                    Headers = {{"action", "get_minmax_receipts"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var taxObject = JsonConvert.DeserializeObject<MessageDto<MinMaxReceiptsDto>>(resData);
                        return new MinMaxReceipts()
                        {
                            Max = taxObject.Data.Max,
                            Min = taxObject.Data.Min
                        };
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Fetches one stored receipt by number and optionally has the service reprint it. The
        /// reply is parsed twice: first as ReceiptTypeDto to learn the type, then as the matching
        /// ReceiptDto whose Content Converter maps to the typed model. A type without a case leaves
        /// Receipt unset, and a reply without Data returns null.
        /// </summary>
        public ReceiptInfo<BaseReceiptInfo> GetCopyReceipt(uint receiptNumber, ushort? shiftNumber = null, bool isPrintCopy = false, HeaderCommentsInfo header = null)
        {
            HttpWebRequest httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<ReceiptRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Data = new ReceiptRequestDto()
                    {
                        Number = receiptNumber,
                        ShiftNumber = shiftNumber
                    }
                };
                if (isPrintCopy)
                {
                    // Assigning the dictionary replaces all existing headers, so it must happen
                    // before action, token and sid are added; Dictionary.Add throws if
                    // GetPrinterHeader had already added any of those keys.
                    request.Headers = GetPrinterHeader(header, PrintType.Print);
                    request.Headers.Add("action", "print_prev_receipt");
                } else 
                    request.Headers.Add("action", "get_receipt");
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var typeObject = JsonConvert.DeserializeObject<MessageDto<ReceiptTypeDto>>(resData);
                        if (typeObject?.Data != null)
                        {
                            var receiptInfo =  new ReceiptInfo<BaseReceiptInfo>(typeObject.Data.Type);
                            switch (typeObject.Data.Type)
                            {
                                case ReceiptType.withdraw:
                                    var withdrawObject = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<WithdrawDto>>>(resData);
                                    receiptInfo.Receipt = Converter.Convert<ReceiptWithdrawInfo, WithdrawDto>(typeObject.Data.Type, withdrawObject.Data.Content);
                                    break;
                                case ReceiptType.deposit:
                                    var depositObject = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<DepositDto>>>(resData);
                                    receiptInfo.Receipt = Converter.Convert<ReceiptDepositInfo, DepositDto>(typeObject.Data.Type, depositObject.Data.Content);
                                    break;
                                case ReceiptType.sale:
                                    var saleObject = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<SaleDto>>>(resData);
                                    receiptInfo.Receipt = Converter.Convert<ReceiptSaleInfo, SaleDto>(typeObject.Data.Type, saleObject.Data.Content);
                                    break;
                                case ReceiptType.rollback:
                                    var rollbackObject = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<RollbackDto>>>(resData);
                                    receiptInfo.Receipt = Converter.Convert<ReceiptRollbackInfo, RollbackDto>(typeObject.Data.Type, rollbackObject.Data.Content);
                                    break;
                                case ReceiptType.money_back:
                                    var moneyBackObject = JsonConvert.DeserializeObject<MessageDto<ReceiptDto<MoneyBackDto>>>(resData);
                                    receiptInfo.Receipt = Converter.Convert<ReceiptMoneyBackInfo, MoneyBackDto>(typeObject.Data.Type, moneyBackObject.Data.Content);
                                    break;
                            }

                            // GetPrinterHeader asks for no cut, so the feed and cut are sent here,
                            // only after the reply was parsed successfully.
                            if (isPrintCopy)
                            {
                                SendEscPos(GetCutPapperEscPos());
                            }
                            
                            return receiptInfo;
                        }

                        return null;
                    }
                }
            }

            throw  new Exception(_notRunReq);
        }
        /// <summary>
        /// Sends the PIN in the body to the authority service for _serial; a rejection surfaces as
        /// VelleRelKassaException from ValidateResponseMessage, and success returns nothing.
        /// </summary>
        public void Authorize(string pin, bool isRefresh)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<PinDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.authority",
                    ReplyAddress = _replyAddress,
                    Data = new PinDto()
                    {
                        Pin = pin
                    }
                };
                request.Headers.Add("action", "authorize");
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                if (isRefresh)
                {
                    request.Headers.Add("tokens.refresh", "true");    
                }
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public void Logout()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.authority",
                    ReplyAddress = _replyAddress,
                    Headers = { {"action", "logout"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public void ChangePinCode(string puk, string newPin)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                // The PUK and the new PIN both travel in ChangePinDto in the body, not in headers.
                var data = JsonConvert.SerializeObject(new MessageDto<ChangePinDto>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.authority",
                    ReplyAddress = _replyAddress,
                    Data = new ChangePinDto()
                    {
                        Pin = newPin,
                        Puk = puk
                    },
                    Headers = {{"action", "change_pin_code"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }
           
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Opens a shift on the token; nothing is printed or cut by this call.
        /// </summary>
        public void OpenShift()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var data = JsonConvert.SerializeObject(new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Headers =  { {"action", "openShift"}, {"token", _serial}, {"sid", LocalSessionId} }
                });
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// With isPrint, the comments and printer headers go to the service under print_x_report
        /// and a cut follows; otherwise get_x_report only returns data and comments is never read,
        /// so it may be null. Either way the ReportDto is mapped by Converter.
        /// </summary>
        public ReportInfo GetXReport(ReportCommentsInfo comments, bool isPrint = false)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<ReportCommentsDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress
                };
                if (isPrint)
                {
                    request.Data = Converter.Convert(comments);
                    // comments.Header is read only in this branch, so comments itself must be
                    // non-null when printing.
                    request.Headers = GetPrinterHeader(comments.Header);
                    request.Headers.Add("action", "print_x_report");
                }
                else
                {
                    request.Headers.Add("action", "get_x_report");
                }
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var reportObject = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(resData);
                        if (isPrint)
                        {
                            SendEscPos(GetCutPapperEscPos());
                        }

                        return Converter.Convert(reportObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Closes the shift in three steps: read cash held per currency, withdraw every positive
        /// balance with its own withdraw receipt and cut, then send closeShift and cut after the Z
        /// report. Example: 500.00 in one currency and 0 in another give one withdraw of 500.00,
        /// then the close. A failing withdraw throws before closeShift is sent, and withdraws
        /// already made remain.
        /// </summary>
        public ReportInfo CloseShift(CloseShiftReqInfo shiftReqInfo)
        {
            // Keyed by currency; Dictionary.Add throws if the service lists one currency twice.
            var cashDict = new Dictionary<CurrencyType, decimal>();
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                // Unlike GetCashIn no currency is sent in Data, and every returned entry is used.
                var data = JsonConvert.SerializeObject( new MessageDto<string>
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token",
                    ReplyAddress = _replyAddress,
                    Headers = {{"action", "get_cash_in_token"}, {"token", _serial}, {"sid", LocalSessionId}}
                });
                streamWriter.Write(data);
            }
            // This block has no throw after it: a non-200 status leaves cashDict empty and the
            // close proceeds without withdraws.
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);

                        var moneyInfoObject = JsonConvert.DeserializeObject<MessageDto<List<CashInDto>>>(resData);
                        if (moneyInfoObject?.Data != null && moneyInfoObject.Data.Count > 0)
                        {
                            foreach (var moneyInfo in moneyInfoObject.Data)
                            {
                                cashDict.Add(moneyInfo.Currency, decimal.Parse(moneyInfo.Cash, CultureInfo.InvariantCulture));
                            }
                        }
                    }
                }
            }

            foreach (var cashInfo in cashDict)
            {
                if (cashInfo.Value > 0)
                {
                    // The withdraw reuses the cashier and the report header of the close request,
                    // so withdraw receipts carry the same header lines.
                    var newDwReq = new NewDWSumReqInfo()
                    {
                        Cashier = shiftReqInfo.Cashier,
                        Currency = cashInfo.Key,
                        HeaderComments = shiftReqInfo.ReportComments?.Header,
                        Sum = cashInfo.Value
                    };
                    var withdrawHttpReq = (HttpWebRequest) WebRequest.Create(_url);
                    withdrawHttpReq.Method = "POST";
                    withdrawHttpReq.ContentType = "application/json";
                    using (var streamWriter = new StreamWriter(withdrawHttpReq.GetRequestStream()))
                    {
                        var request = new MessageDto<NewSumChequeRequestDto>();
                        request.Type = Enum.MessageType.send;
                        request.Address = "ik.service.token.withdraw";
                        request.ReplyAddress = _replyAddress;
                        request.Data = Converter.Convert(newDwReq);
                        request.Headers = GetPrinterHeader(newDwReq.HeaderComments);
                        request.Headers.Add("token", _serial);
                        request.Headers.Add("sid", LocalSessionId);
                        request.Headers.Add("action", "create_withdraw");
                        var data = JsonConvert.SerializeObject(request);
                        streamWriter.Write(data);
                    }
                    using (var httpResponse = (HttpWebResponse)withdrawHttpReq.GetResponse())
                    {
                        if (httpResponse.StatusCode == HttpStatusCode.OK)
                        {
                            using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                            {
                                var resData = streamReader.ReadToEnd();
                                ValidateResponseMessage(resData);
                            }
                        }
                    }
                    // Cut after each withdraw receipt, before the next one or the Z report prints.
                    SendEscPos(GetCutPapperEscPos());
                }
            }
            
            httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<CloseShiftRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(shiftReqInfo)
                };
                // A null ReportComments passes a null header, so the prefix holds only style bytes
                // and the logo.
                request.Headers = GetPrinterHeader(shiftReqInfo.ReportComments?.Header);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "closeShift");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var reportObject = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(resData);
                        SendEscPos(GetCutPapperEscPos());
                        
                        return Converter.Convert(reportObject.Data);
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Has the service produce an earlier Z report again and returns its data; the cut is sent
        /// only when report Data came back, and a missing Data is still handed to Converter.
        /// </summary>
        public ReportInfo GetZReportCopy(ZReportCopyReqInfo copyReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<ZReportCopyRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.shift",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(copyReqInfo)
                };
                request.Headers = GetPrinterHeader(copyReqInfo.ReportComments?.Header);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "get_z_report_copy");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var reportObject = JsonConvert.DeserializeObject<MessageDto<ReportDto>>(resData);
                        if (reportObject.Data != null)
                        {
                            SendEscPos(GetCutPapperEscPos());
                        }
                        return Converter.Convert(reportObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Creates a cash-deposit document printed by the service with the GetPrinterHeader prefix,
        /// then sends the feed and cut. Deposit and withdraw differ only in address, action and
        /// result type.
        /// </summary>
        public ReceiptDepositInfo CreateDeposit(NewDWSumReqInfo sumReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<NewSumChequeRequestDto>();
                request.Type = Enum.MessageType.send;
                request.Address = "ik.service.token.deposit";
                request.ReplyAddress = _replyAddress;
                request.Data = Converter.Convert(sumReqInfo);
                request.Headers = GetPrinterHeader(sumReqInfo.HeaderComments);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "create_deposit");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var depositObject = JsonConvert.DeserializeObject<MessageDto<DepositDto>>(resData);
                        SendEscPos(GetCutPapperEscPos());
                        return Converter.Convert<ReceiptDepositInfo, DepositDto>(ReceiptType.deposit, depositObject.Data);
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Same flow as CreateDeposit on the withdraw address; CloseShift builds the same request
        /// for each positive balance.
        /// </summary>
        public ReceiptWithdrawInfo CreateWithdraw(NewDWSumReqInfo sumReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<NewSumChequeRequestDto>();
                request.Type = Enum.MessageType.send;
                request.Address = "ik.service.token.withdraw";
                request.ReplyAddress = _replyAddress;
                request.Data = Converter.Convert(sumReqInfo);
                request.Headers = GetPrinterHeader(sumReqInfo.HeaderComments);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "create_withdraw");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var withdrawObject = JsonConvert.DeserializeObject<MessageDto<WithdrawDto>>(resData);
                        SendEscPos(GetCutPapperEscPos());
                        return Converter.Convert<ReceiptWithdrawInfo, WithdrawDto>(ReceiptType.withdraw, withdrawObject.Data);
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Creates a retail sale. PrintType shapes the printer headers and what follows: Print
        /// sends footer comments and a cut, QrPrint only a cut, any other type nothing. Footer
        /// lines are printed locally after the service's receipt, so they appear below it.
        /// </summary>
        public ReceiptSaleInfo CreateSale(NewSaleReqInfo saleReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<SaleRequestDto>();
                request.Type = Enum.MessageType.send;
                request.Address = "ik.service.token.sales.retail";
                request.ReplyAddress = _replyAddress;
                request.Data = Converter.Convert(saleReqInfo);
                request.Headers = GetPrinterHeader(saleReqInfo.HeaderComments, saleReqInfo.PrintType, saleReqInfo.Email);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "create_sale");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var saleObject = JsonConvert.DeserializeObject<MessageDto<SaleDto>>(resData);
                        if (saleReqInfo?.PrintType == PrintType.Print)
                        {
                            var lstData = new List<byte>();
                            // Footer items are plain or bold text lines, Code128 barcodes and QR
                            // codes, all with the default sizes; other item types are skipped.
                            if (saleReqInfo?.FooterComments?.Comments != null)
                            {
                                foreach (var comment in saleReqInfo.FooterComments.Comments)
                                {
                                    switch (comment.ItemType)
                                    {
                                        case ItemFooterCommentType.Text:
                                            lstData.AddRange(GetPrintLineEscPos(comment.Value, false));
                                            break;
                                        case ItemFooterCommentType.TextBold:
                                            lstData.AddRange(GetPrintLineEscPos(comment.Value, true));
                                            break;
                                        case ItemFooterCommentType.Code128:
                                            lstData.AddRange(GetPrintCode128BarcodeEscPos(comment.Value));
                                            break;
                                        case ItemFooterCommentType.QrCode:
                                            lstData.AddRange(GetPrintQrCodeEscPos(comment.Value));
                                            break;
                                    }
                                }
                            }
                            lstData.AddRange(GetCutPapperEscPos());
                            SendEscPos(lstData.ToArray());
                        }
                        else if (saleReqInfo?.PrintType == PrintType.QrPrint)
                        {
                            SendEscPos(GetCutPapperEscPos());
                        }
                        
                        return Converter.Convert<ReceiptSaleInfo, SaleDto>(ReceiptType.sale, saleObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Sends a cancel to the retail sales address with no printer headers, so nothing is
        /// printed and no cut follows.
        /// </summary>
        public void CreateCancel(NewCancelReqInfo cancelReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<CancelRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.retail",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(cancelReqInfo),
                    Headers = {{"token", _serial}, {"sid", LocalSessionId}, {"action", "on_cancel"}}
                };
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        return;
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Stores an order on the ik.service.token.sales.rest address without printing and returns
        /// the order as the service reports it back.
        /// </summary>
        public OrderInfo SaveOrder(NewOrderReqInfo orderReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<OrderRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.rest",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(orderReqInfo),
                    Headers = {{"token", _serial}, {"sid", LocalSessionId}, {"action", "save_order"}}
                };
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var orderObject = JsonConvert.DeserializeObject<MessageDto<OrderDto>>(resData);
                        return Converter.Convert(orderObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Sends only the order id; the returned OrderDto is mapped the same way as in SaveOrder.
        /// </summary>
        public OrderInfo RemoveOrder(string orderId)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<string>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.rest",
                    ReplyAddress = _replyAddress,
                    Data = orderId,
                    Headers = {{"token", _serial}, {"sid", LocalSessionId}, {"action", "remove_order"}}
                };
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var orderObject = JsonConvert.DeserializeObject<MessageDto<OrderDto>>(resData);
                        return Converter.Convert(orderObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// The service prints the order with the header prefix; footer comments and the cut are
        /// then always sent locally, with no PrintType choice.
        /// </summary>
        public void PrintBill(BillPrintReqInfo billPrintReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<BillPrintRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.rest",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(billPrintReqInfo)
                };
                request.Headers = GetPrinterHeader(billPrintReqInfo.HeaderComments);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "print_order");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var lstData = new List<byte>();
                        if (billPrintReqInfo?.FooterComments?.Comments != null)
                        {
                            foreach (var comment in billPrintReqInfo.FooterComments.Comments)
                            {
                                switch (comment.ItemType)
                                {
                                    case ItemFooterCommentType.Text:
                                        lstData.AddRange(GetPrintLineEscPos(comment.Value, false));
                                        break;
                                    case ItemFooterCommentType.TextBold:
                                        lstData.AddRange(GetPrintLineEscPos(comment.Value, true));
                                        break;
                                    case ItemFooterCommentType.Code128:
                                        lstData.AddRange(GetPrintCode128BarcodeEscPos(comment.Value));
                                        break;
                                    case ItemFooterCommentType.QrCode:
                                        lstData.AddRange(GetPrintQrCodeEscPos(comment.Value));
                                        break;
                                }
                            }
                        }
                        lstData.AddRange(GetCutPapperEscPos());
                        SendEscPos(lstData.ToArray());
                        return;
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Pays a saved order and returns the resulting sale receipt. Unlike CreateSale, every
        /// PrintType except NotPrint, QrPrint included, gets the footer comments and the cut.
        /// </summary>
        public ReceiptSaleInfo PayOrder(PayOrderReqInfo payOrderReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<PayOrderRequestDto>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.rest",
                    ReplyAddress = _replyAddress,
                    Data = Converter.Convert(payOrderReqInfo)
                };
                request.Headers = GetPrinterHeader(payOrderReqInfo.HeaderComments, payOrderReqInfo.PrintType, payOrderReqInfo.Email);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "pay_order");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        
                        var saleObject = JsonConvert.DeserializeObject<MessageDto<SaleDto>>(resData);
                        if (payOrderReqInfo?.PrintType != PrintType.NotPrint)
                        {
                            var lstData = new List<byte>();
                            if (payOrderReqInfo?.FooterComments?.Comments != null)
                            {
                                foreach (var comment in payOrderReqInfo.FooterComments.Comments)
                                {
                                    switch (comment.ItemType)
                                    {
                                        case ItemFooterCommentType.Text:
                                            lstData.AddRange(GetPrintLineEscPos(comment.Value, false));
                                            break;
                                        case ItemFooterCommentType.TextBold:
                                            lstData.AddRange(GetPrintLineEscPos(comment.Value, true));
                                            break;
                                        case ItemFooterCommentType.Code128:
                                            lstData.AddRange(GetPrintCode128BarcodeEscPos(comment.Value));
                                            break;
                                        case ItemFooterCommentType.QrCode:
                                            lstData.AddRange(GetPrintQrCodeEscPos(comment.Value));
                                            break;
                                    }
                                }
                            }
                            lstData.AddRange(GetCutPapperEscPos());
                            SendEscPos(lstData.ToArray());
                        }
                        
                        return Converter.Convert<ReceiptSaleInfo, SaleDto>(ReceiptType.sale, saleObject.Data);
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        public List<string> GetOrders()
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<object>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.rest",
                    ReplyAddress = _replyAddress,
                    Headers = {{"token", _serial}, {"sid", LocalSessionId}, {"action", "get_orders_ids"}}
                };
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        
                        var orderIdsObject = JsonConvert.DeserializeObject<MessageDto<List<string>>>(resData);
                        // Missing Data gives an empty list rather than null.
                        return orderIdsObject?.Data ?? new List<string>();
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        public OrderInfo GetOrder(string orderId)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<string>()
                {
                    Type = Enum.MessageType.send,
                    Address = "ik.service.token.sales.rest",
                    ReplyAddress = _replyAddress,
                    Data = orderId,
                    Headers = {{"token", _serial}, {"sid", LocalSessionId}, {"action", "get_order"}}
                };
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }

            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        
                        var orderObject = JsonConvert.DeserializeObject<MessageDto<OrderDto>>(resData);
                        return Converter.Convert(orderObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Same shape as CreateDeposit on the rollback address: service print, local cut, Converter
        /// mapping with ReceiptType.rollback.
        /// </summary>
        public ReceiptRollbackInfo CreateRollback(NewRollbackReqInfo rollbackReqInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                var request = new MessageDto<NewRollbackRequestDto>();
                request.Type = Enum.MessageType.send;
                request.Address = "ik.service.token.rollback";
                request.ReplyAddress = _replyAddress;
                request.Data = Converter.Convert(rollbackReqInfo);
                request.Headers = GetPrinterHeader(rollbackReqInfo.HeaderComments);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "create_rollback");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var rollbackObject = JsonConvert.DeserializeObject<MessageDto<RollbackDto>>(resData);
                        SendEscPos(GetCutPapperEscPos());
                        return Converter.Convert<ReceiptRollbackInfo, RollbackDto>(ReceiptType.rollback, rollbackObject.Data);
                    }
                }
            }

            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Creates a money-back document. Payments of type other are rewritten as cashless in the
        /// caller's own objects before conversion, so the caller sees that change after the call
        /// returns.
        /// </summary>
        public ReceiptMoneyBackInfo CreateMoneyBack(NewMoneyBackReqInfo moneyBackInfo)
        {
            var httpReq = (HttpWebRequest) WebRequest.Create(_url);
            httpReq.Method = "POST";
            httpReq.ContentType = "application/json";
            using (var streamWriter = new StreamWriter(httpReq.GetRequestStream()))
            {
                foreach (var payment in moneyBackInfo.Payments)
                {
                    if (payment.PaymentType == PaymentType.other)
                    {
                        payment.PaymentType = PaymentType.cashless;
                    }
                }
                var request = new MessageDto<NewMoneyBackRequestDto>();
                request.Type = Enum.MessageType.send;
                request.Address = "ik.service.token.moneyback";
                request.ReplyAddress = _replyAddress;
                request.Data = Converter.Convert(moneyBackInfo);
                request.Headers = GetPrinterHeader(moneyBackInfo.HeaderComments);
                request.Headers.Add("token", _serial);
                request.Headers.Add("sid", LocalSessionId);
                request.Headers.Add("action", "create_money_back");
                var data = JsonConvert.SerializeObject(request);
                streamWriter.Write(data);
            }
            using (var httpResponse = (HttpWebResponse) httpReq.GetResponse())
            {
                if (httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                    {
                        var resData = streamReader.ReadToEnd();
                        ValidateResponseMessage(resData);
                        var moneyBackObject = JsonConvert.DeserializeObject<MessageDto<MoneyBackDto>>(resData);
                        SendEscPos(GetCutPapperEscPos());
                        return Converter.Convert<ReceiptMoneyBackInfo, MoneyBackDto>(ReceiptType.money_back, moneyBackObject.Data);
                    }
                }
            }
            
            throw new Exception(_notRunReq);
        }
        /// <summary>
        /// Searches up to qty receipts of the current shift, newest first, for one whose Extra
        /// equals extra, optionally also of receiptType. Each candidate costs one GetCopyReceipt
        /// call. Example: NextChequeNumber 5 and qty 10 check 4, 3, 2 and 1, then reach 0 and
        /// return null; with qty 2 only 4 and 3 are checked.
        /// </summary>
        public ReceiptInfo<BaseReceiptInfo> FindReceipt(string extra, ReceiptType? receiptType, ushort qty = 10)
        {
            var needReceiptNumber = NextChequeNumber();
            if (needReceiptNumber == 0)
            {
                return null;
            }
            for (uint index = 0; index < qty; index++)
            {
                // Returning at 0 also keeps the uint subtraction from wrapping around on the next
                // index.
                if (needReceiptNumber - 1 - index == 0)
                    return null;
                var receiptInfo = GetCopyReceipt(needReceiptNumber - 1 - index);
                // A null receipt or null Extra matches only when extra itself is null; a type
                // mismatch moves on to the next older receipt.
                if (receiptInfo?.Receipt?.Extra == extra)
                {
                    if (receiptType != null && (receiptInfo == null || receiptInfo.Receipt?.Header?.ReceiptType != receiptType))
                        continue;
                    return receiptInfo;
                }
            }

            return null;
        }
        /// <summary>
        /// Every reply goes through here before its data is read. A reply whose Address is not this
        /// instance's reply GUID is rejected, even when the service reports success. An error reply
        /// becomes a VelleRelKassaException.
        /// </summary>
        private void ValidateResponseMessage(string strMessage)
        {
            var attrs = JsonConvert.DeserializeObject<MessageDto<object>>(strMessage);
            if (attrs?.Address != _replyAddress)
            {
                throw new Exception("Ответ принадлежит другому устройству!");
            }
            if (attrs?.Type == Enum.MessageType.error)
            {
                var errorObject = JsonConvert.DeserializeObject<MessageDto<ErrorDto>>(strMessage);
                var exceptionType = ExceptionType.Unknown;
                try
                {
                    // Enum.Parse throws for a null or unknown error name; the empty catch keeps
                    // ExceptionType.Unknown so the description still reaches the caller.
                    exceptionType = (ExceptionType) System.Enum.Parse(typeof(ExceptionType), errorObject?.Data?.Name);
                }
                catch
                {
                }
                throw new VelleRelKassaException(exceptionType, errorObject?.Data?.Description);
            }
        }
        /// <summary>
        /// Builds the headers that make the service print a document. Cut and feed are turned off
        /// because callers send their own feed and cut afterwards. Print and unlisted types name
        /// the printer, QrPrint names it and adds the qr style, NotPrint names none and adds
        /// printer.dummy. Only Print gets printer.prefix: base64 ESC/POS of style bytes, logo, raw
        /// header bytes and header lines.
        /// </summary>
        private Dictionary<string, string> GetPrinterHeader(HeaderCommentsInfo headerRecInfo, PrintType printType = PrintType.Print, string email = "")
        {
            var header = new Dictionary<string, string>();
            header.Add("printer.cut", "false");
            header.Add("printer.feed", "0");
            header.Add("printer.cp866", $"{CodeTableCp866}");
            header.Add("printer.spl", $"{QtyCharsInLine}");
            // Whitespace-only addresses are dropped, but a kept address is sent untrimmed.
            if (!string.IsNullOrEmpty(email?.Trim()))
            {
                header.Add("dreceipt.emails", email);
            }
            switch (printType)
            {
                case PrintType.QrPrint:
                    if (string.IsNullOrEmpty(Printer?.PrinterName))
                    {
                        header.Add("printer.usb.vendor", Printer?.VendorId);
                        header.Add("printer.usb.product", Printer?.ProductId);
                    }
                    else
                    {
                        header.Add("printer.spool.name", Printer.PrinterName);
                    }
                    header.Add("printer.style", "qr");
                    break;
                case PrintType.NotPrint:
                    header.Add("printer.dummy", "0");
                    break;
                case PrintType.Print:
                    if (string.IsNullOrEmpty(Printer?.PrinterName))
                    {
                        header.Add("printer.usb.vendor", Printer?.VendorId);
                        header.Add("printer.usb.product", Printer?.ProductId);
                    }
                    else
                    {
                        header.Add("printer.spool.name", Printer.PrinterName);
                    }
                    break;
                default:
                    if (string.IsNullOrEmpty(Printer?.PrinterName))
                    {
                        header.Add("printer.usb.vendor", Printer?.VendorId);
                        header.Add("printer.usb.product", Printer?.ProductId);
                    }
                    else
                    {
                        header.Add("printer.spool.name", Printer.PrinterName);
                    }
                    break;
            }

            // The prefix is everything printed above the service's own content; QrPrint and
            // NotPrint get none, so no logo precedes them.
            if (printType == PrintType.Print)
            {
                var headerData = new List<byte>();
                if (IsVerticalСompression)
                {
                    headerData.AddRange(new byte[] {0x1b, 0x33, 0});
                }
                else
                {
                    headerData.AddRange(new byte[] {0x1b, 0x33, 64});
                }
                if (IsHorizontalСompression)
                {
                    headerData.AddRange(new byte[] {0x1b, 0x21, 0x01});
                }
                else
                {
                    headerData.AddRange(new byte[] {0x1b, 0x21, 0x00});
                }
                if (_logoInfo != null)
                {
                    headerData.AddRange(_logoInfo);
                }

                // Raw header bytes come before the header lines, so styles they set apply to those
                // lines as well.
                if (headerRecInfo?.EscPos != null && headerRecInfo.EscPos.Length != 0)
                {
                    headerData.AddRange(headerRecInfo.EscPos);
                }

                if (headerRecInfo?.Headers != null && headerRecInfo.Headers.Count > 0)
                {
                    foreach (var header1 in headerRecInfo.Headers)
                    {
                        switch (header1.ItemType)
                        {
                            case ItemFooterCommentType.Text:
                                headerData.AddRange(GetPrintLineEscPos(header1.Value, false));
                                break;
                            case ItemFooterCommentType.TextBold:
                                headerData.AddRange(GetPrintLineEscPos(header1.Value, true));
                                break;
                            case ItemFooterCommentType.Code128:
                                headerData.AddRange(GetPrintCode128BarcodeEscPos(header1.Value));
                                break;
                            case ItemFooterCommentType.QrCode:
                                headerData.AddRange(GetPrintQrCodeEscPos(header1.Value));
                                break;
                        }
                    }
                }

                if (headerData.Count > 0)
                {
                    // Base64 lets the binary ESC/POS travel inside a string header; the two style
                    // commands alone add 6 bytes.
                    header.Add("printer.prefix", Convert.ToBase64String(headerData.ToArray()));
                }
            }

            return header;
        }
        /// <summary>
        /// Renders one left-aligned cp866 line: ESC a 0, ESC E for bold, the text, LF, and ESC E 0
        /// afterwards when bold was on so later lines print normally. A {bold} marker anywhere
        /// turns bold on and is removed. Text is not shortened here. Example: "Total" without bold
        /// gives 3 + 3 + 5 + 1 = 12 bytes.
        /// </summary>
        private byte[] GetPrintLineEscPos(string text, bool isBold = false)
        {
            var printData = new List<byte>();
            // Empty text becomes one space so the line still feeds paper.
            if (string.IsNullOrEmpty(text))
                text = " ";
            if (text.Contains(@"{bold}"))
            {
                isBold = true;
                text = text.Replace("{bold}", string.Empty);
            }
            // Forces left alignment so the line is not affected by raw bytes that changed
            // alignment earlier.
            printData.AddRange(new byte[] {0x1b, 0x61, 0}); 
            
            if (isBold)
            {
                printData.AddRange(new byte[] {0x1b, 0x45, 1});
            }
            else
            {
                printData.AddRange(new byte[] {0x1b, 0x45, 0});
            }
            var printDataText = new List<byte>();
            printDataText.AddRange(CurrentEncoding.GetBytes(text));
            printDataText.Add(10);
            printData.AddRange(printDataText.ToArray());
            if (isBold)
            {
                printData.AddRange(new byte[] {0x1b, 0x45, 0});
            }

            return printData.ToArray();
        }
        /// <summary>
        /// Places a left and a right part on one line of exactly QtyCharsInLine characters with
        /// spaces between. The right part is cut to QtyCharsInLine - 1 characters, then the left
        /// part so one space remains. At 48, "Milk" and "12.50" get 39 spaces; a 40-character left
        /// part with a 10-character right part is cut to 37, leaving 1 space. {bold} in either part
        /// bolds the whole line.
        /// </summary>
        private byte[] GetPrintLineEscPos(string subStr1, string subStr2, bool isBold = false)
        {
            if (subStr1 == null) subStr1 = string.Empty;
            if (subStr2 == null) subStr2 = string.Empty;
            if (subStr1.Contains(@"{bold}"))
            {
                isBold = true;
                subStr1 = subStr1.Replace("{bold}", string.Empty);
            }
            if (subStr2.Contains(@"{bold}"))
            {
                isBold = true;
                subStr2 = subStr2.Replace("{bold}", string.Empty);
            }
            if (subStr2.Length >= QtyCharsInLine)
            {
                subStr2 = subStr2.Substring(0, QtyCharsInLine - 1);
            }
            if (subStr1.Length + subStr2.Length >= QtyCharsInLine)
            {
                subStr1 = subStr1.Substring(0, QtyCharsInLine - subStr2.Length - 1);
            }

            var value = $@"{subStr1}{new string(' ', QtyCharsInLine - subStr1.Length - subStr2.Length)}{subStr2}";
            
            return GetPrintLineEscPos(value, isBold);
        }
        /// <summary>
        /// Centers text between runs of symbolLine to exactly QtyCharsInLine characters, with any
        /// odd leftover on the right. At 48, "TOTAL" gets 21 symbols on the left and 22 on the
        /// right. Longer text is cut to the line width and gets no symbols.
        /// </summary>
        public byte[] GetPrintLineCenterEscPos(string text, char symbolLine, bool isBold = false)
        {
            if (text == null) text = string.Empty;
            if (text.Contains(@"{bold}"))
            {
                isBold = true;
                text = text.Replace("{bold}", string.Empty);
            }

            if (text.Length > QtyCharsInLine)
            {
                text = text.Substring(0, QtyCharsInLine);
            }

            var value = $@"{new string(symbolLine, (QtyCharsInLine - text.Length) / 2)}{text}{new string(symbolLine, QtyCharsInLine - text.Length - (QtyCharsInLine - text.Length) / 2)}";
            
            return GetPrintLineEscPos(value, isBold);
        }
        /// <summary>
        /// Builds a Code128 barcode: GS w module width, GS h height in dots, ESC a alignment, GS H
        /// position of the readable text, then GS k with the data, and finally ESC a 0 back to
        /// left. The defaults give width 2, 50 dots high, centered, text below. An empty barcode
        /// returns null.
        /// </summary>
        public byte[] GetPrintCode128BarcodeEscPos(string barCode, byte horizontalSize = 2, byte height = 50,byte  printingPosition = 1, byte charPrintPosition = 2)
        {
            if (string.IsNullOrEmpty(barCode)) return null;
            var printData = new List<byte>();
            
            printData.AddRange(new byte[] {0x1D, 0x77, horizontalSize});
            printData.AddRange(new byte[] {0x1D, 0x68, height});
            printData.AddRange(new byte[] {0x1B, 0x61, printingPosition});
            printData.AddRange(new byte[] {0x1D, 0x48, charPrintPosition});
            
            
            var barData = new List<byte>();
            // The data is prefixed with {A, the code set A selector, and n counts those two bytes
            // plus the characters: "12345" gives n = 7.
            barData.AddRange(new byte[]{0x1d, 0x6b, 0x49, (byte)(barCode.Length + 2), 0x7B, 0x41});
            barData.AddRange(Encoding.UTF8.GetBytes(barCode));
            printData.AddRange(barData.ToArray());
            
            printData.AddRange(new byte[] {0x1B, 0x61, 0});
            
            return printData.ToArray();
        }
        /// <summary>
        /// Builds a QR code with the GS ( k functions: select the model, set the module size, store
        /// the data, print it, all between centering and a return to left alignment. The store
        /// command's length is the data length plus its 3 fixed bytes, as pL + 256 * pH: 300 bytes
        /// of UTF-8 give 303, so pH 1 and pL 47. Empty text returns null.
        /// </summary>
        public  byte[] GetPrintQrCodeEscPos(string barCode, byte module = 5, byte printingPosition = 1)
        {
            if (string.IsNullOrEmpty(barCode)) return null;
            var printData = new List<byte>();
            
            var barCodeBytes = Encoding.UTF8.GetBytes(barCode);
            var pH = (barCodeBytes.Length + 3) / 256;
            var pL = (barCodeBytes.Length + 3) % 256;
            
            printData.AddRange(new byte[] {0x1B, 0x61, printingPosition});
            printData.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x04, 0x00, 0x31, 0x41, 0x32, 0x00 });
            printData.AddRange(new byte[] { 0x1D, 0x28, 0x6B, 0x03, 0x00, 0x31, 0x43, module });
            var barData = new List<byte>();
            barData.AddRange(new byte[] {0x1d, 0x28, 0x6B, (byte)pL , (byte)pH, 0x31, 0x50, 0x30});
            barData.AddRange(barCodeBytes);
            printData.AddRange(barData.ToArray());
            printData.AddRange(new byte[] {0x1d, 0x28, 0x6B, 0x03, 0x00, 0x31,  0x51, 0x30});
            printData.AddRange(new byte[] {0x1B, 0x61, 0});

            return printData.ToArray();
        }
        /// <summary>
        /// Feeds QtyLinePapperCut blank lines so the printed text moves out before GS V 0 makes a
        /// full cut. Every print path in this class ends with these bytes.
        /// </summary>
        private byte[] GetCutPapperEscPos()
        {
            var data = new List<byte>();
            for (var i = 0; i < QtyLinePapperCut; i++)
            {
                data.AddRange(GetPrintLineEscPos(" "));
            }
            data.AddRange(new byte[] {0x1d, 0x56, 0});
            return data.ToArray();
        }
        /// <summary>
        /// Sends the cached logo alone, with no feed or cut; nothing is sent when no logo is set.
        /// </summary>
        public void PrintLogo()
        {
            if(_logoInfo != null)
                SendEscPos(_logoInfo);
        }
        /// <summary>
        /// Converts a bitmap to ESC/POS in one of two ways chosen by IsLoadBuferImage. The buffered
        /// path defines a downloaded bit image at the bitmap's own size and prints it centered,
        /// returning null when it needs more than 1536 blocks of 8 x 8 dots. The band path scales
        /// the image to 576 dots wide through GetBitmapData and prints 24-dot ESC * bands. Null
        /// input returns null.
        /// </summary>
        private byte[] GetImageEscPos(Bitmap img)
        {
            if (img == null) return null;
            
            if (IsLoadBuferImage)
            {
                var escPos = new List<byte>();
                var w = img.Width;
                var h = img.Height;
                // Both sides are rounded up to whole bytes: a 100 x 50 image gives xBytes 13 and
                // yBytes 7, 91 blocks and 728 data bytes, and the padding columns 100 to 103 and
                // rows 50 to 55 print white.
                var xBytes = w / 8;
                var yBytes = h / 8;
                if (w % 8 > 0) xBytes++;
                if (h % 8 > 0) yBytes++;

                // The product is the image size in 8 x 8 blocks: 576 x 200 gives 72 x 25 = 1800
                // and is refused, 384 x 200 gives 48 x 25 = 1200 and passes.
                if (xBytes * yBytes > 1536) return null;
                escPos.Add(0x1D);
                escPos.Add(0x2A);
                escPos.Add((byte) xBytes);
                escPos.Add((byte) yBytes);
                // Data goes column by column: the outer counter walks the x position and the inner
                // one walks down the rows, so each column yields yBytes bytes with the top pixel
                // in the high bit, the layout GS * expects.
                for (var y = 0; y <= xBytes * 8 - 1; y++)
                {
                    var buf = 0;
                    var buf2 = 0;
                    for (var x = 0; x <= yBytes * 8 - 1; x++)
                    {
                        int b;
                        if (y < w && x < h)
                        {
                            var px = img.GetPixel(y, x);
                            b = px.ToArgb();
                        }
                        else
                        {
                            b = -1;
                        }

                        // Color.ToArgb of opaque white is -1, so only exactly opaque white and the
                        // padding stay blank; every other colour, light grey included, prints
                        // black.
                        b = (b == -1) ? 0 : 1;
                        buf = (buf * 2) + b;
                        buf2 = buf2 + 1;
                        if (buf2 == 8)
                        {
                            escPos.Add((byte) buf);
                            buf = 0;
                            buf2 = 0;
                        }
                    }

                    if (buf2 != 0)
                    {
                        do
                        {
                            buf = buf * 2;
                            buf2 = buf2 + 1;
                        } while (buf2 != 8);

                        escPos.Add((byte) buf);
                    }
                }
        
                // Center, print the stored image at normal size with GS / 0, then return to left
                // alignment for the text that follows.
                escPos.AddRange(new byte[] {0x1b, 0x61, 0x01});
                escPos.AddRange(new byte[] {0x1D, 0x2F, 0});
                escPos.AddRange(new byte[] {0x1b, 0x61, 0});

                return escPos.ToArray();
            }
            else
            {
                // Each pass writes one ESC * command in mode 33, 24-dot double density, so every
                // column contributes 3 bytes of 8 vertical dots.
                var bmpData = GetBitmapData(img);
                var dots = bmpData.Dots;
                // The width's first two bytes serve as nL and nH on a little-endian machine: 576
                // gives 64 and 2.
                var width = BitConverter.GetBytes(bmpData.Width);
                var offset = 0;
                var stream = new MemoryStream();
                var bw = new BinaryWriter(stream);
                bw.Write(new byte[] {0x1b, 0x33, LineSpacingImage});
                while (offset < bmpData.Height)
                {
                    bw.Write((byte) 0x1b);
                    bw.Write((byte) '*');
                    bw.Write((byte) 33);
                    bw.Write(width[0]);
                    bw.Write(width[1]);
                    for (int x = 0; x < bmpData.Width; ++x)
                    {
                        for (int k = 0; k < 3; ++k)
                        {
                            byte slice = 0;
                            for (int b = 0; b < 8; ++b)
                            {
                                // Row of bit b in slice k of the band starting at offset: offset
                                // 24, k 1 and b 3 give row 35. Rows past the bitmap fall outside
                                // dots and print blank.
                                int y = (((offset / 8) + k) * 8) + b;
                                int i = (y * bmpData.Width) + x;
                                bool v = false;
                                if (i < dots.Length)
                                {
                                    v = dots[i];
                                }
                                // The top dot of each 8-dot slice goes into the most significant
                                // bit.
                                slice |= (byte) ((v ? 1 : 0) << (7 - b));
                            }

                            bw.Write(slice);
                        }
                    }

                    // A 200-row scaled image needs bands at 0, 24 up to 192, nine in all; the last
                    // covers rows 192 to 215, of which 200 to 215 are blank.
                    offset += 24;
                    bw.Write((byte) 0x0A);
                }

                // Restore the line spacing to 30 dots.
                bw.Write(new byte[] {0x1b, 0x33, 0x1e});
                bw.Flush();
                return stream.ToArray();
            }
        }
        /// <summary>
        /// Scales the bitmap to 576 dots wide by nearest-neighbour sampling and thresholds it into
        /// a row-major BitArray where true means a dark dot. Example: 288 x 100 gives scale 2 and a
        /// 576 x 200 grid, each source pixel covering 2 x 2 dots; wider images are shrunk the same
        /// way.
        /// </summary>
        private BitmapData GetBitmapData(Bitmap bmp)
        {
            var threshold = 127;
            var index = 0;
            var scale = 576d / bmp.Width;
            var scaleHeight = (int) (bmp.Height * scale);
            var scaleWidth = (int) (bmp.Width * scale);
            var dimensions = scaleWidth * scaleHeight;
            var dots = new BitArray(dimensions);
            for (var y = 0; y < scaleHeight; y++)
            {
                for (var x = 0; x < scaleWidth; x++)
                {
                    var _x = (int) (x / scale);
                    var _y = (int) (y / scale);
                    var color = bmp.GetPixel(_x, _y);
                    // Weighted luminance 0.3 R + 0.59 G + 0.11 B, and only values below 127 print:
                    // 200, 200, 200 stays blank while 100, 100, 100 prints.
                    var luminance = (int) (color.R * 0.3 + color.G * 0.59 + color.B * 0.11);
                    dots[index] = (luminance < threshold);
                    index++;
                }
            }

            // Height and Width repeat the truncated products used for the grid, so they match the
            // layout of dots that GetImageEscPos indexes.
            return new BitmapData(){Dots = dots, Height = (int) (bmp.Height * scale), Width = (int) (bmp.Width * scale)};
        }

    }
}

/*
 * Runs a TCP server that accepts clients on every IPv4 interface, reads one framed JSON request at
 * a time from each, passes it to RunMethod and writes the serialized response back in the same
 * framing. A frame is UTF-8 text between a 0x02 start byte and a 0x03 end byte. Start must run
 * first: it stores the settings that ReadData and WriteData read for logging, calls Init and
 * begins the accept chain. Stop closes the listener and every tracked client. _sync guards the
 * listener and the shared client list. Each connection is served on the callback thread that
 * accepted it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.Settings;
using QuaneRen.Globals;
using Request = ScoPlugin.Common.BaseTypes.Requests.Request<ScoPlugin.Common.BaseTypes.Requests.Parameters.BaseParams>;
using QuaneRen.MP2003.Globals;
using ScoPlugin.Common.BaseTypes.Response;
using System.Timers;
using ScoPlugin.Common.BaseTypes.Response.Results;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Diagnostics;
using Message = System.Windows.Forms.Message;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager
    {
        #region Поля
        /// <summary>
        /// Listener created by Start and set to null by Stop.
        /// </summary>
        private TcpListener _server;
        /// <summary>
        /// Read by the accept callback; Stop clears it so a pending callback returns without
        /// serving a client.
        /// </summary>
        private bool _isRun;
        /// <summary>
        /// ReadData and WriteData read IsLoging from this, so they need Start to have set it.
        /// </summary>
        private SettingsMain _settingsMain;
        private bool _isEndAgeLimitCheck;
        private bool _isPrintReceiptToQrLink;
        private bool _isAddPackName;
        /// <summary>
        /// Guards Start, Stop and every change to _clients.
        /// </summary>
        private readonly object _sync = new object();
        private readonly object _syncInit = new object();
        private readonly object _syncPayment = new object();
        private List<PaymentTypeInfo> _paymentTypes = new List<PaymentTypeInfo>();
        /// <summary>
        /// Connections currently being served: added on accept, removed when serving ends, closed
        /// by Stop.
        /// </summary>
        private List<TcpClient> _clients = new List<TcpClient>();
        // плагин работает с одним экземпляром сервера, так что допускается хранить cлепок текущего чека внутри сервера (для ускорения работы)
        private DomainCommon _domainCommon;
        private SimpleReceipt _curentReceipt;
        #endregion

        #region Константы

        /// <summary>
        /// Признак того что для чека уже распечатали гарантийный талон 
        /// (что-то вроде чек лупа чтобы  не допустить повторную печать)
        /// </summary>
        private Guid IsPrintedWarranty = new Guid("{6AA8948B-CE71-414B-8476-493CDDFC67F5}");

        #endregion

        #region Методы

        public void Start(SettingsMain settings)
        {
            lock (_sync)
            {
                try
                {
                    _settingsMain = settings; 
                    var isServer = new IPEndPoint(IPAddress.Parse("0.0.0.0"), settings.ServerPort);
                    _server = new TcpListener(isServer);
                    _server.Server.SendTimeout = 30000;
                    _server.Start();
                    SockeHelper.SetKeepAlive(_server.Server, 1000, 10);
                    Init();
                    // Set before the first BeginAcceptTcpClient so that the first callback does
                    // not see false and return early.
                    _isRun = true;
                    // The listener is passed as state, and the callback takes it back from
                    // AsyncState.
                    _server.BeginAcceptTcpClient(OnAcceptTcpClient, _server);
                }
                catch (Exception exc)
                {
                    Stop();
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Can be called repeatedly; once _server is null a later call only clears an empty list.
        /// </summary>
        public void Stop()
        {
            lock (_sync)
            {
                _isRun = false;
                if (_server != null)
                {
                    if (_server.Server != null && _server.Server.Connected)
                    {
                        _server.Server.Disconnect(false);
                    }

                    // After the listener stops, the pending accept callback still runs, but _isRun
                    // is already false, so it returns at once.
                    _server.Stop();
                    _server = null;
                }
                foreach (var client in _clients)
                {
                    // Close errors are swallowed so one broken client does not keep the rest from
                    // being closed.
                    try
                    {
                        client.Close();
                    }
                    catch { }
                }
                _clients.Clear();
            }
        }

        /// <summary>
        /// Each callback re-arms the accept before serving, so another client can connect while
        /// this one is handled. A callback then serves its single client until it disconnects or an
        /// exception ends the loop. Any exception is logged, and the using block closes the client.
        /// </summary>
        private void OnAcceptTcpClient(IAsyncResult result)
        {
            try
            {
                if (!_isRun)
                {
                    return;
                }

                var server = (TcpListener)result.AsyncState;
                if (server == null)
                {
                    return;
                }
                server.BeginAcceptTcpClient(OnAcceptTcpClient, server);

                using (var client = server.EndAcceptTcpClient(result))
                {
                    try
                    {
                        SockeHelper.SetKeepAlive(client.Client, 1000, 10);
                        lock (_sync)
                        {
                            _clients.Add(client);
                        }
                        // Strictly one request then one response per pass, so a client must wait
                        // for each answer before its next frame is processed.
                        while (client.Client.Connected)
                        {
                            var stream = client.GetStream();
                            {
                                var strData = ReadData(stream, client);
                                var req = JsonConvert.DeserializeObject<Request>(strData);
                                var response = RunMethod(req, strData);
                                // The sent text is serialized here, before the image blanking
                                // below, so the client gets full images and only the logged copy
                                // is trimmed.
                                string strSendData = JsonConvert.SerializeObject(response);
                                string strSendLogData = string.Empty;
                                // For these four result types a second serialization is made for
                                // the log, with image data removed.
                                if (response.Method == MethodType.GetQuickSearch && response.Result is GetQuickSearchResult)
                                {
                                    var resultRoolGroups = ((GetQuickSearchResult)response.Result);
                                    SetNullImage(resultRoolGroups?.RootGroup);
                                    response.Result = resultRoolGroups;
                                    strSendLogData = JsonConvert.SerializeObject(response);
                                }
                                else if (response.Method == MethodType.GetInfo && response.Result is GetInfoResult)
                                {
                                    var info = ((GetInfoResult)response.Result);
                                    if (info?.ArtsInfo?.ArtInfo != null)
                                    {
                                        foreach (var art in info.ArtsInfo.ArtInfo)
                                        {
                                            // A non-null image becomes an empty array and a null
                                            // stays null, so the log still shows which items had
                                            // an image, without the bytes.
                                            art.Image = art.Image != null ? new byte[] { } : null;
                                        }
                                    }

                                    response.Result = info;
                                    strSendLogData = JsonConvert.SerializeObject(response);
                                }
                                else if (response.Method == MethodType.GetPackages && response.Result is GetPackagesResult)
                                {
                                    var info = ((GetPackagesResult)response.Result);
                                    if (info?.Packages != null)
                                    {
                                        foreach (var art in info.Packages)
                                        {
                                            art.Image = art.Image != null ? new byte[] { } : null;
                                        }
                                    }

                                    response.Result = info;
                                    strSendLogData = JsonConvert.SerializeObject(response);
                                }
                                else if (response.Method == MethodType.GetCurrentReceipt && response.Result is GetCurrentReceiptResult)
                                {
                                    var info = ((GetCurrentReceiptResult)response.Result);
                                    if (info?.Receipt?.Items != null)
                                    {
                                        foreach (var art in info.Receipt.Items)
                                        {
                                            art.Image = art.Image != null ? new byte[] { } : null;
                                        }
                                    }
                                    response.Result = info;
                                    strSendLogData = JsonConvert.SerializeObject(response);
                                }
                                else
                                {
                                    // For other methods the log gets exactly the text that was
                                    // sent.
                                    strSendLogData = strSendData;
                                }
                                WriteData(stream, strSendData, strSendLogData);
                            }
                        }
                    }
                    finally
                    {
                        // Runs even when reading or dispatch throws, so a failed connection never
                        // stays in _clients.
                        lock (_sync)
                        {
                            _clients.Remove(client);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
            }
        }

        /// <summary>
        /// Reads chunks of up to 65535 bytes until a frame is complete and returns its payload
        /// without the markers. Example: one read of [02 'a' 'b' 03] gives begIndex 0 and endIndex
        /// 3, so 3-0-1 = 2 bytes are copied and the result is "ab". Split over two reads, [02 'a']
        /// copies len-0-1 = 1 byte, then ['b' 03] finds no start, copies endIndex = 1 byte and
        /// returns "ab".
        /// </summary>
        private string ReadData(NetworkStream stream, TcpClient client)
        {
            List<byte> data = new List<byte>();
            var buffer = new byte[65535];
            while (SockeHelper.IsConnected(client.Client))
            {
                var len = stream.Read(buffer, 0, buffer.Length);
                // Only the first 0x02 and the last 0x03 in the bytes just read are used. Anything
                // after that end marker in the same read is dropped.
                var begIndex = Array.IndexOf(buffer, (byte)0x02, 0, len);
                // Searching backwards from len-1 over len bytes covers buffer[0..len-1]. len 0,
                // which a closed peer returns, gives -1 for both indexes, so nothing is added and
                // the loop re-checks the connection.
                var endIndex = len > 0 ? Array.LastIndexOf(buffer, (byte)0x03, len - 1, len) : -1;
                if (begIndex >= 0)
                {
                    if (endIndex >= 0 && endIndex < begIndex)
                    {
                        throw new Exception("Поврежден пакет данных (конец пакета раньше начала)!");
                    }
                    
                    // A new start marker discards any partial payload gathered from earlier reads.
                    data.Clear();
                    if (endIndex >= 0)
                    {
                        var tempData = new byte[endIndex - begIndex - 1];
                        Array.Copy(buffer, begIndex + 1, tempData, 0, tempData.Length);
                        data.AddRange(tempData);
                        var strData = Encoding.UTF8.GetString(data.ToArray());
                        if (_settingsMain.IsLoging)
                        {
                            Log.Write(strData, Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.TCPServer));
                        }
                        return strData;
                    }

                    var tempData1 = new byte[len - begIndex - 1];
                    Array.Copy(buffer, begIndex + 1, tempData1, 0, tempData1.Length);
                    data.AddRange(tempData1);
                }
                else
                {
                    if (endIndex >= 0)
                    {
                        // An end marker with nothing gathered before it ends the connection,
                        // because the exception reaches the accept callback.
                        if (data.Count == 0)
                        {
                            throw new Exception("Поврежден пакет данных (отсутствует начало пакета)!");
                        }

                        var tempData = new byte[endIndex];
                        Array.Copy(buffer, 0, tempData, 0, tempData.Length);
                        data.AddRange(tempData);
                        var strData = Encoding.UTF8.GetString(data.ToArray());
                        if (_settingsMain.IsLoging)
                        {
                            Log.Write(strData, Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.TCPServer));
                        }
                        return strData;
                    }

                    var tempData1 = new byte[len];
                    Array.Copy(buffer, 0, tempData1, 0, tempData1.Length);
                    data.AddRange(tempData1);
                }
            }

            // Empty when the connection drops before a frame is complete.
            return string.Empty;
        }

        /// <summary>
        /// Wraps the payload in 0x02 and 0x03 as ReadData expects. The log gets strLogData, which
        /// may be the trimmed copy rather than the bytes sent.
        /// </summary>
        private void WriteData(NetworkStream stream, string strData, string strLogData)
        {
            stream.WriteByte(0x02);
            byte[] dataBytes = Encoding.UTF8.GetBytes(strData);
            stream.Write(dataBytes, 0, dataBytes.Length);
            stream.WriteByte(0x03);
            if (_settingsMain.IsLoging && !string.IsNullOrEmpty(strLogData))
            {
                Log.Write(strLogData, Log.MessageType.Debug, MPLogInfoHolder.GetLogInfo(LogEventCodes.PDTService.TCPServer));
            }
        }
        #endregion

    }
}

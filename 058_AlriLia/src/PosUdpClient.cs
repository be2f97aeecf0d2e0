/*
 * Sends a transaction request to a POS terminal over UDP and polls it until it gives a final
 * answer, reporting each step through OnAnswer. SendAndReceiveMessage builds a TransactionManager
 * and pings the terminal through CheckConnection. It then sends the command once through
 * ExecuteCommand and, if no final answer came back, loops in WaitResult until Done or Denied
 * arrives. A message handed in through ProcessMessage from a TCP source replaces the next UDP
 * exchange: Send skips sending and Receive converts and returns that message instead. When logging
 * is on, packets and errors are appended to a daily log in the bank folder.
 */
using System;
using System.Net;
using System.Net.Sockets;
using AlriLia.BaseTypes;
using AlriLia.Configuration;
using AlriLia.Events;
using AlriLia.Exceptions;
using UdpMessge = AlriLia.BaseTypes.UdpMessge;

namespace AlriLia
{
    /// <summary>
    /// UDP-клиент для POS-терминала.
    /// </summary>
    public class PosUdpClient
    {
        private readonly int _port;
        /// <summary>
        /// Receive and send timeout in milliseconds, applied to each new socket in Connect; a
        /// receive that runs past it throws SocketException, which drives the reconnect-and-retry
        /// paths.
        /// </summary>
        private readonly int _timeOut;
        /// <summary>
        /// The initial 500 is always overwritten by the configured SendInterval in the constructor;
        /// the value is the pause in milliseconds after every send and after every socket error in
        /// WaitResult.
        /// </summary>
        private readonly int _sendInterval = 500;
        /// <summary>
        /// Attempt limit, enforced only in SCO mode and only in WaitResult's socket-error path.
        /// </summary>
        private readonly int _attemptsCount;
        private readonly IPAddress _ipAddress;
        /// <summary>
        /// Rebuilt on every Connect and overwritten by each Receive(ref) call with the address the
        /// datagram came from.
        /// </summary>
        private IPEndPoint _ipEndPoint;
        /// <summary>
        /// Replaced on every Connect and closed by Disconnect; null until the first
        /// CheckConnection.
        /// </summary>
        private UdpClient _udp;
        
        /// <summary>
        /// State of the current SendAndReceiveMessage call: it builds the ping and request packets,
        /// parses responses, checks their counter and UN, and supplies the Counter value passed to
        /// OnAnswer.
        /// </summary>
        private TransactionManager _transaction;
        private string _bankFolderPath;
        private bool _isLoging;
        private bool _isSco;

        #region Конструкторы

        /// <summary>
        /// Создаёт экземпляр класса.
        /// </summary>
        /// <param name="configuration">Конфигруация.</param>
        public PosUdpClient(PosConfigurationInfo configuration)
        {
            // A null or empty address fails here; a malformed one throws from IPAddress.Parse.
            if (string.IsNullOrEmpty(configuration.IpAddress))
            {
                throw new ArgumentException(nameof(PosConfigurationInfo.IpAddress));
            }

            _ipAddress = IPAddress.Parse(configuration.IpAddress);
            _port = configuration.Port;
            _timeOut = configuration.TimerInterval;
            _sendInterval = configuration.SendInterval;
            _attemptsCount = configuration.AttemptCounts;
            _isLoging = configuration.IsLoging;
            _bankFolderPath = configuration.BankFolderPath;
            _isSco = configuration.IsSco;

            // Old-log cleanup runs once per instance, at construction.
            ClearLog();
        }
        #endregion

        #region Свойства
        /// <summary>
        /// Pending TCP message; while it is non-null, Send sends nothing and the next Receive
        /// consumes it instead of reading the socket.
        /// </summary>
        private byte[] ExternalMessage { get; set; }
        private string LogFileName
        {
            get
            {
                // The folder path is joined without a separator, so _bankFolderPath needs a
                // trailing one; the file name starts with eight date digits, which ClearLog parses
                // back.
                return string.Format("{0}{1:yyyyMMdd}RsData.log", _bankFolderPath, DateTime.Now);
            }
        }
        #endregion

        #region События
        /// <summary>
        /// Событие получения ответа терминала.
        /// </summary>
        public event AnswerHandler OnAnswer;
        #endregion

        #region Внешние методы
        /// <summary>
        /// Read only in WaitResult after a socket error; when true, that error becomes
        /// OperationCancelException. It is reset to false at the start of every
        /// SendAndReceiveMessage.
        /// </summary>
        public bool StopIfTimeOut { get; set; }

        /// <summary>
        /// Обработать сообщение внешнего источника(TCP).
        /// </summary>
        /// <param name="message">Сообщение внешнего источника(TCP).</param>
        public void ProcessMessage(byte[] message)
        {
            // A null or empty message throws; anything else is kept for the next Receive.
            if (message == null || message.Length == 0)
            {
                throw new ArgumentException("Ошибка обработки пакета от внешнего источника(TCP).");
            }
            else
            {
                ExternalMessage = message;
            }
        }

        /// <summary>
        /// Отправить и получить сообщение из POSTerminal.
        /// </summary>
        /// <param name="un">Случайный номер UN</param>
        /// <param name="message">Сообщение.</param>
        /// <returns>Полученное с терминала сообщение.</returns>
        public byte[] SendAndReceiveMessage
            (byte[] un, byte[] message = null)
        {
            // Drops any TCP message left over from an earlier transaction.
            ExternalMessage = null;

            // The UN must be exactly 8 bytes; this check is outside the try, so a null or
            // wrong-length UN is thrown unwrapped and nothing is logged.
            if (un.Length != 8 )
            {
                throw new Exception("УН неверной длины!");
            }

            StopIfTimeOut = false;
            // The transaction must exist before CheckConnection, because the ping packet is built
            // from it.
            _transaction = CreateTransaction(un, message);
            try
            {
                CheckConnection();
                if(OnAnswer!=null)
                    OnAnswer(AnswerActionType.Start, _transaction.Counter);
                // ExecuteCommand returns the answer for Done, Denied or Busy. It returns null for
                // InProgress, for a skipped response or after a socket error, and then polling
                // goes on in WaitResult.
                byte[] result = ExecuteCommand(message);

                if (result == null)
                {
                    result = WaitResult();
                }

                return result;
            }
            catch (CheckConnectionException ex)
            {
                Disconnect();
                LogException(ex);
                throw;
            }
            catch (OperationCancelException ex)
            {
                Disconnect();
                LogException(ex);
                throw;
            }
            catch (Exception ex)
            {
                Disconnect();
                LogException(ex);
                throw new PosUdpException(null, ex);
            }
        }

        /// <summary>
        /// Without a command the transaction holds only the UN. With one, byte 0 becomes uek, bytes
        /// 1–4 become pan and bytes 5–6 become validity, so the command is read as having at least
        /// seven bytes.
        /// </summary>
        private TransactionManager CreateTransaction(byte[] un, byte[] message = null)
        {
            if (message == null)
            {
                return new TransactionManager(un);
            }

            byte uek = message[0];
            byte[] pan = message.SubArray(1, 4);
            byte[] validity = message.SubArray(5, 2);

            return new TransactionManager(un, uek, pan, validity);
        }
        #endregion

        #region Внутренние методы
        /// <summary>
        /// Loops until a Done or Denied answer is returned. Other exits are exceptions: a wrong UN,
        /// an unknown answer type, cancellation through StopIfTimeOut, or the attempt limit in SCO
        /// mode.
        /// </summary>
        private byte[] WaitResult()
        {
            while (true)
            {
                try
                {
                    // With no command the transaction builds the request from its own state; each
                    // pass resends it.
                    Send();

                    UdpMessge.ReceiveMessage response = Receive();

                    // Null means the response failed the counter check; CounterError is reported
                    // and the request is sent again.
                    if (response == null)
                    {
                        if (OnAnswer != null)
                            OnAnswer(AnswerActionType.CounterError, _transaction.Counter);
                        continue;
                    }

                    // The first switch validates the UN and raises events, and the second decides
                    // whether to return; a Busy answer keeps polling here, unlike in
                    // ExecuteCommand.
                    switch (response.Type)
                    {
                        case AnswerType.Busy:
                            if (OnAnswer != null)
                                OnAnswer(AnswerActionType.Busy, _transaction.Counter);
                            break;
                        case AnswerType.InProgress:
                            if (!_transaction.CheckUn(response))
                            {
                                throw new Exception("Ответ содержит неверный UN");
                            }
                            
                            if (OnAnswer != null)
                                OnAnswer(AnswerActionType.InProgress, _transaction.Counter);
                            break;
                        case AnswerType.Denied:
                            if (!_transaction.CheckUn(response))
                            {
                                throw new Exception("Ответ содержит неверный UN");
                            }
                            
                            if (OnAnswer != null)
                                OnAnswer(AnswerActionType.Denied, _transaction.Counter);
                            break;
                        case AnswerType.Done:
                            if (!_transaction.CheckUn(response))
                            {
                                throw new Exception("Ответ содержит неверный UN");
                            }
                            
                            if (OnAnswer != null)
                                OnAnswer(AnswerActionType.Done, _transaction.Counter);
                            break;
                        default:
                            throw new Exception(string.Format("Ошибка ответа терминала. Неизвестный тип ответа [{0}]",
                                (byte)response.Type));
                    }
                    switch (response.Type)
                    {
                        case AnswerType.InProgress:
                        case AnswerType.Busy:
                            break;

                        case AnswerType.Done:
                        case AnswerType.Denied:
                            return response.GetBytes();

                        default:
                            throw new Exception(string.Format("Ошибка ответа терминала. Неизвестный тип ответа [{0}]",
                                (byte)response.Type));
                    }
                }
                catch (SocketException ex)
                {
                    Disconnect();
                    Connect();
                    LogException(ex);
                    System.Threading.Thread.Sleep(_sendInterval);
                    
                    if (StopIfTimeOut)
                    {
                        throw new OperationCancelException();
                    }
                    if (_isSco && _transaction.Counter >= _attemptsCount)
                        throw new Exception(string.Format("Ошибка связи. Превышено количество попыток опроса статуса ({0}).", _attemptsCount));
                    if (OnAnswer != null)
                        OnAnswer(AnswerActionType.TimeOut, _transaction.Counter);
                    continue;
                }
            }
        }

        /// <summary>
        /// Sends the command once and reads a single answer, with UN checks and events the same as
        /// WaitResult.
        /// </summary>
        private byte[] ExecuteCommand(byte[] command)
        {
            try
            {
                Send(command);

                UdpMessge.ReceiveMessage response = Receive();

                if (response == null)
                {
                    if (OnAnswer != null)
                        OnAnswer(AnswerActionType.CounterError, _transaction.Counter);
                    return null;
                }

                switch (response.Type)
                {
                    case AnswerType.Busy:
                        if (OnAnswer != null)
                            OnAnswer(AnswerActionType.Busy, _transaction.Counter);
                        break;
                    case AnswerType.InProgress:
                        if (!_transaction.CheckUn(response))
                        {
                            throw new Exception("Ответ содержит неверный UN");
                        }
                        
                        if (OnAnswer != null)
                            OnAnswer(AnswerActionType.InProgress, _transaction.Counter);
                        break;
                    case AnswerType.Denied:
                        if (!_transaction.CheckUn(response))
                        {
                            throw new Exception("Ответ содержит неверный UN");
                        }
                        
                        if (OnAnswer != null)
                            OnAnswer(AnswerActionType.Denied, _transaction.Counter);
                        break;
                    case AnswerType.Done:
                        if (!_transaction.CheckUn(response))
                        {
                            throw new Exception("Ответ содержит неверный UN");
                        }
                        
                        if (OnAnswer != null)
                            OnAnswer(AnswerActionType.Done, _transaction.Counter);
                        break;
                    default:
                        throw new Exception(string.Format("Ошибка ответа терминала. Неизвестный тип ответа [{0}]", (byte)response.Type));
                }
                // Busy ends the exchange here and its bytes are returned to the caller; only
                // InProgress leads on to polling.
                switch (response.Type)
                {
                    case AnswerType.InProgress:
                        return null;

                    case AnswerType.Done:
                    case AnswerType.Denied:
                    case AnswerType.Busy:
                        return response.GetBytes();

                    default:
                        throw new Exception(string.Format("Ошибка ответа терминала. Неизвестный тип ответа [{0}]",
                            (byte)response.Type));
                }
            }
            catch (SocketException ex)
            {
                Disconnect();
                Connect();
                LogException(ex);
                
                return null;
            }
        }

        private void Send(byte[] message = null)
        {
            // With a pending TCP message nothing is sent, so the following Receive answers from
            // that message.
            if (ExternalMessage != null)
            {
                return;
            }

            UdpMessge.SendMessage requestMessage = _transaction.CreateSendMessage(message);
            byte[] data = requestMessage.GetBytes();

            // Queued datagrams are drained first, so the next receive reads a reply to this packet
            // rather than an older one.
            ClearBuffer();
            _udp.Send(data, data.Length, _ipEndPoint);
            LogSend(data);
            // Fixed pause after every send, before the reply is read.
            System.Threading.Thread.Sleep(_sendInterval);
        }

        private UdpMessge.ReceiveMessage Receive()
        {
            if (ExternalMessage != null)
            {
                // The TCP bytes are converted by the transaction. A null result is logged with an
                // empty converted form and discarded, and the socket is then read as usual.
                UdpMessge.ReceiveMessage response = _transaction.CreateReceiveFromTcp(ExternalMessage);
                if (response != null)
                {
                    LogExternalRead(ExternalMessage, response.GetResource());
                    ExternalMessage = null;
                    return response;
                }
                else
                {
                    LogExternalRead(ExternalMessage, new byte[] { });
                    ExternalMessage = null;
                }
            }

            // Blocks for up to _timeOut; a timeout throws SocketException to the caller's handler.
            byte[] responseData = _udp.Receive(ref _ipEndPoint);
            UdpMessge.ReceiveMessage pos_response = _transaction.CreateReceiveMessage(responseData);

            // A response whose counter fails the check is logged as skipped and returned as null,
            // which callers report as CounterError.
            if (_transaction.CheckCounter(pos_response))
            {
                LogRead(responseData);
                return pos_response;
            }
            else
            {
                LogSkip(responseData);
                return null;
            }
            
        }
        #endregion

        #region Логирование
        /// <summary>
        /// Deletes RsData logs whose first eight name characters, read as yyyyMMdd, fall before
        /// today minus one month. For example, a file from 40 days ago is removed and one from 20
        /// days ago is kept. The catch wraps the whole loop, so one unparsable name silently stops
        /// cleanup of the remaining files.
        /// </summary>
        private void ClearLog()
        {
            if (_isLoging)
            {
                try
                {
                    string[] fileNames = System.IO.Directory.GetFiles(_bankFolderPath, "*RsData.log");
                    DateTime month_ago = DateTime.Now.Date.AddMonths(-1);
                    foreach (string fileName in fileNames)
                    {
                        var fileInfo = new System.IO.FileInfo(fileName);
                        if (DateTime.ParseExact(fileInfo.Name.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture) < month_ago)
                            System.IO.File.Delete(fileName);
                    }
                }
                catch (Exception)
                { }
            }
        }

        /// <summary>
        /// Writes three appends per entry: a label with a millisecond timestamp, the bytes as
        /// dash-separated hex, then a 30-dash divider. Any I/O error is swallowed, so logging never
        /// interrupts an exchange.
        /// </summary>
        private void LogPacakage(byte[] data, string message)
        {
            if (_isLoging)
            {
                try
                {
                    string file = LogFileName;
                    System.IO.File.AppendAllText(file, string.Format("{0} [{1:yyyy.MM.dd HH:mm:ss.fff}]:{2}", message, DateTime.Now, Environment.NewLine));
                    System.IO.File.AppendAllText(file, BitConverter.ToString(data));
                    System.IO.File.AppendAllText(file, Environment.NewLine + new string('-', 30) + Environment.NewLine);
                }
                catch (Exception)
                { }
            }
        }

        private void LogSend(byte[] data)
        {
            LogPacakage(data, "Send info ");
        }

        private void LogSkip(byte[] data)
        {
            LogPacakage(data, "Skip info ");
        }

        private void LogRead(byte[] data)
        {
            LogPacakage(data, "Read info ");
        }

        /// <summary>
        /// Logs the raw TCP bytes first and then the converted form, as two separate entries.
        /// </summary>
        private void LogExternalRead(byte[] data, byte[] reaultdata)
        {
            LogPacakage(data, "ExternalRead(TCP) info ");
            LogPacakage(reaultdata, "External(TCP) convert to info ");
        }

        private void LogException(Exception ex)
        {
            if (_isLoging)
            {
                try
                {
                    string file = LogFileName;
                    System.IO.File.AppendAllText(file, string.Format("Error [{0:yyyy.MM.dd HH:mm:ss.fff}]:{1}", DateTime.Now, Environment.NewLine));
                    System.IO.File.AppendAllText(file, ex.Message);
                    System.IO.File.AppendAllText(file, Environment.NewLine + new string('-', 30) + Environment.NewLine);
                }
                catch (Exception)
                { }
            }
        }


        #endregion

        #region UDP
        
        /// <summary>
        /// Reads and discards every waiting datagram; each read also overwrites _ipEndPoint with
        /// the sender's address.
        /// </summary>
        private void ClearBuffer()
        {
            if(_udp!=null)
            while (_udp?.Available > 0)
            {
                _udp?.Receive(ref _ipEndPoint);
            }
        }

        /// <summary>
        /// Closes any previous socket and creates a fresh one with both timeouts set to _timeOut,
        /// aimed at the configured address and port.
        /// </summary>
        private void Connect()
        {
            Disconnect();
            _ipEndPoint = new IPEndPoint(_ipAddress, _port);
            _udp = new UdpClient
            {
                Client =
                {
                    ReceiveTimeout = _timeOut,
                    SendTimeout = _timeOut
                }
            };
        }

        /// <summary>
        /// Reconnects, sends the transaction's ping and waits for any single reply, whose content
        /// is ignored. A socket error or timeout becomes CheckConnectionException, which
        /// SendAndReceiveMessage rethrows without wrapping.
        /// </summary>
        private void CheckConnection()
        {
            try
            {
                Connect();

                UdpMessge.SendMessage pingMessage = _transaction.CreatePingMessage();
                byte[] data = pingMessage.GetBytes();

                ClearBuffer();
                _udp.Send(data, data.Length, _ipEndPoint);
                _udp.Receive(ref _ipEndPoint);
            }
            catch (SocketException)
            {
                throw new CheckConnectionException();
            }
        }

        /// <summary>
        /// Does nothing when no socket has been created yet.
        /// </summary>
        private void Disconnect()
        {
            _udp?.Close();
        }
        #endregion

    }
}

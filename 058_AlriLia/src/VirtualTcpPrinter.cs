/*
 * Acts as a network printer by listening on a TCP port on all interfaces from a background thread.
 * For each client it collects bytes until the end byte appears, decodes them as Windows-1251,
 * optionally logs the text, and passes it to the print callback. It then answers with the same end
 * byte and closes the connection. Clients are served one at a time. Dispose sets the stop flag and
 * stops the listener, then aborts the thread if it is still running.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using QuaneRen.Globals;

namespace AlriLia
{
	/// <summary>
	/// Виртуальный принтер.
	/// </summary>
	public class VirtualTcpPrinter: IDisposable
	{
        private readonly OnPrintEvent _onPrint;
        private const int BufferSize = 81920;
        /// <summary>
        /// Receive buffer reused for every read; only the listener thread touches it.
        /// </summary>
        private readonly byte[] _buffer = new byte[BufferSize];
        private readonly Encoding _win1251Encoding = Encoding.GetEncoding("windows-1251");
        private readonly Thread _thread;
        /// <summary>
        /// Byte value 4 marks the end of an incoming message and is sent back as the
        /// acknowledgement.
        /// </summary>
        private const byte EndMessageSymbol = 4;
	    private readonly int _port;
	    /// <summary>
	    /// Pause in milliseconds after each socket read, giving the sender time to deliver the rest
	    /// of the message.
	    /// </summary>
	    private readonly int _virtualPrinterTimeout;
        private string _bankFolderPath;
        private bool _isLoging;
        private bool _stop;
        private TcpListener _listener;
		
		/// <summary>
		/// Создаёт экземпляр класса.
		/// </summary>
		/// <param name="method">Метод-обработчих печати.</param>
		/// <param name="port">Порт.</param>
		/// <param name="virtualPrinterTimeout">Задержка перед началом чтения сообщения из сокета.</param>
        /// <param name="isLoging">Логирование.</param>
        /// <param name="path">Путь к папке с логами.</param>
        public VirtualTcpPrinter(OnPrintEvent method, int port, int virtualPrinterTimeout, bool isLoging, string path)
        {
            _onPrint  = method;
			_port = port;
		    _virtualPrinterTimeout = virtualPrinterTimeout;
            _isLoging = isLoging;
            _bankFolderPath = path;
		
            ClearLog();
			_thread = new Thread(Run)
			{
				IsBackground = true,
				Name = "VirtualTCPPrinter"
			};

			_thread.Start();
		}

        private void Run()
        {
            try
            {
                var rawData = new List<byte>(100);

                // Address 0 means every local interface.
                _listener = new TcpListener(new IPAddress(0), _port);
                _listener.Start();
                while (!_stop)
                {
                    try
                    {
                        Socket client = _listener.AcceptSocket();
                        rawData.Clear();
                        bool closed = false;
                        // Reads until the end byte appears anywhere in the collected data; that
                        // byte and anything after it in the same read stay in the decoded text. A
                        // read of zero bytes means the peer closed, and that data is dropped
                        // without calling the callback.
                        do
                        {
                            int readed = client.Receive(_buffer);
                            if (readed == 0)
                            {
                                closed = true;
                                break;
                            }
                            for (int i = 0; i < readed; i++)
                            {
                                rawData.Add(_buffer[i]);
                            }

                            Thread.Sleep(_virtualPrinterTimeout);
                        } while (!rawData.Contains(EndMessageSymbol));

                        if (closed)
                        {
                            client.Close();
                            continue;
                        }

                        string message = _win1251Encoding.GetString(rawData.ToArray());
                            
                        if (_isLoging)
                        {
                            try
                            {
                                string file = LogFileName;
                                File.AppendAllText(file, string.Format("Check info [{0:yyyy.MM.dd HH:mm:ss.fff}]:{1}", DateTime.Now, Environment.NewLine));
                                File.AppendAllText(file, message);
                                File.AppendAllText(file, Environment.NewLine + Environment.NewLine + Environment.NewLine);
                            }
                            catch (Exception)
                            { }
                        }
                      
                        // The callback runs on the listener thread before the acknowledgement, so
                        // the client waits until it returns.
                        _onPrint(message);
                        CloseClientSession(client);
                    }
                    catch (Exception e)
                    { Log.Write(e, this); }
                }
            }
            catch (ThreadAbortException)
            { }
		}

        private void CloseClientSession(Socket client)
        {
            client.Send(new[] { EndMessageSymbol });
            client.Close();
        }

        private void Abort()
        {
            _thread.Abort("Exit");
            _thread.Join();
        }

        /// <summary>
        /// Освобождение ресурсов.
        /// </summary>
        public void Dispose()
        {
            try
            {
                // Setting the flag before stopping the listener makes the loop exit after the
                // resulting Accept error instead of accepting again. If the listener was not yet
                // created, the error is swallowed.
                _stop = true;
                _listener.Stop();
            }
            catch (Exception)
            {
            }

            try
            {
                // The thread is aborted only in the Running state, and Join waits for it to
                // finish.
                if (_thread?.ThreadState == ThreadState.Running)
                {
                    Abort();
                }
            }
            catch (Exception)
            {
            }
        }

        #region Логирование
        /// <summary>
        /// Same pruning as the UDP client log: VirtualPrinter logs dated more than a month before
        /// today are deleted, and any error stops the cleanup silently.
        /// </summary>
        private void ClearLog()
        {
            if (_isLoging)
            {
                try
                {
                    string[] fileNames = Directory.GetFiles(_bankFolderPath, "*VirtualPrinter.log");
                    DateTime month_ago = DateTime.Now.Date.AddMonths(-1);
                    foreach (string fileName in fileNames)
                    {
                        var fileInfo = new FileInfo(fileName);
                        if (DateTime.ParseExact(fileInfo.Name.Substring(0, 8), "yyyyMMdd", System.Globalization.CultureInfo.CurrentCulture) < month_ago)
                            File.Delete(fileName);
                    }
                }
                catch (Exception)
                { }
            }
        }

        private string LogFileName
        {
            get
            {
                // The path is joined without a separator, so it needs a trailing one.
                return string.Format("{0}{1:yyyyMMdd}VirtualPrinter.log", _bankFolderPath, DateTime.Now);
            }
        }
        #endregion

        /// <summary>
        /// Событие печати.
        /// </summary>
        /// <param name="str">Строка печати.</param>
        public delegate void OnPrintEvent(string str);
	}
}

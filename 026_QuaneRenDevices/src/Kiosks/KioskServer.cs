/*
 * Serves kiosks over TCP. Open starts a listener and a background accept thread, and each accepted
 * connection gets its own background thread. That thread reads STX/ETX frames, raises Scanned,
 * RequestBasketSum or ClearBasket, and writes back exactly one reply frame. The listener and
 * client list are shared under guard, and the volatile closing flag marks socket errors as coming
 * from Close. All events run on these worker threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using QuaneRen.Globals;

namespace QuaneRen.Devices.Kiosks
{
	/// <summary>
	/// Киоск-сервер по TCP (драйвер вида DeviceType.Kiosk). Киоск шлёт кадры STX тело ETX, тело в
	/// UTF-8, поля разделены FS (0x1C):
	///   S FS штрихкод [FS колонок FS строк] - штрихкод (размер табло киоска) -> ответ службы;
	///   B - сумма корзины -> SumInfo;
	///   C - очистить корзину -> пустой ответ.
	/// Ответ - один кадр STX текст ETX (строки текста разделены так, как их разделила служба).
	/// Станция киоска - его IP-адрес.
	/// </summary>
	public class KioskServer : IKioskServer
	{
		public const byte STX = 0x02;
		public const byte ETX = 0x03;
		public const char FS = '\x1C';
		/// <summary>
		/// Limit on body bytes between STX and ETX; a longer frame ends the connection through
		/// ClientLoop's outer catch.
		/// </summary>
		private const int MaxFrameLength = 4096;

		private readonly object guard = new object();
		private readonly List<TcpClient> clients = new List<TcpClient>();
		private TcpListener listener;
		private Thread acceptThread;
		/// <summary>
		/// Read without the lock by the accept and client threads when they decide whether to
		/// report an error.
		/// </summary>
		private volatile bool closing;
		private bool serverBasketMode;
		private Parameter[] parameters = new Parameter[0];

		public event EventHandler<KioskScannedEventArgs> Scanned;
		public event EventHandler<KioskSumEventArgs> RequestBasketSum;
		public event EventHandler<KioskClearBasketEventArgs> ClearBasket;
		public event EventHandler<KioskConnectedEventArgs> Connected;
		public event EventHandler<KioskDisconnectedEventArgs> Disconnected;
		public event EventHandler<KioskErrorEventArgs> Error;
		public event EventHandler<KioskServerShutdownEventArgs> ServerShutdown;

		#region IDevice
		public string DeviceName
		{
			get { return "KioskServer"; }
		}

		public string DeviceFriendlyName
		{
			get { return "Киоск-сервер (TCP)"; }
		}

		public Port DefaultPort
		{
			get { return new Port(PortType.TCPIPPort, 9103, "127.0.0.1"); }
		}

		public PortType[] PortTypes
		{
			get { return new PortType[] { PortType.TCPIPPort }; }
		}

		public Parameter[] Parameters
		{
			get { return parameters; }
			set { parameters = value ?? new Parameter[0]; }
		}

		public Parameter[] GetParameters(PortType portType)
		{
			return parameters;
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return new Parameter[0];
		}

		public bool IsPortSupported(PortType portType)
		{
			return portType == PortType.TCPIPPort;
		}

		/// <summary>
		/// Слушает адрес и номер порта (пустой адрес - все адреса).
		/// </summary>
		public void Open(Port port)
		{
			lock (guard)
			{
				if (IsOpened)
					throw new DeviceException("Киоск-сервер уже открыт");
				if (port == null || !IsPortSupported(port.Type))
					throw new DeviceException("Киоск-сервер работает только по TCP/IP");

				IPAddress address = string.IsNullOrEmpty(port.IPAddress) ? IPAddress.Any : IPAddress.Parse(port.IPAddress);
				// Reset before the new thread starts, so reopening after Close does not make the
				// new accept loop quit at once.
				closing = false;
				listener = new TcpListener(address, port.Number);
				listener.Start();
				acceptThread = new Thread(AcceptLoop);
				acceptThread.IsBackground = true;
				acceptThread.Name = "KioskServer";
				// The loop gets its own listener reference, so later it can tell whether the field
				// still points to it.
				acceptThread.Start(listener);
			}
		}

		public void Close()
		{
			lock (guard)
			{
				if (listener == null)
					return;
				// Set before Stop, because Stop makes the blocked AcceptTcpClient throw and the
				// loop must treat that as a normal shutdown.
				closing = true;
				listener.Stop();
				listener = null;
				// Closing a client socket breaks its blocked read, so that ClientLoop ends without
				// raising Error or Disconnected.
				foreach (TcpClient client in clients)
				{
					try
					{
						client.Close();
					}
					catch (Exception)
					{
					}
				}
				clients.Clear();
			}
			// Raised outside the lock, with false and no exception, unlike the accept-failure
			// path.
			OnServerShutdown(new KioskServerShutdownEventArgs(false, null));
		}

		public bool IsOpened
		{
			get
			{
				lock (guard)
				{
					return listener != null;
				}
			}
		}
		#endregion

		public bool IsServerBasketMode
		{
			get { return serverBasketMode; }
			set { serverBasketMode = value; }
		}

		/// <summary>Номер порта, который слушает сервер (при номере 0 - выданный системой).</summary>
		public int LocalPort
		{
			get
			{
				lock (guard)
				{
					return listener == null ? 0 : ((IPEndPoint)listener.LocalEndpoint).Port;
				}
			}
		}

		private void AcceptLoop(object state)
		{
			TcpListener server = (TcpListener)state;
			try
			{
				while (true)
				{
					TcpClient client = server.AcceptTcpClient();
					lock (guard)
					{
						if (closing)
						{
							client.Close();
							return;
						}
						clients.Add(client);
					}
					Thread thread = new Thread(ClientLoop);
					thread.IsBackground = true;
					thread.Start(client);
				}
			}
			catch (Exception ex)
			{
				if (closing)
					return;
				lock (guard)
				{
					// Clears the field only if it still holds this listener, so a listener from a
					// later Open is kept; IsOpened then returns false.
					if (listener == server)
						listener = null;
				}
				OnServerShutdown(new KioskServerShutdownEventArgs(true, ex));
			}
		}

		private void ClientLoop(object state)
		{
			TcpClient client = (TcpClient)state;
			// The station ID is the remote IP address only, so kiosks behind one address share an
			// ID.
			string stationID = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
			Raise(Connected, new KioskConnectedEventArgs(stationID));
			try
			{
				NetworkStream stream = client.GetStream();
				string body;
				while ((body = ReadFrame(stream)) != null)
				{
					string answer;
					try
					{
						// Only a KioskPacketException from a bad request gets an empty reply and
						// keeps the connection. Exceptions from event handlers or I/O end it
						// through the outer catch.
						answer = Dispatch(stationID, body);
					}
					catch (KioskPacketException ex)
					{
						Raise(Error, new KioskErrorEventArgs(stationID, ex));
						answer = "";
					}
					WriteFrame(stream, answer);
				}
			}
			catch (Exception ex)
			{
				if (!closing)
					Raise(Error, new KioskErrorEventArgs(stationID, ex));
			}
			finally
			{
				// Runs on every exit path; Disconnected is raised only when the server is not
				// closing.
				lock (guard)
				{
					clients.Remove(client);
				}
				client.Close();
				if (!closing)
					Raise(Disconnected, new KioskDisconnectedEventArgs(stationID));
			}
		}

		/// <summary>Запрос киоска -> ответ службы.</summary>
		private string Dispatch(string stationID, string body)
		{
			// Example: S FS 123 FS 20 FS 4 splits into four fields, giving barcode 123, 20 columns
			// and 4 lines.
			string[] fields = body.Split(FS);
			switch (fields[0])
			{
				case "S":
					// Only two or four fields are accepted, so a size needs both columns and
					// lines.
					if (fields.Length != 2 && fields.Length != 4)
						throw new KioskPacketException("Неверный кадр штрихкода: " + body);
					int? columns = fields.Length == 4 ? ParseSize(fields[2]) : null;
					int? lines = fields.Length == 4 ? ParseSize(fields[3]) : null;
					KioskScannedEventArgs scanned = new KioskScannedEventArgs(stationID, fields[1], columns, lines);
					Raise(Scanned, scanned);
					// A handler fills HostResponse; with no handler or no answer, the kiosk gets
					// an empty frame.
					return scanned.HostResponse ?? "";
				case "B":
					KioskSumEventArgs sum = new KioskSumEventArgs(stationID);
					Raise(RequestBasketSum, sum);
					return sum.SumInfo ?? "";
				case "C":
					Raise(ClearBasket, new KioskClearBasketEventArgs(stationID));
					return "";
				default:
					throw new KioskPacketException("Неизвестный запрос киоска: " + body);
			}
		}

		private static int? ParseSize(string value)
		{
			int size;
			if (!int.TryParse(value, out size) || size <= 0)
				throw new KioskPacketException("Неверный размер табло: " + value);
			return size;
		}

		/// <summary>Тело следующего кадра; null - киоск закрыл соединение.</summary>
		private static string ReadFrame(Stream stream)
		{
			int b;
			do
			{
				b = stream.ReadByte();
				if (b < 0)
					return null;
			}
			while (b != STX);

			MemoryStream body = new MemoryStream();
			while ((b = stream.ReadByte()) != ETX)
			{
				// End of stream inside a frame drops the partial body.
				if (b < 0)
					return null;
				// Checked before writing, so a body of exactly MaxFrameLength bytes is still
				// accepted.
				if (body.Length >= MaxFrameLength)
					throw new KioskPacketException("Кадр киоска длиннее " + MaxFrameLength + " байт");
				body.WriteByte((byte)b);
			}
			// The body is decoded only once complete, so a multibyte character is never split.
			// UTF-8 continuation bytes are at least 0x80, so they never match STX or ETX.
			return Encoding.UTF8.GetString(body.ToArray());
		}

		private static void WriteFrame(Stream stream, string text)
		{
			byte[] body = Encoding.UTF8.GetBytes(text);
			byte[] frame = new byte[body.Length + 2];
			frame[0] = STX;
			Array.Copy(body, 0, frame, 1, body.Length);
			frame[frame.Length - 1] = ETX;
			stream.Write(frame, 0, frame.Length);
			stream.Flush();
		}

		private void OnServerShutdown(KioskServerShutdownEventArgs args)
		{
			Raise(ServerShutdown, args);
		}

		private void Raise<T>(EventHandler<T> handler, T args) where T : EventArgs
		{
			// The handler arrives as a parameter, so the null check and the call use the same
			// snapshot; handlers run synchronously on the calling thread.
			if (handler != null)
				handler(this, args);
		}
	}
}

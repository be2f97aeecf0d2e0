// The driver of the tariff relay stand-in (RelayBoard): a tariffication device whose channels "1".."N" are switched
// by "ON n" / "OFF n" / "RESET" lines over TCP (port: ETHERNET, its number and IP address).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.MobileDataServer.Service.Tariffication;

namespace TariffRelay
{
	public class TariffRelayDriver : ITarifficationDevice
	{
		/// <summary>Key of the parameter: number of channels.</summary>
		public const int ChannelCountKey = 1;
		private const int timeout = 5000;

		private Parameter[] parameters = CreateParameters();
		private TcpClient client;
		private StreamReader reader;
		private StreamWriter writer;

		private static Parameter[] CreateParameters()
		{
			return new Parameter[] { new Parameter(ChannelCountKey, 8, 1, 64, "Число каналов") };
		}

		public string DeviceName
		{
			get { return "TariffRelay"; }
		}

		public string DeviceFriendlyName
		{
			get { return "Реле тарификации (стенд)"; }
		}

		public Port DefaultPort
		{
			get { return new Port(PortType.ETHERNET, 7010, "127.0.0.1"); }
		}

		public PortType[] PortTypes
		{
			get { return new PortType[] { PortType.ETHERNET }; }
		}

		public Parameter[] Parameters
		{
			get { return parameters; }
			set { parameters = value == null || value.Length == 0 ? CreateParameters() : value; }
		}

		public Parameter[] GetParameters(PortType portType)
		{
			return parameters;
		}

		public Parameter[] GetDefaultParameters(PortType portType)
		{
			return CreateParameters();
		}

		public bool IsPortSupported(PortType portType)
		{
			return portType == PortType.ETHERNET;
		}

		public string[] ChannelNames
		{
			get
			{
				string[] names = new string[parameters[0].IntValue];
				for (int i = 0; i < names.Length; i++)
					names[i] = (i + 1).ToString();
				return names;
			}
		}

		public bool IsOpened
		{
			get { return client != null; }
		}

		public void Open(Port port)
		{
			if (!IsPortSupported(port.Type))
				throw new DeviceException("Порт " + port + " не поддерживается");
			try
			{
				client = new TcpClient(port.IPAddress.Length > 0 ? port.IPAddress : "127.0.0.1", port.Number);
				client.ReceiveTimeout = client.SendTimeout = timeout;
				NetworkStream stream = client.GetStream();
				reader = new StreamReader(stream, Encoding.ASCII);
				writer = new StreamWriter(stream, Encoding.ASCII);
				writer.NewLine = "\n";
				writer.AutoFlush = true;
			}
			catch (SocketException ex)
			{
				client = null;
				throw new DeviceException("Реле на " + port + " недоступно: " + ex.Message, ex);
			}
		}

		public void Close()
		{
			if (client != null)
				client.Close();
			client = null;
		}

		public void Reset()
		{
			Send("RESET");
		}

		public void Start(string channelName)
		{
			Send("ON " + channelName);
		}

		public void Stop(string channelName)
		{
			Send("OFF " + channelName);
		}

		private void Send(string command)
		{
			if (client == null)
				throw new DeviceException("Реле не открыто");
			string answer;
			try
			{
				writer.WriteLine(command);
				answer = reader.ReadLine();
			}
			catch (IOException ex)
			{
				throw new DeviceException("Реле не отвечает: " + ex.Message, ex);
			}
			if (answer != "OK")
				throw new DeviceException("Реле: " + (answer ?? "связь разорвана"));
		}
	}
}

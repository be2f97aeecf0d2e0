// The driver of the gate stand-in (Turnstile): an IGateDevice whose gate is opened and closed by "OPEN" / "CLOSE"
// lines over TCP (port: ETHERNET, its number and IP address); parameter 1 is how long the gate stays open (ms).
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using QuaneRen.Devices;
using QuaneRen.Devices.ActionDevices;
using QuaneRen.Globals;

namespace GateStandIn
{
	public class GateStandInDriver : IGateDevice
	{
		/// <summary>Key of the parameter: how long the gate stays open, ms.</summary>
		public const int OpenTimeoutKey = 1;
		private const int timeout = 5000;

		private Parameter[] parameters = CreateParameters();
		private TcpClient client;
		private StreamReader reader;
		private StreamWriter writer;

		private static Parameter[] CreateParameters()
		{
			return new Parameter[] { new Parameter(OpenTimeoutKey, 5000, 100, 600000, "Время открытия, мс") };
		}

		public string DeviceName
		{
			get { return "GateStandIn"; }
		}

		public string DeviceFriendlyName
		{
			get { return "Турникет (стенд)"; }
		}

		public Port DefaultPort
		{
			get { return new Port(PortType.ETHERNET, 7020, "127.0.0.1"); }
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

		public int GateOpenTimeout
		{
			get { return parameters[0].IntValue; }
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
				throw new DeviceException("Турникет на " + port + " недоступен: " + ex.Message, ex);
			}
		}

		public void Close()
		{
			if (client != null)
				client.Close();
			client = null;
		}

		public void SendOpen()
		{
			Send("OPEN");
		}

		public void SendClose()
		{
			Send("CLOSE");
		}

		public void SendOpenAndClose()
		{
			SendOpenAndClose(GateOpenTimeout);
		}

		public void SendOpenAndClose(int time)
		{
			Send("OPEN " + time);
		}

		private void Send(string command)
		{
			if (client == null)
				throw new DeviceException("Турникет не открыт");
			string answer;
			try
			{
				writer.WriteLine(command);
				answer = reader.ReadLine();
			}
			catch (IOException ex)
			{
				throw new DeviceException("Турникет не отвечает: " + ex.Message, ex);
			}
			if (answer != "OK")
				throw new DeviceException("Турникет: " + (answer ?? "связь разорвана"));
		}
	}
}

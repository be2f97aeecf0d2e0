using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

using QuaneRen.MP2003.MobileDataServer.Devices.IO.Device;
using QuaneRen.MP2003.MobileDataServer.Devices.IO.SocketDevice;

namespace QuaneRen.MP2003.MobileDataServer.Devices.IO.IrDADevice
{
	/// <summary>
	/// An IrDA connection to a device: accepted by an IrDAServer, or made by Connect to the
	/// service name of its Params on the first device in range (device ID 0). Linux has no IrDA
	/// sockets: Connect ends in IrDADeviceException there.
	/// </summary>
	public class IrDAClient : DeviceClient
	{
		private const int deviceIDSize = 4;

		/// <summary>Which IrDA service a client connects to.</summary>
		public class Params : DeviceClient.ParamsBase
		{
			private string serviceName;

			public Params(string serviceName)
				: base(DeviceTypeEnum.eIrda)
			{
				this.serviceName = serviceName;
			}

			public string ServiceName
			{
				get { return this.serviceName; }
			}
		}

		private readonly object guard = new object();
		private readonly string serviceName;
		private Socket socket;
		private SocketDeviceStream stream;

		public IrDAClient(Params connectParams)
		{
			this.serviceName = connectParams.ServiceName;
		}

		/// <summary>A client of a connection accepted by a server of the service.</summary>
		public IrDAClient(Socket socket, string serviceName)
		{
			this.socket = socket;
			this.serviceName = serviceName;
			this.IsConnected = true;
		}

		public override void Connect()
		{
			lock (this.guard)
			{
				if (this.IsConnected)
				{
					throw new IrDADeviceException(CultureStrings.ClientIsConnected);
				}
				IrDAEndPoint endPoint = new IrDAEndPoint(new byte[deviceIDSize], this.serviceName);
				Socket s = null;
				try
				{
					s = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.IP);
					s.Connect(endPoint);
				}
				catch (SocketException ex)
				{
					if (s != null)
					{
						s.Close();
					}
					throw new IrDADeviceException(ex.Message, ex);
				}
				this.socket = s;
				this.stream = null;
				this.IsConnected = true;
			}
		}

		public override DeviceStream GetStream()
		{
			lock (this.guard)
			{
				CheckConnected();
				if (this.stream == null)
				{
					this.stream = new SocketDeviceStream(this.socket);
				}
				return this.stream;
			}
		}

		public override void Close()
		{
			lock (this.guard)
			{
				if (this.stream != null)
				{
					this.stream.Close();
					this.stream = null;
				}
				else if (this.socket != null)
				{
					this.socket.Close();
				}
				this.socket = null;
				this.IsConnected = false;
			}
		}

		public override string GetState()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(CultureStrings.DeviceType);
			sb.Append(CultureStrings.IrDAPort);
			sb.Append(" ");
			sb.Append(CultureStrings.Service);
			sb.Append(this.serviceName);
			return sb.ToString();
		}

		public override DeviceTypeEnum DeviceType
		{
			get { return DeviceTypeEnum.eIrda; }
		}
	}
}

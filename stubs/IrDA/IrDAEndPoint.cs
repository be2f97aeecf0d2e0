// Stand-in for System.Net.IrDAEndPoint (System.Net.IrDA.dll): an IrDA end point, a device ID of four bytes and
// a service name, serialised as a SOCKADDR_IRDA (family, device ID, service name of at most 24 characters).
using System.Net.Sockets;
using System.Text;

namespace System.Net
{
	public class IrDAEndPoint : EndPoint
	{
		private const int deviceIdSize = 4;
		private const int serviceNameSize = 25;
		private const int addressSize = 2 + deviceIdSize + serviceNameSize;

		private byte[] deviceID;
		private string serviceName;

		public IrDAEndPoint(byte[] irdaDeviceID, string serviceName)
		{
			this.DeviceID = irdaDeviceID;
			this.ServiceName = serviceName;
		}

		public override AddressFamily AddressFamily
		{
			get { return AddressFamily.Irda; }
		}

		public byte[] DeviceID
		{
			get { return this.deviceID; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (value.Length != deviceIdSize)
					throw new ArgumentException("An IrDA device ID has " + deviceIdSize + " bytes.");
				this.deviceID = value;
			}
		}

		public string ServiceName
		{
			get { return this.serviceName; }
			set
			{
				if (value == null)
					throw new ArgumentNullException("value");
				if (Encoding.ASCII.GetByteCount(value) >= serviceNameSize)
					throw new ArgumentException("An IrDA service name has at most " + (serviceNameSize - 1) + " characters.");
				this.serviceName = value;
			}
		}

		public override SocketAddress Serialize()
		{
			SocketAddress address = new SocketAddress(AddressFamily.Irda, addressSize);
			for (int i = 0; i < deviceIdSize; i++)
				address[2 + i] = this.deviceID[i];
			byte[] name = Encoding.ASCII.GetBytes(this.serviceName);
			for (int i = 0; i < name.Length; i++)
				address[2 + deviceIdSize + i] = name[i];
			return address;
		}

		public override EndPoint Create(SocketAddress socketAddress)
		{
			if (socketAddress.Family != AddressFamily.Irda || socketAddress.Size < addressSize)
				throw new ArgumentException("Not an IrDA address.");
			byte[] id = new byte[deviceIdSize];
			for (int i = 0; i < deviceIdSize; i++)
				id[i] = socketAddress[2 + i];
			StringBuilder name = new StringBuilder();
			for (int i = 2 + deviceIdSize; i < addressSize && socketAddress[i] != 0; i++)
				name.Append((char)socketAddress[i]);
			return new IrDAEndPoint(id, name.ToString());
		}

		public override string ToString()
		{
			return BitConverter.ToString(this.deviceID) + ":" + this.serviceName;
		}
	}
}

/*
 * Event data for one packet from a U3 device: the sender's IP address string, its client number,
 * the operation type and the payload bytes. All four are stored as passed, and Data returns the
 * same array, so a handler that changes it affects the other handlers.
 */
using System;

namespace QuaneRen.Devices.U3
{
	/// <summary>
	/// Пакет от устройства U3.
	/// </summary>
	public class U3PacketEventArgs : EventArgs
	{
		private readonly string ipAddress;
		private readonly ushort clientID;
		private readonly OPType opType;
		private readonly byte[] data;

		public U3PacketEventArgs(string ipAddress, ushort clientID, OPType opType, byte[] data)
		{
			this.ipAddress = ipAddress;
			this.clientID = clientID;
			this.opType = opType;
			this.data = data;
		}

		/// <summary>Адрес, с которого подключено устройство.</summary>
		public string IPAddress
		{
			get { return ipAddress; }
		}

		/// <summary>Номер устройства.</summary>
		public ushort ClientID
		{
			get { return clientID; }
		}

		public OPType OPType
		{
			get { return opType; }
		}

		public byte[] Data
		{
			get { return data; }
		}
	}
}

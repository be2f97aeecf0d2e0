using System;

namespace QuaneRen.Devices
{
	/// <summary>
	/// Порт, через который открывается устройство: тип, номер и адрес.
	/// Для сетевых портов адрес - IP-адрес или имя узла, номер - номер TCP/UDP порта.
	/// Для последовательных портов номер - номер COM порта, а непустой адрес - имя порта в системе
	/// (например, /dev/ttyS0 или /dev/pts/3), которое тогда заменяет COMn.
	/// </summary>
	[Serializable]
	public class Port
	{
		private readonly PortType type;
		private readonly int number;
		private readonly string ipAddress;

		/// <summary>Порт не задан (PortType.None).</summary>
		public Port() : this(PortType.None, 0, String.Empty)
		{
		}

		public Port(PortType type) : this(type, 0, String.Empty)
		{
		}

		public Port(PortType type, int number) : this(type, number, String.Empty)
		{
		}

		public Port(PortType type, int number, string ipAddress)
		{
			this.type = type;
			this.number = number;
			this.ipAddress = ipAddress == null ? String.Empty : ipAddress;
		}

		public PortType Type
		{
			get { return type; }
		}

		public int Number
		{
			get { return number; }
		}

		/// <summary>
		/// Адрес сетевого порта; для последовательного порта - имя порта в системе, если задано.
		/// </summary>
		public string IPAddress
		{
			get { return ipAddress; }
		}

		#region Сравнение
		/// <summary>Порты равны, когда совпадают тип, номер и адрес.</summary>
		public override bool Equals(object obj)
		{
			Port port = obj as Port;
			if (port == null)
			{
				return false;
			}
			return type == port.type && number == port.number && ipAddress == port.ipAddress;
		}

		public override int GetHashCode()
		{
			return ((int)type * 397) ^ number ^ ipAddress.GetHashCode();
		}

		public static bool operator ==(Port p1, Port p2)
		{
			if (object.ReferenceEquals(p1, null))
			{
				return object.ReferenceEquals(p2, null);
			}
			return p1.Equals(p2);
		}

		public static bool operator !=(Port p1, Port p2)
		{
			return !(p1 == p2);
		}
		#endregion

		/// <summary>
		/// Имя порта: COMn (или заданное имя последовательного порта), LPTn, адрес:порт для сети,
		/// иначе имя типа.
		/// </summary>
		public override string ToString()
		{
			switch (type)
			{
				case PortType.COM:
					return ipAddress.Length > 0 ? ipAddress : "COM" + number.ToString();
				case PortType.LPT:
					return "LPT" + number.ToString();
				case PortType.ETHERNET:
					return ipAddress + ":" + number.ToString();
				case PortType.VIRTUAL:
				case PortType.USB:
					return type.ToString() + number.ToString();
				default:
					return type.ToString();
			}
		}
	}
}

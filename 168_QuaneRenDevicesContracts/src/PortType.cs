namespace QuaneRen.Devices
{
	/// <summary>
	/// Тип порта устройства. Имена, которыми драйверы называют один и тот же вид порта, имеют одно
	/// значение. Первые шесть значений совпадают с QuaneRen.Devices.IO.PortType.
	/// </summary>
	public enum PortType
	{
		None = 0,
		Null = None,

		/// <summary>Последовательный порт: COMn или путь устройства (/dev/ttyS0, /dev/pts/3).</summary>
		COM = 1,
		Com = COM,
		ComPort = COM,
		Serial = COM,

		LPT = 2,

		KEYBOARD = 3,
		Keyboard = KEYBOARD,

		/// <summary>Сетевое подключение по адресу и номеру порта.</summary>
		ETHERNET = 4,
		Ethernet = ETHERNET,
		Network = ETHERNET,
		Net = ETHERNET,
		Tcp = ETHERNET,
		TCP = ETHERNET,
		TCPIP = ETHERNET,
		TCP_IP = ETHERNET,
		TcpIpPort = ETHERNET,
		TCPIPPort = ETHERNET,
		IP = ETHERNET,
		IPPort = ETHERNET,
		NetTCP = ETHERNET,
		WiFi = ETHERNET,

		VIRTUAL = 5,
		Virtual = VIRTUAL,
		VirtualPort = VIRTUAL,

		USB = 6,
		Usb = USB,

		Printer = 7,
		Remote = 8,
		RawSerial = 9,
		Included = 10,
		SerialMod = 11,
		SerialVP = 12,
		Modem = 13,
		CashDesk = 14,
		Bank = 15,
		Other = 16,
		Simulation = 17,
		SocialCardReader = 18
	}
}

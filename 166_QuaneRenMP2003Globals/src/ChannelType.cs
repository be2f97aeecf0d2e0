using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Канал связи служб обмена (сервер данных, памп, уведомления), а также тип порта весов.
	/// Синонимы (TCP/IP по сети) имеют одно значение.
	/// </summary>
	public enum ChannelType
	{
		/// <summary>TCP/IP по локальной сети</summary>
		Tcp = 0,
		TcpIP = Tcp,
		TCPIP = Tcp,
		Ip = Tcp,
		Net = Tcp,
		/// <summary>Коммутируемое соединение (RAS)</summary>
		RAS = 1,
		/// <summary>HTTP</summary>
		Http = 2,
		/// <summary>Межпроцессный канал на одной машине</summary>
		IPC = 3,
		/// <summary>Последовательный порт</summary>
		COM = 4,
		/// <summary>Локальная сеть (TCP/IP): 089 отличает ее от IP-адреса только в журнале</summary>
		Lan = 5,
	}
}

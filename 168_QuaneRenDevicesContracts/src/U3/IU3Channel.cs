using System;

namespace QuaneRen.Devices.U3
{
	/// <summary>
	/// Канал к устройствам U3 (преобразователям COM - TCP/IP), которые подключаются к серверу и
	/// различаются номером клиента.
	/// </summary>
	public interface IU3Channel
	{
		/// <summary>Пакет от устройства (любого клиента).</summary>
		event EventHandler<U3PacketEventArgs> PacketReceived;

		event EventHandler<U3ConnectEventArgs> ClientConnected;

		event EventHandler<U3ConnectEventArgs> ClientDisconnected;

		/// <summary>Передать данные в порт устройства clientID. false - не отправлено.</summary>
		bool SendTXD(ushort clientID, byte[] data);

		/// <summary>Передать байт на 8-битную шину устройства clientID (линии управления).</summary>
		bool SendBus8(ushort clientID, byte data);
	}
}

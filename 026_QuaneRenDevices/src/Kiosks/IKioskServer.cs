using System;

namespace QuaneRen.Devices.Kiosks
{
	/// <summary>
	/// Киоск-сервер: принимает подключения киосков (прайс-чекеров) и передаёт службе их запросы
	/// событиями; ответ службы (HostResponse, SumInfo) уходит киоску. Станция киоска - его адрес.
	/// </summary>
	public interface IKioskServer : IDevice
	{
		/// <summary>Корзина киоска ведётся на сервере (киоск сам сумм не считает).</summary>
		bool IsServerBasketMode { get; set; }

		/// <summary>Киоск прислал штрихкод.</summary>
		event EventHandler<KioskScannedEventArgs> Scanned;

		/// <summary>Киоск просит сумму корзины.</summary>
		event EventHandler<KioskSumEventArgs> RequestBasketSum;

		/// <summary>Киоск просит очистить корзину.</summary>
		event EventHandler<KioskClearBasketEventArgs> ClearBasket;

		event EventHandler<KioskConnectedEventArgs> Connected;

		event EventHandler<KioskDisconnectedEventArgs> Disconnected;

		/// <summary>Ошибка обмена с одним киоском; сервер продолжает работу.</summary>
		event EventHandler<KioskErrorEventArgs> Error;

		/// <summary>Сервер остановлен: закрыт (IsError = false) или упал.</summary>
		event EventHandler<KioskServerShutdownEventArgs> ServerShutdown;
	}
}

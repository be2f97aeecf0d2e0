using System.Collections.Generic;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Удалённый сервис ресторана (публикуется под
	/// <see cref="ServiceInterfaceNames.RestaurantService"/>): заказы по столикам и блокировка
	/// столиков кассами.
	/// </summary>
	public interface IRestaurantService
	{
		/// <summary>Запущен ли сервис.</summary>
		bool IsRunning();

		/// <summary>Проверка связи.</summary>
		void Ping();

		/// <summary>
		/// Сохраняет заказ и возвращает его номер; releaseBlock снимает блокировку столика
		/// кассой cashDeskId.
		/// </summary>
		int SaveOrder(int cashDeskId, Order order, bool releaseBlock);

		/// <summary>Удаляет заказ.</summary>
		void DeleteOrder(int cashDeskId, Order order);

		/// <summary>Снимает блокировку столика, поставленную кассой cashDeskId.</summary>
		void ReleaseBlock(int cashDeskId, int hallId, int placeId);

		/// <summary>Снимает блокировку столика, какая бы касса её ни поставила.</summary>
		void ReleaseBlock(int hallId, int placeId);

		/// <summary>Заказы столика.</summary>
		Order[] GetOrders(int cashDeskId, int hallId, int placeId);

		/// <summary>Заказ столика по номеру.</summary>
		Order GetOrder(int cashDeskId, int hallId, int placeId, int orderNumber);

		/// <summary>Состояния столиков зала, по номеру столика.</summary>
		Dictionary<int, PlaceStatus> GetPlacesStatus(int cashDeskId, int hallId);

		/// <summary>Следующий свободный номер заказа.</summary>
		int GetNextOrderNum();
	}
}

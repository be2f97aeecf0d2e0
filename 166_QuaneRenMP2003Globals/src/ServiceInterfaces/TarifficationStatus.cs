namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Состояние сеанса тарификации. Значения хранятся в базе (поле статуса сеанса), поэтому
	/// менять их нельзя.
	/// </summary>
	public enum TarifficationStatus
	{
		/// <summary>Идёт тарификация.</summary>
		Tarifficate = 0,

		/// <summary>Сеанс активен; то же, что <see cref="Tarifficate"/>.</summary>
		SessionActive = Tarifficate,

		/// <summary>Тарификация приостановлена.</summary>
		Paused = 1,

		/// <summary>Сеанс закрыт.</summary>
		Closed = 2,

		/// <summary>Сеанс завершён; то же, что <see cref="Closed"/>.</summary>
		SessionEnd = Closed,

		/// <summary>Сеанс с таким идентификатором не найден (в базе не хранится).</summary>
		SessionNotFound = 3
	}
}

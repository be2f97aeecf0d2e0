namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Состояние столика, которое сервис ресторана отдаёт кассам.
	/// </summary>
	public enum PlaceStatus
	{
		/// <summary>Столик свободен.</summary>
		Free = 0,

		/// <summary>Столик заблокирован другой кассой.</summary>
		Blocked = 1,

		/// <summary>То же, что <see cref="Blocked"/>.</summary>
		Locked = Blocked,

		/// <summary>На столике есть незакрытые заказы.</summary>
		Unreleased = 2,

		/// <summary>То же, что <see cref="Unreleased"/>.</summary>
		Ordered = Unreleased
	}
}

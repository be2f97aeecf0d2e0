namespace QuaneRen.MP2003.Globals.Tariffication
{
	/// <summary>
	/// Состояние паузы сеанса тарификации, как оно хранится в базе (поле активности паузы).
	/// </summary>
	public enum TarifficationPauseStatus
	{
		/// <summary>Пауза закончена.</summary>
		Inactive = 0,

		/// <summary>Пауза идёт.</summary>
		Active = 1
	}
}

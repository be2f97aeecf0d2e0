using System;

namespace QuaneRen.MP2003.Globals.ServiceInterfaces
{
	/// <summary>
	/// Удалённый сервис тарификации (публикуется под
	/// <see cref="ServiceInterfaceNames.TarifficationService"/>).
	/// </summary>
	public interface ITarifService
	{
		/// <summary>Начинает сеанс тарификации для места placeNumber зала hallId.</summary>
		void Start(Guid session, int hallId, int placeNumber);

		/// <summary>Завершает сеанс.</summary>
		TarifficationInfo Stop(Guid session);

		/// <summary>Приостанавливает сеанс (или снимает паузу).</summary>
		TarifficationInfo Pause(Guid session);

		/// <summary>Состояние сеанса.</summary>
		TarifficationInfo GetTarifficationInfo(Guid session);
	}
}

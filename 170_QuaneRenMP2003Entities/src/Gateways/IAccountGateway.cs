using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Счета клиентов (хранит их процессинговый центр).
	/// </summary>
	public interface IAccountGateway
	{
		/// <summary>
		/// Новый, ещё не открытый счёт клиента.
		/// </summary>
		Account CreateNew(int clientID, bool isLocal);
	}
}

using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Значения полей анкет в локальной базе.
	/// </summary>
	public interface ILocalClientFormResultItemsGateway
	{
		void Save(ClientFormResultItems clientFormResultItems);
	}
}

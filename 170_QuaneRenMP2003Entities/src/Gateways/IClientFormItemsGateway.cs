using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Элементы анкеты клиента.
	/// </summary>
	public interface IClientFormItemsGateway
	{
		ClientFormItems[] Load(int clientFormID);
	}
}

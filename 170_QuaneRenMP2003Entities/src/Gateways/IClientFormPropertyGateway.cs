using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Заполненные свойства анкеты клиента.
	/// </summary>
	public interface IClientFormPropertyGateway
	{
		ClientFormProperty[] Load(int clientID, int clientFormID);
	}
}

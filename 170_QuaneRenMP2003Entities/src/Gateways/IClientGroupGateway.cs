using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Группы клиентов.
	/// </summary>
	public interface IClientGroupGateway
	{
		ClientGroup[] LoadAll();
	}
}

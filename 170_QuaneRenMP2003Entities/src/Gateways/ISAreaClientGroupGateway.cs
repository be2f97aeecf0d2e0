using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Группы клиентов торговой точки.
	/// </summary>
	public interface ISAreaClientGroupGateway
	{
		SAreaClientGroup Load(int sareaID, int clientGroupID);
	}
}

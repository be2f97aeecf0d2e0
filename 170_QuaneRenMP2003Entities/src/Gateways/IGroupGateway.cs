using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Товарные группы.
	/// </summary>
	public interface IGroupGateway
	{
		Group[] LoadAllGroups();

		Group LoadById(int id);
	}
}

using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Единицы измерения.
	/// </summary>
	public interface IUnitGateway
	{
		Unit Load(int unitID);
	}
}

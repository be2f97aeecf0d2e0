using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Торговые точки уровня цен.
	/// </summary>
	public interface ISAreaPrcGateway
	{
		SAreaPrc[] Load(int prcLevelID);
	}
}

using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Торговые точки.
	/// </summary>
	public interface ISAreaGateway
	{
		SArea Load(int sareaID);
	}
}

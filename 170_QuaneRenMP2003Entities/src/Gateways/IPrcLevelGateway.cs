using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Уровни цен.
	/// </summary>
	public interface IPrcLevelGateway
	{
		PrcLevel Load(int prcLevelID);
	}
}

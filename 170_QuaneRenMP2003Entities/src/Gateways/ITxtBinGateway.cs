using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Текстовые справочники торговой точки.
	/// </summary>
	public interface ITxtBinGateway
	{
		TxtBin[] Load(int sareaID, TxtBinCls txtBinCls);
	}
}

using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Дополнительные группы товаров.
	/// </summary>
	public interface IExtGroupGateway
	{
		ExtGroup Load(int extGroupID);
	}
}

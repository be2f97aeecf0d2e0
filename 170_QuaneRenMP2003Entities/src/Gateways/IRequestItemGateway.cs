using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Параметры запросов.
	/// </summary>
	public interface IRequestItemGateway
	{
		void Save(RequestItem requestItem);
	}
}

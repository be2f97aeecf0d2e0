using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Дополнительная информация о продажах.
	/// </summary>
	public interface ISalesExtGateway
	{
		void Save(SalesExt salesExt);
	}
}

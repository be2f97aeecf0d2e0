using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Налоговые группы с их налогами.
	/// </summary>
	public interface ITaxGroupGateway
	{
		TaxGroup[] LoadAll();

		TaxGroup Load(int taxGroupId);
	}
}

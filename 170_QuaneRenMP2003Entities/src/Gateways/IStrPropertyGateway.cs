using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Строковые свойства группы свойств.
	/// </summary>
	public interface IStrPropertyGateway
	{
		StringPropertyDictionary Load(int propertyGrpId);
	}
}

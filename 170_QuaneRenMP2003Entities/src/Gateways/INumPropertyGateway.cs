using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Числовые свойства группы свойств.
	/// </summary>
	public interface INumPropertyGateway
	{
		NumberPropertyDictionary Load(int propertyGrpId);
	}
}

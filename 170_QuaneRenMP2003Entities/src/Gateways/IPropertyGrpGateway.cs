using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.Gateways
{
	/// <summary>
	/// Группы свойств со всеми их свойствами.
	/// </summary>
	public interface IPropertyGrpGateway
	{
		PropertyGrp Load(int propertyGrpID);
	}
}

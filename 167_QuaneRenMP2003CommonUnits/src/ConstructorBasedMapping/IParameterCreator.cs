using System.Data;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators
{
	/// <summary>
	/// Строит значение одного параметра конструктора из строки таблицы.
	/// </summary>
	public interface IParameterCreator
	{
		object CreateParameter(DataRow row);
	}
}

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping
{
	/// <summary>
	/// Тип, к которому SingleFieldParameterCreator приводит значение поля.
	/// </summary>
	public enum DataType
	{
		Int32,
		DateTime
	}
}

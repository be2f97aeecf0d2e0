namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters
{
	/// <summary>
	/// Преобразование значения поля до его приведения к типу параметра.
	/// </summary>
	public abstract class CustomConverter
	{
		public abstract object Convert(object value);
	}
}

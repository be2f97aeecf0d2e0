namespace QuaneRen.MP2003.CommonUnits.EntityBase
{
	/// <summary>
	/// Сравнение объектов по содержимому, а не по ссылке.
	/// </summary>
	public interface IEquatableByContent<T>
	{
		/// <summary>
		/// true, если target не null и все значимые поля совпадают.
		/// </summary>
		bool EqualsByContent(T target);
	}
}

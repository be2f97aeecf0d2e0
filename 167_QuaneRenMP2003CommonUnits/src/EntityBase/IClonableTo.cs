namespace QuaneRen.MP2003.CommonUnits.EntityBase
{
	/// <summary>
	/// Копирование содержимого объекта в уже существующий объект того же типа.
	/// После CloneTo(target) вызов EqualsByContent(target) должен давать true.
	/// </summary>
	public interface IClonableTo<T> : IEquatableByContent<T>
	{
		/// <summary>
		/// Переписывает содержимое этого объекта в target.
		/// </summary>
		void CloneTo(T target);
	}
}

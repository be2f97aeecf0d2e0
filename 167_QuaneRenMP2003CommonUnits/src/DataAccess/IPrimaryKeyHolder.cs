namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Выдача новых значений первичных ключей.
	/// </summary>
	public interface IPrimaryKeyHolder
	{
		/// <summary>
		/// Резервирует и возвращает следующий ключ поля fieldName таблицы tableName.
		/// </summary>
		int ReservePK(string tableName, string fieldName);
	}
}

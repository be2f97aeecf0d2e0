using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits
{
	/// <summary>
	/// Выполнение подготовленных запросов (PrepQuery) на открытом соединении.
	/// </summary>
	public interface ISqlExecutor
	{
		/// <summary>
		/// Возвращает все строки, которые выбирает запрос.
		/// </summary>
		DataTable ExecSql(PrepQuery query);

		/// <summary>
		/// Возвращает не более topCount строк; 0 - все строки.
		/// </summary>
		DataTable ExecSql(PrepQuery query, int topCount);

		/// <summary>
		/// Выполняет запрос без выборки и возвращает число затронутых строк.
		/// </summary>
		int ExecNonQuery(PrepQuery query);

		/// <summary>
		/// Возвращает первое поле первой строки выборки (null, если строк нет).
		/// </summary>
		object GetScalar(PrepQuery query);
	}
}

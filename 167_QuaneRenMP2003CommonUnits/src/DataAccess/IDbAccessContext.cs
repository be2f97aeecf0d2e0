using System;
using System.Data;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Контекст работы с базой: все запросы вложенных контекстов одного менеджера идут
	/// в одной транзакции, которая завершается при освобождении внешнего контекста.
	/// </summary>
	public interface IDbAccessContext : ISqlExecutor, IDisposable
	{
		/// <summary>
		/// Если true, транзакция внешнего контекста при освобождении откатывается,
		/// иначе фиксируется.
		/// </summary>
		bool NeedToRollback
		{
			get;
			set;
		}

		/// <summary>
		/// Записывает строки таблицы в одноименную таблицу базы.
		/// </summary>
		int UpdateDir(DataTable table);

		/// <summary>
		/// Резервирует следующий ключ через хранителя ключей менеджера (вне транзакции контекста).
		/// </summary>
		int ReservePK(string tableName, string fieldName);
	}
}

using System.Collections;
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Соединение с базой данных, через которое работают контексты DbContextManager.
	/// </summary>
	public interface IDataProvider : IConnectionManager, ISqlExecutor
	{
		/// <summary>
		/// Параметры подключения в виде, который принимает MPBaseMediator.Open
		/// (ключи DBConst); null - параметры из файла настроек программы.
		/// </summary>
		Hashtable ConnectionParameters
		{
			get;
			set;
		}

		/// <summary>
		/// true, пока открыта транзакция.
		/// </summary>
		bool InTransaction
		{
			get;
		}

		void BeginTransaction();

		void Commit();

		void Rollback();

		/// <summary>
		/// Записывает строки таблицы в одноименную таблицу базы: новые добавляет,
		/// существующие (по первичному ключу) обновляет.
		/// </summary>
		int UpdateDir(DataTable table);
	}
}

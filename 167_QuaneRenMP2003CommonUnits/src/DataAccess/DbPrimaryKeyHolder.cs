using System.Collections;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Выдает ключи из таблицы PKHOLDER через собственное соединение, открываемое на время
	/// одного резервирования. Поэтому ключ можно получить и внутри открытой транзакции
	/// контекста, а выданный ключ не возвращается при ее откате.
	/// </summary>
	public class DbPrimaryKeyHolder : IPrimaryKeyHolder
	{
		private Hashtable connectionParameters;

		/// <param name="connectionParameters">Параметры подключения (ключи DBConst); null -
		/// параметры из файла настроек программы.</param>
		public DbPrimaryKeyHolder(Hashtable connectionParameters)
		{
			this.connectionParameters = connectionParameters;
		}

		/// <exception cref="MPDataProviderException">Ключ не выдан (нет строки в PKHOLDER,
		/// нет соединения).</exception>
		public int ReservePK(string tableName, string fieldName)
		{
			MPBaseMediator dataBase = new MPBaseMediator();
			try
			{
				dataBase.Open(connectionParameters, true, false);
				return dataBase.ReservePK(tableName, fieldName);
			}
			catch (MPDbException ex)
			{
				throw new MPDataProviderException(ex.Message, ex);
			}
			finally
			{
				dataBase.Close();
			}
		}

		/// <summary>
		/// Выравнивает PKHOLDER по наибольшим ключам таблиц.
		/// </summary>
		public void SyncKeys()
		{
			MPBaseMediator dataBase = new MPBaseMediator();
			try
			{
				dataBase.Open(connectionParameters, true, false);
				dataBase.SyncKeys();
			}
			finally
			{
				dataBase.Close();
			}
		}
	}
}

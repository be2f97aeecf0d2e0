using System;

using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Entities.RequestEntities;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.SAMRequestService.RequestImplementation;

namespace QuaneRen.MP2003.SAMRequestService.SupportServices
{
	/// <summary>
	/// Работа с номерами обновлений таблиц.
	/// </summary>
	public class DataPumpDbExecutor
	{
		/// <summary>
		/// Менеджер контекста.
		/// </summary>
		private IDbContextManager contextManager;

		/// <summary>
		/// Конструктор.
		/// </summary>
		/// <param name="contextManager">Кантекст.</param>
		public DataPumpDbExecutor(IDbContextManager contextManager)
		{
			if (contextManager == null)
			{
				throw new ArgumentNullException("contextManager");
			}
			this.contextManager = contextManager;
		}



		/// <summary>
		/// Возвращает актуальный номер обновления для указанной таблицы.
		/// </summary>
		/// <param name="tableName">Имя таблицы.</param>
		/// <returns>Актуальный номер обновления.</returns>
		public int GetCurrentValue(string tableName)
		{
			// Runs in this instance's context manager; see the static overload for the rules.
			return GetCurrentValue(tableName, contextManager);
		}

		/// <summary>
		/// Обновляет информацию о номере обновления для указанной таблицы.
		/// </summary>
		/// <param name="tableName">Имя таблицы.</param>
		public void Update(string tableName)
		{
			Update(tableName, contextManager);
		}

		/// <summary>
		/// Обновляет информацию о номере обновления для указанной таблицы и возвращает новый номер.
		/// </summary>
		/// <param name="tableName">Имя таблицы.</param>
		/// <returns>Новый номер обновления.</returns>
		public int GetUpdatedValue(string tableName)
		{
			return GetUpdatedValue(tableName, contextManager);
		}



		/// <summary>
		/// Возвращает актуальный номер обновления для указанной таблицы.
		/// </summary>
		/// <param name="tableName">Имя таблицы.</param>
		/// <param name="contextManager">Менеджер контекста, в контексте которого следует выполнить запрос.</param>
		/// <returns>Актуальный номер обновления.</returns>
		public static int GetCurrentValue(string tableName, IDbContextManager contextManager)
		{
			// A null or empty table name, or a null context manager, throws before any query runs.
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			if (tableName == string.Empty)
			{
				throw new ArgumentException(CultureStrings.DataPumpTableNameEmptyString);
			}
			if (contextManager == null)
			{
				throw new ArgumentNullException("contextManager");
			}

			string sqlText = string.Format(
				"SELECT {0} FROM {1} WHERE {2}={3}{2}",
				SyncConst.DataPump.RecordNum,
				SyncConst.DataPump.TableName,
				SyncConst.DataPump.DirName,
				QueryParam.ParamsPref);
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(
				SyncConst.DataPump.TableName,
				SyncConst.DataPump.DirName,
				SyncConst.DataPump.DirName,
				tableName));
			PrepQuery sqlText2pr = new PrepQuery(sqlText, parameters);

			using (IDbAccessContext ctx = contextManager.CreateContext())
			{
				// Reads the counter row whose directory name equals tableName; a missing row
				// throws rather than returning zero.
				object result = ctx.GetScalar(sqlText2pr);
				if (result == null)
				{
					throw new ArgumentException(String.Format(CultureStrings.DataPumpRecordAbsence, tableName));
				}
				// The scalar is cast directly to int, so the counter column must hold an int
				// value.
				return (int)result;
			}
		}

		/// <summary>
		/// Обновляет информацию о номере обновления для указанной таблицы.
		/// </summary>
		/// <param name="tableName">Имя таблицы.</param>
		/// <param name="contextManager">Менеджер контекста, в контексте которого следует выполнить запрос.</param>
		public static void Update(string tableName, IDbContextManager contextManager)
		{
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			if (tableName == string.Empty)
			{
				throw new ArgumentException(CultureStrings.DataPumpTableNameEmptyString);
			}
			if (contextManager == null)
			{
				throw new ArgumentNullException("contextManager");
			}

			// The increment happens in the database itself, so it does not depend on a value read
			// earlier.
			string sqlText = string.Format(
				"UPDATE {0} SET {1} = {1} + 1 WHERE {2}={3}{2}",
				SyncConst.DataPump.TableName,
				SyncConst.DataPump.RecordNum,
				SyncConst.DataPump.DirName,
				QueryParam.ParamsPref);
			QueryParamCollection parameters = new QueryParamCollection();
			parameters.Add(new QueryParam(
				SyncConst.DataPump.TableName,
				SyncConst.DataPump.DirName,
				SyncConst.DataPump.DirName,
				tableName));
			PrepQuery sqlText2pr = new PrepQuery(sqlText, parameters);

			using (IDbAccessContext ctx = contextManager.CreateContext())
			{
				// Updates no row when no counter exists for the table; nothing here reports that.
				ctx.ExecNonQuery(sqlText2pr);
			}
		}

		/// <summary>
		/// Обновляет информацию о номере обновления для указанной таблицы и возвращает новый номер.
		/// </summary>
		/// <param name="tableName">Имя таблицы.</param>
		/// <param name="contextManager">Менеджер контекста.</param>
		/// <returns>Новый номер обновления.</returns>
		public static int GetUpdatedValue(string tableName, IDbContextManager contextManager)
		{
			int result;
			// Increment then read inside one outer context, so the value returned is the counter
			// after this call's increment, e.g. 41 becomes 42 and 42 is returned.
			using (contextManager.CreateContext())
			{
				Update(tableName, contextManager);
				result = GetCurrentValue(tableName, contextManager);
			}
			return result;
		}
		
	}
}

using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// База исполнителей запросов к одной таблице. Каждый вызов идет в своем контексте
	/// менеджера (вложенном, если контекст уже открыт).
	/// </summary>
	public abstract class DbExecutor
	{
		private IDbContextManager contextManager;
		private bool loadDeletedRecords;

		/// <param name="loadDeletedRecords">false - ExecSql добавляет к условию отбор
		/// неудаленных записей (DELFLAG = 0).</param>
		protected DbExecutor(IDbContextManager contextManager, bool loadDeletedRecords)
		{
			if (contextManager == null)
			{
				throw new ArgumentNullException("contextManager");
			}
			this.contextManager = contextManager;
			this.loadDeletedRecords = loadDeletedRecords;
		}

		protected IDbContextManager ContextManager
		{
			get
			{
				return contextManager;
			}
		}

		/// <summary>
		/// Выборка sqlCommand (SELECT без WHERE) с условием sqlWhere (без слова WHERE; пустое -
		/// без условия).
		/// </summary>
		protected DataTable ExecSql(string sqlCommand, string sqlWhere, QueryParamCollection parameters)
		{
			return ExecSql(sqlCommand, sqlWhere, parameters, 0);
		}

		/// <summary>
		/// То же, но не более topCount строк (0 - все). Если удаленные записи не загружаются,
		/// к условию через AND добавляется DELFLAG = 0 (параметром).
		/// </summary>
		protected DataTable ExecSql(string sqlCommand, string sqlWhere, QueryParamCollection parameters, int topCount)
		{
			string condition = sqlWhere == null ? string.Empty : sqlWhere.Trim();
			if (!loadDeletedRecords)
			{
				string delFlagCondition = string.Format("{0} = {1}{0}", DataMapperHelper.DelFlag, QueryParam.ParamsPref);
				condition = condition.Length == 0 ? delFlagCondition : "(" + condition + ") AND " + delFlagCondition;

				QueryParam delFlagParam = new QueryParam(null, DataMapperHelper.DelFlag, DataMapperHelper.DelFlag, 0);
				delFlagParam.DbType = DbType.Int32;
				parameters.Add(delFlagParam);
			}

			string sql = condition.Length == 0 ? sqlCommand : sqlCommand + " WHERE " + condition;
			PrepQuery query = new PrepQuery(sql, parameters);

			using (IDbAccessContext context = contextManager.CreateContext())
			{
				return context.ExecSql(query, topCount);
			}
		}

		/// <summary>
		/// Записывает строки таблицы (имя таблицы - имя таблицы базы): новые добавляются,
		/// существующие по первичному ключу обновляются.
		/// </summary>
		public void Save(DataTable table)
		{
			using (IDbAccessContext context = contextManager.CreateContext())
			{
				context.UpdateDir(table);
			}
		}
	}
}

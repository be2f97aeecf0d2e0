/*
 * Base for the cash desk gateways: each Select or Execute opens its own context from the context
 * manager, runs one prepared query and disposes the context, so separate calls are not grouped
 * together. Params turns flat field/value pairs into named parameters. The static converters map
 * database values to dates, ints and decimals, and treat NULL as zero or as the minimum date.
 */
using System;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.CommonUnits.GatewayManagement;
using QuaneRen.MP2003.CommonUnits.Permissions;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// База шлюзов кассы: запросы с параметрами в контексте менеджера, даты в формате yyyyMMddHHmmss.
	/// </summary>
	public abstract class PCashDbGateway : BaseDbGateway
	{
		public const string DateTimeFormat = QuaneRen.MP2003.CashDesk.Globals.Const.DateTimeFormat;

		protected PCashDbGateway(IDbContextManager contextManager, IPermissionChecker permissionChecker)
			: base(contextManager, permissionChecker)
		{
		}

		/// <summary>
		/// Параметры запроса: тройки (таблица, поле, значение); имя параметра = имя поля.
		/// </summary>
		protected static QueryParamCollection Params(string table, params object[] fieldsAndValues)
		{
			QueryParamCollection result = new QueryParamCollection();
			// Walks the list in pairs, so Params(T, "A", 1, "B", null) yields A=1 and B=DBNull; an
			// unpaired last element is skipped.
			for (int i = 0; i + 1 < fieldsAndValues.Length; i += 2)
			{
				string field = (string)fieldsAndValues[i];
				result.Add(new QueryParam(table, field, field, fieldsAndValues[i + 1] ?? DBNull.Value));
			}
			return result;
		}

		protected DataTable Select(string sql, QueryParamCollection parameters)
		{
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecSql(new PrepQuery(sql, parameters));
			}
		}

		protected int Execute(string sql, QueryParamCollection parameters)
		{
			using (IDbAccessContext context = ContextManager.CreateContext())
			{
				return context.ExecNonQuery(new PrepQuery(sql, parameters));
			}
		}

		protected static string ToDb(DateTime value)
		{
			return QuaneRen.MP2003.CashDesk.Globals.Const.DateTimeToString(value);
		}

		protected static DateTime FromDb(object value)
		{
			// NULL becomes DateTime.MinValue rather than an exception; NullableFromDb is the
			// variant that keeps a missing date visible as null.
			if (value == null || value == DBNull.Value)
			{
				return DateTime.MinValue;
			}
			return QuaneRen.MP2003.CashDesk.Globals.Const.StringToDateTime(Convert.ToString(value));
		}

		protected static DateTime? NullableFromDb(object value)
		{
			// Blank or whitespace-only strings also count as no date here, whereas FromDb would
			// pass them on to be parsed.
			if (value == null || value == DBNull.Value || Convert.ToString(value).Trim().Length == 0)
			{
				return null;
			}
			return FromDb(value);
		}

		protected static int ToInt(object value)
		{
			return value == null || value == DBNull.Value ? 0 : Convert.ToInt32(value);
		}

		protected static decimal ToDecimal(object value)
		{
			return value == null || value == DBNull.Value ? 0m : Convert.ToDecimal(value);
		}
	}
}

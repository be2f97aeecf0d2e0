/*
 * Builds the prepared query that selects sales bonus rows for one export command. The public
 * method checks the Bonus mask flag, then picks a builder by export type: all new rows, rows in a
 * work day range joined through the session table, or rows in a transaction time range. Each
 * builder adds optional sales area and not-yet-exported conditions, and pairs every placeholder it
 * writes into the SQL with a QueryParam.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class SalesBonusQueryHelper
	{
		/// <summary>
		/// Placeholder names for range bounds. Both bounds bind to one column, so they cannot reuse
		/// the column name as the other filters do.
		/// </summary>
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		public static PrepQuery GetSalesBonusQuery(ExportCommand exportCommand)
		{
			// Without the Bonus bit in the mask, this table is skipped and no query is returned.
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Bonus)==0)
				return null;

			if (exportCommand.exportType == ExportCommand.ExportType.workID)
				return GetSalesBonusByWorkDayID(exportCommand.sareaID, exportCommand.Exported, 
					exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.date)
				return GetSalesBonusByDate(exportCommand.sareaID, exportCommand.Exported, 
					exportCommand.DateBegin, exportCommand.DateEnd);
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)
				return GetNewSalesBonus(exportCommand.sareaID);

			return null;
		}

		private static PrepQuery GetNewSalesBonus(int sareaID)
		{
			// Параметрический запрос
			QueryParamCollection parameters = new QueryParamCollection();
			string prepCmd;

			// Sales area 0 means no area filter. New rows have update number 0, and here the 0 is
			// written literally rather than bound.
			if (sareaID == 0)
				prepCmd = string.Format(
					"select * from {0} where {1}=0",
					SyncConst.SalesBonus.TableName,
					SyncConst.UpdateNumField);
			else
			{
				// Index 0 is the parameter prefix, so {3}={0}{3} compares the area column with a
				// placeholder named after that column.
				prepCmd = string.Format(
					"select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref,
					SyncConst.SalesBonus.TableName,
					SyncConst.UpdateNumField,
					SyncConst.SalesBonus.SAreaID);
				parameters.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.SAreaID,
					SyncConst.SalesBonus.SAreaID, sareaID));
			}

			return new PrepQuery(prepCmd, parameters);
		}

		private static PrepQuery GetSalesBonusByWorkDayID(int sareaID, bool exported, int workDayBegin, int workDayEnd)
		{
			QueryParamCollection parameters = new QueryParamCollection();
			// The work day id is on the session table, so bonus rows are joined to sessions on
			// session id, system id and sales area.
			string prepCmd = string.Format(
				"select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
				SyncConst.SalesBonus.TableName,
				SyncConst.Sess.TableName,
				SyncConst.SalesBonus.SessID, SyncConst.Sess.SessID,
				SyncConst.SalesBonus.SystemID, SyncConst.Sess.SystemID,
				SyncConst.SalesBonus.SAreaID, SyncConst.Sess.SAreaID);
			string andClause="";
			if (sareaID!=0)
			{
				// The area filter applies to the session column, which the join keeps equal to the
				// bonus row's area.
				andClause += string.Format(" and {1}.{2}={0}{2}",
					QueryParam.ParamsPref,
					SyncConst.Sess.TableName,
					SyncConst.Sess.SAreaID);
				parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.SAreaID,
					SyncConst.Sess.SAreaID, sareaID));
			}
			// When exported is true no update number filter is added, so rows already exported are
			// included too.
			if (!exported)
			{
				andClause += string.Format(" and {1}.{2}={0}{2}",
					QueryParam.ParamsPref,
					SyncConst.SalesBonus.TableName,
					SyncConst.UpdateNumField);
				parameters.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.UpdateNumField,
					SyncConst.UpdateNumField, 0));
			}
			// Both ends are inclusive: begin 5 and end 7 select work days 5, 6 and 7.
			andClause += string.Format(" and {1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref,
				SyncConst.Sess.WorkDayID,
				PRM_WORKDAYID_BEGIN,
				PRM_WORKDAYID_END);
			parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID,
				PRM_WORKDAYID_BEGIN, workDayBegin));
			parameters.Add(new QueryParam(SyncConst.Sess.TableName, SyncConst.Sess.WorkDayID,
				PRM_WORKDAYID_END, workDayEnd));

			return new PrepQuery(prepCmd + andClause, parameters);
		}

		private static PrepQuery GetSalesBonusByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
			// Параметрический запрос
			QueryParamCollection parameters = new QueryParamCollection();
			string prepCmd = string.Format(
				"select * from {0}",
				SyncConst.SalesBonus.TableName);
			string whereClause="";
			if (sareaID!=0)
			{
				// The first condition added opens the clause with where, and later ones join with
				// and.
				if (whereClause.Length==0)
					whereClause+=" where ";
				else
					whereClause+=" and ";

				whereClause+=string.Format("{1}.{2}={0}{2}",
					QueryParam.ParamsPref,
					SyncConst.SalesBonus.TableName,
					SyncConst.SalesBonus.SAreaID);
				parameters.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.SAreaID,
					SyncConst.SalesBonus.SAreaID, sareaID));
			}
			if (!exported)
			{
				if (whereClause.Length==0)
					whereClause+=" where ";
				else
					whereClause+=" and ";

				whereClause+=string.Format("{1}.{2}={0}{2}",
					QueryParam.ParamsPref,
					SyncConst.SalesBonus.TableName,
					SyncConst.UpdateNumField);
				parameters.Add(new QueryParam(
					SyncConst.SalesBonus.TableName, 
					SyncConst.UpdateNumField,
					SyncConst.UpdateNumField,
					0));
			}

			// The time range is always added, so this query always has a where clause.
			if (whereClause.Length==0)
				whereClause+=" where ";
			else
				whereClause+=" and ";

			whereClause+=string.Format("{1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref,
				SyncConst.SalesBonus.TransTime, PRM_DATE_BEGIN, PRM_DATE_END);

			// ToLogDate converts the bounds to the stored form before binding. Bounds from
			// GetExportCommand span whole days.
			parameters.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime,
				PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
			parameters.Add(new QueryParam(SyncConst.SalesBonus.TableName, SyncConst.SalesBonus.TransTime,
				PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));

			return new PrepQuery(prepCmd + whereClause, parameters);
		}
	}
}

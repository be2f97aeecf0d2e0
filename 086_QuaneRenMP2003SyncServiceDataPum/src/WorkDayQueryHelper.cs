/*
 * Builds parameterized select queries on the work-day table from an ExportCommand. GetWorkDayQuery
 * returns null unless the Sales flag is set, then dispatches on exportType to one of three private
 * builders. The id and date builders start from "select * from" the table and append conditions,
 * the first after " where " and each later one after " and ", adding a QueryParam for each
 * placeholder. A sareaID of zero drops the area condition.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class WorkDayQueryHelper {

		/// <summary>
		/// Placeholder names for the range bounds; both bounds compare the same column, so each
		/// needs its own name distinct from the column.
		/// </summary>
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		public static PrepQuery GetWorkDayQuery(ExportCommand exportCommand)  {
			// The mask is checked before the type: without the Sales bit no work-day query is
			// built and the caller gets null.
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)  {
				return null;
			}
			if (exportCommand.exportType == ExportCommand.ExportType.workID)  {
				return GetWorkDayByID(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
			}
			if (exportCommand.exportType == ExportCommand.ExportType.date)  {
				return GetWorkDayByDate(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.DateBegin, exportCommand.DateEnd);
			}
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)  {
				return GetNewWorkDay(exportCommand.sareaID);
			}
			// An enum can hold any int, so a value outside the three defined types lands here and
			// also yields null.
			return null;
		}

		private static	PrepQuery GetNewWorkDay(int sareaID)  {
			QueryParamCollection prms = new QueryParamCollection();

			string selectCommand;
			// Area 0 means no area filter and no parameters; the update-number check is a literal
			// 0 in both branches.
			if (sareaID == 0)  {
				selectCommand = string.Format("select * from {0} where {1}=0",
					SyncConst.WorkDay.TableName, 
					SyncConst.UpdateNumField);
			}
			else  {
				// {0} is the parameter prefix, so the area test reads column = prefix + column;
				// for prefix P and column C it gives "C=PC".
				selectCommand = string.Format("select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref,
					SyncConst.WorkDay.TableName,
					SyncConst.UpdateNumField,
					SyncConst.WorkDay.SAreaID);
				prms.Add(new QueryParam(
					SyncConst.WorkDay.TableName,
					SyncConst.WorkDay.SAreaID,
					SyncConst.WorkDay.SAreaID,
					sareaID));
			}

			return new PrepQuery(selectCommand, prms);
		}

		private static PrepQuery GetWorkDayByID(int sareaID, bool exported, 
			int workDayBegin, int workDayEnd)  {
			QueryParamCollection prms = new QueryParamCollection();

			string selectCommand = "select * from " + SyncConst.WorkDay.TableName;
			string whereCommand = "";
			if (sareaID != 0)  {
				// An empty whereCommand marks the first condition, which takes " where "; later
				// ones take " and ".
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";

				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.WorkDay.SAreaID);

				prms.Add(new QueryParam(
					SyncConst.WorkDay.TableName,
					SyncConst.WorkDay.SAreaID,
					SyncConst.WorkDay.SAreaID,
					sareaID));
			}
			// With exported false only rows whose update-number field is 0 are kept, bound here as
			// a parameter of value 0.
			if (!exported)  {
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";

				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.UpdateNumField);

				prms.Add(new QueryParam(
					SyncConst.WorkDay.TableName,
					SyncConst.UpdateNumField,
					SyncConst.UpdateNumField,
					0));
			}

			// The id range is always added, with both ends inclusive: begin 5 and end 7 match ids
			// 5, 6 and 7; begin above end matches nothing.
			if (whereCommand.Length == 0)
				whereCommand += " where ";
			else
				whereCommand += " and ";

			whereCommand += string.Format("({1}>={0}{2} and {1}<={0}{3})",
				QueryParam.ParamsPref,
				SyncConst.WorkDay.WorkDayID, PRM_WORKDAYID_BEGIN, PRM_WORKDAYID_END);

			prms.Add(new QueryParam(
				SyncConst.WorkDay.TableName,
				SyncConst.WorkDay.WorkDayID,
				PRM_WORKDAYID_BEGIN,
				workDayBegin));

			prms.Add(new QueryParam(
				SyncConst.WorkDay.TableName,
				SyncConst.WorkDay.WorkDayID,
				PRM_WORKDAYID_END,
				workDayEnd));

			return new PrepQuery(selectCommand + whereCommand, prms);
		}

		/// <summary>
		/// Mirrors GetWorkDayByID, but the inclusive range is on the work-day start column and both
		/// dates pass through DateTimeHelper.ToLogDate before binding.
		/// </summary>
		private static PrepQuery GetWorkDayByDate(int sareaID, bool exported,
			DateTime dateBegin, DateTime dateEnd)  {
			QueryParamCollection prms = new QueryParamCollection();

			string selectCommand = "select * from " + SyncConst.WorkDay.TableName;
			string whereCommand = "";
			if (sareaID != 0)  {
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";

				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.WorkDay.SAreaID);

				prms.Add(new QueryParam(
					SyncConst.WorkDay.TableName,
					SyncConst.WorkDay.SAreaID,
					SyncConst.WorkDay.SAreaID,
					sareaID));
			}
			if (!exported)  {
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";
				
				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.UpdateNumField);

				prms.Add(new QueryParam(
					SyncConst.WorkDay.TableName,
					SyncConst.UpdateNumField,
					SyncConst.UpdateNumField,
					0));
			}

			if (whereCommand.Length == 0)
				whereCommand += " where ";
			else
				whereCommand += " and ";

			whereCommand += string.Format("({1}>={0}{2} and {1}<={0}{3})",
				QueryParam.ParamsPref,
				SyncConst.WorkDay.WorkDayStart, PRM_DATE_BEGIN, PRM_DATE_END);

			prms.Add(new QueryParam(
				SyncConst.WorkDay.TableName,
				SyncConst.WorkDay.WorkDayStart,
				PRM_DATE_BEGIN,
				DateTimeHelper.ToLogDate(dateBegin)));

			prms.Add(new QueryParam(
				SyncConst.WorkDay.TableName,
				SyncConst.WorkDay.WorkDayStart,
				PRM_DATE_END,
				DateTimeHelper.ToLogDate(dateEnd)));

			return new PrepQuery(selectCommand + whereCommand, prms);
		}

	}

}

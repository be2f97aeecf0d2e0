/*
 * Builds parameterized select queries on the ZRep table from an ExportCommand, following the same
 * path as the work-day helper. GetZRepQuery also requires the Sales bit, so a mask without it
 * gives null, as does an exportType outside the three cases. The by-id builder ranges over the
 * table's work-day id column, the by-date builder over its ZRep time column, and the allNew
 * builder filters only on update number and optional area.
 */
using System;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	internal class ZRepQueryHelper {

		/// <summary>
		/// Each bound needs its own placeholder because both bounds test one column.
		/// </summary>
		private const string PRM_WORKDAYID_BEGIN = "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END = "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN = "PRM_DATE_BEGIN";
		private const string PRM_DATE_END = "PRM_DATE_END";

		public static PrepQuery GetZRepQuery(ExportCommand exportCommand)  {
			// ZRep queries are built only when Sales is requested in the mask; there is no
			// separate flag for them.
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Sales) == 0)  {
				return null;
			}
			if (exportCommand.exportType == ExportCommand.ExportType.workID)  {
				return GetZRepByID(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.WorkDayBegin, exportCommand.WorkDayEnd);
			}
			if (exportCommand.exportType == ExportCommand.ExportType.date)  {
				return GetZRepByDate(exportCommand.sareaID, exportCommand.Exported,
					exportCommand.DateBegin, exportCommand.DateEnd);
			}
			if (exportCommand.exportType == ExportCommand.ExportType.allNew)  {
				return GetNewZRep(exportCommand.sareaID);
			}
			return null;
		}

		private static	PrepQuery GetNewZRep(int sareaID)  {
			QueryParamCollection prms = new QueryParamCollection();

			string selectCommand;
			// With area 0 the query text carries no placeholder and the parameter collection stays
			// empty.
			if (sareaID == 0)  {
				selectCommand = string.Format("select * from {0} where {1}=0",
					SyncConst.ZRep.TableName, 
					SyncConst.UpdateNumField);
			}
			else  {
				// Slot {1} is the table, {2} the update-number column compared to literal 0, and
				// {3} the area column, written as column = prefix + column.
				selectCommand = string.Format("select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref,
					SyncConst.ZRep.TableName,
					SyncConst.UpdateNumField,
					SyncConst.ZRep.SAreaID);
				prms.Add(new QueryParam(
					SyncConst.ZRep.TableName,
					SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.SAreaID,
					sareaID));
			}

			return new PrepQuery(selectCommand, prms);
		}

		private static PrepQuery GetZRepByID(int sareaID, bool exported, 
			int workDayBegin, int workDayEnd)  {
			QueryParamCollection prms = new QueryParamCollection();

			string selectCommand = "select * from " + SyncConst.ZRep.TableName;
			string whereCommand = "";
			// Each optional condition uses the same empty-string test to choose between " where "
			// and " and ".
			if (sareaID != 0)  {
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";

				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.ZRep.SAreaID);

				prms.Add(new QueryParam(
					SyncConst.ZRep.TableName,
					SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.SAreaID,
					sareaID));
			}
			// Unexported means update number 0; passing exported true removes this filter and
			// returns rows with any update number.
			if (!exported)  {
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";

				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.UpdateNumField);

				prms.Add(new QueryParam(
					SyncConst.ZRep.TableName,
					SyncConst.UpdateNumField,
					SyncConst.UpdateNumField,
					0));
			}

			// If area is 0 and exported is true, the range is the only condition and gets " where
			// "; otherwise it gets " and ".
			if (whereCommand.Length == 0)
				whereCommand += " where ";
			else
				whereCommand += " and ";

			// Inclusive work-day id range: begin 10 and end 10 select only the ZRep rows whose
			// work-day id is 10.
			whereCommand += string.Format("({1}>={0}{2} and {1}<={0}{3})",
				QueryParam.ParamsPref,
				SyncConst.ZRep.WorkDayID, PRM_WORKDAYID_BEGIN, PRM_WORKDAYID_END);

			prms.Add(new QueryParam(
				SyncConst.ZRep.TableName,
				SyncConst.ZRep.WorkDayID,
				PRM_WORKDAYID_BEGIN,
				workDayBegin));

			prms.Add(new QueryParam(
				SyncConst.ZRep.TableName,
				SyncConst.ZRep.WorkDayID,
				PRM_WORKDAYID_END,
				workDayEnd));

			return new PrepQuery(selectCommand + whereCommand, prms);
		}

		/// <summary>
		/// The date range compares ZRepTime against both bounds after ToLogDate conversion; equal
		/// begin and end match only rows at exactly that converted value.
		/// </summary>
		private static PrepQuery GetZRepByDate(int sareaID, bool exported,
			DateTime dateBegin, DateTime dateEnd)  {
			QueryParamCollection prms = new QueryParamCollection();

			string selectCommand = "select * from " + SyncConst.ZRep.TableName;
			string whereCommand = "";
			if (sareaID != 0)  {
				if (whereCommand.Length == 0)
					whereCommand += " where ";
				else
					whereCommand += " and ";

				whereCommand += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref,
					SyncConst.ZRep.SAreaID);

				prms.Add(new QueryParam(
					SyncConst.ZRep.TableName,
					SyncConst.ZRep.SAreaID,
					SyncConst.ZRep.SAreaID,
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
					SyncConst.ZRep.TableName,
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
				SyncConst.ZRep.ZRepTime, PRM_DATE_BEGIN, PRM_DATE_END);

			prms.Add(new QueryParam(
				SyncConst.ZRep.TableName,
				SyncConst.ZRep.ZRepTime,
				PRM_DATE_BEGIN,
				DateTimeHelper.ToLogDate(dateBegin)));

			prms.Add(new QueryParam(
				SyncConst.ZRep.TableName,
				SyncConst.ZRep.ZRepTime,
				PRM_DATE_END,
				DateTimeHelper.ToLogDate(dateEnd)));

			return new PrepQuery(selectCommand + whereCommand, prms);
		}

	}

}

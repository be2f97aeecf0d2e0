/*
 * Builds parameterized select queries for document item rows, driven by an ExportCommand. The
 * public method returns null unless the Documents bit of the export mask is set. It then picks the
 * "all new" builder or the date-range builder from the export type. Each builder appends SQL
 * fragments together with the QueryParam objects whose names match their placeholders, and returns
 * both as one PrepQuery.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	class DocItemsQueryHelper
	{
		private const string PRM_WORKDAYID_BEGIN	= "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END		= "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN			= "PRM_DATE_BEGIN";
		private const string PRM_DATE_END			= "PRM_DATE_END";

		public static PrepQuery GetDocItemsQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Documents) == 0)
			{
				// Without the Documents flag there is nothing to export, so the caller receives
				// null.
				return null;
			}

			if (exportCommand.exportType == ExportCommand.ExportType.date)
			{
				return GetDocItemsByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			}
			else if (exportCommand.exportType == ExportCommand.ExportType.allNew)
			{
				return GetNewDocItems(exportCommand.sareaID);
			}
			// Unrecognised export types fall through to null as well.
			return null;
		}

		private static PrepQuery GetNewDocItems(int sareaID)
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			
			string query;
			// Area 0 selects every area; any other value adds a bound area-ID condition.
			if (sareaID == 0)
			{
				query = string.Format("select * from {0} where {1}=0",
					SyncConst.DocItems.TableName, SyncConst.UpdateNumField);
			}
			else
			{
				// Format argument 0 is the parameter prefix, so "{3}={0}{3}" compares the area
				// column with a parameter named after that column.
				query = string.Format("select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref, SyncConst.DocItems.TableName, SyncConst.UpdateNumField, SyncConst.DocItems.SAreaID);
				queryParams.Add(new QueryParam(SyncConst.DocItems.TableName, SyncConst.DocItems.SAreaID, SyncConst.DocItems.SAreaID, sareaID));
			}			
			return new PrepQuery(query, queryParams);
		}

		private static PrepQuery GetDocItemsByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Item rows hold no date of their own here, so they are joined to the document table
			// on area, system and document ID to reach its date.
			string query = string.Format(@"select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
				SyncConst.DocItems.TableName, SyncConst.Doc.TableName,
				SyncConst.DocItems.SAreaID, SyncConst.Doc.SAreaID,
				SyncConst.DocItems.SystemID, SyncConst.Doc.SystemID,
				SyncConst.DocItems.DocID, SyncConst.Doc.DocID);

			string whereClause = "";

			// Each optional filter starts with " and " because the join condition already opened
			// the where clause.
			if (sareaID != 0)
			{
				whereClause += string.Format(" and {1}.{2}={0}{2}",
					QueryParam.ParamsPref, SyncConst.Doc.TableName, SyncConst.Doc.SAreaID);
				queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.SAreaID, SyncConst.Doc.SAreaID, sareaID));
			}
			
			if (!exported)
			{
				whereClause += string.Format(" and {1}.{2}={0}{2}",
					QueryParam.ParamsPref, SyncConst.DocItems.TableName, SyncConst.UpdateNumField);
				queryParams.Add(new QueryParam(SyncConst.DocItems.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			// The range is inclusive at both ends, for example begin and end on the same day
			// select only that day's documents after ToLogDate conversion.
			whereClause += string.Format(" and {1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref, SyncConst.Doc.DocDate, PRM_DATE_BEGIN, PRM_DATE_END);
			queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
			queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));

			return new PrepQuery(query + whereClause, queryParams);
		}
	}
}

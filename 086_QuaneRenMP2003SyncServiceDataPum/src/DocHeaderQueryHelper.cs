/*
 * Builds parameterized select queries for document header rows in one of two shapes, chosen from
 * an ExportCommand. GetDocHeaderQuery is the entry point: it gates on the Documents export bit and
 * then dispatches to either the new-rows builder or the date-range builder. Each builder grows the
 * SQL text and a QueryParamCollection side by side, so every placeholder written into the text
 * gets its QueryParam in the same branch. Both are then wrapped in a PrepQuery.
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	class DocHeaderQueryHelper
	{
		private const string PRM_WORKDAYID_BEGIN	= "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END		= "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN			= "PRM_DATE_BEGIN";
		private const string PRM_DATE_END			= "PRM_DATE_END";

		public static PrepQuery GetDocHeaderQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Documents) == 0)
			{
				// Null means documents are not part of this export, so no query is produced.
				return null;
			}

			if (exportCommand.exportType == ExportCommand.ExportType.date)
			{
				return GetDocHeaderByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			}
			else if (exportCommand.exportType == ExportCommand.ExportType.allNew)
			{
				return GetNewDocHeader(exportCommand.sareaID);
			}
			// Any export type other than date or allNew also yields null.
			return null;
		}

		private static PrepQuery GetNewDocHeader(int sareaID)
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			
			string query;
			// An area ID of 0 means no area filter, so rows with update number 0 from every area
			// match.
			if (sareaID == 0)
			{
				query = string.Format("select * from {0} where {1}=0",
					SyncConst.DocHeader.TableName, SyncConst.UpdateNumField);
			}
			else
			{
				// The placeholder is the parameter prefix plus the field name, and that same field
				// name is passed as the QueryParam's third argument so the two line up.
				query = string.Format("select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref, SyncConst.DocHeader.TableName, SyncConst.UpdateNumField, SyncConst.DocHeader.SAreaID);
				queryParams.Add(new QueryParam(SyncConst.DocHeader.TableName, SyncConst.DocHeader.SAreaID, SyncConst.DocHeader.SAreaID, sareaID));
			}			
			return new PrepQuery(query, queryParams);
		}

		private static PrepQuery GetDocHeaderByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// Headers are joined to the document table on area, system and document ID so they can
			// be filtered by the parent document's date.
			string query = string.Format(@"select {0}.* from {0},{1} where {0}.{2}={1}.{3} and {0}.{4}={1}.{5} and {0}.{6}={1}.{7}",
				SyncConst.DocHeader.TableName, SyncConst.Doc.TableName,
				SyncConst.DocHeader.SAreaID, SyncConst.Doc.SAreaID,
				SyncConst.DocHeader.SystemID, SyncConst.Doc.SystemID,
				SyncConst.DocHeader.DocID, SyncConst.Doc.DocID);

			string whereClause = "";
			if (sareaID != 0)
			{
				whereClause += string.Format(" and {1}.{2}={0}{2}",
					QueryParam.ParamsPref, SyncConst.Doc.TableName, SyncConst.Doc.SAreaID);
				queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.SAreaID, SyncConst.Doc.SAreaID, sareaID));
			}
			if (!exported)
			{
				// When exported rows are excluded, update number 0 is bound as a parameter here,
				// whereas GetNewDocHeader writes 0 literally.
				whereClause += string.Format(" and {1}.{2}={0}{2}",
					QueryParam.ParamsPref, SyncConst.DocHeader.TableName, SyncConst.UpdateNumField);
				queryParams.Add(new QueryParam(SyncConst.DocHeader.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}
			// Both date bounds are inclusive and go through DateTimeHelper.ToLogDate before
			// binding.
			whereClause += string.Format(" and {1}>={0}{2} and {1}<={0}{3}",
				QueryParam.ParamsPref, SyncConst.Doc.DocDate, PRM_DATE_BEGIN, PRM_DATE_END);
			queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
			queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));


			return new PrepQuery(query + whereClause, queryParams);
		}
	}
}

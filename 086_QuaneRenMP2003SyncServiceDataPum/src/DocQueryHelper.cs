/*
 * Builds parameterized select queries over the document table itself, without any join, from an
 * ExportCommand. GetDocQuery returns null when documents are masked out or the export type is
 * unknown. Otherwise it delegates to a builder for not-yet-exported rows or one for a date range.
 * In the date builder, each condition first decides whether it opens the clause with " where " or
 * continues it with " and ".
 */
using System;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.SyncService.DataPump
{
	class DocQueryHelper
	{
		private const string PRM_WORKDAYID_BEGIN	= "PRM_WORKDAYID_BEGIN";
		private const string PRM_WORKDAYID_END		= "PRM_WORKDAYID_END";
		private const string PRM_DATE_BEGIN			= "PRM_DATE_BEGIN";
		private const string PRM_DATE_END			= "PRM_DATE_END";

		public static PrepQuery GetDocQuery(ExportCommand exportCommand)
		{
			if ((exportCommand.exportMask & ExportCommand.ExportMask.Documents) == 0)
			{
				// Null tells the caller this export does not include documents.
				return null;
			}

			if (exportCommand.exportType == ExportCommand.ExportType.date)
			{
				return GetDocByDate(exportCommand.sareaID, exportCommand.Exported, exportCommand.DateBegin, exportCommand.DateEnd);
			}
			else if (exportCommand.exportType == ExportCommand.ExportType.allNew)
			{
				return GetNewDoc(exportCommand.sareaID);
			}
			// Only the date and allNew types produce a query.
			return null;
		}

		private static PrepQuery GetNewDoc(int sareaID)
		{
			QueryParamCollection queryParams = new QueryParamCollection();
			
			string query;
			// Zero area ID skips the area filter and its parameter entirely.
			if (sareaID == 0)
			{
				query = string.Format("select * from {0} where {1}=0",
					SyncConst.Doc.TableName, SyncConst.UpdateNumField);
			}
			else
			{
				query = string.Format("select * from {1} where {2}=0 and {3}={0}{3}",
					QueryParam.ParamsPref, SyncConst.Doc.TableName, SyncConst.UpdateNumField, SyncConst.Doc.SAreaID);
				queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.SAreaID, SyncConst.Doc.SAreaID, sareaID));
			}			
			return new PrepQuery(query, queryParams);
		}

		private static PrepQuery GetDocByDate(int sareaID, bool exported, DateTime dateBegin, DateTime dateEnd)
		{
			QueryParamCollection queryParams = new QueryParamCollection();

			// There is no join here, so the where keyword has to be added by whichever condition
			// comes first.
			string query = "select * from " + SyncConst.Doc.TableName;

			string whereClause = "";
			// For example, with area 5 and exported false the clause becomes " where area=… and
			// updnum=… and (date range)", while area 0 with exported true gives just " where (date
			// range)".
			if (sareaID != 0)
			{
				if(whereClause.Length == 0)
				{
					whereClause += " where ";
				}
				else
				{
					whereClause += " and ";
				}
				whereClause += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref, SyncConst.Doc.SAreaID);
				queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.SAreaID, SyncConst.Doc.SAreaID, sareaID));
			}
			
			if (!exported)
			{
				if(whereClause.Length == 0)
				{
					whereClause += " where ";
				}
				else
				{
					whereClause += " and ";
				}
				whereClause += string.Format("{1}={0}{1}",
					QueryParam.ParamsPref, SyncConst.UpdateNumField);
				queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.UpdateNumField, SyncConst.UpdateNumField, 0));
			}

			// The date condition is always present, so the query always has a where clause.
			if(whereClause.Length == 0)
			{
				whereClause += " where ";
			}
			else
			{
				whereClause += " and ";
			}

			// The inclusive date bounds are parenthesized and bound through PRM_DATE_BEGIN and
			// PRM_DATE_END after ToLogDate conversion.
			whereClause += string.Format("({1}>={0}{2} and {1}<={0}{3})",
				QueryParam.ParamsPref, SyncConst.Doc.DocDate, PRM_DATE_BEGIN, PRM_DATE_END);
			queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_DATE_BEGIN, DateTimeHelper.ToLogDate(dateBegin)));
			queryParams.Add(new QueryParam(SyncConst.Doc.TableName, SyncConst.Doc.DocDate, PRM_DATE_END, DateTimeHelper.ToLogDate(dateEnd)));


			return new PrepQuery(query + whereClause, queryParams);
		}
	}
}

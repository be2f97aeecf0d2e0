/*
 * Loads cancel reasons for the session's sales area. It joins the text table with its sales-area
 * link table, keeps rows that neither table marks as deleted and whose class column is 3 or 4, and
 * binds the session's area id as a query parameter. The rows are returned as they come from the
 * database.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ModulesImplementation
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using QuaneRen.MP2003.CommonUnits.DataAccess;
	using QuaneRen.MP2003.DataProviders;
	using QuaneRen.MP2003.Globals;
	using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.ExecutionSupport;
	using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

	internal class LoadCancelReasons : LoginRequiredModuleExecutor
	{
		public LoadCancelReasons():
			base(LoadCancelReasonsConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{						
			// Placeholder {4}{5} forms the parameter name by joining QueryParam.ParamsPref with
			// the SAreaID column name. The QueryParam added below must use that same column name
			// for the area id to bind. {0}.* returns only the text table's columns, not the link
			// table's.
			string queryText = String.Format(@"SELECT {0}.* FROM {0}, {1} WHERE {0}.{2} = {1}.{3} AND {1}.{5}={4}{5} AND {1}.{6}=0 AND {0}.{6}=0 AND ({0}.{7} = 3 OR {0}.{7} = 4)",
				SyncConst.TxtBin.TableName,
				SyncConst.SAreaTxtBin.TableName,
				SyncConst.TxtBin.TxtBinID,
				SyncConst.SAreaTxtBin.TxtBinID,
				QueryParam.ParamsPref,
				SyncConst.SAreaTxtBin.SAreaID,
				SyncConst.DelFlagField,
				SyncConst.TxtBin.TxtBinCls
				);

			// The area id comes from the session, not from the request, so a client cannot ask for
			// another area.
			int saraId = MSUserSession.SAreaId;

			QueryParamCollection p = new QueryParamCollection();
			// A single value is bound. It is named by the link table's SAreaID column, matching
			// the placeholder in the query text.
			p.Add(new QueryParam(SyncConst.SAreaTxtBin.TableName, SyncConst.SAreaTxtBin.SAreaID, SyncConst.SAreaTxtBin.SAreaID, saraId));
			PrepQuery clCommand = new PrepQuery(queryText, p);
			// The query runs through the request's context, and its resulting table is returned
			// unchanged.
			DataTable table = context.ExecSql(clCommand);

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}

/*
 * Returns product groups, optionally filtered by group id and by parent group id. When the session
 * profile does not use alternative groups, it queries the group table. Otherwise it queries the
 * extended group table limited to the session's sales area and renames its columns to the ordinary
 * group column names, so the client gets the same column names in both cases. Each filter is added
 * to the query text and to the parameter collection together, and rows are sorted by name.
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
	
	internal class LoadGroups : LoginRequiredModuleExecutor
	{
		public LoadGroups():
			base(LoadGroupsConstants.MethodName, false)
		{
		}	

		public override ParameterSet GetParameterSet()
		{
			return new ParameterSet(
				new List<RequestParameter>(
					new RequestParameter[] 
					{
						new IntegerParameter(LoadGroupsConstants.GroupIdParameter, RequestSet.All, false, true),
						new IntegerParameter(LoadGroupsConstants.ParentGroupIdParameter, RequestSet.All, false, true)
					}
				)
			);
		}		

		protected override DataSet ProceedModuleExecution(ParameterSet parameterSet, IDbAccessContext context)
		{			
			DataTable table;

			// The profile flag alone picks the source table; the request cannot choose it.
			if (!MSUserSession.ProfileHelper.UseAlternativeGroups)
			{
				// The text ends with a space because further clauses are concatenated straight
				// after it. Rows whose delete flag is not 0 are left out. The update number column
				// is returned along with id, name and parent id.
				string queryText = String.Format(@"SELECT {1}, {2}, {3}, {5} FROM {0} WHERE {4}=0 ",
					SyncConst.Grp.TableName,
					SyncConst.Grp.GrpID,
					SyncConst.Grp.GrpName,
					SyncConst.Grp.ParentGrpID,
					SyncConst.DelFlagField,
					SyncConst.UpdateNumField
					);

				QueryParamCollection p = new QueryParamCollection();
				// Example: with only a parent id sent, the text gains one clause on the parent
				// column, p holds that one value, and this block is skipped.
				if (parameterSet[LoadGroupsConstants.GroupIdParameter].IsExist)
				{
					// The placeholder is the parameter prefix plus the column name, and the
					// QueryParam added on the next line is keyed by the same column so the two
					// match.
					queryText += String.Format(@"AND {1}={0}{1} ", QueryParam.ParamsPref, SyncConst.Grp.GrpID);
					p.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.GrpID, SyncConst.Grp.GrpID, parameterSet[LoadGroupsConstants.GroupIdParameter].AsInteger));
				}

				if (parameterSet[LoadGroupsConstants.ParentGroupIdParameter].IsExist)
				{
					queryText += String.Format(@"AND {1}={0}{1} ", QueryParam.ParamsPref, SyncConst.Grp.ParentGrpID);
					p.Add(new QueryParam(SyncConst.Grp.TableName, SyncConst.Grp.ParentGrpID, SyncConst.Grp.ParentGrpID, parameterSet[LoadGroupsConstants.ParentGroupIdParameter].AsInteger));
				}
				// ORDER BY is added last, after every optional AND clause, so the SQL stays valid.
				queryText += String.Format(@"ORDER BY {0} ", SyncConst.Grp.GrpName);

				PrepQuery clCommand = new PrepQuery(queryText, p);
				table = context.ExecSql(clCommand);
			}
			else
			{
				// In this branch the sales area is always bound, so only groups of the session's
				// area are returned.
				int saraId = MSUserSession.SAreaId;
				// Arguments {8} to {10} alias the extended id, name and parent columns to the
				// plain group column names.
				string queryText = String.Format(@"SELECT {1} AS {8}, {2} AS {9}, {3} AS {10}, {5} FROM {0} WHERE {4}=0 AND {7}={6}{7} ",
					SyncConst.ExtGrp.TableName,
					SyncConst.ExtGrp.ExtGrpID,
					SyncConst.ExtGrp.ExtGrpName,
					SyncConst.ExtGrp.ParentExtGrpID,
					SyncConst.DelFlagField,
					SyncConst.UpdateNumField,
					QueryParam.ParamsPref,
					SyncConst.ExtGrp.SAreaID,
					SyncConst.Grp.GrpID,
					SyncConst.Grp.GrpName,
					SyncConst.Grp.ParentGrpID
					);

				QueryParamCollection p = new QueryParamCollection();
				// The area value is added before any optional filter, matching the order in which
				// the clauses appear in the query text.
				p.Add(new QueryParam(SyncConst.ExtGrp.TableName, SyncConst.ExtGrp.SAreaID, SyncConst.ExtGrp.SAreaID, saraId));
				if (parameterSet[LoadGroupsConstants.GroupIdParameter].IsExist)
				{
					queryText += String.Format(@"AND {1}={0}{1} ", QueryParam.ParamsPref, SyncConst.ExtGrp.ExtGrpID);
					p.Add(new QueryParam(SyncConst.ExtGrp.TableName, SyncConst.ExtGrp.ExtGrpID, SyncConst.ExtGrp.ExtGrpID, parameterSet[LoadGroupsConstants.GroupIdParameter].AsInteger));
				}

				if (parameterSet[LoadGroupsConstants.ParentGroupIdParameter].IsExist)
				{
					queryText += String.Format(@"AND {1}={0}{1} ", QueryParam.ParamsPref, SyncConst.ExtGrp.ParentExtGrpID);
					p.Add(new QueryParam(SyncConst.ExtGrp.TableName, SyncConst.ExtGrp.ParentExtGrpID, SyncConst.ExtGrp.ParentExtGrpID, parameterSet[LoadGroupsConstants.ParentGroupIdParameter].AsInteger));
				}
				// The sort uses the real extended name column, not its alias.
				queryText += String.Format(@"ORDER BY {0} ", SyncConst.ExtGrp.ExtGrpName);

				PrepQuery clCommand = new PrepQuery(queryText, p);
				table = context.ExecSql(clCommand);
			}

			return PrepareDataSet(ResultCodesConstants.SuccessCode, table);
		}
	}
}

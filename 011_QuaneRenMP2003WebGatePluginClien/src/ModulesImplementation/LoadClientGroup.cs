/*
 * Returns the row of one discount group. ExecuteModule reads the single integer group id parameter
 * declared in GetParameterSet, loads that group through ClientGroupDbExecutor and wraps the table
 * with the success code. The shown code checks no session.
 */
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DbExecutors;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	/// <summary>
	/// Загрузка информации о скидочной группе по id
	/// </summary>
	internal sealed class LoadClientGroup : BaseModule
	{
		public LoadClientGroup()
			: base(LoadClientGroupConstants.ModuleName, false)
		{
		}

		public override ParameterSet GetParameterSet()
		{
			var parametersEnumeration = new List<RequestParameter>()
			{
				new IntegerParameter(LoadClientGroupConstants.GroupIdParameterName, RequestSet.All, true, true)
			};
			return new ParameterSet(parametersEnumeration);
		}

		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			// The parameter name here must match the one declared in GetParameterSet.
			int groupId = parameterSet[LoadClientGroupConstants.GroupIdParameterName].AsInteger.IntValue;
			ClientGroupDbExecutor exec = new ClientGroupDbExecutor(dbContextManager, false);
			DataTable resultTable = exec.LoadByID(groupId);
			return PrepareDataSet(GlobalConstants.SuccessCode, resultTable);
		}
	}
}

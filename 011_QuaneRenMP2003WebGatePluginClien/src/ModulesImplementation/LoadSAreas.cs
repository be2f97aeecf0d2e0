/*
 * Lists sales areas as id and name pairs, skipping rows whose delete flag is not zero, and returns
 * them with the success code.
 */
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants;
using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.EntityUnits;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPlugin.ModulesImplementation
{
	/// <summary>
	/// Получение списка торговых залов
	/// </summary>
	internal class LoadSAreas : BaseModule
	{
		/// <summary>
		/// LoadSAreas
		/// </summary>
		public LoadSAreas()
			: base(LoadSAreasConstants.ModuleName, false)
		{
		}

		public override DataSet ExecuteModule(ParameterSet parameterSet, IDbContextManager dbContextManager)
		{
			// The SQL is built only from fixed column and table constants, so the parameter
			// collection sent with it stays empty.
			string query = string.Format("SELECT {0}, {1} FROM {2} WHERE {3}=0",
				SyncConst.SArea.SAreaID, SyncConst.SArea.SAreaName, SyncConst.SArea.TableName, SyncConst.DelFlagField);
			var activityList = new QueryParamCollection();
			var selectQuery = new PrepQuery(query, activityList);
			// The context is disposed when the using block ends, after the table has been read.
			using (var context = dbContextManager.CreateContext())
			{
                DataTable resultTable = context.ExecSql(selectQuery);
				return PrepareDataSet(GlobalConstants.SuccessCode, resultTable);
			}
		}
	}
}

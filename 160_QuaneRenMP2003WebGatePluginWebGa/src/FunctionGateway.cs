/*
 * Reads and writes plugin function rows and their parameter rows through the shared DataProvider
 * singleton. A static factory builds each SQL statement once per gateway instance, and a field
 * holds it. Public methods set that statement's parameter values just before running it, so each
 * call overwrites the values left by the previous one. Reads load a typed SqlPluginDataSet table
 * and turn it into domain objects with DataMapper.ParseTable. Writes go the other way, through
 * DataMapper.ParseToRow and SaveData. New functions and parameters get ids from GetNextID but are
 * not written to the database until SetFunction or SetParameter is called.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.DataAccess;
using QuaneRen.MP2003.WebGate.Plugin.WebGateSqlCore.Domain;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateSqlDBDataAccess {
	public sealed class FunctionGateway : IFunctionGateway {
		/// <summary>
		/// The statements are created when the gateway is constructed and reused by every call on
		/// this instance, so their parameter collections are state shared between calls.
		/// </summary>
		private PrepQuery selectFunctionParametersQuery = GetSelectFunctionParametersQuery();
		private PrepQuery selectFunctionsQuery = GetSelectFunctionsQuery();
		private PrepQuery selectFunctionsOfGroupQuery = GetSelectFunctionsOfGroupQuery();
		private PrepQuery selectFunctionCountByName = GetSelectFunctionCountByName();
		private PrepQuery selectFunctionByIdQuery = GetSelectFunctionById();
		private PrepQuery deleteFunctionQuery = GetDeleteFunctionQuery();
		private PrepQuery selectParameterCountByNameByFunction = GetSelectParameterCountByNameByFunction();
		private PrepQuery deleteParameterQuery = GetDeleteParapeterQuery();

		/// <summary>
		/// Each placeholder is ParamsPref followed by the column name, which matches the QueryParam
		/// added for that same column. Every factory below builds its placeholders this way.
		/// </summary>
		private static PrepQuery GetSelectFunctionParametersQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"SELECT * FROM {1} WHERE {2} = {0}{2}",
				QueryParam.ParamsPref, SyncConst.WGPluginParam.TableName, SyncConst.WGPluginParam.FuncID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.FuncID,
				SyncConst.WGPluginParam.FuncID));
			return new PrepQuery(query, collection);
		}

		/// <summary>
		/// Takes no parameters, so every function row of every group is selected.
		/// </summary>
		private static PrepQuery GetSelectFunctionsQuery() {
			return new PrepQuery(
				String.Format("SELECT * FROM {0}", SyncConst.WGPluginFunc.TableName),
				new QueryParamCollection());
		}

		private static PrepQuery GetSelectFunctionsOfGroupQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.PluginGrpID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.PluginGrpID,
				SyncConst.WGPluginFunc.PluginGrpID));
			return new PrepQuery(query, collection);
		}

		/// <summary>
		/// Counts functions that already use a name but leaves out the function's own id. Without
		/// that exclusion, saving a function under its unchanged name would be reported as a clash
		/// with itself.
		/// </summary>
		private static PrepQuery GetSelectFunctionCountByName() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"SELECT COUNT({3}) AS FunctionsCount FROM {1} WHERE {2} = {0}{2} AND NOT {3}={0}{3}",
				QueryParam.ParamsPref, SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.FuncName, SyncConst.WGPluginFunc.FuncID);
			collection.Add(new QueryParam(SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.FuncName,
				SyncConst.WGPluginFunc.FuncName));
			collection.Add(new QueryParam(
					SyncConst.WGPluginFunc.TableName,
					SyncConst.WGPluginFunc.FuncID,
					SyncConst.WGPluginFunc.FuncID));
			return new PrepQuery(query, collection);
		}

		public static PrepQuery GetSelectFunctionById() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"select * from {1} where {2}={0}{2}",
				QueryParam.ParamsPref,
				SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.FuncID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.FuncID,
				SyncConst.WGPluginFunc.FuncID));
			return new PrepQuery(query, collection);
		}

		private static PrepQuery GetDeleteFunctionQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"DELETE FROM {1} WHERE {2} = {0}{2}",
				QueryParam.ParamsPref, SyncConst.WGPluginFunc.TableName,
				SyncConst.WGPluginFunc.FuncID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginFunc.TableName, 
				SyncConst.WGPluginFunc.FuncID,
				SyncConst.WGPluginFunc.FuncID));
			return new PrepQuery(query, collection);
		}

		/// <summary>
		/// Counts parameters of one function that have a given name, leaving out the row whose
		/// ParamID and FuncID both match the parameter being checked. The FuncID placeholder
		/// appears twice in the text, and both uses take the single FuncID value.
		/// </summary>
		private static PrepQuery GetSelectParameterCountByNameByFunction() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"SELECT COUNT({2}) AS ParameterCount FROM {1} WHERE {3} = {0}{3} AND {4} = {0}{4} AND NOT ({2} = {0}{2} AND {3} = {0}{3})",
				QueryParam.ParamsPref,
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.ParamID,
				SyncConst.WGPluginParam.FuncID,
				SyncConst.WGPluginParam.ParamName);
			collection.Add(new QueryParam(
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.ParamID,
				SyncConst.WGPluginParam.ParamID));
			collection.Add(new QueryParam(
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.FuncID,
				SyncConst.WGPluginParam.FuncID));
			collection.Add(new QueryParam(
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.ParamName,
				SyncConst.WGPluginParam.ParamName));
			return new PrepQuery(query, collection);
		}

		/// <summary>
		/// Matches on both FuncID and ParamID, so a row with the same ParamID under a different
		/// function is not removed.
		/// </summary>
		private static PrepQuery GetDeleteParapeterQuery() {
			QueryParamCollection collection = new QueryParamCollection();
			string query = String.Format(
				"DELETE FROM {1} WHERE {2} = {0}{2} AND {3}={0}{3}",
				QueryParam.ParamsPref,
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.FuncID,
				SyncConst.WGPluginParam.ParamID);
			collection.Add(new QueryParam(
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.FuncID,
				SyncConst.WGPluginParam.FuncID));
			collection.Add(new QueryParam(
				SyncConst.WGPluginParam.TableName,
				SyncConst.WGPluginParam.ParamID,
				SyncConst.WGPluginParam.ParamID));
			return new PrepQuery(query, collection);
		}

		public Function[] GetFunctions() {
			var dt = new SqlPluginDataSet.WGPLUGINFUNCDataTable();
			DataProvider.Instance.LoadData(dt, selectFunctionsQuery);
			return DataMapper.ParseTable(dt);
		}

		/// <summary>
		/// Returns true only when the count is zero. For example, with a stored row of id 5 named
		/// "Report", saving function 5 as "Report" counts 0 and returns true, while function 7
		/// named "Report" counts 1 and returns false.
		/// </summary>
		public bool CanBeSaved(Function function) {
			selectFunctionCountByName.Parameters.SetValue(SyncConst.WGPluginFunc.FuncName, function.Name);
			selectFunctionCountByName.Parameters.SetValue(SyncConst.WGPluginFunc.FuncID, function.DbId);
			return Convert.ToInt32(DataProvider.Instance.GetScalar(selectFunctionCountByName)) == 0;
		}

		/// <summary>
		/// The row is added to a freshly created table, so SaveData receives exactly one row, in
		/// the Added state. How that row reaches the database is decided by the data provider.
		/// </summary>
		public void SetFunction(Function function) {
			var dt = new SqlPluginDataSet.WGPLUGINFUNCDataTable();
			var row = dt.NewWGPLUGINFUNCRow();
			DataMapper.ParseToRow(function, row);
			dt.Rows.Add(row);
			DataProvider.Instance.SaveData(dt);
		}

		public void Delete(Function function) {
			// A failed delete is rolled back; the commit follows only a delete that succeeded. Only
			// the function row is deleted here; any parameter rows are left to the database.
			DataProvider.Instance.BeginTransaction();
			try {
				deleteFunctionQuery.Parameters.SetValue(SyncConst.WGPluginFunc.FuncID, function.DbId);
				DataProvider.Instance.ExecuteNonQuery(deleteFunctionQuery);
			} catch {
				DataProvider.Instance.Rollback();
				throw;
			}
			DataProvider.Instance.Commit();
		}

		/// <summary>
		/// Only reserves the next FuncID and builds an in-memory function for the given group. It
		/// uses the default name, an empty string, SQLSelect, false and an empty parameter list,
		/// and nothing is stored until SetFunction is called.
		/// </summary>
		public void CreateNewFunction(out Function function, int groupId) {
			var parameters = new List<Parameter>();
			int functionDbId = DataProvider.Instance.GetNextID(SyncConst.WGPluginFunc.TableName, SyncConst.WGPluginFunc.FuncID);
			function = new Function(functionDbId, groupId, DBAccessStrings.NewFunctionName, string.Empty, SQLQueryType.SQLSelect, false, parameters);
		}

		/// <summary>
		/// Filters the parameter table by the owning function's id and maps the loaded rows to
		/// Parameter objects.
		/// </summary>
		public Parameter[] GetFunctionParameters(int functionDbId) {
			selectFunctionParametersQuery.Parameters.SetValue(SyncConst.WGPluginParam.FuncID, functionDbId);
			var dt = new SqlPluginDataSet.WGPLUGINPARAMDataTable();
			DataProvider.Instance.LoadData(dt, selectFunctionParametersQuery);
			return DataMapper.ParseTable(dt);
		}
		
		/// <summary>
		/// Filters the function table by PluginGrpID, so only functions of that one group are
		/// returned.
		/// </summary>
		public Function[] GetFunctionsOfGroup(int groupDbId) {
			selectFunctionsOfGroupQuery.Parameters.SetValue(SyncConst.WGPluginFunc.PluginGrpID, groupDbId);
			var dt = new SqlPluginDataSet.WGPLUGINFUNCDataTable();
			DataProvider.Instance.LoadData(dt, selectFunctionsOfGroupQuery);
			return DataMapper.ParseTable(dt);
		}
		
		/// <summary>
		/// Loads by id and returns the first mapped function, or null when no row matches.
		/// </summary>
		public Function GetFunction(int dbId) {
			selectFunctionByIdQuery.Parameters.SetValue(SyncConst.WGPluginFunc.FuncID, dbId);
			var dt = new SqlPluginDataSet.WGPLUGINFUNCDataTable();
			DataProvider.Instance.LoadData(dt, selectFunctionByIdQuery);
			var functions = DataMapper.ParseTable(dt);
			if (functions.Length < 1) return null;
			return functions[0];
		}

		/// <summary>
		/// Returns true when no other parameter of the same function already has this name. The
		/// parameter's own row is excluded, so saving it with an unchanged name passes.
		/// </summary>
		public bool CanParameterBeSaved(Function function, Parameter parameter) {
			selectParameterCountByNameByFunction.Parameters.SetValue(SyncConst.WGPluginParam.ParamID, parameter.ParameterDbId);
			selectParameterCountByNameByFunction.Parameters.SetValue(SyncConst.WGPluginParam.FuncID, function.DbId);
			selectParameterCountByNameByFunction.Parameters.SetValue(SyncConst.WGPluginParam.ParamName, parameter.Name);
			return Convert.ToInt32(DataProvider.Instance.GetScalar(selectParameterCountByNameByFunction)) == 0;
		}

		/// <summary>
		/// Uses the same single-row save path as SetFunction, but on the parameter table.
		/// </summary>
		public void SetParameter(Parameter parameter) {
			var dt = new SqlPluginDataSet.WGPLUGINPARAMDataTable();
			var row = dt.NewWGPLUGINPARAMRow();
			DataMapper.ParseToRow(parameter, row);
			dt.Rows.Add(row);
			DataProvider.Instance.SaveData(dt);
		}

		/// <summary>
		/// Reserves the next ParamID and fills the name, table and field with default strings. The
		/// parameter stays unsaved until SetParameter is called.
		/// </summary>
		public void CreateParameter(out Parameter parameter, int functionDbId) {
			int parameterDbId = DataProvider.Instance.GetNextID(SyncConst.WGPluginParam.TableName, SyncConst.WGPluginParam.ParamID);
			parameter = new Parameter(parameterDbId, functionDbId, DBAccessStrings.NewParameterName, DBAccessStrings.NewTableName, DBAccessStrings.NewFieldName);
		}

		/// <summary>
		/// Unlike Delete, this runs without a transaction. The owning function is taken from the
		/// parameter's own FunctionId.
		/// </summary>
		public void DeleteParam(Parameter parameter) {
			deleteParameterQuery.Parameters.SetValue(SyncConst.WGPluginParam.ParamID, parameter.ParameterDbId);
			deleteParameterQuery.Parameters.SetValue(SyncConst.WGPluginParam.FuncID, parameter.FunctionId);
			DataProvider.Instance.ExecuteNonQuery(deleteParameterQuery);
		}
	}
}

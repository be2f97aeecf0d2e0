using System.Data;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Provides database command entering possibilities.
	/// </summary>
	public interface IMPDbCommandExecuter
	{
		/// <summary>
		/// Prepares dialect-neutral parametrized query.
		/// </summary>
		/// <param name="prepQuery">PrepQuery instance to use.</param>
		void AddAndPrepare(PrepQuery prepQuery);
		
		/// <summary>
		/// Sets the code page for all the command executions.
		/// </summary>
		/// <param name="codePage">Code page to use for all executions.</param>
		void SetQueryCodePage(QuaneRen.MP2003.Globals.DBConst.CodePages codePage);

		/// <summary>
		/// Runs SQL query against database.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>First row, first column value.</returns>
		object GetScalar(string query);
		
		/// <summary>
		/// Runs dialect-neutral query against database.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <returns>First row, first column value.</returns>
		/// <remarks>
		/// Parameters placeholders must be present in the query text passed.
		/// Parameters count and order must match those expected by the query passed.
		/// </remarks>
		object GetScalar(PrepQuery prepQuery);
		
		/// <summary>
		/// Runs SQL query against database.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>Result DataTable.</returns>
		DataTable GetDir(string query);
		
		/// <summary>
		/// Runs dialect-neutral query against database.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <param name="needSchema">Flag, defines if schema is needed.</param>
		/// <remarks>
		/// Parameters placeholders must be present in the query text passed.
		/// Parameters count and order must match those expected by the query passed.
		/// </remarks>
		DataTable GetDir(PrepQuery prepQuery, bool needSchema);
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <param name="topCount">Count of records to return.</param>
		/// <returns>Result DataTable.</returns>
		DataTable GetDir(PrepQuery prepQuery, int topCount);
		
		/// <summary>
		/// Runs SQL query against database.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>Number of rows affected.</returns>
		int ExecuteNonQuery(string query);
		
		/// <summary>
		/// Runs dialect-neutral query against database.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <returns>Number of rows affected.</returns>
		/// <remarks>
		/// Parameters placeholders must be present in the query text passed.
		/// Parameters count and order must match those expected by the query passed.
		/// </remarks>
		int ExecuteNonQuery(PrepQuery prepQuery);
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <returns>Read stream opened.</returns>
		IMPDataBaseReadStream GetReadStream(string query);
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="query">Query to execute.</param>
		/// <param name="tableSchema">DataTable of schema to be filled.</param>
		/// <returns>Read stream opened.</returns>
		IMPDataBaseReadStream GetReadStream(string query, out DataTable tableSchema);
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <returns>Read stream opened.</returns>
		IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery);
		
		/// <summary>
		/// Runs query and returns forward-only read stream based on.
		/// </summary>
		/// <param name="prepQuery">Prepared query instance.</param>
		/// <param name="tableSchema">DataTable of schema to be filled.</param>
		/// <returns>Read stream opened.</returns>
		IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out DataTable tableSchema);
		
		
		/// <summary>
		/// Creates a database with specified properties.
		/// </summary>
		/// <param name="param">Database params set.</param>
		void CreateDatabase(System.Collections.Hashtable param);
		
		/// <summary>
		/// Deletes a database created with specified properties.
		/// </summary>
		/// <param name="param">Database params set.</param>
		void DeleteDatabase(System.Collections.Hashtable param);
	}
}

using System;
using System.Data;
using System.Collections;
	
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders
{
	/// <summary>
	/// Interface IMPDataBase for OleDb .NET DB providers.
	/// </summary> 
	public interface IMPDataBase: IMPDbCommandExecuter, IMPDataBaseReadStream, IMPDataBaseWriteStream
	{
		// Control members
		/// <summary>
		/// Opens database connection and actually prepares provider for work.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		void Open(Hashtable conParam);
		
		/// <summary>
		/// Opens database connection and actually prepares provider for work; also defines if to use pool.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		/// <param name="usePool">Must be <c>true</c> if to use pooled connection, <c>false</c> otherwise.</param>
		void Open(Hashtable conParam, bool usePool);
		
		/// <summary>
		/// Opens database connection and actually prepares provider for work; also defines if to use pool and syslog table.
		/// </summary>
		/// <param name="conParam">Represents parameters needed to connect to database with.</param>
		/// <param name="usePool">Must be <c>true</c> if to use pooled connection, <c>false</c> otherwise.</param>
		/// <param name="useSysLog">Must be <c>true</c> if to log all actions in system log table, <c>false</c> otherwise.</param>
		void Open(Hashtable conParam, bool usePool, bool useSysLog);
		
		/// <summary>
		/// Closes database connection and clears up all resources.
		/// </summary>
		void Close();
		
		/// <summary>
		/// Returns database connection parameters.
		/// </summary>
		Hashtable DBParam {get;}
		
		/// <summary>
		/// Starts database transaction.
		/// </summary>
		void BeginTransaction();

		/// <summary>
		/// Starts database transaction with preferred isolation level.
		/// </summary>
		/// <param name="isolationLevel">Isolation level.</param>
		void BeginTransaction(IsolationLevel isolationLevel);

		/// <summary>
		/// Completes transaction with commit or rollback.
		/// </summary>
		/// <param name="commitTrans">defines if to commit database transaction, <c>false</c> otherwise.</param>
		void EndTransaction(bool commitTrans);

		// DB actions
		/// <summary>
		/// Updates database table with the data in a DataTable passed.
		/// </summary>
		/// <param name="tableSource">DataTable to use as a data source.</param>
		/// <returns>Number of records actaully inserted/updated.</returns>
		int UpdateDir(DataTable tableSource);
		
		/// <summary>
		/// Updates database table with the data in a DataTable passed.Returns number of records actually inserted or updated.
		/// </summary>
		/// <param name="tableSource">DataTable to use as a data source.</param>
		/// <param name="fieldsToIgnore">Collection of field names to be ignored while saving.</param>
		/// <returns>Number of records actaully inserted/updated.</returns>
		int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore);
		
		/// <summary>
		/// Returns database table schema.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <returns>Requested table schema.</returns>
		DataTable GetDirSchema(string dirName);
		
		/// <summary>
		/// Returns database table data.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <returns>Requested database table.</returns>
		DataTable GetDir(string dirName);
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <returns>Requested table subset.</returns>
		DataTable GetDir(string dirName, int topCount);
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <returns>Requested table subset.</returns>
		DataTable GetDir(PrepQuery prepQuery, int topCount);
		
		/// <summary>
		/// Returns database table satisfying given conditions.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="needSchema">Flag, defines if schema is needed.</param>
		/// <returns>Requested database table.</returns>
		DataTable GetDir(PrepQuery prepQuery, bool needSchema);
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="prepQuery">Dialect-neutral query builder.</param>
		/// <param name="needSchema">Flag, defines if schema is needed.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <returns>Requested table subset.</returns>
		DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount);
		
		/// <summary>
		/// Returns top rows from database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="topCount">Number of records to return, 0 for every.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <param name="condOrder">Order by clause.</param>
		/// <returns>Requested table subset.</returns>
		DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder);
		
		/// <summary>
		/// Returns database table satisfying given conditions.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <param name="condOrder">Order by clause.</param>
		/// <param name="saleAreaID">SaleArea ID.</param>
		/// <param name="markRecordsAsRead">Flag indicating if the records are to be marked as distributed or not.</param>
		/// <returns>Requested database table.</returns>
		DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead);
		
		/// <summary>
		/// Modifies database records that satisfy specified conditions.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="dirFields">Collection of dirFields names & new values to modify with.</param>
		/// <param name="cond">Where clause.</param>
		/// <returns>Number of records actually modified.</returns>
		int ModifyDir(string dirName, Hashtable dirFields, string cond);
		
		/// <summary>
		/// Checks if a database table exists.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <returns><c>true</c> if exists, <c>false</c> otherwise.</returns>
		bool HasDir(string dirName);
		
		/// <summary>
		/// Clears database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="deleteAll">Defines whether to delete records completely or just mark them as deleted.</param>
		/// <returns>Number of records actually deleted/marked as deleted.</returns>
		int ClearDir(string dirName, bool deleteAll);
		
		/// <summary>
		/// Clears database table.
		/// </summary>
		/// <param name="dirName">Database table name.</param>
		/// <param name="condWhere">Where clause.</param>
		/// <returns>Number of records actually deleted/marked as deleted.</returns>
		int ClearDir(string dirName, string condWhere);

		/// <summary>
		/// Clears database table records compared to passed table.
		/// </summary>
		/// <param name="dirToDel">Values to delete list.</param>
		/// <param name="delMarked">Defines if to delete marked records.</param>
		/// <returns>Number of records actually deleted/marked as deleted.</returns>
		int ClearDir(DataTable dirToDel, bool delMarked);
		
		// Info functions		
		/// <summary>
		/// Determines whether transaction is currently opened.
		/// </summary>
		/// <returns><c>true</c> if currently in transaction, <c>false</c> otherwise.</returns>
		bool InTransaction();
		
		/// <summary>
		/// Determines whether database provider supports stream I/O.
		/// </summary>
		/// <returns><c>true</c> if provider currently supports stream I/O, <c>false</c> otherwise.</returns>
		bool SupportsStreamIO();
				
		/// <summary>
		/// Determines whether database connection is open.
		/// </summary>
		/// <returns><c>true</c> if connection is open, <c>false</c> otherwise.</returns>
		bool IsOpened();
		
		/// <summary>
		/// Returns database driver version.
		/// </summary>
		/// <returns>String representation of database driver version.</returns>
		string GetRDMSVersion();
		
		/// <summary>
		/// Returns database driver name.
		/// </summary>
		/// <returns>String representation of database driver name.</returns>
		string GetRDMSName();
		
		/// <summary>
		/// Sets operations timeout.
		/// </summary>
		/// <param name="timeout">Operations timeout to be used.</param>
		void SetTimeout(int timeout);
		
		/// <summary>
		/// Returns operations timeout to be currently used.
		/// </summary>
		/// <returns>Operations timeout.</returns>
		int GetTimeout();
		
		/// <summary>
		/// Returns database type.
		/// </summary>
		/// <returns>Database type.</returns>
		DBType GetEngineType();
		
		// Logging	
		/// <summary>
		/// Saves the table for validation purposes.
		/// </summary>
		/// <param name="systemID">System ID to write in a field of the table.</param>
		/// <param name="sAreaID">Sales Area ID to write in the corresponding field of the table.</param>
		/// <param name="cashierID">Cashier ID  to write in the corresponding field of the table.</param>
		/// <param name="eventCode">Event code to write in the corresponding field of the table. The type of event the record saves information about.</param>
		/// <param name="eventData">Event description to write in the corresponding field of the table.</param>
		void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData);
		
		/// <summary>
		/// Saves the information about the database state of a certain Sales Area.
		/// </summary>
		/// <param name="systemID">System ID to write in a field of the table.</param>
		/// <param name="eventCode">Event code to write in the corresponding field of the table. The type of event the record saves information about.</param>
		/// <param name="eventData">Event description to write in the corresponding field of the table.</param>
		void SaveToDataSyncLog(int systemID, int eventCode, string eventData);
		
		//Schema
		/// <summary>
		/// Creates new schema provider instance.
		/// </summary>
		/// <returns>Schema provider instance.</returns>
		ISchemaProvider CreateSchemaProvider();
	}
}

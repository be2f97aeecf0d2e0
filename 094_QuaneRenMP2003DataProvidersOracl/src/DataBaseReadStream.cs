/*
 * Turns an Oracle query or directory into a stream read in batches. Each Open overload refuses a
 * stream that is already open, stores the connection and schema command, builds or takes a schema
 * table, and in most cases starts a data reader. ReadRecords then copies up to a given number of
 * rows into a fresh clone of that schema. In mark-as-read mode no reader is kept: every batch runs
 * its own limited query, closes it, and passes the rows to OracleBaseHelper.MarkRecordsAsRead.
 * Close drops the reader and the connection references so the stream can be opened again.
 */
using System;
using System.Data;
using System.Data.OracleClient;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.OracleDataProvider
{
	/// <summary>
	/// Oracle provider query result read stream
	/// </summary>
	internal sealed class DataBaseReadStream
	{
		/// <summary>
		/// Holds the filter given to the directory overload of Open, so that ReadRecords can
		/// rebuild the same query for every batch in mark-as-read mode.
		/// </summary>
		private struct QueryFilter
		{
			public string condWhere;
			public string condOrder;
			public string saleAreaID;
		}; // struct queryFilter

		/// <summary>
		/// Set true only at the end of a successful Open and cleared in Close; every Open and
		/// ReadRecords checks it.
		/// </summary>
		private bool							isOpened;
		/// <summary>
		/// Null before Open, after Close, and between batches in mark-as-read mode.
		/// </summary>
		private OracleDataReader	dbDataReader;
		private OracleCommand			cmdDBSchema = null;
		private DataTable		tableSchema = null;
		private bool			markRecordsAsRead;
		private ConnectionParam	dbConnParam;
		private QueryFilter		queryFilter;

		/// <summary>
		/// Starts with no connection or transaction and the transaction flag off.
		/// </summary>
		internal DataBaseReadStream() {
			dbConnParam.inTransaction	= false;
			dbConnParam.dbConn				= null;
			dbConnParam.dbTrans=null;
		} // DataBaseReadStream()

		/// <summary>
		/// Opens stream queried records for read through provided query
		/// Returns schema of the opened recordset
		/// </summary>
		public DataTable Open(	OracleCommand cmdSelect, ConnectionParam cnParam, OracleCommand cmdDBSchema) {
			try	{
				if (this.IsOpened()) {
					string err = string.Format(CultureStrings.ErrRSOpenQuery, cmdSelect.CommandText);
					Log.Write(err, Log.MessageType.Error, this);
					throw new MPDbException(err);
				}; // if
					
				this.markRecordsAsRead = false;
				this.dbConnParam			 = cnParam;
				this.cmdDBSchema			 = cmdDBSchema;

				this.tableSchema			 = new DataTable();
				// This second command carries the same text and parameter names and types but no
				// values, and is used only to fill the schema; the caller's own cmdSelect is what
				// gets executed below.
				OracleCommand command	 = OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText		 = cmdSelect.CommandText;
				foreach(OracleParameter par in cmdSelect.Parameters)
				{
					command.Parameters.Add(new OracleParameter(par.ParameterName,par.OracleType));
				};//foreach


			    OracleDataAdapter adapter	= new OracleDataAdapter(command);

				adapter.FillSchema(this.tableSchema,SchemaType.Source);
				// Schema is filled first so the stored table is ready before any row is read into
				// its clones.
				RDMSCommon.ClearUniqueColumns(this.tableSchema);
				this.dbDataReader = cmdSelect.ExecuteReader();

				this.isOpened			= true;

				// Only a structure copy is returned, so the caller cannot change the stored schema
				// that ReadRecords clones for each batch.
				return this.tableSchema.Clone();
			}
			catch (OracleException oe) {
				// Resets the stream state before the error is logged and rethrown as
				// MPDbException.
				this.Close();

				string sqlQuery = OracleBaseHelper.GetQueryForLog(cmdSelect);
				string err			= OracleBaseHelper.FormatError(oe, sqlQuery);
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err, oe);
			}
			catch (Exception ex) {
				this.Close();

				Log.Write(ex, this);
				throw;
			}
		} // Open()

		/// <summary>
		/// Opens stream queried records for read through provided query
		/// Returns schema of the opened recordset
		/// </summary>
		public DataTable Open(OracleCommand cmdSelect, ConnectionParam cnParam, OracleCommand cmdDBSchema, DataTable tableSchema) {
			try	{
				if (this.IsOpened()) {
					string err = string.Format(CultureStrings.ErrRSOpenQuery, cmdSelect.CommandText);
					Log.Write(err, Log.MessageType.Error, this);
					throw new MPDbException(err);
				}; // if
					
				this.markRecordsAsRead	= false;
				this.dbConnParam				= cnParam;
				this.cmdDBSchema				= cmdDBSchema;
				// The caller's table is kept by reference without FillSchema or
				// ClearUniqueColumns, so its columns must match the reader's column order.
				this.tableSchema				= tableSchema;
				this.dbDataReader				= cmdSelect.ExecuteReader();

				this.isOpened						= true;

				return this.tableSchema.Clone();
			}
			catch (OracleException oe) {
				this.Close();

				string sqlQuery = OracleBaseHelper.GetQueryForLog(cmdSelect);
				string err			= OracleBaseHelper.FormatError(oe, sqlQuery);
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err, oe);
			}
			catch (Exception ex) {
				this.Close();

				Log.Write(ex, this);
				throw;
			}
		} // Open()

		/// <summary>
		/// Opens stream queried records for read through provided query
		/// Returns schema of the opened recordset
		/// </summary>
		public DataTable Open(string query, ConnectionParam cnParam, OracleCommand cmdDBSchema) {
			// This check sits outside the try, so a refusal leaves the stream that is already open
			// untouched.
			if (this.IsOpened()) {
				string err = string.Format(CultureStrings.ErrRSOpenQuery, query);
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}; // if

			try	{
				this.markRecordsAsRead	= false;
				this.dbConnParam				= cnParam;
				this.cmdDBSchema				= cmdDBSchema;
				this.tableSchema				= new DataTable();
				OracleCommand command		= OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText			= query;

				OracleDataAdapter adapter  = new OracleDataAdapter(command);
				
				adapter.FillSchema(this.tableSchema, SchemaType.Source);
				adapter												 = null;
				// The reader runs on the same command that filled the schema.
				this.dbDataReader				  = command.ExecuteReader();

				this.isOpened						  = true;

				return this.tableSchema.Clone();
			}
			catch (OracleException oe) {
				this.Close();

				string err = OracleBaseHelper.FormatError(oe);
				Log.Write(oe, this);
				throw new MPDbException(err, oe);
			}
			catch (Exception ex) {
				this.Close();

				Log.Write(ex, this);
				throw;
			}
		} // Open()

		/// <summary>
		/// Opens stream queried records for read through provided dir
		/// Returns schema of the opened recordset
		/// </summary>
		public DataTable Open(string dirName, string condWhere, string condOrder, string saleAreaID, bool markBaseRecordsAsRead, ConnectionParam cnParam, OracleCommand cmdDBSchema) {
			if (this.IsOpened()) {
				string err = string.Format(CultureStrings.ErrRSOpenDir, dirName);
				Log.Write(err, Log.MessageType.Error, this);
				throw new MPDbException(err);
			}; // if

			try	{
				this.markRecordsAsRead		= markBaseRecordsAsRead;
				this.dbConnParam					= cnParam;
				this.cmdDBSchema					= cmdDBSchema;
				this.queryFilter.condOrder = condOrder;
				this.queryFilter.condWhere = condWhere;
				this.queryFilter.saleAreaID= saleAreaID;
				// The table is named after the directory because ReadRecords rebuilds the query
				// from TableName in mark-as-read mode.
				this.tableSchema = new DataTable(dirName);

				OracleCommand command		= OracleBaseHelper.CreateNewCommand(this.dbConnParam);
				command.CommandText			= OracleBaseHelper.GetDirBuildQuery(	dirName, condWhere, condOrder, saleAreaID);

				OracleDataAdapter adapter	= new OracleDataAdapter(command);
				adapter.FillSchema(this.tableSchema, SchemaType.Source);
				adapter												= null;

				// In mark-as-read mode no reader is opened here; ReadRecords issues a limited
				// query per batch instead.
				if (!this.markRecordsAsRead)
					this.dbDataReader			= command.ExecuteReader();

				this.isOpened							= true;

				return this.tableSchema.Clone();
			}
			catch (OracleException oe) {
				this.Close();

				string err = OracleBaseHelper.FormatError(oe);
				Log.Write(oe, this);
				throw new MPDbException(err, oe);
			}
			catch (Exception ex) {
				this.Close();

				Log.Write(ex, this);
				throw;
			}
		} // Open()

		/// <summary>
		/// Closes stream
		/// </summary>
		public void	Close() {
			try {
				// The finally block resets all state even if closing the reader throws.
				if (this.IsOpened() && this.dbDataReader != null)
					this.dbDataReader.Close();
			}
			catch (OracleException oe) {
				string err = OracleBaseHelper.FormatError(oe);
				Log.Write(oe, this);
				throw new MPDbException(err, oe);
			}
			finally {
				this.isOpened				= false;
				this.dbDataReader		= null;

				// The connection and transaction are only dereferenced here, not closed;
				// markRecordsAsRead, tableSchema and queryFilter are left as they were.
				this.dbConnParam.dbConn  = null;
				this.dbConnParam.dbTrans = null;

				this.cmdDBSchema		= null;
			}
		} // Close()

		public bool IsOpened() {
			return	this.isOpened;
		} // IsOpened()

		public bool MarkRecordsAsRead {
			get{return	this.markRecordsAsRead;}
		}

		/// <summary>
		/// Sets connection parameters of the stream
		/// </summary>
		public void	SetConnectionParam(ConnectionParam param) {
			// Replaces the whole parameter set, which later mark-as-read batches use to create
			// their commands.
			this.dbConnParam = param;
		} //SetConnectionParam()

		/// <summary>
		/// Reads up to maxRecCount records from the stream
		/// </summary>
		public DataTable ReadRecords(int maxRecCount, out bool isEof) {
			try {
				// Set before any check so the out value is defined when the method throws.
				isEof = false;
				if (maxRecCount < 0) {
					string err = string.Format(CultureStrings.ErrInvalidRecCount, maxRecCount);
					Log.Write(err, Log.MessageType.Error, this);
					throw new MPDbException(err);
				}; // if

				if (!this.IsOpened()) {
					string err = CultureStrings.ErrRSNotOpen;
					Log.Write(err, Log.MessageType.Error, this);
					throw new MPDbException(err);
				}; // if

				DataTable recTable	= new DataTable();
				recTable						= this.tableSchema.Clone();

				// Zero reads nothing, even in mark-as-read mode, and leaves isEof false.
				if (maxRecCount == 0) {
					return recTable;
				}//if

				if (this.markRecordsAsRead) {
					OracleCommand command		= OracleBaseHelper.CreateNewCommand(this.dbConnParam);
					// The batch size is passed into the query so that each batch fetches at most
					// maxRecCount rows.
					command.CommandText			= OracleBaseHelper.GetDirBuildQuery(this.tableSchema.TableName, this.queryFilter.condWhere, this.queryFilter.condOrder, this.queryFilter.saleAreaID, maxRecCount);
					this.dbDataReader			= command.ExecuteReader();
				}; // if

				// For example, with maxRecCount 100 and 40 rows left, 40 rows come back with isEof
				// true; with exactly 100 left, isEof stays false and the next call returns no rows
				// with isEof true.
				for (int recCount = 0; recCount < maxRecCount; recCount++) {
					if (!this.dbDataReader.Read())	{
						isEof = true;
						break;
					} // if

					DataRow newRow = recTable.NewRow();
					// Columns are copied by index, so the reader's column order must match the
					// schema table.
					for (int colCount = 0; colCount < this.dbDataReader.FieldCount; colCount++)
						newRow[colCount] = this.dbDataReader[colCount];
					recTable.Rows.Add(newRow);
				} // for

				if (this.markRecordsAsRead) {
					// The batch reader is closed before the rows are marked, and is nulled so that
					// Close does not close it again.
					this.dbDataReader.Close();
					this.dbDataReader = null;
				}//if
				if (this.markRecordsAsRead) {
					OracleBaseHelper.MarkRecordsAsRead(recTable, this.dbConnParam, this.cmdDBSchema);
				}//if

				return recTable;
			}
			catch (OracleException oe) {
				string err = OracleBaseHelper.FormatError(oe);
				Log.Write(oe, this);
				throw new MPDbException(err, oe);
			}
		} // ReadRecords()
	} // class DataBaseReadStream
} // oracleDataProvider

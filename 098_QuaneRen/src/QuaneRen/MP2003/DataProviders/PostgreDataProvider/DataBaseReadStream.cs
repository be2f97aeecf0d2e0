/*
 * Reads PostgreSQL query or directory results in batches as DataTables. Each Open overload first
 * gets a schema table, either by filling it from the query or by taking one from the caller. It
 * then stores the connection and schema command, and returns a clone of the schema. ReadRecords
 * fills fresh copies of that schema with up to a given number of rows. In the ordinary mode, one
 * reader opened by Open is consumed across calls; in the mark-as-read directory mode, each
 * ReadRecords call reruns the directory query with a row limit and marks the returned rows as
 * read. Open must precede ReadRecords, and a second Open fails until Close resets the open flag
 * and references.
 */
using System;
using System.Data;
using Npgsql;
using PostgreDB;
using QuaneRen.Globals;
using QuaneRen.MP2003.DataProviders.PostgreDataProvider;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
	internal sealed class DataBaseReadStream
	{
		/// <summary>
		/// Set only at the end of a successful Open and cleared by Close; ReadRecords and every
		/// Open overload check it.
		/// </summary>
		private bool			isOpened;
		/// <summary>
		/// In ordinary mode this reader lives from Open until Close; in mark-as-read mode each
		/// ReadRecords call creates and closes its own.
		/// </summary>
		private NpgsqlDataReader	dbDataReader;
		/// <summary>
		/// Owned by this stream once opened: Close disposes it, and mark-as-read mode passes it to
		/// PostgreBaseHelper.MarkRecordsAsRead.
		/// </summary>
		private NpgsqlCommand		cmdDBSchema;
		/// <summary>
		/// Template for every batch; callers and ReadRecords only ever receive clones, so their
		/// edits never reach it.
		/// </summary>
		private DataTable			tableSchema;
		private bool				markRecordsAsRead;
		private ConnectionParam		dbConnParam;
		/// <summary>
		/// Parts of the directory query, kept so ReadRecords can rebuild the query for each
		/// mark-as-read batch.
		/// </summary>
		struct QueryFilter
		{
			public string condWhere;
			public string condOrder;
			public string saleAreaID;
		}
		private QueryFilter			queryFilter;
		
		/// <summary>
		/// ConnectionParam is assigned field by field on an unset field, so it is a value type; the
		/// stream starts with no connection or transaction.
		/// </summary>
		internal DataBaseReadStream()
		{
			dbConnParam.inTransaction = false;
			dbConnParam.dbConn = null;
			dbConnParam.dbTrans = null;
		}

		public DataTable Open(NpgsqlCommand cmdSelect, ConnectionParam cnParam, NpgsqlCommand cmdDBSchema)		
		{
			try
			{
				// This check sits inside the try, so its exception reaches the general catch,
				// whose Close call ends the stream that was already open.
				if (IsOpened())
				{
					string msg = string.Format(CultureStrings.ErrRSOpenQuery, cmdSelect.CommandText);
					Log.Write(msg, Log.MessageType.Error, this);
					throw new QuaneRen.MP2003.Globals.MPDbException(msg);
				}
				// Reset because one instance can be reopened after Close.
				markRecordsAsRead = false;
				dbConnParam = cnParam;
				this.cmdDBSchema = cmdDBSchema;

				tableSchema = new DataTable();
				// execute command for schema information
				using (NpgsqlCommand cmdParamSchema = PostgreBaseHelper.CreateNewCommand(dbConnParam))
				{
					cmdParamSchema.CommandText = cmdSelect.CommandText;
					// add all command parameters. In other case it can return schema without some fields
					foreach (NpgsqlParameter param in cmdSelect.Parameters)
					{
						// Parameters are copied by name and type with a null value: the query is run
						// here only for its schema, and Npgsql refuses a parameter without a value.
						cmdParamSchema.Parameters.Add(new NpgsqlParameter(param.ParameterName, param.NpgsqlDbType) { Value = DBNull.Value });
					}
					using (NpgsqlDataAdapter cmdAdapter = new NpgsqlDataAdapter(cmdParamSchema))
					{
						// The schema is filled before the data reader opens, since the reader then
						// holds the connection until Close.
						tableSchema = PostgreBaseHelper.FillSchema(cmdAdapter, tableSchema, SchemaType.Source, cmdParamSchema.CommandText, cnParam.dbConn.Database);
					}
					
					// The real command runs with its own parameter values; the reader stays open
					// across ReadRecords calls.
					dbDataReader = cmdSelect.ExecuteReader();
					
					isOpened = true;
					return tableSchema.Clone();
				}
			}
			catch (NpgsqlException e)
			{
				// Closing on failure releases what was opened and clears the flag, so the stream
				// can be opened again.
				Close();
				string query = PostgreBaseHelper.GetQueryForLog(cmdSelect);
				string msg = PostgreBaseHelper.FormatError(e, query);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}
		
		/// <summary>
		/// The caller supplies the schema, so no schema query runs; a null tableSchema fails at
		/// Clone after the reader opened, and the general catch then closes it.
		/// </summary>
		public DataTable Open(NpgsqlCommand cmdSelect, ConnectionParam cnParam, NpgsqlCommand cmdDBSchema, DataTable tableSchema)		
		{
			try
			{
				if (IsOpened())
				{
					string msg = string.Format(CultureStrings.ErrRSOpenQuery, cmdSelect.CommandText);
					Log.Write(msg, Log.MessageType.Error, this);
					throw new QuaneRen.MP2003.Globals.MPDbException(msg);
				}
				markRecordsAsRead = false;
				dbConnParam = cnParam;
				this.cmdDBSchema = cmdDBSchema;
				this.tableSchema = tableSchema;
				
				dbDataReader = cmdSelect.ExecuteReader();

				isOpened = true;
				return tableSchema.Clone();
			}
			catch (NpgsqlException e)
			{
				Close();
				string query = PostgreBaseHelper.GetQueryForLog(cmdSelect);
				string msg = PostgreBaseHelper.FormatError(e, query);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}
		
		public DataTable Open(string query, ConnectionParam cnParam, NpgsqlCommand cmdDBSchema)		
		{
			// Unlike the command overloads, this check is outside the try, so an already-open
			// stream stays open when this error is thrown.
			if (IsOpened())
			{
				string msg = string.Format(CultureStrings.ErrRSOpenQuery, query);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg);
			}
			try
			{
				markRecordsAsRead = false;
				dbConnParam = cnParam;
				this.cmdDBSchema = cmdDBSchema;

				tableSchema = new DataTable();
				// execute command for schema information
				using (NpgsqlCommand dbCommand = PostgreBaseHelper.CreateNewCommand(dbConnParam))
				{
					dbCommand.CommandText = query;
					using (NpgsqlDataAdapter cmdAdapter = new NpgsqlDataAdapter(dbCommand))
					{
						tableSchema = PostgreBaseHelper.FillSchema(cmdAdapter, tableSchema, SchemaType.Source, dbCommand.CommandText, cnParam.dbConn.Database);
					}
					dbDataReader = dbCommand.ExecuteReader();
					
					isOpened = true;
					return tableSchema.Clone();
				}
			}
			catch (NpgsqlException e)
			{
				Close();
				string msg = PostgreBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}

		public DataTable Open(string dirName, string condWhere, string condOrder, string saleAreaID, 
						      bool markBaseRecordsAsRead, ConnectionParam cnParam, NpgsqlCommand cmdDBSchema)		
		{
			if (IsOpened())
			{
				string msg = string.Format(CultureStrings.ErrRSOpenDir, dirName);
				Log.Write(msg, Log.MessageType.Error, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg);
			}
			try
			{
				markRecordsAsRead = markBaseRecordsAsRead;
				dbConnParam = cnParam;
				this.cmdDBSchema = cmdDBSchema;
				queryFilter.condOrder = condOrder;
				queryFilter.condWhere = condWhere;
				queryFilter.saleAreaID = saleAreaID;

				tableSchema = new DataTable(dirName);
				// execute command for schema information
				using (NpgsqlCommand dbCommand = PostgreBaseHelper.CreateNewCommand(dbConnParam))
				{
					// Built without a row limit; the limit is added per batch in ReadRecords for
					// mark-as-read mode.
					dbCommand.CommandText = PostgreBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);
					using (NpgsqlDataAdapter cmdAdapter = new NpgsqlDataAdapter(dbCommand))
					{
						tableSchema = PostgreBaseHelper.FillSchema(cmdAdapter, tableSchema, SchemaType.Source, cnParam.dbConn.Database);
					}
					// In mark-as-read mode no reader is opened here, because each ReadRecords
					// batch reruns the query.
					if (!markRecordsAsRead)
					{
						dbDataReader = dbCommand.ExecuteReader();
					}
					
					isOpened = true;
					return tableSchema.Clone();
				}
			}
			catch (NpgsqlException e)
			{
				Close();
				string msg = PostgreBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg, e);
			}
			catch (Exception e)
			{
				Close();
				Log.Write(e, this);
				throw;
			}
		}

		public void Close()
		{
			try
			{
				// Resources are disposed only when open; the finally block still resets the state
				// even if closing throws.
				if (IsOpened())
				{
					if (dbDataReader != null)
					{
						dbDataReader.Close();
						dbDataReader.Dispose();
					}
					if (cmdDBSchema != null)
					{
						cmdDBSchema.Dispose();
					}
				}
			}
			catch (NpgsqlException e)
			{
				// throw for Close is considered as error, because surce problem is not found
				string msg = PostgreBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg, e);
			}			
			finally
			{
				isOpened = false;
				dbDataReader = null;
				// Clears only this stream's copy of the connection references; the connection
				// itself is not closed here.
				dbConnParam.dbConn = null;
				dbConnParam.dbTrans = null;
				cmdDBSchema = null;
			}
		}

		public bool IsOpened()
		{
			return isOpened;
		}
		
		public bool MarkRecordsAsRead
		{
			get { return markRecordsAsRead; }
		}
		
		/// <summary>
		/// Commands that ReadRecords creates in mark-as-read mode use this connection.
		/// </summary>
		public void SetConnectionParam(ConnectionParam param)
		{
			dbConnParam = param;
		}

		/// <summary>
		/// For example, with 250 rows and maxRecCount 100 in ordinary mode, calls return 100, 100
		/// and then 50 rows with isEof true. With exactly 200 rows, the second call still reports
		/// false, and a third returns no rows with isEof true.
		/// </summary>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			try
			{
				isEof = false;
				if (maxRecCount < 0)
				{
					string msg = string.Format(CultureStrings.ErrInvalidRecCount, maxRecCount);
					Log.Write(msg, Log.MessageType.Error, this);
					throw new QuaneRen.MP2003.Globals.MPDbException(msg);
				}

				if (!IsOpened())
				{
					string msg = CultureStrings.ErrRSNotOpen;
					Log.Write(msg, Log.MessageType.Error, this);
					throw new QuaneRen.MP2003.Globals.MPDbException(msg);
				}
				DataTable table = new DataTable();
				table = tableSchema.Clone();
				// Unique flags are cleared and nulls allowed so that reader rows are not rejected
				// by the schema's constraints.
				RDMSCommon.ClearUniqueColumns(table);
				RDMSCommon.SetAllowDBNull(table, true);
			
				// Zero returns an empty table without touching the reader, and isEof stays false.
				if (maxRecCount == 0)
				{
					return table; //empty table
				}
				// only if this is base lines -> need to read all records
				if (markRecordsAsRead)
				{
					using (NpgsqlCommand dbCommand = PostgreBaseHelper.CreateNewCommand(dbConnParam))
					{
						// The batch size becomes the query's row limit, so each mark-as-read call
						// fetches at most maxRecCount rows.
						dbCommand.CommandText = PostgreBaseHelper.GetDirBuildQuery(tableSchema.TableName, queryFilter.condWhere, queryFilter.condOrder, queryFilter.saleAreaID, maxRecCount);
						dbDataReader = dbCommand.ExecuteReader();
					}
				}
				// Holds the row whose Rows.Add threw, so that row can be re-added once the
				// constraints are dropped.
				DataRow pendingRow = null;
				try
				{
					for (int i = 0; i < maxRecCount; i++)
					{
						if (!dbDataReader.Read())
						{
							isEof = true;
							break;
						}
						DataRow row = table.NewRow();
						for (int j = 0; j < dbDataReader.FieldCount; j++)
						{
							// Values are copied by position, so the reader's column order must
							// match the schema's.
							row[j] = dbDataReader[j];
						}
						pendingRow = row;
						table.Rows.Add(row);
						pendingRow = null;
					}
				}
				catch (ConstraintException )
				{
					// there is some strange behaviour that exception about unique constraints are throwen when 
					// primary key is not set. Probably this is bad for read from db, but OK for auto-populate.
					// So just try to read in table without primary key
					if (markRecordsAsRead)
					{
						// In mark-as-read mode the partial batch is discarded and the query reruns
						// from the start.
						dbDataReader.Close();
						dbDataReader = null;
						table.Rows.Clear();
						using (NpgsqlCommand dbCommand = PostgreBaseHelper.CreateNewCommand(dbConnParam))
						{
							dbCommand.CommandText = PostgreBaseHelper.GetDirBuildQuery(tableSchema.TableName, queryFilter.condWhere, queryFilter.condOrder, queryFilter.saleAreaID, maxRecCount);
							dbDataReader = dbCommand.ExecuteReader();
						}
					}
					// Removing the primary key and unique flags lets duplicate key values load in
					// the retry.
					table.PrimaryKey = new DataColumn[0];
					RDMSCommon.ClearUniqueColumns(table);
					// An ordinary reader cannot rewind, so the row that failed is re-added and
					// reading continues from the reader's current position.
					if (!markRecordsAsRead && pendingRow != null)
					{
						table.Rows.Add(pendingRow);
					}
				
					for (int i = 0; i < maxRecCount; i++)
					{
						if (!dbDataReader.Read())
						{
							isEof = true;
							break;
						}
						DataRow row = table.NewRow();
						for (int j = 0; j < dbDataReader.FieldCount; j++)
						{
							row[j] = dbDataReader[j];
						}
						table.Rows.Add(row);
					}
				}

				if (markRecordsAsRead)
				{
					// Each mark-as-read batch closes its own reader before the rows are marked.
					dbDataReader.Close();
					dbDataReader = null;
				}
				if (markRecordsAsRead)
				{
					// Hands the batch, connection and schema command to the helper that marks
					// these records as read.
					PostgreBaseHelper.MarkRecordsAsRead(table, dbConnParam, cmdDBSchema);
				}

				return table;
			}
			catch (NpgsqlException e)
			{
				// Only Npgsql errors are wrapped here; the stream is not closed and stays open.
				string msg = PostgreBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new QuaneRen.MP2003.Globals.MPDbException(msg, e);
			}
		}
	}
}

/*
 * Streams the rows of a Firebird query or directory to the caller in batches of DataTables. One of
 * the Open overloads must run first: it stores the connection parameters, the command, a reader
 * and a row schema, and sets the flag that ReadRecords requires and that a second Open refuses.
 * ReadRecords fills copies of that schema from the reader. In mark-as-read mode it instead runs a
 * fresh limited query for each batch, closes that reader afterwards and has FireBirdBaseHelper set
 * UPDATENUM on the rows it returned. Close resets this state, so the same object can be opened
 * again.
 */
using System;
using System.Data;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider
{
	/// <summary>
	/// Reads the rows of a query or a directory in batches.
	/// </summary>
	internal sealed class DataBaseReadStream
	{
		/// <summary>
		/// Set only at the end of a successful Open; Close clears it, including after a failed
		/// Open.
		/// </summary>
		private bool isOpened;
		private FbDataReader dbDataReader;
		private DataTable tableSchema;
		/// <summary>
		/// When true, dbDataReader stays null between batches, because ReadRecords opens and closes
		/// its own reader on every call.
		/// </summary>
		private bool markRecordsAsRead;
		private ConnectionParam dbConnParam;
		private FbCommand cmdReader;
		/// <summary>
		/// condWhere, condOrder and saleAreaID are stored only by the directory overload, so that
		/// ReadRecords can rebuild the query for each batch.
		/// </summary>
		private string condWhere;
		private string condOrder;
		private string saleAreaID;

		internal DataBaseReadStream()
		{
		}

		/// <summary>
		/// Opens the stream on a prepared command; returns the schema of its rows.
		/// </summary>
		public DataTable Open(FbCommand cmdSelect, ConnectionParam cnParam)
		{
			this.CheckClosed(cmdSelect.CommandText);
			try
			{
				this.markRecordsAsRead = false;
				this.dbConnParam = cnParam;
				this.tableSchema = new DataTable();
				FbDataAdapter adapter = new FbDataAdapter(cmdSelect);
				adapter.FillSchema(this.tableSchema, SchemaType.Source);
				this.cmdReader = cmdSelect;
				this.dbDataReader = cmdSelect.ExecuteReader();
				this.isOpened = true;
				// The caller gets a copy, so changes it makes to the columns don't reach the
				// schema that ReadRecords clones.
				return this.tableSchema.Clone();
			}
			catch (FbException e)
			{
				// Close resets whatever was set before the failure, leaving the stream closed and
				// ready to be opened again.
				this.Close();
				string strErr = FireBirdBaseHelper.FormatError(e, FireBirdBaseHelper.GetQueryForLog(cmdSelect));
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr, e);
			}
		}

		/// <summary>
		/// Opens the stream on a prepared command whose rows take the given schema.
		/// </summary>
		public void Open(FbCommand cmdSelect, ConnectionParam cnParam, DataTable tableSchema)
		{
			this.CheckClosed(cmdSelect.CommandText);
			try
			{
				this.markRecordsAsRead = false;
				this.dbConnParam = cnParam;
				// The schema is used as given, without FillSchema, and is not copied. ReadRecords
				// copies fields by position, so the reader's field order must match these columns.
				this.tableSchema = tableSchema;
				this.cmdReader = cmdSelect;
				this.dbDataReader = cmdSelect.ExecuteReader();
				this.isOpened = true;
			}
			catch (FbException e)
			{
				this.Close();
				string strErr = FireBirdBaseHelper.FormatError(e, FireBirdBaseHelper.GetQueryForLog(cmdSelect));
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr, e);
			}
		}

		/// <summary>
		/// Opens the stream on the text of a query.
		/// </summary>
		public DataTable Open(string query, ConnectionParam cnParam)
		{
			this.CheckClosed(query);
			try
			{
				this.markRecordsAsRead = false;
				this.dbConnParam = cnParam;
				this.cmdReader = FireBirdBaseHelper.CreateNewCommand(cnParam);
				this.cmdReader.CommandText = query;
				this.tableSchema = new DataTable();
				new FbDataAdapter(this.cmdReader).FillSchema(this.tableSchema, SchemaType.Source);
				this.dbDataReader = this.cmdReader.ExecuteReader();
				this.isOpened = true;
				return this.tableSchema.Clone();
			}
			catch (FbException e)
			{
				this.Close();
				string strErr = FireBirdBaseHelper.FormatError(e, query);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr, e);
			}
		}

		/// <summary>
		/// Opens the stream on a directory. With markRecordsAsRead every batch is selected anew and
		/// its rows get UPDATENUM=1.
		/// </summary>
		public DataTable Open(string dirName, string condWhere, string condOrder, string saleAreaID,
			bool markBaseRecordsAsRead, ConnectionParam cnParam)
		{
			if (this.IsOpened())
			{
				string strErr = string.Format(CultureStrings.ErrRSOpenDir, dirName);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr);
			}
			try
			{
				this.markRecordsAsRead = markBaseRecordsAsRead;
				this.dbConnParam = cnParam;
				this.condWhere = condWhere;
				this.condOrder = condOrder;
				this.saleAreaID = saleAreaID;
				this.tableSchema = new DataTable(dirName);
				this.cmdReader = FireBirdBaseHelper.CreateNewCommand(cnParam);
				this.cmdReader.CommandText = FireBirdBaseHelper.GetDirBuildQuery(dirName, condWhere, condOrder, saleAreaID);
				new FbDataAdapter(this.cmdReader).FillSchema(this.tableSchema, SchemaType.Source);
				// In mark-as-read mode no reader is opened here; only the schema is read, and each
				// ReadRecords call runs its own query.
				if (!this.markRecordsAsRead)
				{
					this.dbDataReader = this.cmdReader.ExecuteReader();
				}
				this.isOpened = true;
				return this.tableSchema.Clone();
			}
			catch (FbException e)
			{
				this.Close();
				string strErr = FireBirdBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
		}

		public void Close()
		{
			try
			{
				if (this.dbDataReader != null)
				{
					this.dbDataReader.Close();
				}
			}
			catch (FbException e)
			{
				string strErr = FireBirdBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
			finally
			{
				// Runs even when closing the reader throws, so the stream always ends closed and
				// the connection and transaction references in dbConnParam are cleared.
				this.isOpened = false;
				this.dbDataReader = null;
				this.cmdReader = null;
				this.dbConnParam.dbConn = null;
				this.dbConnParam.dbTrans = null;
			}
		}

		public bool IsOpened()
		{
			return this.isOpened;
		}

		public bool MarkRecordsAsRead
		{
			get
			{
				return this.markRecordsAsRead;
			}
		}

		/// <summary>
		/// Replaces the connection that ReadRecords uses, in mark-as-read mode, for its per-batch
		/// queries and for marking rows, and that Close clears.
		/// </summary>
		public void SetConnectionParam(ConnectionParam param)
		{
			this.dbConnParam = param;
		}

		/// <summary>
		/// Reads up to maxRecCount rows; isEof is set when the rows ran out before that.
		/// </summary>
		public DataTable ReadRecords(int maxRecCount, out bool isEof)
		{
			isEof = false;
			if (maxRecCount < 0)
			{
				string strErr = string.Format(CultureStrings.ErrInvalidRecCount, maxRecCount);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr);
			}
			if (!this.IsOpened())
			{
				string strErr = CultureStrings.ErrRSNotOpen;
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr);
			}

			try
			{
				DataTable records = this.tableSchema.Clone();
				// A count of zero returns an empty table without touching the reader or the
				// database, and leaves isEof false.
				if (maxRecCount == 0)
				{
					return records;
				}
				if (this.markRecordsAsRead)
				{
					// The directory query is rebuilt with maxRecCount as its first-N limit, so
					// each batch reads at most that many rows from a new reader.
					this.cmdReader = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
					this.cmdReader.CommandText = FireBirdBaseHelper.GetDirBuildQuery(this.tableSchema.TableName,
						this.condWhere, this.condOrder, this.saleAreaID, maxRecCount);
					this.dbDataReader = this.cmdReader.ExecuteReader();
				}
				// Example: with maxRecCount 100 and 30 rows left, 30 rows come back with isEof
				// true. With exactly 100 left, all 100 come back with isEof false, and the next
				// call returns an empty table with isEof true.
				for (int i = 0; i < maxRecCount; i++)
				{
					if (!this.dbDataReader.Read())
					{
						isEof = true;
						break;
					}
					DataRow row = records.NewRow();
					// Values are copied by ordinal, so field j of the reader must be column j of
					// the schema.
					for (int j = 0; j < this.dbDataReader.FieldCount; j++)
					{
						row[j] = this.dbDataReader[j];
					}
					records.Rows.Add(row);
				}
				if (this.markRecordsAsRead)
				{
					// The batch reader is closed before the update runs. Rows are then found
					// through the primary key that FillSchema set on the schema and Clone carried
					// into records.
					this.dbDataReader.Close();
					this.dbDataReader = null;
					FireBirdBaseHelper.MarkRecordsAsRead(records, this.dbConnParam);
				}
				return records;
			}
			catch (FbException e)
			{
				string strErr = FireBirdBaseHelper.FormatError(e);
				Log.Write(e, this);
				throw new MPDbException(strErr, e);
			}
		}

		private void CheckClosed(string query)
		{
			if (this.IsOpened())
			{
				string strErr = string.Format(CultureStrings.ErrRSOpenQuery, query);
				Log.Write(strErr, Log.MessageType.Error, this);
				throw new MPDbException(strErr);
			}
		}
	}
}

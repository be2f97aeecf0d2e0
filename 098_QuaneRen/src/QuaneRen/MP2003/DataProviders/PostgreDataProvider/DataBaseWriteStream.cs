/*
 * Writes the rows of an in-memory DataTable into the PostgreSQL table of the same name, inserting
 * missing rows and updating changed ones. Open reads the target table's schema, maps each database
 * column to its ordinal in the input schema, and prepares parameterized select, update and insert
 * commands. WriteRecords then looks up each input row by primary key with the select command and
 * fills the insert or update command's parameters by position. Open must succeed before
 * WriteRecords. Close disposes the prepared commands and the schema command and drops the
 * connection references.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using Npgsql;
using NpgsqlTypes;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using SyncConst = QuaneRen.MP2003.Globals.SyncConst;
using CultureStrings = PostgreDB.CultureStrings;

namespace QuaneRen.MP2003.DataProviders.PostgreDataProvider
{
	/// <summary>
	/// Holds prepared commands, schema and column maps between Open and Close, so one opened
	/// instance serves repeated WriteRecords calls against a single table.
	/// </summary>
	internal sealed class DataBaseWriteStream : RDMSCommon
	{
		private bool isOpened;

		private ConnectionParam			dbConnParam;

		private NpgsqlCommand			dbSelectCmd;
		private NpgsqlCommand			dbUpdateCmd;
		private NpgsqlCommand			dbInsertCmd;
		private NpgsqlCommand			cmdDBSchema;
        private DataTable               dbTableSchema;

		/// <summary>
		/// Column type details for the target table, indexed by DataColumn.Ordinal of the database
		/// schema; each prepared parameter is built from the matching entry.
		/// </summary>
		private BaseColTypeInfo[]			localBaseColTypeInfo;
		/// <summary>
		/// One entry per primary key column, in PrimaryKey order, holding that column's ordinal in
		/// the input table so key values can be read from input rows.
		/// </summary>
		private ColInfo[]					keyColMap;
		/// <summary>
		/// One entry per database column, in database column order, holding the input ordinal and
		/// whether the column is part of the primary key.
		/// </summary>
		private ColInfo[]					allColMap;
		private bool						hasNonComparableType = false;

		/// <summary>
		/// Starts with no connection, no transaction and not in a transaction; Open supplies the
		/// real connection parameters.
		/// </summary>
		internal DataBaseWriteStream()
		{
			dbConnParam.inTransaction	= false;
			dbConnParam.dbConn			= null;
			dbConnParam.dbTrans			= null;
		}

		public bool IsOpened()
		{
			return isOpened;
		}

		/// <summary>
		/// Opening twice without Close is rejected. Npgsql errors are logged and rethrown as
		/// MPDbException with formatted text; any other exception is logged and rethrown unchanged.
		/// </summary>
		public void Open(DataTable inputTableSchema, ConnectionParam cnParam, NpgsqlCommand cmdDBSchema)
		{
			if (IsOpened())
			{
				string errorStr = String.Format(CultureStrings.ErrOpenWSDir, inputTableSchema.TableName);
				Log.Write(errorStr, Log.MessageType.Error, this);
				throw new MPDbException(errorStr);
			}

			try 
			{
                dbConnParam = cnParam;

                // From here this object owns the schema command: Close disposes it.
                this.cmdDBSchema = cmdDBSchema;
			
				// LIMIT 1 keeps the query cheap, since only the result's schema, including primary
				// key and column lengths, is read by FillSchema.
				string cmdstr = "select * from " + inputTableSchema.TableName + " LIMIT 1";
                
				using (NpgsqlCommand cmd = PostgreBaseHelper.CreateNewCommand(dbConnParam))
				{
					cmd.CommandText = cmdstr;

					dbTableSchema = new DataTable(inputTableSchema.TableName);
					using (NpgsqlDataAdapter da = new NpgsqlDataAdapter(cmd))
					{
						dbTableSchema = (DataTable)PostgreBaseHelper.FillSchema(da, dbTableSchema, SchemaType.Source, dbConnParam.dbConn.Database);
					}

					// Commands and column maps are built only after the database schema has been
					// checked against the input schema.
					PostgreBaseHelper.CheckSchema(dbTableSchema, inputTableSchema);

					localBaseColTypeInfo	= PostgreBaseHelper.FillColumnsType(inputTableSchema.TableName, dbConnParam);

					FillColumnInfo(inputTableSchema);

					hasNonComparableType = HasNonComparableType(localBaseColTypeInfo);

					CreateSelectCommand();
					CreateUpdateCommand();
					CreateInsertCommand();

					isOpened = true;
				}
			}
			catch(NpgsqlException ncErr) 
			{
				Close();
				string errorStr	= PostgreBaseHelper.FormatError(ncErr);
				Log.Write(ncErr, this);
				throw new MPDbException(errorStr, ncErr);
			}
			catch(Exception ex) 
			{
				Close();
				Log.Write(ex, this);
				throw;	
			}
		}

		/// <summary>
		/// Returns at once if not opened. The connection and transaction are only dereferenced, not
		/// closed, so the caller keeps managing them.
		/// </summary>
		public void Close()
		{
            if (!IsOpened())
                return;
			
			isOpened = false;

			if (dbSelectCmd != null)
			{
				dbSelectCmd.Parameters.Clear();
				dbSelectCmd.Dispose();
			}

			if (dbInsertCmd != null)
			{
				dbInsertCmd.Parameters.Clear();
				dbInsertCmd.Dispose();
			}

			if (dbUpdateCmd != null)
			{
				dbUpdateCmd.Parameters.Clear();
				dbUpdateCmd.Dispose();
			}

            dbConnParam.dbConn = null;
            dbConnParam.dbTrans = null;

            cmdDBSchema?.Dispose();
            cmdDBSchema = null;
		}

		/// <summary>
		/// Builds "select * from T where k1 = :k1 and k2 = :k2", with one parameter per key column
		/// in PrimaryKey order. Without a primary key the command stays null and WriteRecords never
		/// runs a lookup.
		/// </summary>
		private void CreateSelectCommand()
		{
			try
			{
				if (dbTableSchema.PrimaryKey.Length == 0)
				{
					dbSelectCmd = null;
					return;
				}
				StringBuilder estrCmd = new StringBuilder("select * from " + dbTableSchema.TableName + " where ");

				DataColumn[] PKList = dbTableSchema.PrimaryKey;
				for (int i=0;i<PKList.Length;i++)
				{
					if (i>0) estrCmd.Append(" and ");
					estrCmd.Append(PKList[i].ColumnName);
					estrCmd.Append(" = :");
					estrCmd.Append(PKList[i].ColumnName);
				}

				dbSelectCmd = PostgreBaseHelper.CreateNewCommand(dbConnParam);
				dbSelectCmd.CommandText = estrCmd.ToString();

				NpgsqlParameterCollection ParamCol = dbSelectCmd.Parameters;

				for (int i=0;i<PKList.Length;i++)
				{
					NpgsqlParameter ParamPK = PostgreBaseHelper.CreateParameter(localBaseColTypeInfo[PKList[i].Ordinal]);
					ParamCol.Add(ParamPK);
				}
				dbSelectCmd.Prepare();
			}
			catch(NpgsqlException ncErr)
			{
				string errorStr = PostgreBaseHelper.FormatError(ncErr);
				Log.Write(ncErr, this);
				throw new MPDbException(errorStr, ncErr);
			}
		}

		/// <summary>
		/// No update command is made when there is no key, or when every column is a key, because
		/// then no column is left to SET.
		/// </summary>
		private void CreateUpdateCommand()
		{
			try
			{
				if (dbTableSchema.PrimaryKey.Length == 0 || dbTableSchema.PrimaryKey.Length == dbTableSchema.Columns.Count)
				{
					dbUpdateCmd = null;
					return;
				}

                StringBuilder estrCmd = new StringBuilder("update " + dbTableSchema.TableName + " SET ");
                StringBuilder estrWhere = new StringBuilder(" where ");

                dbUpdateCmd = PostgreBaseHelper.CreateNewCommand(dbConnParam);
                NpgsqlParameterCollection ParamCol = dbUpdateCmd.Parameters;

                // Parameter order is all non-key columns in table column order, then key columns
                // in PrimaryKey order. For columns (id key, name, qty) the text is "update T SET
                // name=:name, qty=:qty where id=:id" with parameters name, qty, id; WriteRecords
                // fills them by this position.
                DataColumn[] PKList = dbTableSchema.PrimaryKey;
                bool bFirst = false;

                for (int i = 0; i < dbTableSchema.Columns.Count; i++)
				{
					bool	isPk = false;
					for (int j = 0; j < PKList.Length; j++)
					{
						if (PKList[j].ColumnName == dbTableSchema.Columns[i].ColumnName)
						{
							isPk = true;
							break;
						}
					}
					if (!isPk)
					{
                        if (bFirst) estrCmd.Append(", ");
                        bFirst = true;

						estrCmd.Append(dbTableSchema.Columns[i].ColumnName);
						estrCmd.Append("=:");
						estrCmd.Append(dbTableSchema.Columns[i].ColumnName);

						NpgsqlParameter	UpdParam = PostgreBaseHelper.CreateParameter(localBaseColTypeInfo[dbTableSchema.Columns[i].Ordinal]);
						ParamCol.Add(UpdParam);
					}
				}

				for (int i=0;i<PKList.Length;i++)
				{
					if (i>0) estrWhere.Append(" and ");
					estrWhere.Append(PKList[i].ColumnName);
					estrWhere.Append("=:");
					estrWhere.Append(PKList[i].ColumnName);

                    NpgsqlParameter ParamPK = PostgreBaseHelper.CreateParameter(localBaseColTypeInfo[PKList[i].Ordinal]);
					ParamCol.Add(ParamPK);
				}
				
                estrCmd.Append(estrWhere);
				dbUpdateCmd.CommandText = estrCmd.ToString();
				dbUpdateCmd.Prepare();
			}
			catch(NpgsqlException ncErr)
			{
				string errorStr = PostgreBaseHelper.FormatError(ncErr);
				Log.Write(ncErr, this);
				throw new MPDbException(errorStr, ncErr);
			}
		}

		/// <summary>
		/// Inserts list no column names, so values go in table column order, one parameter per
		/// column, matching the indexes WriteRecords uses.
		/// </summary>
		private void CreateInsertCommand()
		{
			try
			{
				StringBuilder estrCmd = new StringBuilder("insert into " + dbTableSchema.TableName + " values (");
				dbInsertCmd = PostgreBaseHelper.CreateNewCommand(dbConnParam);
				NpgsqlParameterCollection ParamCol = dbInsertCmd.Parameters;
				for (int i=0;i<dbTableSchema.Columns.Count;i++)
				{
					estrCmd.Append(":");
					estrCmd.Append(dbTableSchema.Columns[i].ColumnName);
					if (i<dbTableSchema.Columns.Count-1) 
						estrCmd.Append(", ");
                    NpgsqlParameter	UpdParam = PostgreBaseHelper.CreateParameter(localBaseColTypeInfo[dbTableSchema.Columns[i].Ordinal]);
					ParamCol.Add(UpdParam);
				}
				estrCmd.Append(")");
				dbInsertCmd.CommandText = estrCmd.ToString();
				dbInsertCmd.Prepare();
			}
			catch(NpgsqlException ncErr)
			{
				string errorStr = PostgreBaseHelper.FormatError(ncErr);
				Log.Write(ncErr, this);
				throw new MPDbException(errorStr, ncErr);
			}
		}

		/// <summary>
		/// True as soon as any column is a line, box or bytea type.
		/// </summary>
		private bool HasNonComparableType(BaseColTypeInfo[] colTypeInfo)
		{
			foreach (BaseColTypeInfo bci in colTypeInfo)
			{
				if (bci.DataType == NpgsqlDbType.Line || 
					bci.DataType == NpgsqlDbType.Box || 
					bci.DataType == NpgsqlDbType.Bytea)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Input columns are looked up by database column name, so the input table may order its
		/// columns differently; key status in allColMap is found by comparing input ordinals with
		/// those in keyColMap.
		/// </summary>
		private void FillColumnInfo(DataTable inputDirSchema)
		{
			keyColMap	= new ColInfo[dbTableSchema.PrimaryKey.Length];
			allColMap	= new ColInfo[dbTableSchema.Columns.Count];

			for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
			{
				string columnName			= dbTableSchema.PrimaryKey[i].ColumnName;
				keyColMap[i].index			= inputDirSchema.Columns[columnName].Ordinal;
				keyColMap[i].isPrimaryKey	= true;
			}

			for (int i = 0; i < dbTableSchema.Columns.Count; i++)
			{
				string columnName			= dbTableSchema.Columns[i].ColumnName;
				allColMap[i].index			= inputDirSchema.Columns[columnName].Ordinal;
				bool	isPKColumn = false;
				for (int j = 0; j < dbTableSchema.PrimaryKey.Length; j++)
				{
					if (keyColMap[j].index == inputDirSchema.Columns[columnName].Ordinal)
					{
						allColMap[i].isPrimaryKey = true;
						isPKColumn = true;
					}
				}
				if (!isPKColumn)
					allColMap[i].isPrimaryKey = false;
			}
		}

        /// <summary>
        /// Same as the full overload with no fields to ignore and no delete-flag processing.
        /// </summary>
        public int WriteRecords(DataTable dirToWrite)
		{
			return WriteRecords(dirToWrite, null, false);
		}

        /// <summary>
        /// Returns how many rows were inserted or updated. Rows whose stored values match are
        /// neither written nor counted.
        /// </summary>
        public int WriteRecords(DataTable dirToWrite, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			if (!IsOpened())
			{
				string errorStr = String.Format(CultureStrings.ErrWSDirWrite, dirToWrite.TableName);
				Log.Write(errorStr, Log.MessageType.Error, this);
				throw new MPDbException(errorStr);
			}

			try
			{
				int numRows = 0;
				bool noUpdNum = false;
				int delFlagIndex = -1;

                // Both flags depend on fieldsToIgnore: the first on the delete-flag field being
                // named there, the second on any key column of the table being named.
                bool bCheckDelflag = IsFieldToIgnore(SyncConst.DelFlagField, fieldsToIgnore);
                bool isFieldPkIgnore = HasPKToIgnore(dbTableSchema, fieldsToIgnore);

				for (int i = 0; i < dirToWrite.Columns.Count; i++)
				{
					if (String.Compare(SyncConst.DelFlagField, dirToWrite.Columns[i].ColumnName, true) == 0)
					{
						delFlagIndex = i;
						break;
					}
				}

				// For the sync-directories table, a change in the update-number column alone is
				// enough to trigger an update.
				if (String.Compare(dbTableSchema.TableName, SyncConst.DataSyncDirs.TableName, true) == 0)
					noUpdNum = true;

				// Table name (case-sensitive) and column count must match the opened table
				// exactly, otherwise nothing is written.
				if (dbTableSchema.TableName != dirToWrite.TableName || dbTableSchema.Columns.Count != dirToWrite.Columns.Count)
				{
					string errorStr = String.Format(CultureStrings.ErrWSWriteSchema, dirToWrite.TableName, dbTableSchema.TableName);
					Log.Write(errorStr, Log.MessageType.Error, this);
					throw new MPDbException(errorStr);
				}

				if (dirToWrite.Rows.Count == 0)
					return 0;

				DataTable dbTable = new DataTable(dbTableSchema.TableName);

				foreach (DataRow dr in dirToWrite.Rows)
				{
					// Deleted rows are skipped; their current values cannot be read from a
					// DataRow.
					if (dr.RowState == DataRowState.Deleted) continue;
						
					// Without a primary key dbTable is never filled and stays empty, so every row
					// falls through to an insert.
					if (dbTableSchema.PrimaryKey.Length != 0)
					{
						for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
						{
							dbSelectCmd.Parameters[i].Value = dr[keyColMap[i].index];
						}
						try
						{
							NpgsqlDataAdapter da = new NpgsqlDataAdapter(dbSelectCmd);
							// dbTable is reused for every row, so it is cleared first to drop the
							// previous row's lookup result.
							dbTable.Clear();
							da.Fill(dbTable);
						}
						catch (NpgsqlException ncErr)
						{
							string queryForLog	= PostgreBaseHelper.GetQueryForLog(dbSelectCmd);
							string errorStr		= PostgreBaseHelper.FormatError(ncErr, queryForLog);
							Log.Write(errorStr, Log.MessageType.Error, this);
							throw new MPDbException(errorStr, ncErr);
						}
					}

					// No stored row with this key: insert. A key column in the ignore list cannot
					// be honoured for a new row, so that raises an error instead.
					if (dbTable.Rows.Count == 0)
					{
						if (isFieldPkIgnore)
						{
							string errorStr = String.Format(CultureStrings.ErrPKIsIgnoredField, dirToWrite.TableName);
							Log.Write(errorStr, Log.MessageType.Error, this);
							throw new MPDbException(errorStr);
						}
						for (int i = 0; i < dbTableSchema.Columns.Count; i++)
						{
							object currValue = dr[allColMap[i].index];
							Type columnType = dbTableSchema.Columns[i].DataType;
							object objValueToIgnore = null;
							// A non-null replacement value given for an ignored field is inserted
							// in place of the input value.
							if (IsFieldToIgnore(dbTableSchema.Columns[i].ColumnName, fieldsToIgnore, ref objValueToIgnore) && objValueToIgnore != null)
								currValue = objValueToIgnore;
							try
							{
								// Non-string values whose type differs from the column type are
								// converted, e.g. an Int64 for an Int32 column; DBNull passes
								// unchanged, and a failed conversion becomes MPDbException.
								if (columnType != typeof(string) && 
									columnType != currValue.GetType() &&
									currValue.GetType() != typeof(System.DBNull))
									currValue = Convert.ChangeType(currValue, columnType);
							}
							catch(Exception e)
							{
								string errorStr = String.Format(CultureStrings.ErrTypeConverting, currValue.ToString(), currValue.GetType().ToString(), columnType.ToString(), e.Message);
								Log.Write(errorStr, Log.MessageType.Error, this);
								throw new MPDbException(errorStr, e);
							}

							if (columnType == typeof(string))
							{
								// Strings longer than the column's positive MaxLength are cut:
								// "abcdef" with MaxLength 4 becomes "abcd". A MaxLength of zero or
								// less means no cut.
								int colMaxLen = dbTableSchema.Columns[i].MaxLength;
								if(!(currValue is System.DBNull) && ((string)currValue).Length > colMaxLen && colMaxLen > 0)
								{								
									currValue = ((string)currValue).Substring(0, colMaxLen);							
								}
							}							

							dbInsertCmd.Parameters[i].Value = currValue;
						}
						try
						{
							dbInsertCmd.ExecuteNonQuery();
						}
						catch (NpgsqlException ncErr)
						{
							string queryForLog	= PostgreBaseHelper.GetQueryForLog(dbInsertCmd);
							string errorStr		= PostgreBaseHelper.FormatError(ncErr, queryForLog);
							Log.Write(errorStr, Log.MessageType.Error, this);
							throw new MPDbException(errorStr, ncErr);
						}
						numRows++;
						continue;
					}
					// A row that exists and has only key columns needs nothing; otherwise it goes
					// through the update path.
					if (dbTableSchema.PrimaryKey.Length != dbTableSchema.Columns.Count)
					{
						bool	isDataEqual = false;
						int		delFlag = 0;

						if (delFlagIndex >= 0)
							delFlag = Convert.ToInt32(dr[delFlagIndex]);

						// When the delete-flag field is in the ignore set, rows with a non-zero
						// delete flag are left untouched.
						if (bCheckDelflag && delFlag != 0)
							continue;

						// i counts update parameters for non-key columns only, while j walks all
						// table columns.
						int i = 0;
						for (int j = 0; j < dbTableSchema.Columns.Count; j++)
						{
							if (!allColMap[j].isPrimaryKey)
							{
								object currValue = dr[allColMap[j].index];
								object oldValue = dbTable.Rows[0][j];
								Type columnType = dbTableSchema.Columns[j].DataType;
								try
								{
									if (columnType != typeof(string) && 
										columnType != currValue.GetType() &&
										currValue.GetType() != typeof(System.DBNull))
										currValue = Convert.ChangeType(currValue, columnType);
								}
								catch(Exception e)
								{
									string errorStr = String.Format(CultureStrings.ErrTypeConverting, currValue.ToString(), currValue.GetType().ToString(), columnType.ToString(), e.Message);
									Log.Write(errorStr, Log.MessageType.Error, this);
									throw new MPDbException(errorStr, e);
								}

								if (columnType == typeof(string))
								{
									int colMaxLen = dbTableSchema.Columns[j].MaxLength;
									if(!(currValue is System.DBNull) && ((string)currValue).Length > colMaxLen && colMaxLen > 0)
									{								
										currValue = ((string)currValue).Substring(0, colMaxLen);							
									}
								}			
								bool isIgnoredField = IsFieldToIgnore(dbTableSchema.Columns[j].ColumnName, fieldsToIgnore);
								// isDataEqual turns true on the first non-ignored column whose
								// value differs from the stored one; byte arrays are compared by
								// content. A difference only in the update-number column does not
								// count, except for the sync-directories table.
								if (!isDataEqual && !isIgnoredField)
								{
									if (((columnType == typeof(byte[]))? 
										!ArrayHelper.UnsafeCompare(currValue as byte[], oldValue as byte[]) :
										!currValue.Equals(oldValue)) && 
										(String.Compare(dbTableSchema.Columns[j].ColumnName, SyncConst.UpdateNumField, true) != 0 | noUpdNum)) //обновлено ли значение в записи
										isDataEqual = true;
								}
								// Ignored fields keep their stored value. With proceedDelflag and
								// a non-zero delete flag, only the delete-flag and update-number
								// columns take new values; all others keep stored ones.
								if (isIgnoredField || (proceedDelflag && delFlag != 0 &&
									String.Compare(dbTableSchema.Columns[j].ColumnName, SyncConst.DelFlagField, true) != 0 && 
									String.Compare(dbTableSchema.Columns[j].ColumnName, SyncConst.UpdateNumField, true) != 0))
								{
									dbUpdateCmd.Parameters[i].Value = oldValue;
								}
								else
								{
									dbUpdateCmd.Parameters[i].Value = currValue;
								}
								i++;
							}
						}
						// Key parameters follow the non-key ones, so they start at column count
						// minus key count: with 3 columns and 1 key, index 2.
						i = dbTableSchema.Columns.Count - dbTableSchema.PrimaryKey.Length;

						for (int j = 0; j < dbTableSchema.PrimaryKey.Length; j++)
						{
							dbUpdateCmd.Parameters[i].Value = dr[keyColMap[j].index];
							i++;
						}	
					
						// The update runs only when a compared value changed, so unchanged rows
						// cost just the select.
						if (isDataEqual)
						{
							try
							{
								dbUpdateCmd.ExecuteNonQuery();
							}
							catch (NpgsqlException ncErr)
							{
								string queryForLog	= PostgreBaseHelper.GetQueryForLog(dbUpdateCmd);
								string errorStr		= PostgreBaseHelper.FormatError(ncErr, queryForLog);
								Log.Write(errorStr, Log.MessageType.Error, this);
								throw new MPDbException(errorStr, ncErr);
							}
							numRows++;
						}
					}
				}
				return numRows;
			}
			catch (NpgsqlException ncErr)
			{
				string errorStr = PostgreBaseHelper.FormatError(ncErr);
				Log.Write(ncErr, this);
				throw new MPDbException(errorStr, ncErr);
			}
		}
	}
}

/*
 * Writes the rows of an in-memory DataTable into the database table of the same name over OLE DB.
 * Rows whose primary key is not found are inserted, and rows that exist are updated when a
 * compared non-key value differs. Open reads the target table's schema and checks it against the
 * input schema. It then loads column type info, maps each database column to the input column's
 * ordinal, and builds three prepared positional commands (select by key, update, insert).
 * WriteRecords reuses those commands for every row. WriteRecords needs a successful Open first,
 * and the database column order fixes both the parameter order and the column maps.
 */
namespace QuaneRen.MP2003.DataProviders.OleDb
{
	using System;
	using System.Text;
	using System.Data;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data.OleDb;
	using QuaneRen.Globals;
	using QuaneRen.MP2003.Globals;

	/// <summary>
	/// Links one database column to the ordinal of the same-named column in the input table, and
	/// records whether that column belongs to the primary key.
	/// </summary>
	internal struct ColInfo
	{
		internal int	index;
		internal bool	isPrimaryKey;
	}

	/// <summary>
	/// Writes table rows into a database table, inserting new rows and updating changed ones.
	/// </summary>
	internal sealed class DataBaseWriteStream : RDMSCommon
	{
		private bool isOpened = false;
		/// <summary>
		/// Open replaces this with the caller's dictionary, which is passed on to FillColumnsType.
		/// </summary>
		private Dictionary<ColumnKey, BaseColTypeInfo> columnTypesCache = new Dictionary<ColumnKey, BaseColTypeInfo>();
		
		/// <summary>
		/// Open overwrites this whole value with the caller's parameters, and Close clears its
		/// connection and transaction references.
		/// </summary>
		private ConnectionParam dbConnParam;
		private OleDbCommand	dbSelectCmd, dbUpdateCmd, dbInsertCmd;
		private DataTable		dbTableSchema;
		/// <summary>
		/// Indexed by database column ordinal, and read by all three command builders when they
		/// create parameters.
		/// </summary>
		private BaseColTypeInfo[] localBaseColTypeInfo;
		/// <summary>
		/// keyColMap has one entry per primary-key column in PrimaryKey order, and allColMap has
		/// one entry per database column in database order; their index fields point into input
		/// rows.
		/// </summary>
		private ColInfo[]	keyColMap, allColMap;
		private bool		hasNonComparableType = false;
		
		/// <summary>
		/// Sets a default 60-second timeout and no connection or transaction until Open supplies
		/// real parameters.
		/// </summary>
		internal DataBaseWriteStream()
		{
			dbConnParam.inTransaction	= false;
			dbConnParam.dbConn			= null;
			dbConnParam.dbTrans			= null;
			dbConnParam.dbTimeout		= 60;
		}

		public bool IsOpened()
		{
			return this.isOpened;
		}


		/// <summary>
		/// Steps must run in this order: dbTableSchema is filled first because FillColumnInfo and
		/// the command builders read its PrimaryKey and Columns, and localBaseColTypeInfo is loaded
		/// before the builders because parameters are typed from it. An OleDbException is logged
		/// and rethrown wrapped in MPDbException, and any other exception is logged and rethrown
		/// unchanged.
		/// </summary>
		public void Open(DataTable inputTableSchema, ConnectionParam cnParam, 
			Dictionary<ColumnKey, BaseColTypeInfo> columnTypesCache)
		{
			//
			// Check if already opened.
			//
			if(IsOpened())
			{
				string errMsg = string.Format(CultureStrings.ErrOpenWSDir, inputTableSchema.TableName);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}

			try
			{
				this.dbConnParam = cnParam;
				this.columnTypesCache = columnTypesCache;

				string selectQuery = "select * from " + inputTableSchema.TableName;
				
				// Create command w/ schema query.
				OleDbCommand cmd = OleDbBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = selectQuery;

				// Retrieve schema - this is the schema of object to write,
				// we will use it in such functions like CreateUpdateCommand.
				dbTableSchema = new DataTable(inputTableSchema.TableName);
				OleDbDataAdapter dbAdapter = new OleDbDataAdapter(cmd);
				// FillSchema with SchemaType.Source fills the columns and the primary key of the
				// source table without loading any rows.
				dbAdapter.FillSchema(dbTableSchema, SchemaType.Source);
				OleDbBaseHelper.CheckSchema(dbTableSchema, inputTableSchema);

				// Get column types from DB and save for future use.
				localBaseColTypeInfo = OleDbBaseHelper.FillColumnsType(inputTableSchema.TableName, dbConnParam,
					columnTypesCache);

				// Fill indexes for inputTableSchema.
				FillColumnInfo(inputTableSchema);
				hasNonComparableType = HasNonComparableType(localBaseColTypeInfo);

				// The builders run only after both the schema and the type info are ready, because
				// each one reads both.
				CreateSelectCommand();
				CreateUpdateCommand();
				CreateInsertCommand();

				//
				// Mark as opened.
				//
				isOpened = true;
			}
			catch(OleDbException ex)
			{
				Close();

				string msg = OleDbBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
			catch(Exception ex)
			{
				Close();
				Log.Write(ex, this);
				throw;
			}
		}
		
		
		/// <summary>
		/// Only acts on an opened stream; it clears parameters but keeps the command objects, so a
		/// later Open reuses them through UpdateCommand and adds fresh parameters.
		/// </summary>
		public void Close()
		{
			if(!IsOpened())
			{
				return;
			}
			
			isOpened = false;

			if(dbSelectCmd != null)
			{
				dbSelectCmd.Parameters.Clear();
			}
			if(dbInsertCmd != null)
			{
				dbInsertCmd.Parameters.Clear();
			}
			if(dbUpdateCmd != null)
			{
				dbUpdateCmd.Parameters.Clear();
			}
			dbConnParam.dbConn			= null;
			dbConnParam.dbTrans			= null;
		}


		/// <summary>
		/// Builds a query such as "select * from T where A = ? and B = ?" for key columns A and B,
		/// with one parameter per key in PrimaryKey order. For a table without a primary key the
		/// command stays null, and WriteRecords then treats every row as new.
		/// </summary>
		private void CreateSelectCommand()
		{
			try
			{
				//
				// First, check if table has primary key.
				//
				if(dbTableSchema.PrimaryKey.Length == 0)
				{
					dbSelectCmd = null;
					return;
				}

				//
				// Create query.
				//

				StringBuilder query = new StringBuilder("select * from " + dbTableSchema.TableName + " where ");

				DataColumn[] pkColumns = dbTableSchema.PrimaryKey;

				for(int i = 0; i < pkColumns.Length; i++)
				{
					if(i > 0)
					{ 
						query.Append(" and " );
					}
					query.Append(pkColumns[i].ColumnName);
					query.Append(" = ?");
				}

				//
				// Create Command.
				//
				if(dbSelectCmd == null)
				{
					dbSelectCmd = OleDbBaseHelper.CreateNewCommand(dbConnParam);
				}
				else
				{
					OleDbBaseHelper.UpdateCommand(dbSelectCmd, dbConnParam);
				}

				dbSelectCmd.CommandText = query.ToString();

				//
				// Create parameters
				//

				OleDbParameterCollection paramCol = dbSelectCmd.Parameters;

				for(int i = 0; i < pkColumns.Length; i++)
				{
					// The parameter type is looked up at the key column's database ordinal, which
					// is why localBaseColTypeInfo must follow database column order.
					OleDbParameter param = OleDbBaseHelper.CreateParameter(localBaseColTypeInfo[pkColumns[i].Ordinal]);
					paramCol.Add(param);
				}

				// Here we prepare command for future executions.
				dbSelectCmd.Prepare();
			}
			catch(OleDbException ex)
			{
				string msg = OleDbBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
		}


		/// <summary>
		/// No command is built when the table has no key or when every column is a key, because
		/// there is nothing to SET. Parameters go first for the non-key columns in database order
		/// and then for the key columns; for example, columns ID (key), NAME and QTY give "update T
		/// SET NAME=?, QTY=? where ID=?" with parameters NAME, QTY, ID.
		/// </summary>
		private void CreateUpdateCommand()
		{
			try
			{
				//
				// First, check if table has primary key.
				//
				if( dbTableSchema.PrimaryKey.Length == 0 || 
					dbTableSchema.PrimaryKey.Length == dbTableSchema.Columns.Count)
				{
					dbUpdateCmd = null;
					return;
				}

				//
				// Create query.
				//

				StringBuilder query = new StringBuilder("update " + dbTableSchema.TableName + " SET ");
				StringBuilder condition = new StringBuilder(" where ");

				//
				// Create command
				//
				if(dbUpdateCmd == null)
				{
					dbUpdateCmd = OleDbBaseHelper.CreateNewCommand(dbConnParam);
				}
				else
				{
					OleDbBaseHelper.UpdateCommand(dbUpdateCmd, dbConnParam);
				}

				// Create parameters

				OleDbParameterCollection paramCol = dbUpdateCmd.Parameters;

				DataColumn[] pkColumns = dbTableSchema.PrimaryKey;

				OleDbParameter param;

				// Becomes true after the first SET column is written, so a comma goes before every
				// later one.
				bool isFirst = false;

				for(int i = 0; i < dbTableSchema.Columns.Count; i++)
				{
					bool isPK = false;
					for(int j = 0; j < pkColumns.Length; j++)
					{
						if(pkColumns[j].ColumnName == dbTableSchema.Columns[i].ColumnName)
						{
							isPK = true;
							break;
						}
					}

					if(!isPK)
					{
						if(isFirst)
						{
							query.Append(", ");
						}

						isFirst = true;

						query.Append(dbTableSchema.Columns[i].ColumnName);
						query.Append("=?");

						param = OleDbBaseHelper.CreateParameter(localBaseColTypeInfo[dbTableSchema.Columns[i].Ordinal]);
						paramCol.Add(param);
					}
				}

				for(int i = 0; i < pkColumns.Length; i++)
				{
					if(i > 0)
					{ 
						condition.Append(" and " );
					}
					condition.Append(pkColumns[i].ColumnName);
					condition.Append("=?");

					param = OleDbBaseHelper.CreateParameter(localBaseColTypeInfo[pkColumns[i].Ordinal]);
					paramCol.Add(param);
				}
				
				// The WHERE clause is appended after the SET list so that the positional markers
				// match the order in which the parameters were added.
				query.Append(condition);
				dbUpdateCmd.CommandText = query.ToString();

				// Here we prepare command for future executions.
				dbUpdateCmd.Prepare();
			}
			catch(OleDbException ex)
			{
				string msg = OleDbBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
		}
		
		
		/// <summary>
		/// Lists every database column with one marker each and adds parameters in database column
		/// order, which WriteRecords fills by position i; this command is built even when the table
		/// has no key.
		/// </summary>
		private void CreateInsertCommand()
		{
			try
			{
				//
				// Create query.
				//

				StringBuilder query = new StringBuilder("insert into " + dbTableSchema.TableName + " (");

				if(dbInsertCmd == null)
				{
					dbInsertCmd = OleDbBaseHelper.CreateNewCommand(dbConnParam);
				}
				else
				{
					OleDbBaseHelper.UpdateCommand(dbInsertCmd, dbConnParam);
				}
				OleDbParameterCollection paramCol = dbInsertCmd.Parameters;

				for(int i = 0; i < this.dbTableSchema.Columns.Count; i++)
				{
					query.Append(dbTableSchema.Columns[i].ColumnName);
					if(i < dbTableSchema.Columns.Count - 1)
					{
						query.Append(", ");
					}
				}

				query.Append(") values (");

				for(int i = 0; i < this.dbTableSchema.Columns.Count; i++)
				{
					query.Append("?");
					if(i < dbTableSchema.Columns.Count - 1)
					{
						query.Append(", ");
					}
					OleDbParameter param = OleDbBaseHelper.CreateParameter(localBaseColTypeInfo[dbTableSchema.Columns[i].Ordinal]);
					paramCol.Add(param);
				}

				query.Append(")");

				dbInsertCmd.CommandText = query.ToString();
				
				// Here we prepare command for future executions.
				dbInsertCmd.Prepare();
			}
			catch(OleDbException ex)
			{
				string msg = OleDbBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
		}

		/// <summary>
		/// Returns true as soon as any column type is reported binary by IsBinaryType, and returns
		/// false for an empty array.
		/// </summary>
		private bool HasNonComparableType(BaseColTypeInfo[] colTypeInfo)
		{
			foreach(BaseColTypeInfo info in colTypeInfo)
			{
				if(OleDbBaseHelper.IsBinaryType(info.DataType))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Finds each key column and each database column in the input table by name and stores the
		/// input ordinal.
		/// </summary>
		private void FillColumnInfo(DataTable inputDirSchema)
		{
			keyColMap	= new ColInfo[dbTableSchema.PrimaryKey.Length];
			allColMap	= new ColInfo[dbTableSchema.Columns.Count];

			for(int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
			{
				string colName = dbTableSchema.PrimaryKey[i].ColumnName;
				keyColMap[i].index		= inputDirSchema.Columns[colName].Ordinal;
				keyColMap[i].isPrimaryKey = true;
			}

			for(int i = 0; i < dbTableSchema.Columns.Count; i++)
			{
				string colName = dbTableSchema.Columns[i].ColumnName;
				allColMap[i].index = inputDirSchema.Columns[colName].Ordinal;
				
				bool isKey = false;
				for(int j = 0; j < dbTableSchema.PrimaryKey.Length; j++)
				{
					// Key membership is decided by comparing input ordinals with keyColMap, so the
					// key loop above must run first.
					if(keyColMap[j].index == inputDirSchema.Columns[colName].Ordinal)
					{
						allColMap[i].isPrimaryKey = true;
						isKey = true;
					}
				}
				if(!isKey)
				{
					allColMap[i].isPrimaryKey = false;
				}
			}
		}

		/// <summary>
		/// Writes with no ignored fields and with proceedDelflag false.
		/// </summary>
		public int WriteRecords(DataTable dirToWrite)
		{
			return WriteRecords(dirToWrite, null, false);

		}
		
			
		/// <summary>
		/// Returns the number of rows inserted plus updates actually executed. Rows marked Deleted
		/// and existing rows with no relevant change are not counted.
		/// </summary>
		public int WriteRecords(DataTable dirToWrite, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			if(!IsOpened())
			{
				string errMsg = string.Format(CultureStrings.ErrWSDirWrite, dirToWrite.TableName);
				Log.Write(errMsg, Log.MessageType.Error, this);
				throw new MPDbException(errMsg);
			}

			try
			{
				int nRecordsWritten = 0;
				bool isDataSyncDirs = false;
				int delFlagColIndex = -1;
				// When the delete-flag field is reported as ignored, existing rows with a nonzero
				// flag skip the update step entirely.
				bool delCheckEnabled = IsFieldToIgnore(SyncConst.DelFlagField, fieldsToIgnore);
				bool pkIsIgnored = HasPKToIgnore(dbTableSchema, fieldsToIgnore);

				// Finds the delete-flag column by a case-insensitive search; if it is absent, the
				// index stays -1 and the flag is treated as 0.
				for(int i = 0; i < dirToWrite.Columns.Count; i++)
				{
					if(string.Compare(SyncConst.DelFlagField, dirToWrite.Columns[i].ColumnName, true) == 0)
					{
						delFlagColIndex = i;
						break;
					}
				}

				// In the sync dirs table, a changed UPDATENUM on its own is enough to force an
				// update.
				if(string.Compare(dbTableSchema.TableName, SyncConst.DataSyncDirs.TableName, true) == 0)
				{
					isDataSyncDirs = true;
				}

				//
				// Check if we got wrong table.
				//
				if( dbTableSchema.TableName	!= dirToWrite.TableName ||
					dbTableSchema.Columns.Count != dirToWrite.Columns.Count)
				{
					string errMsg = string.Format(CultureStrings.ErrWSWriteSchema, dirToWrite.TableName, dbTableSchema.TableName);
					Log.Write(errMsg, Log.MessageType.Error, this);
					throw new MPDbException(errMsg);
				}

				//
				// Check if table is empty - do nothing.
				//
				if(dirToWrite.Rows.Count == 0)
				{
					return 0;
				}

				// Reused across rows and cleared before each fill. For a table without a key it is
				// never filled, so it stays empty and every row takes the insert path.
				DataTable tableSelResult = new DataTable(this.dbTableSchema.TableName);

				// 
				// Do write
				//

				foreach(DataRow row in dirToWrite.Rows)
				{
					if(row.RowState == DataRowState.Deleted)
					{
						continue;
					}

					// 
					// First, select row from database to see, if it is new.
					//

					if(dbTableSchema.PrimaryKey.Length != 0)
					{
						// prepare primary key of selected row.
						for(int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
						{
							// Key values are read from the input row through keyColMap, in the
							// same order as the select parameters.
							dbSelectCmd.Parameters[i].Value = row[keyColMap[i].index];
						}

						// execute
						try
						{
							OleDbDataAdapter selAdapter = new OleDbDataAdapter(dbSelectCmd);
							tableSelResult.Clear();
							selAdapter.Fill(tableSelResult);
						}
						catch ( OleDbException ex )
						{
							string query = OleDbBaseHelper.GetQueryForLog(this.dbSelectCmd);
							string msg = OleDbBaseHelper.FormatError(ex, query);
							Log.Write(msg, Log.MessageType.Error, this);
							throw new MPDbException(msg, ex);
						}
					}
					
					// row is new, can be inserted.
					if(tableSelResult.Rows.Count == 0)
					{
						// check it -- insert of new PK is impossible when PK fields are ignored
						if(pkIsIgnored)
						{
							// A new row needs its key values, so an insert is refused when any key
							// column is among the ignored fields.
							string errMsg = string.Format(CultureStrings.ErrPKIsIgnoredField, dirToWrite.TableName);
							Log.Write(errMsg, Log.MessageType.Error, this);
							throw new MPDbException(errMsg);
						}
						// Sets insert parameter i for database column i, reading the value from
						// the input row through allColMap.
						for(int i = 0; i < dbTableSchema.Columns.Count; i++)
						{
							object val = row[allColMap[i].index];
							Type type = dbTableSchema.Columns[i].DataType;
							object newValue = null;
							// For an ignored field, the row value is replaced only when a non-null
							// replacement comes back; otherwise the row value is kept.
							if(IsFieldToIgnore(dbTableSchema.Columns[i].ColumnName, fieldsToIgnore, ref newValue))
							{
								if(newValue != null)
								{
									val = newValue;
								}
							}
							//
							// Try to Convert value as Source type must be String now,
							// after schema check.
							//

							try
							{
								// String columns, values whose type already matches, and DBNull
								// are not converted; for example, the input "42" for an Int32
								// column becomes 42.
								if( type != typeof(string) &&
									type != val.GetType()	&&
									val.GetType() != typeof(DBNull))
								{
									val = Convert.ChangeType(val, type);
								}
							}
							catch(Exception ex)
							{
								string errMsg = string.Format(CultureStrings.ErrTypeConverting,
									val.ToString(), val.GetType().ToString(), type.ToString(), ex.Message);
								Log.Write(errMsg, Log.MessageType.Error, this);
								throw new MPDbException(errMsg, ex);
							}

							//
							// Truncate if field type is string.
							//
							if(type == typeof(string))
							{
								// Truncates only when MaxLength is positive; for example, with
								// MaxLength 10, "abcdefghijkl" becomes "abcdefghij".
								int maxLength = dbTableSchema.Columns[i].MaxLength;
								if(!(val is DBNull))
								{
									if(((string)val).Length > maxLength && maxLength > 0)
									{
										val = ((string)val).Substring(0, maxLength);
									}
								}
							}

							this.dbInsertCmd.Parameters[i].Value = val;
						}
						try
						{
							this.dbInsertCmd.ExecuteNonQuery();
						}
						catch(OleDbException ex)
						{
							string query = OleDbBaseHelper.GetQueryForLog(this.dbInsertCmd);
							string msg = OleDbBaseHelper.FormatError(ex, query);
							Log.Write(msg, Log.MessageType.Error, this);
							throw new MPDbException(msg, ex);
						}
						nRecordsWritten++;
					}
					// row exists in database, must be updated.
					else
					{
						// if all table consists of PKs, nothing to do.
						if(dbTableSchema.PrimaryKey.Length == dbTableSchema.Columns.Count)
						{
						}
						// must compare all other fields.
						else
						{
							// Once any compared column differs this stays true, and later columns
							// skip the comparison but still get their parameters set.
							bool mustUpdate = false;

							// delete flag value
							// proceedDelflag parameter only affects 1 case:
							//	when DELFLAG is 1, in database, and ignored for writing and proceedDelflag==true
							int delFlag = 0;
							if(delFlagColIndex >= 0)
							{
								delFlag = Convert.ToInt32(row[delFlagColIndex]);
							}

							// The flag is read only when the delete-flag column exists; when the
							// field is ignored and the flag is nonzero, the row is left unchanged.
							if(!delCheckEnabled || delFlag == 0)
							{
								// Walks the update parameters for the non-key columns in database
								// order, matching the SET list built by CreateUpdateCommand.
								int index = 0;
								for(int i = 0; i < dbTableSchema.Columns.Count; i++)
								{
									if(!allColMap[i].isPrimaryKey)
									{
										object leftVal = row[allColMap[i].index];
										// The database value is read at the same position i, since
										// both tables come from select * on the same table.
										object rightVal = tableSelResult.Rows[0][i];
										Type type = dbTableSchema.Columns[i].DataType;
										//
										// Try to Convert value as Source type must be String now,
										// after schema check.
										//

										try
										{
											if (type != typeof(string) &&
												type != leftVal.GetType() &&
												leftVal.GetType() != typeof(DBNull))
											{
												leftVal = Convert.ChangeType(leftVal, type);
											}
										}
										catch (Exception ex)
										{
											string errMsg = string.Format(CultureStrings.ErrTypeConverting,
												leftVal.ToString(), leftVal.GetType().ToString(), type.ToString(), ex.Message);
											Log.Write(errMsg, Log.MessageType.Error, this);
											throw new MPDbException(errMsg, ex);
										}

										//
										// Truncate if field type is string.
										//
										if (type == typeof(string))
										{
											int maxLength = dbTableSchema.Columns[i].MaxLength;
											if (!(leftVal is DBNull))
											{
												if (((string)leftVal).Length > maxLength && maxLength > 0)
												{
													leftVal = ((string)leftVal).Substring(0, maxLength);
												}
											}
										}

										bool mustIgnore = IsFieldToIgnore(dbTableSchema.Columns[i].ColumnName, fieldsToIgnore);
										if(!mustUpdate && !mustIgnore)
										{
											// For example, in an ordinary table a row whose only
											// difference is UPDATENUM leaves mustUpdate false.
											mustUpdate =
												// byte[] cannot be compared by "Equals",
												// so a byte-wise comparison is used for it
												(!((type == typeof(byte[])) ?
													ArrayHelper.UnsafeCompare(leftVal as byte[], rightVal as byte[])
													: leftVal.Equals(rightVal)))
												&& // a changed UPDATENUM alone does not force an update, except in the sync dirs table
												(string.Compare(dbTableSchema.Columns[i].ColumnName, SyncConst.UpdateNumField, true) != 0 || isDataSyncDirs);
										}

										// The database value is written back, leaving the column
										// unchanged, for ignored fields. It is also written back
										// when proceedDelflag is set and the row's flag is
										// nonzero, for every column except DELFLAG and UPDATENUM,
										// so only those two columns can change for such a row.
										if(mustIgnore || (proceedDelflag && delFlag != 0 &&
											string.Compare(dbTableSchema.Columns[i].ColumnName, SyncConst.DelFlagField, true) != 0 &&
											//  if U (updatenum--!) is ignored -- reject invalid U.
											string.Compare(dbTableSchema.Columns[i].ColumnName, SyncConst.UpdateNumField, true) != 0))
										{
											dbUpdateCmd.Parameters[index].Value = rightVal;
										}
										else
										{
											dbUpdateCmd.Parameters[index].Value = leftVal;
										}

										index++;
									}
								}

								// Key parameters follow the non-key ones; for example, with 5
								// columns and 2 keys they fill positions 3 and 4.
								index = dbTableSchema.Columns.Count - dbTableSchema.PrimaryKey.Length;

								for(int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
								{
									dbUpdateCmd.Parameters[index].Value = row[keyColMap[i].index];
									index++;
								}

								// When nothing relevant differs, the parameters are filled but the
								// command is not executed and the row is not counted.
								if(mustUpdate)
								{
									try
									{
										dbUpdateCmd.ExecuteNonQuery();
									}
									catch(OleDbException ex)
									{
										string query = OleDbBaseHelper.GetQueryForLog(this.dbUpdateCmd);
										string msg = OleDbBaseHelper.FormatError(ex, query);
										Log.Write(msg, Log.MessageType.Error, this);
										throw new MPDbException(msg, ex);
									}
									nRecordsWritten++;
								}
							}
						}
					}
				}
				return nRecordsWritten;
			}
			catch(OleDbException ex)
			{
				// Only OleDbExceptions that reach this point are wrapped; the MPDbExceptions
				// thrown above pass through unchanged.
				string msg = OleDbBaseHelper.FormatError(ex);
				Log.Write(ex, this);
				throw new MPDbException(msg, ex);
			}
		}
	}
}

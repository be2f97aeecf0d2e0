/*
 * Writes the rows of a DataTable into one MySQL table. A row whose primary key is not found is
 * inserted, and an existing row is updated only when a compared non-key value differs. Open either
 * takes prepared select, insert and update commands and column maps from a WriteStreamData, such
 * as one returned by CreateWriteStreamData, or builds them by reading the server schema and
 * checking it against the caller's schema. WriteRecords works only between a successful Open and
 * Close. It fills command parameters by position, so it relies on the parameter order the
 * Create*Command methods use.
 */
namespace QuaneRen.MP2003.DataProviders.MySQL
{
	using System;
	using System.Data;
	using System.Collections;
	using QuaneRen.Globals;
	using PG = QuaneRen.Globals;
	using CN = QuaneRen.MP2003.Globals;

	using MySql.Data;
	using MySql.Data.MySqlClient;

	/// <summary>
	/// Work with database tables.
	/// </summary>
	internal sealed class DataBaseWriteStream : RDMSCommon
	{
		/// <summary>
		/// Boolean field that stores status (opened or closed) of DataBaseWriteStream.
		/// </summary>
		private bool isOpened;

		/// <summary>
		/// Connection properties.
		/// </summary>
		private ConnectionParam dbConnParam;

		/// <summary>
		/// MySqlCommand for select some record.
		/// </summary>
		private MySqlCommand dbSelectCmd;

		/// <summary>
		/// MySqlCommand for update.
		/// </summary>
		private MySqlCommand dbUpdateCmd;

		/// <summary>
		/// MySqlCommand for insert.
		/// </summary>
		private MySqlCommand dbInsertCmd;

		/// <summary>
		/// DataTable that stores schema of DataBaseWriteStream's table.
		/// </summary>
		private DataTable dbTableSchema;

		/// <summary>
		/// Type of dbTableSchema's columns.
		/// </summary>
		private BaseColTypeInfo[] localBaseColTypeInfo;

		/// <summary>
		/// Array, that contains ColInfo for primary keys of DataBaseWriteStream's table.
		/// </summary>
		private ColInfo[] keyColMap;

		/// <summary>
		/// Array, that contains ColInfo for all columns in dbTableSchema.
		/// </summary>
		private ColInfo[] allColMap;

		/// <summary>
		/// bool field that determines if table has non-comparable type (it needed for optimization).
		/// </summary>
		private bool hasNonComparableType;
        
		/// <summary>
		/// Initializes a new instance of the <see cref="DataBaseWriteStream"></see> class.
		/// </summary>
		internal DataBaseWriteStream()
		{
			// Sets defaults for dbConnParam: no transaction, no connection and a timeout of 60.
			// Open later replaces the whole value with the caller's parameters.
			this.dbConnParam.inTransaction = false;
			this.dbConnParam.dbConn = null;
			this.dbConnParam.dbTrans = null;
			this.dbConnParam.dbTimeout = 60;
		}

		/// <summary>
		/// Gets boolean value which indicated if class is opened.
		/// </summary>
		/// <returns>
		/// Boolean value, which indicated if class is opened.
		/// </returns>
		public bool IsOpened()
		{
			// isOpened becomes true only as the last step of a successful Open, and Close clears
			// it.
			return this.isOpened;
		}

		/// <summary>
		/// Open DataBaseWriteStream with schema takes from WriteStreamData.
		/// </summary>
		/// <param name="writeStreamData">
		/// WriteStreamData that contain data for DataBaseReader.
		/// </param>
		/// <param name="cnParam">
		/// Connection properties used to work with data base.
		/// </param>
		public void Open(WriteStreamData writeStreamData, ConnectionParam cnParam)
		{
			if (writeStreamData == null)
			{
				throw new ArgumentNullException("writeStreamData");
			}

			// A second Open without Close is refused. The message uses the incoming schema's table
			// name.
			if (this.IsOpened())
			{
				string szError = 
					string.Format(CultureStrings.ErrOpenWSDir, 
					writeStreamData.DbTableSchema.TableName);
				PG.Log.Write(szError, PG.Log.MessageType.Error, this);
				throw new CN.MPDbException(szError);
			}

			try
			{
				// Every value is taken from writeStreamData as it is, so this instance shares the
				// same command objects and column maps with any other holder of that data. No
				// schema is read from the server in this overload.
				this.dbConnParam = cnParam;

				this.dbTableSchema = writeStreamData.DbTableSchema;
				this.localBaseColTypeInfo = writeStreamData.LocalBaseColTypeInfo;
				this.hasNonComparableType = writeStreamData.HasNonComparableType;
				this.allColMap = writeStreamData.AllColMap;
				this.keyColMap = writeStreamData.KeyColMap;

				this.dbSelectCmd = writeStreamData.SelectCmd;
				this.dbInsertCmd = writeStreamData.InsertCmd;
				this.dbUpdateCmd = writeStreamData.UpdateCmd;					                
				// The flag is set last so that a failure in any earlier step leaves the stream
				// closed.
				this.isOpened = true;
			}
			catch(MySqlException mySQLExc)
			{
				// Close returns at once here because isOpened is still false. A MySQL error is
				// rethrown wrapped in MPDbException, while any other exception is rethrown
				// unchanged after logging.
				this.Close();
				string mes = MySqlBaseHelper.FormatError(mySQLExc);
				PG.Log.Write(mySQLExc, this);
				throw new CN.MPDbException(mes, mySQLExc);
			}
			catch(Exception exc)
			{
				this.Close();
				PG.Log.Write(exc, this);
				throw;
			}
		}

		/// <summary>
		/// Open DataBaseWriteStream for work table with specifed scama.
		/// </summary>
		/// <param name="inputTableSchema">
		/// DataTable that contain schema of DataBaseReader's table to open.
		/// </param>
		/// <param name="cnParam">
		/// Connection properties used to work with data base.
		/// </param>
		public void Open(DataTable inputTableSchema, ConnectionParam cnParam)
		{
			if (this.IsOpened())
			{
				string szError = 
					string.Format(CultureStrings.ErrOpenWSDir, 
					inputTableSchema.TableName);
				PG.Log.Write(szError, PG.Log.MessageType.Error, this);
				throw new CN.MPDbException(szError);
			}			

			try
			{
				this.dbConnParam = cnParam;
				// This query only feeds FillSchema with SchemaType.Source, which reads column
				// types, MaxLength and the primary key as the server reports them. CheckSchema
				// then compares that result with the caller's schema.
				string szQuery = "select * from " + inputTableSchema.TableName;
				MySqlCommand cmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = szQuery;

				this.dbTableSchema = new DataTable(inputTableSchema.TableName);
				MySqlDataAdapter adapter = new MySqlDataAdapter(cmd);
				adapter.FillSchema(this.dbTableSchema, SchemaType.Source);
				MySqlBaseHelper.CheckSchema(this.dbTableSchema, inputTableSchema);

				// Gives per-column type info indexed by column ordinal. The Create*Command methods
				// use it to type their parameters, so it must be filled before they run.
				this.localBaseColTypeInfo = MySqlBaseHelper.FillColumnsType(inputTableSchema.TableName, this.dbConnParam);

				// Maps each server column to its position in inputTableSchema, so incoming rows
				// may list columns in a different order than the server table.
				this.FillColumnInfo(inputTableSchema);
				this.hasNonComparableType = HasNonComparableType(this.localBaseColTypeInfo);
				
				// Each builder reads dbTableSchema and localBaseColTypeInfo, so all three must run
				// after the schema and type info are filled.
				this.CreateSelectCommand();
				this.CreateUpdateCommand();
				this.CreateInsertCommand();
                		    
				this.isOpened = true;
			}
			catch(MySqlException mySQLExc)
			{
				this.Close();
				string mes = MySqlBaseHelper.FormatError(mySQLExc);
				PG.Log.Write(mySQLExc, this);
				throw new CN.MPDbException(mes, mySQLExc);
			}
			catch(Exception exc)
			{
				this.Close();
				PG.Log.Write(exc, this);
				throw;
			}
		}

		/// <summary>
		/// Create WriteStreamData from local DataBaseWriteStream parameters.
		/// </summary>
		/// <returns>
		/// Newly created WriteStreamData.
		/// </returns>
		public WriteStreamData CreateWriteStreamData()
		{
			// The returned object references the same commands and arrays as this instance, not
			// copies, and holds no connection parameters. Passing it to the other Open overload
			// lets another stream reuse the prepared commands.
			return new WriteStreamData
				{
					AllColMap = this.allColMap,
					KeyColMap = this.keyColMap,
					HasNonComparableType = this.hasNonComparableType,
					DbTableSchema = this.dbTableSchema,
					LocalBaseColTypeInfo = this.localBaseColTypeInfo,
					InsertCmd = this.dbInsertCmd,
					SelectCmd = this.dbSelectCmd,
					UpdateCmd = this.dbUpdateCmd
				};
		}		

		/// <summary>
		/// Close DataBaseWriteStream.
		/// </summary>
		public void Close()
		{
			// Does nothing when not open, so a second Close, or the Close in Open's error path,
			// has no effect.
			if (!this.IsOpened())
			{
				return;
			}

			// Only this instance's connection and transaction references are cleared. The
			// connection is not closed here, and the commands and schema are kept.
			this.isOpened = false;
			this.dbConnParam.dbConn = null;
			this.dbConnParam.dbTrans = null;
		}

		/// <summary>
		/// Write(insert or update) records to DataBaseWriteStream's table.
		/// </summary>
		/// <param name="dirToWrite">
		/// DataTable, that contains records to write.
		/// </param>
		/// <returns>
		/// Number of records that was written.
		/// </returns>
		public int WriteRecords(DataTable dirToWrite)
		{
			// Same as writing with no ignored fields and with proceedDelflag false.
			return WriteRecords(dirToWrite, null, false);
		}
		
		/// <summary>
		/// Write(insert or update) records to DataBaseWriteStream's table.
		/// </summary>
		/// <param name="dirToWrite">
		/// DataTable, that contains records to write.
		/// </param>
		/// <param name="fieldsToIgnore">
		/// Hashtable that contains fields, that don't update.
		/// Hashtable's pairs - field name (string) and value to write instead username value (object).
		/// </param>
		/// <param name="proceedDelflag">
		/// Indicate if deleted records can be inserted.
		/// </param>
		/// <returns>
		/// Number of records that was written.
		/// </returns>
		public int WriteRecords(DataTable dirToWrite, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			if (!this.IsOpened())
			{
				string szError = 
					string.Format(CultureStrings.ErrWSDirWrite, 
					dirToWrite.TableName);
				PG.Log.Write(szError, PG.Log.MessageType.Error, this);
				throw new CN.MPDbException(szError);
			}

			try
			{
				int recordsWritten = 0;
				bool isDataSyncDir = false;
				int indexOfDelflag = -1;
				
				// True when the delete-flag column is listed in fieldsToIgnore. In that case an
				// existing row whose incoming flag is non-zero is skipped entirely.
				bool proceedDeletedField = IsFieldToIgnore(CN.SyncConst.DelFlagField, fieldsToIgnore);
				// Set when a primary key column is among the ignored fields. Such a row can then
				// only be updated: the insert branch throws for it.
				bool hasPkToIgnore = HasPKToIgnore(this.dbTableSchema, fieldsToIgnore);

				// Finds the delete-flag column in the incoming table by case-insensitive name. If
				// it is absent the index stays -1, and existDelFlag later stays 0.
				for (int i = 0; i < dirToWrite.Columns.Count; i++)
				{
					if (string.Compare(CN.SyncConst.DelFlagField, dirToWrite.Columns[i].ColumnName, true) == 0)
					{
						indexOfDelflag = i;
						break;
					}
				}

				// Marks the sync directories table. For it, a change in the update-number column
				// counts as a difference; for other tables it does not.
				if (string.Compare(this.dbTableSchema.TableName, CN.SyncConst.DataSyncDirs.TableName, true) == 0)
				{
					isDataSyncDir = true;
				}

				// The table name is compared case-sensitively, and only the column count is
				// checked here. Columns are matched by name later through allColMap.
				if ((this.dbTableSchema.TableName != dirToWrite.TableName) ||
					(this.dbTableSchema.Columns.Count != dirToWrite.Columns.Count))
				{
					string szError = 
						string.Format(CultureStrings.ErrWSWriteSchema, 
						dirToWrite.TableName, this.dbTableSchema.TableName);
					PG.Log.Write(szError, PG.Log.MessageType.Error, this);
					throw new CN.MPDbException(szError);
				}

				// An empty table returns 0 before any query is sent.
				if (dirToWrite.Rows.Count == 0)
				{
					return 0;
				}

				// Holds the key lookup result for one row at a time and is cleared before each
				// fill. For a table without a primary key it is never filled, so it stays empty
				// and every row goes to the insert branch.
				DataTable dir = new DataTable(this.dbTableSchema.TableName);
                
				foreach (DataRow row in dirToWrite.Rows)     // loop through the results
				{
					// Deleted rows are skipped because their current values cannot be read.
					if (row.RowState == DataRowState.Deleted)
					{
						continue;
					}

					if (this.dbTableSchema.PrimaryKey.Length != 0)
					{
						// Select parameter i receives the ith key column, and keyColMap[i].index
						// locates that column in the incoming row.
						for (int i = 0; i < this.dbTableSchema.PrimaryKey.Length; i++)
						{
							this.dbSelectCmd.Parameters[i].Value = row[this.keyColMap[i].index];
						}
                
						try
						{
							MySqlDataAdapter adapter = new MySqlDataAdapter(this.dbSelectCmd);
							dir.Clear();
							adapter.Fill(dir);
						}
						catch (MySqlException mySQLExc)
						{
							string sql = MySqlBaseHelper.GetQueryForLog(this.dbSelectCmd);
							string mes = MySqlBaseHelper.FormatError(mySQLExc, sql);
							PG.Log.Write(mes, PG.Log.MessageType.Error, this);
							throw new CN.MPDbException(mes, mySQLExc);
						}
                        
					}

					// No stored row matched the key, or the table has no key, so the row is
					// inserted.
					if (dir.Rows.Count == 0)   
					{
                        
						if (hasPkToIgnore)
						{
							string szError = 
								string.Format(CultureStrings.ErrPKIsIgnoredField, dirToWrite.TableName);
							PG.Log.Write(szError, PG.Log.MessageType.Error, this);
							throw new CN.MPDbException(szError);
						}
                        
						for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)   
						{
							// Insert parameter i belongs to server column i, and
							// allColMap[i].index picks the matching incoming column.
							object objectToInsert = row[this.allColMap[i].index];
							Type colType = this.dbTableSchema.Columns[i].DataType;

							object objValue = null;
							// For an ignored field, a non-null replacement value from the
							// hashtable is inserted instead of the row value. A null replacement
							// keeps the row value.
							bool isFieldToIgnore = IsFieldToIgnore(this.dbTableSchema.Columns[i].ColumnName, fieldsToIgnore, ref objValue);
							if (isFieldToIgnore)
							{
								if (objValue != null)
									objectToInsert = objValue;
							}
                            
							try
							{
								// Strings and DBNull pass through unchanged. Any other value whose
								// runtime type differs from the column type goes through
								// Convert.ChangeType, for example an Int64 into an Int32 column. A
								// failed conversion becomes an MPDbException.
								if (colType != typeof(string) && 
									colType != objectToInsert.GetType() &&
									objectToInsert.GetType() != typeof(DBNull))
								{
									objectToInsert = Convert.ChangeType(objectToInsert, colType);
								}
							}
							catch(Exception exHandled)
							{
								string szError = 
									string.Format(CultureStrings.ErrTypeConverting, 
									objectToInsert.ToString(), objectToInsert.GetType().ToString(), 
									colType.ToString(), exHandled.Message);
								PG.Log.Write(szError, PG.Log.MessageType.Error, this);
								throw new CN.MPDbException(szError, exHandled);
							}

							// Strings are cut to the column's MaxLength only when that length is
							// positive. For example, a 14-character value for a MaxLength of 10
							// keeps its first 10 characters.
							if (colType == typeof(string))
							{
								int destLen = this.dbTableSchema.Columns[i].MaxLength;
								if ((objectToInsert is DBNull) == false)
								{
									if ((((string)objectToInsert).Length > destLen) && (destLen > 0))
									{
										objectToInsert = ((string)objectToInsert).Substring(0, destLen);
									}
								}
							}

							this.dbInsertCmd.Parameters[i].Value = objectToInsert;
						}

						try
						{
							this.dbInsertCmd.ExecuteNonQuery();
						}
						catch (MySqlException mySQLExc)
						{
							string sql = MySqlBaseHelper.GetQueryForLog(this.dbInsertCmd);
							string mes = MySqlBaseHelper.FormatError(mySQLExc, sql);
							PG.Log.Write(mes, PG.Log.MessageType.Error, this);
							throw new CN.MPDbException(mes, mySQLExc);
						}

						// Counted only after the insert succeeds.
						recordsWritten++;
					}
					else if (this.dbTableSchema.PrimaryKey.Length != this.dbTableSchema.Columns.Count)
					{
						// Reached when the row exists and the table has non-key columns. When
						// every column is a key, an existing row has nothing to update and is not
						// counted.
						bool different = false;
						int existDelFlag = 0;
						
						if (indexOfDelflag >= 0)
						{
							// A non-zero flag in the incoming row marks it as deleted.
							existDelFlag = Convert.ToInt32(row[indexOfDelflag]);
						}

						// When the delete flag is an ignored field and the incoming row is
						// flagged, the row is neither updated nor counted.
						if (!proceedDeletedField || (existDelFlag == 0))
						{
							// Counts non-key columns only. Update parameters come first for the
							// non-key columns in schema order and then for the keys, matching
							// CreateUpdateCommand.
							int indexOfField = 0;
							for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
							{
								if (!this.allColMap[i].isPrimaryKey)
								{
									object rowValue = row[this.allColMap[i].index];
									// The stored value, read by server column position because dir
									// was filled with select *.
									object dbTableValue = dir.Rows[0][i];
									Type colType = this.dbTableSchema.Columns[i].DataType;
								
									// The row value is converted to the column type before
									// comparing, because Equals on boxed values of different
									// types, such as Int32 5 and Int64 5, returns false.
									try
									{
										if (colType != typeof(string) && 
											colType != rowValue.GetType() &&
											rowValue.GetType() != typeof(DBNull))
										{
											rowValue = Convert.ChangeType(rowValue, colType);
										}
									}
									catch(Exception exHandled)
									{
										string szError = 
											string.Format(CultureStrings.ErrTypeConverting, 
											rowValue.ToString(), rowValue.GetType().ToString(), 
											colType.ToString(), exHandled.Message);
										PG.Log.Write(szError, PG.Log.MessageType.Error, this);
										throw new CN.MPDbException(szError, exHandled);
									}

									if (colType == typeof(string))
									{
										int destLen = this.dbTableSchema.Columns[i].MaxLength;
										if ((rowValue is DBNull) == false)
										{
											if ((((string)rowValue).Length > destLen) && (destLen > 0))
											{
												rowValue = ((string)rowValue).Substring(0, destLen);
											}
										}
									}

									// Ignored fields never count as a difference, and comparison
									// stops once one difference is found. Parameters are still
									// filled for every non-key column.
									bool fieldIsIgnored = IsFieldToIgnore(this.dbTableSchema.Columns[i].ColumnName, fieldsToIgnore);
									if (!different && !fieldIsIgnored)
									{
										bool equal;
										// Byte arrays are compared by content, and all other
										// values with Equals.
										if (colType == typeof(byte[]))
										{
											equal = ArrayHelper.UnsafeCompare(rowValue as byte[], dbTableValue as byte[]);
										}
										else
										{
											equal = rowValue.Equals(dbTableValue);
										}

										if (!equal)
										{
											// A difference only in the update-number column is
											// ignored, except in the sync directories table.
											if (!((string.Compare(this.dbTableSchema.Columns[i].ColumnName, CN.SyncConst.UpdateNumField, true) == 0) && (!isDataSyncDir)))
											{
												different = true;
											}
										}
									}

									// The stored value is written back for ignored fields. When
									// proceedDelflag is set and the row is flagged, it is also
									// written back for every column except the delete flag and the
									// update number. For example, a flagged row with a changed
									// name keeps the stored name but takes its flag and update
									// number from the row.
									if (fieldIsIgnored ||
										(proceedDelflag && existDelFlag != 0 &&
										string.Compare(this.dbTableSchema.Columns[i].ColumnName, CN.SyncConst.DelFlagField, true) != 0 &&
										string.Compare(this.dbTableSchema.Columns[i].ColumnName, CN.SyncConst.UpdateNumField, true) != 0))
									{
										this.dbUpdateCmd.Parameters[indexOfField].Value = dbTableValue;
									}
									else
									{
										this.dbUpdateCmd.Parameters[indexOfField].Value = rowValue;
									}

									indexOfField++;
								}
							}

							// Key parameters follow the non-key ones. With 5 columns and 2 keys,
							// the keys fill parameters 3 and 4.
							indexOfField = this.dbTableSchema.Columns.Count - this.dbTableSchema.PrimaryKey.Length;
							for (int i = 0; i < this.dbTableSchema.PrimaryKey.Length; i++)
							{
								this.dbUpdateCmd.Parameters[indexOfField].Value = row[this.keyColMap[i].index];
								indexOfField++;
							}
						
							// The update runs, and is counted, only when a difference was found.
							// Unchanged rows are not written.
							if (different != false)
							{
								try
								{
									this.dbUpdateCmd.ExecuteNonQuery();
								}
								catch (MySqlException mySQLExc)
								{
									string sql = MySqlBaseHelper.GetQueryForLog(this.dbUpdateCmd);
									string mes = MySqlBaseHelper.FormatError(mySQLExc, sql);
									PG.Log.Write(mes, PG.Log.MessageType.Error, this);
									throw new CN.MPDbException(mes, mySQLExc);
								}
								recordsWritten++;
							}
						}
					}
				}

				// The total of inserts plus updates that ran.
				return recordsWritten;
			}
			catch(MySqlException mySQLExc)
			{
				// Only MySqlException is caught here. MPDbException from the inner handlers passes
				// through unchanged.
				string mes = MySqlBaseHelper.FormatError(mySQLExc);
				PG.Log.Write(mySQLExc, this);
				throw new CN.MPDbException(mes, mySQLExc);
			}
		}

		/// <summary>
		/// Create MySqlCommand dbSelect for dbTableSchema.
		/// </summary>
		private void CreateSelectCommand()
		{
			try
			{
				// With no primary key there is no select command. WriteRecords then never looks
				// rows up and inserts every row.
				if (this.dbTableSchema.PrimaryKey.Length == 0)
				{
					this.dbSelectCmd = null;
					return;
				}
                
				System.Text.StringBuilder builder = 
					new System.Text.StringBuilder("select * from " + this.dbTableSchema.TableName + " where ");

				DataColumn[] key = this.dbTableSchema.PrimaryKey;
				for (int i = 0; i < key.Length; ++i) 
				{
					if (i > 0) 
					{
						builder.Append(" and ");
					}

					// With keys Id and Code this builds "select * from T where Id = @Id and Code =
					// @Code". Names are used without quoting.
					builder.Append(key[i].ColumnName);
					builder.Append(" = @");
					builder.Append(key[i].ColumnName);
				}
				
				// An existing command is reused after being rebound to the current connection
				// parameters; otherwise a new one is created.
				if (this.dbSelectCmd == null)
				{
					this.dbSelectCmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
				}
				else
				{
					MySqlBaseHelper.UpdateCommand(this.dbSelectCmd, this.dbConnParam);
				}

				this.dbSelectCmd.CommandText = builder.ToString();

				MySqlParameterCollection paramCol = this.dbSelectCmd.Parameters;
				// Parameters are added in key order and typed from localBaseColTypeInfo by column
				// ordinal. WriteRecords fills them by position.
				for (int i = 0; i < key.Length; i++)
				{
					MySqlParameter dbParam = MySqlBaseHelper.CreateParameter(localBaseColTypeInfo[key[i].Ordinal]);
					paramCol.Add(dbParam);
				}

				this.dbSelectCmd.Prepare();
			}
			catch(MySqlException mySQLExc)
			{
				string mes = MySqlBaseHelper.FormatError(mySQLExc);
				PG.Log.Write(mySQLExc, this);
				throw new CN.MPDbException(mes, mySQLExc);
			}
		}

		/// <summary>
		/// Create MySqlCommand dbUpdate for dbTableSchema.
		/// </summary>
		private void CreateUpdateCommand()
		{
			try
			{
				// With no key, or only key columns, there is nothing to set or nothing to match
				// on, so no update command exists.
				if ((this.dbTableSchema.PrimaryKey.Length == 0) || 
					(this.dbTableSchema.PrimaryKey.Length == this.dbTableSchema.Columns.Count))
				{
					this.dbUpdateCmd = null;
					return;
				}

				System.Text.StringBuilder builderUpdate = 
					new System.Text.StringBuilder("update " + this.dbTableSchema.TableName + " SET ");
				System.Text.StringBuilder builderWhere = 
					new System.Text.StringBuilder(" where ");

				if (this.dbUpdateCmd == null)
				{
					this.dbUpdateCmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
				}
				else
				{
					MySqlBaseHelper.UpdateCommand(this.dbUpdateCmd, this.dbConnParam);
				}

				MySqlParameterCollection paramCol = this.dbUpdateCmd.Parameters;

				DataColumn[] key = this.dbTableSchema.PrimaryKey;
				bool needComma = false;
				for (int i = 0; i < this.dbTableSchema.Columns.Count; ++i)
				{
					bool isPrimaryKey = false;
					for (int j = 0; j < key.Length; j++)
					{
						// Key membership is decided by exact, case-sensitive column name.
						if (key[j].ColumnName == this.dbTableSchema.Columns[i].ColumnName)
						{
							isPrimaryKey = true;
							break;
						}					
					}

					if (!isPrimaryKey)
					{
						if (needComma)
						{
							builderUpdate.Append(", ");
						}
						needComma = true;
						builderUpdate.Append(this.dbTableSchema.Columns[i].ColumnName);
						builderUpdate.Append("=@");
						builderUpdate.Append(this.dbTableSchema.Columns[i].ColumnName);

						MySqlParameter dbParam = MySqlBaseHelper.CreateParameter(localBaseColTypeInfo[this.dbTableSchema.Columns[i].Ordinal]);
						paramCol.Add(dbParam);
					}
				}

				// The WHERE keys and their parameters come after all SET parameters. With columns
				// Id (key), Name and Qty this gives "update T SET Name=@Name, Qty=@Qty where
				// Id=@Id", with parameters in the order Name, Qty, Id.
				for (int i = 0; i < key.Length; ++i) 
				{
					if (i > 0) 
					{
						builderWhere.Append(" and ");
					}

					builderWhere.Append(key[i].ColumnName);
					builderWhere.Append("=@");
					builderWhere.Append(key[i].ColumnName);

					MySqlParameter dbParam = MySqlBaseHelper.CreateParameter(localBaseColTypeInfo[key[i].Ordinal]);
					paramCol.Add(dbParam);
				}
				
				builderUpdate.Append(builderWhere);
				this.dbUpdateCmd.CommandText = builderUpdate.ToString();
				this.dbUpdateCmd.Prepare();
			}
			catch(MySqlException mySQLExc)
			{
				string mes = MySqlBaseHelper.FormatError(mySQLExc);
				PG.Log.Write(mySQLExc, this);
				throw new CN.MPDbException(mes, mySQLExc);
			}
		}

		/// <summary>
		/// Create MySqlCommand dbInsert for dbTableSchema.
		/// </summary>
		private void CreateInsertCommand()
		{
			try
			{
				System.Text.StringBuilder builderInsert = 
					new System.Text.StringBuilder("insert into " + this.dbTableSchema.TableName + " (");
				
				if (this.dbInsertCmd == null)
				{
					this.dbInsertCmd = MySqlBaseHelper.CreateNewCommand(this.dbConnParam);
				}
				else
				{
					MySqlBaseHelper.UpdateCommand(this.dbInsertCmd, this.dbConnParam);
				}

				MySqlParameterCollection paramCol = this.dbInsertCmd.Parameters;

				// Every column, keys included, is inserted in schema order, for example "insert
				// into T (Id, Name) values (@Id, @Name)". Parameter i therefore matches server
				// column i.
				for (int i = 0; i < this.dbTableSchema.Columns.Count; ++i)
				{
						builderInsert.Append(this.dbTableSchema.Columns[i].ColumnName);
						if (i < this.dbTableSchema.Columns.Count - 1)
						{
							builderInsert.Append(", ");
						}
				}
				builderInsert.Append(") values (");

				for (int i = 0; i < this.dbTableSchema.Columns.Count; ++i)
				{
					builderInsert.Append("@");
					builderInsert.Append(this.dbTableSchema.Columns[i].ColumnName);

					if (i < this.dbTableSchema.Columns.Count - 1)
					{
						builderInsert.Append(", ");
					}

					MySqlParameter dbParam = MySqlBaseHelper.CreateParameter(localBaseColTypeInfo[this.dbTableSchema.Columns[i].Ordinal]);
					paramCol.Add(dbParam);
				}
				builderInsert.Append(")");

				this.dbInsertCmd.CommandText = builderInsert.ToString();
				this.dbInsertCmd.Prepare();
			}
			catch(MySqlException mySQLExc)
			{
				string mes = MySqlBaseHelper.FormatError(mySQLExc);
				PG.Log.Write(mySQLExc, this);
				throw new CN.MPDbException(mes, mySQLExc);
			}
		}

		/// <summary>
		/// Search non-comparable (blob, text, binary) type in array of BaseColTypeInfo.
		/// </summary>
		/// <param name="colTypeInfo">
		/// Array with BaseColTypeInfo from which non-comparable type is to search.
		/// </param>
		/// <returns>
		/// Boolean value, which indicates if in array of BaseColTypeInfo exist non-comparable type.
		/// </returns>
		private bool HasNonComparableType(BaseColTypeInfo[] colTypeInfo)
		{
			// Returns true at the first binary, blob or text column type and false otherwise,
			// including for an empty array.
			foreach(BaseColTypeInfo info in colTypeInfo)
			{
				if (info.DataType == DB_TYPES.BINARY ||
					info.DataType == DB_TYPES.TINYBLOB ||
					info.DataType == DB_TYPES.LONGBLOB ||
					info.DataType == DB_TYPES.MEDIUMBLOB ||
					info.DataType == DB_TYPES.BLOB ||
					info.DataType == DB_TYPES.VARBINARY ||
					info.DataType == DB_TYPES.TEXT ||
					info.DataType == DB_TYPES.MEDIUMTEXT ||
					info.DataType == DB_TYPES.LONGTEXT)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Fill all arrays of ColInfo (index and existence of primary key) of DataBaseWriteStream's table columns.
		/// </summary>
		/// <param name="inputDirSchema">
		/// Schema of database from which DataBaseWriteStream will take column's names.
		/// </param>
		private void FillColumnInfo(DataTable inputDirSchema)
		{
			// keyColMap[i] holds the incoming position of the ith key column, and allColMap[i]
			// holds the incoming position of server column i. For a name missing from
			// inputDirSchema, the column indexer returns null and reading Ordinal throws.
			this.keyColMap = new ColInfo[this.dbTableSchema.PrimaryKey.Length];
			this.allColMap = new ColInfo[this.dbTableSchema.Columns.Count];
            
			for (int i = 0; i < this.dbTableSchema.PrimaryKey.Length; i++)
			{
				string keyName = this.dbTableSchema.PrimaryKey[i].ColumnName;

				this.keyColMap[i].index = inputDirSchema.Columns[keyName].Ordinal;
				this.keyColMap[i].isPrimaryKey = true;
			}

			for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
			{
				string currName = this.dbTableSchema.Columns[i].ColumnName;
                
				this.allColMap[i].index = inputDirSchema.Columns[currName].Ordinal;
                
				bool isPrimaryKey = false;
				for (int j = 0; j < this.dbTableSchema.PrimaryKey.Length; j++)
				{
					// Key status is decided by comparing incoming positions rather than names. If
					// Id is at position 0 in the input and is a key, the server column named Id is
					// marked as a key.
					if (this.keyColMap[j].index == inputDirSchema.Columns[currName].Ordinal)
					{
						this.allColMap[i].isPrimaryKey = true;
						isPrimaryKey = true;
					}
				}

				if (!isPrimaryKey)
				{
					this.allColMap[i].isPrimaryKey = false;
				}
			}
		}
	}
}

/*
 * Writes the rows of an in-memory DataTable into the DBF table of the same name over OLE DB. A row
 * whose primary key is not yet in the table is inserted, and an existing row is updated only when
 * a non-key value differs. Open must run first: it reads the database table's schema, checks it
 * against the input schema, copies the input's primary key onto it, and maps each database column
 * position to an input ordinal. WriteRecords then selects each non-deleted row by key and builds a
 * positional insert or update whose "?" placeholders are filled in the same column order by the
 * matching Add*Parameters method. Close clears the open flag and drops the connection references
 * without closing the connection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.DataProviders.OleDbProviders;
using QuaneRen.Globals;


namespace QuaneRen.MP2003.DataProviders.OleDbProviders.DBFProvider
{
	/// <summary>
	/// This class supports methods for saving table to datatable. 
	/// </summary>
	internal sealed class DataBaseWriteStream
	{
		/// <summary>
		/// Set only after Open completes. Open throws while it is true, and WriteRecords throws
		/// while it is false.
		/// </summary>
		bool isOpened;
		/// <summary>
		/// Connection, transaction and timeout applied to every command this stream creates.
		/// </summary>
		ConnectionParam dbConnParam;
		/// <summary>
		/// Schema of the database table, carrying the primary key copied from the input table. Its
		/// column order drives every generated statement and every column map.
		/// </summary>
		DataTable dbTableSchema;
		/// <summary>
		/// Database code page given to Open. When it is CP1251, PrepareValue converts every string
		/// it passes to the database.
		/// </summary>
		DBConst.CodePages dbCodePage;
		/// <summary>
		/// For each primary key column of dbTableSchema, in key order, the ordinal of the
		/// same-named input column.
		/// </summary>
		ColInfo[] keyColMap;
		/// <summary>
		/// Indexed by database column position and holding the input ordinal, so an input table may
		/// list its columns in a different order from the database.
		/// </summary>
		ColInfo[] allColMap;

		/// <summary>
		/// Defaults are no transaction, no connection and a 60-second CommandTimeout. Open replaces
		/// all of them with the caller's values.
		/// </summary>
		internal DataBaseWriteStream()
		{
			dbConnParam.inTransaction = false;
			dbConnParam.dbConn = null;
			dbConnParam.dbTrans = null;
			dbConnParam.dbTimeout = 60;
		}

		public bool IsOpened()
		{
			return isOpened;
		}

		public void Open(
			DataTable inputTableSchema, 
			ConnectionParam cnParam, 
			DBConst.CodePages baseCodePage)
		{
			if (IsOpened())
			{
				string errMessage = String.Format(CultureStrings.ErrOpenWSDir, inputTableSchema.TableName);
				Log.Write(errMessage, Log.MessageType.Error, this);
				throw new MPDbException(errMessage);
			}
			try
			{	
				// Применяем кодировку, которая была установлена при
				// соединении с БД
				dbCodePage = baseCodePage;
				dbConnParam = cnParam;
				
				// The query only feeds FillSchema, so no rows are read. SchemaType.Source takes
				// column types, MaxLength and key information from the provider.
				string queryText = "select * from " + inputTableSchema.TableName;
				OleDbCommand cmd = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = queryText;
				dbTableSchema = new DataTable(inputTableSchema.TableName);
				OleDbDataAdapter adapter = new OleDbDataAdapter(cmd);
				adapter.FillSchema(dbTableSchema, SchemaType.Source);
				adapter = null;
				
				// Throws unless the table name, the column count and every column name match. This
				// lets FillColumnInfo assume that each database column exists in the input.
				DbfOleDBHelper.CheckSchema(dbTableSchema, inputTableSchema);
				// Копируем "Ограничения на таблицу"
				if (inputTableSchema.PrimaryKey.Length != 0)
				{
					// The key is copied by column name from the input schema, so the key the
					// caller declares decides both the per-row lookup and the update's where
					// clause.
					DataColumn[] newPrimaryKey = new DataColumn[inputTableSchema.PrimaryKey.Length];
					for (int i = 0; i < inputTableSchema.PrimaryKey.Length; i++)
					{
						DataColumn inputCol = inputTableSchema.PrimaryKey[i];
						newPrimaryKey[i] = dbTableSchema.Columns[inputCol.ColumnName];
					}
					dbTableSchema.PrimaryKey = newPrimaryKey;
				}
				
				// Must follow the key copy, because the maps are built from
				// dbTableSchema.PrimaryKey.
				FillColumnInfo(inputTableSchema);
				isOpened = true;
			}
			catch (OleDbException oleDbEx)
			{
				Close();
				string errInfo = DbfOleDBHelper.FormatError(oleDbEx);
				Log.Write(oleDbEx, this);
				throw new MPDbException(errInfo, oleDbEx);
			}
			catch (Exception ex)
			{
				Close();
				Log.Write(ex, this);
				throw;
			}		
		}

		/// <summary>
		/// Calling this on a closed stream does nothing. The connection and transaction are not
		/// closed or disposed here.
		/// </summary>
		public void Close()
		{
			if (!IsOpened())
			{
				return;
			}
			isOpened = false;
			// Делаем объекты, связанные с соединением неопределеными
			dbConnParam.dbConn = null;
			dbConnParam.dbTrans = null;
		}

		/// <summary>
		/// For example, keys ID and CODE on table GOODS give "select * from GOODS where ID=? and
		/// CODE=?". AddKeyParameters supplies the values in the same key order.
		/// </summary>
		private string CreateSelectQuery(DataRow row)
		{
			try
			{
				System.Text.StringBuilder query = new System.Text.StringBuilder(
					"select * from " + dbTableSchema.TableName + " where ");
				DataColumn[] primKeys = dbTableSchema.PrimaryKey;
				for (int i = 0; i < primKeys.Length; i++)
				{
					if (i > 0)
					{
						query.Append(" and ");
					}
					query.Append(primKeys[i].ColumnName);
					query.Append("=?");
				}
				return query.ToString();
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = DbfOleDBHelper.FormatError(oleDbEx);
				Log.Write(oleDbEx, this);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		/// Non-key columns go into SET in database order, and the key columns go into WHERE. For
		/// example, columns ID (key), NAME and PRICE, with PRICE null in the row, give "update T
		/// SET NAME=?, PRICE= NULL where ID=?". A null becomes a literal NULL with no placeholder,
		/// which is why AddUpdateParameters skips DBNull values.
		/// </summary>
		private string CreateUpdateQuery(DataRow row)
		{
			try
			{
				System.Text.StringBuilder query = new System.Text.StringBuilder(
					"update " + dbTableSchema.TableName + " SET ");
				System.Text.StringBuilder strWhere = new System.Text.StringBuilder(" where ");
				DataColumn[] primKeys = dbTableSchema.PrimaryKey;
				bool delimiter = false;	
				for (int i = 0; i < dbTableSchema.Columns.Count; i++)
				{
					bool primKey = false;
					for (int j = 0; j < primKeys.Length; j++)
					{
						if (primKeys[j].ColumnName == dbTableSchema.Columns[i].ColumnName)
						{
							primKey = true;
							break;
						}
					}
					if (!primKey)
					{
						// Разделитель с запятой нужно вставлять перед наименованием поля, 
						// иначе мы получим синтаксическую ошибку при формировании запроса
						if (delimiter)
							query.Append(", ");
						delimiter = true;
						query.Append(dbTableSchema.Columns[i].ColumnName);
						
							// allColMap[i] translates database position i into the input row's
							// ordinal.
							object val = row[allColMap[i].index];
							if (val is System.DBNull)
								query.Append("= NULL");
							else
								query.Append("=?");
					}
				}

				// Формируем условие where
				for (int i = 0; i < primKeys.Length; i++)
				{
					if (i > 0)
					{
						strWhere.Append(" and ");
					}
					strWhere.Append(primKeys[i].ColumnName);
					strWhere.Append("=?");
				}
				query.Append(strWhere.ToString());
				return query.ToString();
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = DbfOleDBHelper.FormatError(oleDbEx);
				Log.Write(oleDbEx, this);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		/// No column list is written, so the values must follow database column order. For example,
		/// three columns with a null in the middle give "insert into T values (?, NULL, ?)", and
		/// AddInsertParameters adds two parameters.
		/// </summary>
		private string CreateInsertQuery(DataRow row)
		{
			try
			{
				System.Text.StringBuilder query = new System.Text.StringBuilder(
					"insert into " + dbTableSchema.TableName + " values (");
				for (int i = 0; i < dbTableSchema.Columns.Count; i++)
				{
					object val = row[allColMap[i].index];
					if (val is System.DBNull)
						query.Append("NULL");
					else
						query.Append("?");
					if (i < dbTableSchema.Columns.Count - 1)
					{
						query.Append(", ");
					}
				}
				query.Append(")");
				return query.ToString();
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = DbfOleDBHelper.FormatError(oleDbEx);
				Log.Write(oleDbEx, this);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		/// A string longer than a positive limit is cut to that many characters; for example, a
		/// limit of 10 keeps the first 10 of 12 characters. A limit of 0 (key values) or -1 (the
		/// DataColumn.MaxLength default) means no cut. Values that are not strings pass through
		/// unchanged.
		/// </summary>
		private object PrepareValue(object val, int limit)
		{
			// Коды передаются в кодировке 1251 (кроссплатформенноная)
			if (val is string)
			{
				if (((string)val).Length > limit && limit > 0)
					val = ((string)val).Substring(0, limit);
				if (dbCodePage == DBConst.CodePages.CP1251)
				{
					// Encodes with the CP1251 page and decodes the bytes with the CP866 page.
					val = DbfOleDBHelper.ConvertCodePage((string)val, DBConst.CodePages.CP1251, DBConst.CodePages.CP866);
				}
			}
			return val;
		}

		/// <summary>
		/// Appends to the existing parameters without clearing them, so callers clear first. Key
		/// strings are never truncated, but they are still code-page converted.
		/// </summary>
		private void AddKeyParameters(OleDbCommand cmd, DataRow row)
		{
			for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
			{
				object val = PrepareValue(row[keyColMap[i].index], 0);
				cmd.Parameters.Add(new OleDbParameter("?", val));
			}
		}

		private void AddInsertParameters(OleDbCommand cmd, DataRow row)
		{
			// cmd3 is reused for every row, so the previous row's parameters must be removed.
			cmd.Parameters.Clear();
			for (int i = 0; i < dbTableSchema.Columns.Count; i++)
			{
				object val = row[allColMap[i].index];
				if (!(val is System.DBNull))
					cmd.Parameters.Add(new OleDbParameter("?", PrepareValue(val, dbTableSchema.Columns[i].MaxLength)));
			}
		}

		/// <summary>
		/// Adds non-null, non-key values in database order, then the key values, matching the
		/// placeholder order that CreateUpdateQuery produced.
		/// </summary>
		private void AddUpdateParameters(OleDbCommand cmd, DataRow row)
		{
			cmd.Parameters.Clear();
			DataColumn[] primKeys = dbTableSchema.PrimaryKey;
			for (int i = 0; i < dbTableSchema.Columns.Count; i++)
			{
				bool primKey = false;
				for (int j = 0; j < primKeys.Length; j++)
				{
					if (primKeys[j].ColumnName == dbTableSchema.Columns[i].ColumnName)
					{
						primKey = true;
						break;
					}
				}
				if (!primKey)
				{
					object val = row[allColMap[i].index];
					if (!(val is System.DBNull))
						cmd.Parameters.Add(new OleDbParameter("?", PrepareValue(val, dbTableSchema.Columns[i].MaxLength)));
				}
			}
			AddKeyParameters(cmd, row);
		}

		/// <summary>
		/// Метод записи записей из переданной таблицы в таблицу указанную в параметрах потока.
		/// </summary>
		/// <param name="dirToWrite">Таблица для записи</param>
		/// <returns>Возвращает количество записанных записей</returns>
		public int WriteRecords(DataTable dirToWrite)
		{
			if(!IsOpened())
			{
				string errMessage = string.Format(CultureStrings.ErrWSDirWrite, dirToWrite.TableName);
				Log.Write(errMessage, Log.MessageType.Error, this);
				throw new MPDbException(errMessage);
			}
			try
			{			
				int modifRecords = 0;
                // A case-insensitive match on the sync-dirs table name. Only for that table does a
                // changed update-number field count as a change.
                bool isDataSyncDirsTab = (String.Compare(dbTableSchema.TableName, SyncConst.DataSyncDirs.TableName, true) == 0);

				// The select, update and insert commands are created once and reused for every
				// row.
				OleDbCommand cmd = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				OleDbCommand cmd2 = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				OleDbCommand cmd3 = DbfOleDBHelper.CreateNewCommand(dbConnParam);
				
				// Проверяем соответствие таблицы
				if (dbTableSchema.TableName != dirToWrite.TableName
					|| dbTableSchema.Columns.Count != dirToWrite.Columns.Count)
				{
					string errMessage = string.Format(CultureStrings.ErrWSWriteSchema, dirToWrite.TableName, dbTableSchema.TableName);
					Log.Write(errMessage, Log.MessageType.Error, this);
					throw new MPDbException(errMessage);
				}
				
				// An empty input returns 0 only after the schema check has passed.
				if (dirToWrite.Rows.Count == 0)
				{
					return 0;
				}
				// Получаем пустую таблицу
				DataTable resultSet = new DataTable(dbTableSchema.TableName);

				foreach (DataRow row in dirToWrite.Rows)
				{
					// Deleted rows are skipped, so this method never removes database rows.
					if (row.RowState != DataRowState.Deleted)
					{
						resultSet.Clear();
						// With no primary key, no select runs and resultSet stays empty, so every
						// row is inserted.
						if (dbTableSchema.PrimaryKey.Length > 0)
						{
							cmd.CommandText = CreateSelectQuery(row);
							cmd.Parameters.Clear();
							AddKeyParameters(cmd, row);
							OleDbDataAdapter selAdapter = new OleDbDataAdapter(cmd);
							selAdapter.Fill(resultSet);
						}
						DataRowCollection resultRows = resultSet.Rows;
						if (resultRows.Count == 0)
						{
							// Делаем вставку
							cmd3.CommandText = CreateInsertQuery(row);
							AddInsertParameters(cmd3, row);
							try
							{
								cmd3.ExecuteNonQuery();
							}
							catch (OleDbException oleEx)
							{
								string queryInfo = DbfOleDBHelper.GetQueryForLog(cmd3);
								string errInfo = DbfOleDBHelper.FormatError(oleEx, queryInfo);
								Log.Write(errInfo, Log.MessageType.Error, this);
								throw new MPDbException(errInfo, oleEx);
							}
							modifRecords++;
						}
						else
						{
							bool realCompare = false;
							for (int i = 0; i < dbTableSchema.Columns.Count; i++)
							{
								if (!allColMap[i].isPrimaryKey)
								{
									object newVal = row[allColMap[i].index];
									// resultSet was filled by "select *", so its column i lines up
									// with database column i.
									object val = resultSet.Rows[0][i];
                                    Type t = dbTableSchema.Columns[i].DataType;

                                    try
                                    {
                                        // The new value is converted to the database column type
                                        // unless the column is a string, the types already match,
                                        // or the value is DBNull. For example, an Int32 of 5
                                        // against a Decimal column becomes 5m, so Equals can find
                                        // the values equal. A failed conversion is logged and
                                        // thrown as MPDbException.
                                        if (t != typeof(string) && t != newVal.GetType())
                                            if (newVal.GetType() != typeof(System.DBNull))
                                                newVal = Convert.ChangeType(newVal, t);
                                    }
                                    catch (Exception e)
                                    {
                                        string errMessage = string.Format(CultureStrings.ErrTypeConverting,
                                            newVal.ToString(), newVal.GetType().ToString(), t.ToString(), e.Message);

                                        Log.Write(errMessage, Log.MessageType.Error, this);
                                        throw new MPDbException(errMessage, e);
                                    }

									// Columns named SyncConst.UpdateNumField (matched
									// case-insensitively) are ignored unless this is the sync-dirs
									// table. Once one difference is found, later columns cannot
									// change the outcome.
									if (!realCompare && !newVal.Equals(val)
										 && (String.Compare(dbTableSchema.Columns[i].ColumnName, SyncConst.UpdateNumField, true) != 0
                                         || isDataSyncDirsTab))	// Spec request for OLEDB driver
									{
										realCompare = true;
									}
								}
							}
							// Unchanged rows are neither written nor counted.
							if (realCompare)
							{
								try
								{
									cmd2.CommandText = CreateUpdateQuery(row);
									AddUpdateParameters(cmd2, row);
									cmd2.ExecuteNonQuery();
								}
								catch (OleDbException oleEx)
								{
									string queryInfo = DbfOleDBHelper.GetQueryForLog(cmd2);
									string errInfo = DbfOleDBHelper.FormatError(oleEx, queryInfo);
									Log.Write(errInfo, Log.MessageType.Error, this);
									throw new MPDbException(errInfo, oleEx);
								}
								modifRecords++;
							}
						
						}
					}
				}
				// The number of inserts plus updates actually executed.
				return modifRecords;
			}
			catch (OleDbException oleDbEx)
			{
				string errInfo = DbfOleDBHelper.FormatError(oleDbEx);
				Log.Write(oleDbEx, this);
				throw new MPDbException(errInfo, oleDbEx);
			}
		}

		/// <summary>
		///  Cоздает карту колонок для входной таблицы и таблицы, с которой соединился поток
		/// </summary>
		/// <param name="inputDirSchema">Входная таблица</param>
		private void FillColumnInfo(DataTable inputDirSchema)
		{
			// Input ordinals are looked up by column name. CheckSchema has already ensured that
			// every database column name exists in the input.
			keyColMap = new ColInfo[dbTableSchema.PrimaryKey.Length];
			allColMap = new ColInfo[dbTableSchema.Columns.Count];
			for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
			{
				string colName = dbTableSchema.PrimaryKey[i].ColumnName;
				keyColMap[i].index = inputDirSchema.Columns[colName].Ordinal;
				keyColMap[i].isPrimaryKey = true;
			}			
			
			for (int i = 0; i < dbTableSchema.Columns.Count; i++)
			{
				string colName = dbTableSchema.Columns[i].ColumnName;
				allColMap[i].index = inputDirSchema.Columns[colName].Ordinal;
				bool isPrimaryKey = false;
				for (int k = 0; k < dbTableSchema.PrimaryKey.Length; k++)
				{
					// Key membership is decided by comparing input ordinals with those already
					// stored in keyColMap.
					if (keyColMap[k].index == inputDirSchema.Columns[colName].Ordinal)
					{
						allColMap[i].isPrimaryKey = true;
						isPrimaryKey = true;
					}
				}
				if (!isPrimaryKey)
				{
					allColMap[i].isPrimaryKey = false;
				}
			}
		}

	}
}

/*
 * Writes the rows of an input DataTable into the Oracle table of the same name: a row whose
 * primary key is not found is inserted, and a row that exists is updated only if some compared
 * field differs. Open reads the database table's schema and checks it against the input schema. It
 * maps each database column to its ordinal in the input table and prepares parameterized select,
 * update and insert commands. WriteRecords then reuses those commands row by row, and Close clears
 * their parameters. Open must succeed before WriteRecords, and calling Open again without Close
 * throws.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using System.Data.OracleClient;
using QuaneRen.MP2003.Globals;
using ErrSvc = QuaneRen.Globals;
using SM = QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.OracleDataProvider
{
	/// <summary>
	/// Contains methods for writing data in database (in special format)
	/// </summary>
	internal sealed class DataBaseWriteStream : RDMSCommon
	{
		/// <summary>
		/// Is object opened
		/// </summary>
		private bool isOpened = false;

		/// <summary>
		/// Connection pareameters
		/// </summary>
		private ConnectionParam dbConnParam;

		/// <summary>
		/// command to work with data
		/// </summary>
		private OracleCommand dbSelectCmd;

		/// <summary>
		/// command to work with data
		/// </summary>
		private OracleCommand dbUpdateCmd;

		/// <summary>
		/// command to work with data
		/// </summary>
		private OracleCommand dbInsertCmd;

		/// <summary>
		///Command for taking schema info
		/// </summary>
		private OracleCommand cmdDBSchema = null;

		/// <summary>
		/// Table schema for management
		/// </summary>
		private DataTable dbTableSchema;

		/// <summary>
		/// Columns info struct
		/// </summary>
		private BaseColTypeInfo[] localBaseColTypeInfo;

		/// <summary>
		/// Index of PK in input DataColumnsCollection collection
		/// </summary>
		private ColInfo[] keyColMap;

		/// <summary>
		/// Index of column in input DataColumnsCollection collection
		/// </summary>
		private ColInfo[] allColMap;

		/// <summary>
		/// has any raw or blob type fields
		/// </summary>
		private bool hasNonComparableType;

		/// <summary>
		/// Constructor - creates base command
		/// </summary>
		internal DataBaseWriteStream()
		{
			dbConnParam.inTransaction = false;
			dbConnParam.dbConn = null;
			dbConnParam.dbTrans = null;
		}

		/// <summary>
		/// Get 'IsOpened' property
		/// </summary>
		public bool IsOpened()
		{
			return isOpened;
		}

		/// <summary>
		/// Opens object for writing in database
		/// </summary>
		/// <param name="inputTableSchema">Schema of input table</param>
		/// <param name="cnParam">Connection parameters</param>
		/// <param name="cmdDBSchema">Command to execute Schema info</param>
		public void Open(DataTable inputTableSchema, ConnectionParam cnParam, OracleCommand cmdDBSchema)
		{
			// A second Open without an intervening Close is refused, so prepared commands and
			// column maps are never rebuilt over live ones.
			if (IsOpened())
			{
				string err = string.Format(CultureStrings.ErrOpenWSDir,
											inputTableSchema.TableName);
				ErrSvc.Log.Write(err, ErrSvc.Log.MessageType.Error, this);
				throw new MPDbException(err);
			}

			try
			{
				dbConnParam = cnParam;
				this.cmdDBSchema = cmdDBSchema;

				// This query is never executed for data; FillSchema with SchemaType.Source only
				// reads column types, sizes and the primary key of the database table into
				// dbTableSchema.
				string selectString = "select * from " + inputTableSchema.TableName;

				OracleCommand cmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				cmd.CommandText = selectString;
				dbTableSchema = new DataTable(inputTableSchema.TableName);
				OracleDataAdapter ad = new OracleDataAdapter(cmd);
				ad.FillSchema(dbTableSchema, SchemaType.Source);
				ad = null;
				OracleBaseHelper.CheckSchema(dbTableSchema, inputTableSchema);
				// The result is indexed by database column ordinal, which is how every command
				// builder below looks up parameter types.
				localBaseColTypeInfo = OracleBaseHelper.FillColumnsType(inputTableSchema.TableName, cmdDBSchema);
				// These steps must run in this order, because the column maps and all three
				// commands read dbTableSchema and localBaseColTypeInfo.
				FillColumnInfo(inputTableSchema);
				hasNonComparableType = HasNonComparableType(localBaseColTypeInfo);
				CreateSelectCommand();
				CreateUpdateCommand();
				CreateInsertCommand();
				// The object counts as opened only after every step above has succeeded.
				isOpened = true;
			}
			catch (OracleException oraExc)
			{
				// Oracle errors are logged and wrapped in MPDbException; any other exception is
				// logged and rethrown unchanged.
				Close();
				string oraErr = OracleBaseHelper.FormatError(oraExc);
				ErrSvc.Log.Write(oraExc, this);
				throw new MPDbException(oraErr, oraExc);
			}
			catch (Exception e)
			{
				Close();
				ErrSvc.Log.Write(e, this);
				throw;
			}
		}

		/// <summary>
		/// Closes object
		/// </summary>
		public void Close()
		{
			// Close does nothing on an object that is not opened.
			if (!IsOpened()) return;
			isOpened = false;
			// Only the parameter lists are cleared; the command objects themselves stay referenced
			// until the next Open replaces them.
			if (dbSelectCmd != null)
				dbSelectCmd.Parameters.Clear();
			if (dbInsertCmd != null)
				dbInsertCmd.Parameters.Clear();
			if (dbUpdateCmd != null)
				dbUpdateCmd.Parameters.Clear();

			// This drops the connection and transaction references held here; the shown code does
			// not close the connection or end the transaction.
			dbConnParam.dbConn = null;
			dbConnParam.dbTrans = null;
			cmdDBSchema = null;
		}

		/// <summary>
		/// Creates select data command
		/// </summary>
		private void CreateSelectCommand()
		{
			try
			{
				// With no primary key there is nothing to look a row up by, so WriteRecords skips
				// the lookup and inserts every row.
				if (dbTableSchema.PrimaryKey.Length == 0)
				{
					dbSelectCmd = null;
					return;
				}
				// For table T with key (A, B) this builds "select * from T where A = :A and B =
				// :B".
				StringBuilder cmdString = new StringBuilder("select * from " + dbTableSchema.TableName + " where ");
				DataColumn[] pk = dbTableSchema.PrimaryKey;
				for (int i = 0; i < pk.Length; i++)
				{
					if (i > 0)
					{
						cmdString.Append(" and ");
					}
					cmdString.Append(pk[i].ColumnName);
					cmdString.Append(" = :");
					cmdString.Append(pk[i].ColumnName);
				}
				dbSelectCmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				dbSelectCmd.CommandText = cmdString.ToString();

				OracleParameterCollection oraPamColl = dbSelectCmd.Parameters;
				// Parameters are added in primary key order, the same order in which WriteRecords
				// fills them through keyColMap.
				for (int i = 0; i < pk.Length; i++)
				{
					BaseColTypeInfo colInfo = localBaseColTypeInfo[pk[i].Ordinal];
					OracleParameter oraParam = OracleBaseHelper.CreateParameter(colInfo);
					oraPamColl.Add(oraParam);
				}
				dbSelectCmd.Prepare();
			}
			catch (OracleException oraExc)
			{
				string oraErr = OracleBaseHelper.FormatError(oraExc);
				ErrSvc.Log.Write(oraExc, this);
				throw new MPDbException(oraErr, oraExc);
			}
		}

		/// <summary>
		/// Creates update data command
		/// </summary>
		private void CreateUpdateCommand()
		{
			try
			{
				// No update is possible without a key to match on, or when every column is a key
				// and nothing is left to set.
				if ((dbTableSchema.PrimaryKey.Length == 0) ||
					(dbTableSchema.PrimaryKey.Length == dbTableSchema.Columns.Count))
				{
					dbUpdateCmd = null;
					return;
				}
				//Form update command
				StringBuilder cmdString = new StringBuilder("update " + dbTableSchema.TableName + " SET ");
				// Example: columns A (key), B, C give "update T SET B=:B, C=:C where A=:A". The
				// parameters hold the non-key columns in schema order, then the key columns.
				StringBuilder pkString = new StringBuilder(" where ");

				dbUpdateCmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				OracleParameterCollection oraPamColl = dbUpdateCmd.Parameters;
				DataColumn[] pkCol = dbTableSchema.PrimaryKey;
				bool needComma = false;
				for (int i = 0; i < dbTableSchema.Columns.Count; i++)
				{
					bool isPk = false;
					for (int k = 0; k < pkCol.Length; k++)
					{
						// Key membership is decided by column name.
						if (pkCol[k].ColumnName == dbTableSchema.Columns[i].ColumnName)
						{
							isPk = true; break;
						}
					}
					if (!isPk)
					{
						if (needComma)
							cmdString.Append(", ");
						needComma = true;
						cmdString.Append(dbTableSchema.Columns[i].ColumnName);
						cmdString.Append("=:");
						cmdString.Append(dbTableSchema.Columns[i].ColumnName);

						BaseColTypeInfo colInfo = localBaseColTypeInfo[dbTableSchema.Columns[i].Ordinal];
						OracleParameter oraParam = OracleBaseHelper.CreateParameter(colInfo);
						oraPamColl.Add(oraParam);
					}
				}

				//Form PK part
				for (int i = 0; i < pkCol.Length; i++)
				{
					if (i > 0)
					{
						pkString.Append(" and ");
					}
					pkString.Append(pkCol[i].ColumnName);
					pkString.Append("=:");
					pkString.Append(pkCol[i].ColumnName);

					BaseColTypeInfo colInfo = localBaseColTypeInfo[pkCol[i].Ordinal];
					OracleParameter oraParam = OracleBaseHelper.CreateParameter(colInfo);
					oraPamColl.Add(oraParam);
				}
				cmdString.Append(pkString);
				dbUpdateCmd.CommandText = cmdString.ToString();
				dbUpdateCmd.Prepare();
			}
			catch (OracleException oraExc)
			{
				string oraErr = OracleBaseHelper.FormatError(oraExc);
				ErrSvc.Log.Write(oraExc, this);
				throw new MPDbException(oraErr, oraExc);
			}
		}

		/// <summary>
		/// Creates insert data command
		/// </summary>
		private void CreateInsertCommand()
		{
			try
			{
				// No column list is given, so the values must follow the table's column order. For
				// columns A, B, C this gives "insert into T values (:A, :B, :C)", with parameter i
				// bound to database column i.
				StringBuilder cmdString = new StringBuilder("insert into " + dbTableSchema.TableName + " values (");

				dbInsertCmd = OracleBaseHelper.CreateNewCommand(dbConnParam);
				OracleParameterCollection oraPamColl = dbInsertCmd.Parameters;

				for (int i = 0; i < dbTableSchema.Columns.Count; i++)
				{
					cmdString.Append(":");
					cmdString.Append(dbTableSchema.Columns[i].ColumnName);
					if (i < dbTableSchema.Columns.Count - 1)
					{
						cmdString.Append(", ");
					}
					BaseColTypeInfo colInfo = localBaseColTypeInfo[dbTableSchema.Columns[i].Ordinal];
					OracleParameter oraParam = OracleBaseHelper.CreateParameter(colInfo);
					oraPamColl.Add(oraParam);
				}
				cmdString.Append(")");
				dbInsertCmd.CommandText = cmdString.ToString();
				dbInsertCmd.Prepare();
			}
			catch (OracleException oraExc)
			{
				string oraErr = OracleBaseHelper.FormatError(oraExc);
				ErrSvc.Log.Write(oraExc, this);
				throw new MPDbException(oraErr, oraExc);
			}
		}

		/// <summary>
		/// Returns true as soon as any column is Raw, LongRaw, BFile or Blob, and false for an
		/// empty array.
		/// </summary>
		private bool HasNonComparableType(BaseColTypeInfo[] colTypeInfo)
		{
			foreach (BaseColTypeInfo tInfo in colTypeInfo)
			{
				if (tInfo.DataType == OracleType.Raw ||
					tInfo.DataType == OracleType.LongRaw ||
					tInfo.DataType == OracleType.BFile ||
					tInfo.DataType == OracleType.Blob)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Checks types and fills 'keyColMap' and 'allColMap'
		/// </summary>
		/// <param name="inputDirSchema">Input data table schema</param>
		private void FillColumnInfo(DataTable inputDirSchema)
		{
			// keyColMap[i] gets the input ordinal of the i-th key column; allColMap[i] gets the
			// input ordinal of database column i and whether it is a key. Columns are found by
			// name, so a name missing from the input makes the lookup return null and reading
			// Ordinal throws.
			keyColMap = new ColInfo[dbTableSchema.PrimaryKey.Length];
			allColMap = new ColInfo[dbTableSchema.Columns.Count];
			//Fill keys
			for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
			{
				string colKeyName = dbTableSchema.PrimaryKey[i].ColumnName;
				keyColMap[i].index = inputDirSchema.Columns[colKeyName].Ordinal;
				keyColMap[i].isPrimaryKey = true;
			}
			//Fill all
			for (int i = 0; i < dbTableSchema.Columns.Count; i++)
			{
				string colName = dbTableSchema.Columns[i].ColumnName;
				allColMap[i].index = inputDirSchema.Columns[colName].Ordinal;
				bool isKey = false;
				for (int k = 0; k < dbTableSchema.PrimaryKey.Length; k++)
				{
					// A column is marked as a key when it maps to the same input ordinal as some
					// key column.
					if (keyColMap[k].index == inputDirSchema.Columns[colName].Ordinal)
					{
						allColMap[i].isPrimaryKey = true;
						isKey = true;
					}
				}
				if (!isKey)
				{
					allColMap[i].isPrimaryKey = false;
				}
			}
		}

		/// <summary>
		/// Writes data to database table
		/// </summary>
		/// <param name="dirToWrite">Data to write</param>
		/// <returns>Number of changed/inserted records</returns>
		public int WriteRecords(DataTable dirToWrite)
		{
			// Writes with no ignored fields and with proceedDelflag off.
			return WriteRecords(dirToWrite, null, false);
		}

		/// <summary>
		/// Writes data to database table
		/// </summary>
		/// <param name="dirToWrite">Data to write</param>
		/// <param name="fieldsToIgnore">List of ignored fields from
		/// settings</param>
		/// <param name="proceedDelflag">IF true - delflag-field don't ignore</param>
		/// <returns>Number of changed/inserted records</returns>
		public int WriteRecords(DataTable dirToWrite, Hashtable fieldsToIgnore,
			bool proceedDelflag)
		{
			// Writing requires a successful Open.
			if (!IsOpened())
			{
				string err = string.Format(CultureStrings.ErrWSDirWrite,
											dirToWrite.TableName);
				ErrSvc.Log.Write(err, ErrSvc.Log.MessageType.Error, this);
				throw new MPDbException(err);
			}
			try
			{
				int numOfNew = 0;
				bool isUpdateNum = false;
				int delflagIndex = -1;
				// The ignore table is consulted for the delflag field and, through HasPKToIgnore,
				// for the key columns.
				bool isDelflagToIgnore = IsFieldToIgnore(SM.SyncConst.DelFlagField,
					fieldsToIgnore);
				bool isPKToIgnore = HasPKToIgnore(dbTableSchema, fieldsToIgnore);

				// The delflag column is found in the input by case-insensitive name; it stays at
				// -1 when absent.
				for (int i = 0; i < dirToWrite.Columns.Count; i++)
				{
					if (string.Compare(SM.SyncConst.DelFlagField,
						dirToWrite.Columns[i].ColumnName, true) == 0)
					{
						delflagIndex = i;
						break;
					}
				}
				// Only when writing the sync-dirs table itself does a change to the update-number
				// field count as a change.
				if (string.Compare(dbTableSchema.TableName,
					SM.SyncConst.DataSyncDirs.TableName, true) == 0)
				{
					isUpdateNum = true;
				}
				// The table name is compared case-sensitively here, and only the column counts are
				// compared, not the column names.
				if ((dbTableSchema.TableName != dirToWrite.TableName) ||
					(dbTableSchema.Columns.Count != dirToWrite.Columns.Count))
				{
					string err = string.Format(CultureStrings.ErrWSWriteSchema,
						dirToWrite.TableName, dbTableSchema.TableName);
					ErrSvc.Log.Write(err, ErrSvc.Log.MessageType.Error, this);
					throw new MPDbException(err);
				}
				// An empty input returns 0 before touching the database.
				if (dirToWrite.Rows.Count == 0)
					return 0;

				// One table is reused for every lookup and cleared before each Fill.
				DataTable selectData = new DataTable(dbTableSchema.TableName);

				foreach (DataRow dirItem in dirToWrite.Rows)
				{
					// Deleted rows are skipped, because their current values cannot be read.
					if (dirItem.RowState == DataRowState.Deleted)
						continue;
					//
					// If PK presents - we try to select record by PK
					//
					if (dbTableSchema.PrimaryKey.Length != 0)
					{
						for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
						{
							// Key values are taken from the input by keyColMap and bound in
							// primary key order.
							dbSelectCmd.Parameters[i].Value = dirItem[keyColMap[i].index];
						}

						try
						{
							OracleDataAdapter selectAd = new OracleDataAdapter(dbSelectCmd);
							selectData.Clear();
							selectAd.Fill(selectData);
						}
						catch (OracleException oraExc)
						{
							string query = OracleBaseHelper.GetQueryForLog(dbSelectCmd);
							string oraErr = OracleBaseHelper.FormatError(oraExc, query);
							ErrSvc.Log.Write(oraErr, ErrSvc.Log.MessageType.Error, this);
							throw new MPDbException(oraErr, oraExc);
						}
					}
					//
					// If no rows - insert
					//
					DataRowCollection rows = selectData.Rows;
					// If there was no lookup (no key), selectData stays empty and the row is
					// inserted.
					if (rows.Count == 0)
					{
						// An insert is refused when any key column is in the ignore list, and the
						// whole call throws.
						if (isPKToIgnore)
						{
							string pkErr = string.Format(CultureStrings.ErrPKIsIgnoredField,
								dirToWrite.TableName);
							ErrSvc.Log.Write(pkErr, ErrSvc.Log.MessageType.Error, this);
							throw new MPDbException(pkErr);
						}
						for (int i = 0; i < dbTableSchema.Columns.Count; i++)
						{
							object val = dirItem[allColMap[i].index];
							Type type = dbTableSchema.Columns[i].DataType;

							object newVal = null;
							// When the ignore entry supplies a non-null replacement value, that
							// value is inserted instead of the input value.
							bool isNewValExists = IsFieldToIgnore(dbTableSchema.Columns[i].ColumnName, fieldsToIgnore, ref newVal);
							if (isNewValExists && newVal != null)
							{
								val = newVal;
							}
							
							try
							{
								// Strings and DBNull pass through unchanged. Other values of a
								// different type are converted to the column type, so for example
								// Int32 5 becomes 5m for a Decimal column. A failing conversion is
								// logged and thrown as MPDbException.
								if (type != typeof (string) &&
									type != val.GetType() &&
									val.GetType() != typeof (System.DBNull))
								{
									val = Convert.ChangeType(val, type);
								}
							}
							catch (Exception e)
							{
								string convErr = string.Format(CultureStrings.ErrTypeConverting,
									val.ToString(), val.GetType().ToString(),
									type.ToString(), e.Message);
								ErrSvc.Log.Write(convErr, ErrSvc.Log.MessageType.Error, this);
								throw new MPDbException(convErr, e);
							}
							//Truncate string by size in DB
							if (type == typeof (string))
							{
								// With MaxLength 10, "abcdefghijkl" becomes "abcdefghij". A
								// MaxLength of 0 or less means no truncation.
								int maxLength = dbTableSchema.Columns[i].MaxLength;
								if (!(val is DBNull) && ((string) val).Length > maxLength && maxLength > 0)
								{
									val = ((string) val).Substring(0, maxLength);
								}
							}
							dbInsertCmd.Parameters[i].Value = val;
						}

						try
						{
							dbInsertCmd.ExecuteNonQuery();
						}
						catch (OracleException oraExc)
						{
							string query = OracleBaseHelper.GetQueryForLog(dbInsertCmd);
							string oraErr = OracleBaseHelper.FormatError(oraExc, query);
							ErrSvc.Log.Write(oraErr, ErrSvc.Log.MessageType.Error, this);
							throw new MPDbException(oraErr, oraExc);
						}
						// The count covers inserted rows and executed updates.
						numOfNew++;
					}
					//
					// If record exists and number of PK columns less than number
					// of all columns - try to update
					//
					else if (dbTableSchema.PrimaryKey.Length != dbTableSchema.Columns.Count)
					{
						bool isChanged = false;
						int delflag = 0;
						if (delflagIndex >= 0)
							delflag = Convert.ToInt32(dirItem[delflagIndex]);
						// If the delflag field is ignored and the incoming row is flagged (delflag
						// not 0), the existing row is skipped entirely.
						if ((!isDelflagToIgnore) || (delflag == 0))
						{
							// updateIndex walks the non-key columns in schema order, matching the
							// SET parameters.
							int updateIndex = 0;
							for (int i = 0; i < dbTableSchema.Columns.Count; i++)
							{
								if (allColMap[i].isPrimaryKey)
									continue;
								object val = dirItem[allColMap[i].index];
								// The existing row is read by database ordinal i; this works
								// because selectData was filled from "select *", which follows the
								// same column order.
								object valExist = rows[0][i];
								Type type = dbTableSchema.Columns[i].DataType;
								try
								{
									if (type != typeof (string) &&
										type != val.GetType() &&
										val.GetType() != typeof (System.DBNull))
									{
										val = Convert.ChangeType(val, type);
									}
								}
								catch (Exception e)
								{
									string convErr = string.Format(CultureStrings.ErrTypeConverting,
										val.ToString(), val.GetType().ToString(),
										type.ToString(), e.Message);
									ErrSvc.Log.Write(convErr, ErrSvc.Log.MessageType.Error, this);
									throw new MPDbException(convErr, e);
								}
								//Truncate string by size in DB
								if (type == typeof (string))
								{
									int maxLength = dbTableSchema.Columns[i].MaxLength;
									if (!(val is DBNull) && ((string) val).Length > maxLength && maxLength > 0)
									{
										val = ((string) val).Substring(0, maxLength);
									}
								}
								bool isFieldIgnored = IsFieldToIgnore(dbTableSchema.Columns[i].ColumnName,
									fieldsToIgnore);
								//Check if new and old values differs
								if (!isChanged && !isFieldIgnored)
								{
									// Byte arrays are compared by content; other values use
									// Equals, which also treats values of different types as
									// unequal.
									bool isFieldChanged = type == typeof (byte[])
										? !QuaneRen.Globals.ArrayHelper.UnsafeCompare(val as byte[], valExist as byte[])
										: !val.Equals(valExist);
									// A difference only in the update-number field does not mark
									// the row changed unless the sync-dirs table is being written.
									// Comparison stops once a change is found.
									if (isFieldChanged &&
										(!((String.Compare(dbTableSchema.Columns[i].ColumnName,
								SM.SyncConst.UpdateNumField, true) == 0) && !isUpdateNum)))
									{
										isChanged = true;
									}
								}
								// The database value is written back for ignored fields. It is
								// also written back when proceedDelflag is on and the row is
								// flagged, for every column except delflag and the update-number
								// field. For example, with proceedDelflag on and delflag 1, NAME
								// keeps its stored value while DELFLAG takes the input value.
								if (isFieldIgnored
									|| (proceedDelflag && delflag != 0
									&& String.Compare(dbTableSchema.Columns[i].ColumnName,
								SM.SyncConst.DelFlagField, true) != 0 && String.Compare(dbTableSchema.Columns[i].ColumnName,
								SM.SyncConst.UpdateNumField, true) != 0
									))
								{
									dbUpdateCmd.Parameters[updateIndex].Value = valExist;
								}
								else
								{
									dbUpdateCmd.Parameters[updateIndex].Value = val;
								}
								updateIndex++;
							}
							// With 5 columns and 2 of them keys, the key parameters are at indices
							// 3 and 4.
							updateIndex = dbTableSchema.Columns.Count - dbTableSchema.PrimaryKey.Length;
							for (int i = 0; i < dbTableSchema.PrimaryKey.Length; i++)
							{
								dbUpdateCmd.Parameters[updateIndex].Value =
									dirItem[keyColMap[i].index];
								updateIndex++;
							}
							// Rows with no compared difference are neither updated nor counted.
							if (isChanged)
							{
								try
								{
									dbUpdateCmd.ExecuteNonQuery();
								}
								catch (OracleException oraExc)
								{
									string query = OracleBaseHelper.GetQueryForLog(dbUpdateCmd);
									string oraErr = OracleBaseHelper.FormatError(oraExc, query);
									ErrSvc.Log.Write(oraErr, ErrSvc.Log.MessageType.Error, this);
									throw new MPDbException(oraErr, oraExc);
								}
								numOfNew++;
							}
						}
					}
				}
				return numOfNew;
			}
			catch (OracleException oraExc)
			{
				string oraErr = OracleBaseHelper.FormatError(oraExc);
				ErrSvc.Log.Write(oraExc, this);
				throw new MPDbException(oraErr, oraExc);
			}
		}
	}
}

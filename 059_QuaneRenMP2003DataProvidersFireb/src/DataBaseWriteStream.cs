/*
 * Writes DataTable rows into the Firebird table of the same name, inserting rows whose key is
 * absent and updating rows that differ from the stored ones. Open reads the table's schema and
 * column types and checks the input schema against them. It then maps every database column and
 * key column to its ordinal in the input table, and prepares three parameterised commands: select
 * by key, update of the non-key columns, and insert of all columns. WriteRecords looks each row up
 * with the select command and fills the insert or update parameters through those maps, converting
 * values with ToColumnValue. Close drops the commands and the connection references.
 */
using System;
using System.Collections;
using System.Data;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.DataProviders.FirebirdDataProvider
{
	/// <summary>
	/// Writes rows into a directory: inserts the new ones, updates the changed ones.
	/// </summary>
	internal sealed class DataBaseWriteStream : RDMSCommon
	{
		private bool isOpened;
		private ConnectionParam dbConnParam;
		private FbCommand dbSelectCmd;
		private FbCommand dbUpdateCmd;
		private FbCommand dbInsertCmd;
		/// <summary>
		/// The database table's schema from FillSchema; its column order sets the order of the
		/// insert and update parameters.
		/// </summary>
		private DataTable dbTableSchema;
		/// <summary>
		/// Column types indexed by the same positions as the columns of dbTableSchema; the command
		/// builders read them by position.
		/// </summary>
		private BaseColTypeInfo[] localBaseColTypeInfo;
		/// <summary>Ordinals in the written table of the primary key columns, in key order.</summary>
		private ColInfo[] keyColMap;
		/// <summary>Ordinals in the written table of the database columns, in table order.</summary>
		private ColInfo[] allColMap;

		internal DataBaseWriteStream()
		{
		}

		public bool IsOpened()
		{
			return this.isOpened;
		}

		/// <summary>
		/// Opens the stream on the directory that the schema names; its columns must be those of
		/// the database table.
		/// </summary>
		public void Open(DataTable inputTableSchema, ConnectionParam cnParam)
		{
			if (this.IsOpened())
			{
				string szError = string.Format(CultureStrings.ErrOpenWSDir, inputTableSchema.TableName);
				Log.Write(szError, Log.MessageType.Error, this);
				throw new MPDbException(szError);
			}

			try
			{
				this.dbConnParam = cnParam;
				FbCommand cmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
				cmd.CommandText = "select * from " + inputTableSchema.TableName;
				this.dbTableSchema = new DataTable(inputTableSchema.TableName);
				new FbDataAdapter(cmd).FillSchema(this.dbTableSchema, SchemaType.Source);
				// CheckSchema throws on a mismatch before any map or command is built.
				FireBirdBaseHelper.CheckSchema(this.dbTableSchema, inputTableSchema);

				this.localBaseColTypeInfo = FireBirdBaseHelper.FillColumnsType(inputTableSchema.TableName, this.dbConnParam);
				// Must run before the commands are built, because CreateUpdateCommand reads
				// allColMap.
				this.FillColumnInfo(inputTableSchema);

				this.CreateSelectCommand();
				this.CreateUpdateCommand();
				this.CreateInsertCommand();
				this.isOpened = true;
			}
			catch (FbException fbExc)
			{
				this.Close();
				string mes = FireBirdBaseHelper.FormatError(fbExc);
				Log.Write(fbExc, this);
				throw new MPDbException(mes, fbExc);
			}
		}

		public void Close()
		{
			this.isOpened = false;
			this.dbSelectCmd = null;
			this.dbUpdateCmd = null;
			this.dbInsertCmd = null;
			this.dbConnParam.dbConn = null;
			this.dbConnParam.dbTrans = null;
		}

		/// <summary>
		/// Writes the rows: a row whose key the table lacks is inserted, a row that differs from
		/// the stored one is updated. A difference in UPDATENUM alone is no change, except in
		/// DATASYNCDIRS. Fields to ignore keep their stored values (on insert they take the value
		/// given for them, if any); when DELFLAG is among them, rows marked deleted are skipped.
		/// With proceedDelflag a row marked deleted changes only DELFLAG and UPDATENUM.
		/// </summary>
		/// <returns>Number of rows inserted or updated.</returns>
		public int WriteRecords(DataTable dirToWrite, Hashtable fieldsToIgnore, bool proceedDelflag)
		{
			if (!this.IsOpened())
			{
				string szError = string.Format(CultureStrings.ErrWSDirWrite, dirToWrite.TableName);
				Log.Write(szError, Log.MessageType.Error, this);
				throw new MPDbException(szError);
			}
			// Only the name (ignoring case) and the column count are checked. The ordinals mapped
			// at Open are used for this table too, so its columns must sit at the same positions
			// as in the schema given to Open.
			if (string.Compare(this.dbTableSchema.TableName, dirToWrite.TableName, true) != 0
				|| this.dbTableSchema.Columns.Count != dirToWrite.Columns.Count)
			{
				string szError = string.Format(CultureStrings.ErrWSWriteSchema,
					dirToWrite.TableName, this.dbTableSchema.TableName);
				Log.Write(szError, Log.MessageType.Error, this);
				throw new MPDbException(szError);
			}

			int recordsWritten = 0;
			bool isDataSyncDir = string.Compare(this.dbTableSchema.TableName, SyncConst.DataSyncDirs.TableName, true) == 0;
			// True when DELFLAG is among the fields to ignore; such rows marked deleted are then
			// left as stored.
			bool proceedDeletedField = IsFieldToIgnore(SyncConst.DelFlagField, fieldsToIgnore);
			bool hasPkToIgnore = HasPKToIgnore(this.dbTableSchema, fieldsToIgnore);
			// Stays -1 when the input has no DELFLAG column, and delFlag below is then taken as 0.
			int indexOfDelflag = -1;
			for (int i = 0; i < dirToWrite.Columns.Count; i++)
			{
				if (string.Compare(SyncConst.DelFlagField, dirToWrite.Columns[i].ColumnName, true) == 0)
				{
					indexOfDelflag = i;
					break;
				}
			}

			FbCommand current = null;
			try
			{
				DataTable dir = new DataTable(this.dbTableSchema.TableName);
				foreach (DataRow row in dirToWrite.Rows)
				{
					// Rows deleted in the DataTable are skipped, since their current values can't
					// be read.
					if (row.RowState == DataRowState.Deleted)
					{
						continue;
					}

					// dir is emptied so it holds only the stored row for this key. With no primary
					// key there is no select command, dir stays empty, and every row goes to the
					// insert branch.
					dir.Clear();
					if (this.dbSelectCmd != null)
					{
						for (int i = 0; i < this.keyColMap.Length; i++)
						{
							// Key parameters are filled in key order, the order in which
							// CreateSelectCommand added them.
							this.dbSelectCmd.Parameters[i].Value = row[this.keyColMap[i].index];
						}
						current = this.dbSelectCmd;
						new FbDataAdapter(this.dbSelectCmd).Fill(dir);
					}

					if (dir.Rows.Count == 0)
					{
						// A new row whose key includes an ignored field is refused rather than
						// inserted.
						if (hasPkToIgnore)
						{
							string szError = string.Format(CultureStrings.ErrPKIsIgnoredField, dirToWrite.TableName);
							Log.Write(szError, Log.MessageType.Error, this);
							throw new MPDbException(szError);
						}
						for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
						{
							// Each insert parameter i takes database column i's value from the
							// row, or the value supplied for an ignored field when one is given.
							object value = row[this.allColMap[i].index];
							object ignoredValue = null;
							if (IsFieldToIgnore(this.dbTableSchema.Columns[i].ColumnName, fieldsToIgnore, ref ignoredValue)
								&& ignoredValue != null)
							{
								value = ignoredValue;
							}
							this.dbInsertCmd.Parameters[i].Value = this.ToColumnValue(value, i);
						}
						current = this.dbInsertCmd;
						this.dbInsertCmd.ExecuteNonQuery();
						recordsWritten++;
						continue;
					}

					// No update command means every column is in the key, so an existing row has
					// nothing to change and is not counted.
					if (this.dbUpdateCmd == null)
					{
						continue;
					}
					int delFlag = (indexOfDelflag >= 0) ? Convert.ToInt32(row[indexOfDelflag]) : 0;
					if (proceedDeletedField && delFlag != 0)
					{
						continue;
					}

					// Comparison stops at the first difference, but the loop still runs over every
					// column because each non-key column needs its update parameter. indexOfField
					// counts only non-key columns, matching the set list built by
					// CreateUpdateCommand.
					bool different = false;
					int indexOfField = 0;
					for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
					{
						if (this.allColMap[i].isPrimaryKey)
						{
							continue;
						}
						string colName = this.dbTableSchema.Columns[i].ColumnName;
						object rowValue = this.ToColumnValue(row[this.allColMap[i].index], i);
						// dir was filled by a select *, so its column i is database column i.
						object dbTableValue = dir.Rows[0][i];
						bool fieldIsIgnored = IsFieldToIgnore(colName, fieldsToIgnore);

						if (!different && !fieldIsIgnored)
						{
							// Byte arrays are compared by content, other values with Equals after
							// conversion. Example: an Int32 7 for an Int64 column becomes 7L
							// first, so it equals the stored 7L.
							bool equal = (this.dbTableSchema.Columns[i].DataType == typeof(byte[]))
								? ArrayHelper.UnsafeCompare(rowValue as byte[], dbTableValue as byte[])
								: rowValue.Equals(dbTableValue);
							// A change only in UPDATENUM doesn't count, except for DATASYNCDIRS.
							if (!equal && (isDataSyncDir || string.Compare(colName, SyncConst.UpdateNumField, true) != 0))
							{
								different = true;
							}
						}

						// Ignored fields keep the stored value. With proceedDelflag and a row
						// marked deleted, so does every column except DELFLAG and UPDATENUM.
						// Example: stored NAME "A", row NAME "B", DELFLAG 1: the parameter gets
						// "A", while DELFLAG and UPDATENUM get the row's values.
						if (fieldIsIgnored || (proceedDelflag && delFlag != 0
							&& string.Compare(colName, SyncConst.DelFlagField, true) != 0
							&& string.Compare(colName, SyncConst.UpdateNumField, true) != 0))
						{
							this.dbUpdateCmd.Parameters[indexOfField].Value = dbTableValue;
						}
						else
						{
							this.dbUpdateCmd.Parameters[indexOfField].Value = rowValue;
						}
						indexOfField++;
					}
					// Key parameters follow the non-key ones, the order of the where clause in
					// CreateUpdateCommand.
					for (int i = 0; i < this.keyColMap.Length; i++)
					{
						this.dbUpdateCmd.Parameters[indexOfField + i].Value = row[this.keyColMap[i].index];
					}

					// Only rows that differ are written and counted; identical rows cost one
					// select each.
					if (different)
					{
						current = this.dbUpdateCmd;
						this.dbUpdateCmd.ExecuteNonQuery();
						recordsWritten++;
					}
				}
				return recordsWritten;
			}
			catch (FbException fbExc)
			{
				// current names the last command that was run, so the log shows its statement and
				// parameter values.
				string mes = FireBirdBaseHelper.FormatError(fbExc, FireBirdBaseHelper.GetQueryForLog(current));
				Log.Write(mes, Log.MessageType.Error, this);
				throw new MPDbException(mes, fbExc);
			}
		}

		/// <summary>
		/// The value converted to the type of database column i; a string is cut to its length.
		/// </summary>
		private object ToColumnValue(object value, int i)
		{
			DataColumn column = this.dbTableSchema.Columns[i];
			// DBNull passes through unchanged for every column type.
			if (value is DBNull)
			{
				return value;
			}
			// Any value becomes its ToString for a string column, then is cut. Example: MaxLength
			// 5 turns "ABCDEFG" into "ABCDE", and 12 into "12". A MaxLength of 0 or less means no
			// cut.
			if (column.DataType == typeof(string))
			{
				string s = value.ToString();
				if (column.MaxLength > 0 && s.Length > column.MaxLength)
				{
					s = s.Substring(0, column.MaxLength);
				}
				return s;
			}
			if (column.DataType == value.GetType())
			{
				return value;
			}
			try
			{
				// Other types go through Convert.ChangeType; a failure is logged and raised as
				// MPDbException naming the value and both types.
				return Convert.ChangeType(value, column.DataType);
			}
			catch (Exception exHandled)
			{
				string szError = string.Format(CultureStrings.ErrTypeConverting, value.ToString(),
					value.GetType().ToString(), column.DataType.ToString(), exHandled.Message);
				Log.Write(szError, Log.MessageType.Error, this);
				throw new MPDbException(szError, exHandled);
			}
		}

		private void CreateSelectCommand()
		{
			DataColumn[] key = this.dbTableSchema.PrimaryKey;
			// With no primary key there is no lookup, and WriteRecords treats every row as new.
			if (key.Length == 0)
			{
				this.dbSelectCmd = null;
				return;
			}
			StringBuilder builder = new StringBuilder("select * from " + this.dbTableSchema.TableName + " where ");
			this.dbSelectCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
			for (int i = 0; i < key.Length; i++)
			{
				if (i > 0)
				{
					builder.Append(" and ");
				}
				// Parameters are added in key order and filled by position in WriteRecords. Types
				// are taken by each key column's ordinal in the table.
				builder.Append(key[i].ColumnName + " = @" + key[i].ColumnName);
				this.dbSelectCmd.Parameters.Add(FireBirdBaseHelper.CreateParameter(this.localBaseColTypeInfo[key[i].Ordinal]));
			}
			this.dbSelectCmd.CommandText = builder.ToString();
			// Prepared once at Open and reused for every row written.
			this.dbSelectCmd.Prepare();
		}

		/// <summary>
		/// update ... set (the columns outside the key, in table order) where (the key columns).
		/// </summary>
		private void CreateUpdateCommand()
		{
			DataColumn[] key = this.dbTableSchema.PrimaryKey;
			// No update is built without a key, or when every column is in the key and nothing
			// would be left to set.
			if (key.Length == 0 || key.Length == this.dbTableSchema.Columns.Count)
			{
				this.dbUpdateCmd = null;
				return;
			}
			StringBuilder builderUpdate = new StringBuilder("update " + this.dbTableSchema.TableName + " set ");
			StringBuilder builderWhere = new StringBuilder(" where ");
			this.dbUpdateCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
			bool needComma = false;
			// Example: table T (ID, NAME, PRICE) with key ID gives "update T set NAME=@NAME,
			// PRICE=@PRICE where ID=@ID", with parameters NAME, PRICE, ID in that order.
			for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
			{
				if (this.allColMap[i].isPrimaryKey)
				{
					continue;
				}
				if (needComma)
				{
					builderUpdate.Append(", ");
				}
				needComma = true;
				string name = this.dbTableSchema.Columns[i].ColumnName;
				builderUpdate.Append(name + "=@" + name);
				this.dbUpdateCmd.Parameters.Add(FireBirdBaseHelper.CreateParameter(this.localBaseColTypeInfo[i]));
			}
			for (int i = 0; i < key.Length; i++)
			{
				if (i > 0)
				{
					builderWhere.Append(" and ");
				}
				builderWhere.Append(key[i].ColumnName + "=@" + key[i].ColumnName);
				this.dbUpdateCmd.Parameters.Add(FireBirdBaseHelper.CreateParameter(this.localBaseColTypeInfo[key[i].Ordinal]));
			}
			this.dbUpdateCmd.CommandText = builderUpdate.ToString() + builderWhere.ToString();
			this.dbUpdateCmd.Prepare();
		}

		private void CreateInsertCommand()
		{
			StringBuilder names = new StringBuilder();
			StringBuilder values = new StringBuilder();
			this.dbInsertCmd = FireBirdBaseHelper.CreateNewCommand(this.dbConnParam);
			// Every column in table order, e.g. "insert into T (ID, NAME) values (@ID, @NAME)";
			// parameter i is column i.
			for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
			{
				if (i > 0)
				{
					names.Append(", ");
					values.Append(", ");
				}
				names.Append(this.dbTableSchema.Columns[i].ColumnName);
				values.Append("@" + this.dbTableSchema.Columns[i].ColumnName);
				this.dbInsertCmd.Parameters.Add(FireBirdBaseHelper.CreateParameter(this.localBaseColTypeInfo[i]));
			}
			this.dbInsertCmd.CommandText = "insert into " + this.dbTableSchema.TableName
				+ " (" + names.ToString() + ") values (" + values.ToString() + ")";
			this.dbInsertCmd.Prepare();
		}

		private void FillColumnInfo(DataTable inputDirSchema)
		{
			DataColumn[] key = this.dbTableSchema.PrimaryKey;
			this.keyColMap = new ColInfo[key.Length];
			this.allColMap = new ColInfo[this.dbTableSchema.Columns.Count];
			for (int i = 0; i < key.Length; i++)
			{
				// Input ordinals are found by column name; CheckSchema has already ensured every
				// name is present. Example: database (ID, NAME) with key ID and input (NAME, ID)
				// gives keyColMap [1] and allColMap [1 (key), 0].
				this.keyColMap[i].index = inputDirSchema.Columns[key[i].ColumnName].Ordinal;
				this.keyColMap[i].isPrimaryKey = true;
			}
			for (int i = 0; i < this.dbTableSchema.Columns.Count; i++)
			{
				this.allColMap[i].index = inputDirSchema.Columns[this.dbTableSchema.Columns[i].ColumnName].Ordinal;
				// A column is marked as key when the same column object is in the PrimaryKey
				// array.
				this.allColMap[i].isPrimaryKey = Array.IndexOf(key, this.dbTableSchema.Columns[i]) >= 0;
			}
		}
	}
}

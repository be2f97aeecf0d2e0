/*
 * Builds an in-memory DataSet with three typed tables, DBScripts, DBSchemaScript and Mask, whose
 * table and column names become the element names when the set is written to or read from XML. The
 * constructor creates each table, and each table adds its own string or int columns and keeps the
 * DataColumn objects in internal fields. The row classes read and write values through those same
 * column objects. A row is made with a table's New...Row method, filled through its typed
 * properties and then added, because DataTable.NewRow only creates a detached row. Every column
 * starts as DBNull, and the typed getters cast directly, so reading a field that was never set
 * throws InvalidCastException.
 */
using System;
using System.Data;
using System.Collections;

namespace QuaneRen.MP2003.DBManager.Updater
{
	/// <summary>
	/// Файл скриптов обновления БД (XML DataSet): скрипты обновления DBScripts,
	/// скрипты создания схемы DBSchemaScript и маска Mask. Тексты скриптов и маски
	/// хранятся зашифрованными (ScriptFile).
	/// </summary>
	[Serializable]
	public class ScriptDataset : DataSet
	{
		/// <summary>
		/// Private and assigned only in the constructor, so the DBScripts, DBSchemaScript and Mask
		/// properties always return the tables registered in Tables.
		/// </summary>
		private DBScriptsDataTable tableDBScripts;
		private DBSchemaScriptDataTable tableDBSchemaScript;
		private MaskDataTable tableMask;

		public ScriptDataset()
		{
			// DataSetName is the name of the root element that WriteXml writes around the three
			// tables.
			this.DataSetName = "ScriptDataset";
			tableDBScripts = new DBScriptsDataTable();
			tableDBSchemaScript = new DBSchemaScriptDataTable();
			tableMask = new MaskDataTable();
			// Tables are registered in this order, which is their order in the Tables collection;
			// each table's constructor has already defined its columns by this point.
			this.Tables.Add(tableDBScripts);
			this.Tables.Add(tableDBSchemaScript);
			this.Tables.Add(tableMask);
		}

		public DBScriptsDataTable DBScripts
		{
			get { return tableDBScripts; }
		}

		public DBSchemaScriptDataTable DBSchemaScript
		{
			get { return tableDBSchemaScript; }
		}

		public MaskDataTable Mask
		{
			get { return tableMask; }
		}

		#region DBScripts
		/// <summary>
		/// Typed view of the DBScripts table. It defines five string columns and gives counted,
		/// indexed and foreach access to the rows, and its two overrides make DataTable build
		/// DBScriptsRow objects instead of plain DataRow.
		/// </summary>
		public class DBScriptsDataTable : DataTable, IEnumerable
		{
			/// <summary>
			/// Internal so that DBScriptsRow can index its fields by column object instead of by
			/// name; each is set once in the constructor.
			/// </summary>
			internal DataColumn dbTypeColumn;
			internal DataColumn dbVersionColumn;
			internal DataColumn systemTypeColumn;
			internal DataColumn ScriptColumn;
			internal DataColumn scriptTypeColumn;

			public DBScriptsDataTable() : base("DBScripts")
			{
				// Columns.Add leaves AllowDBNull true and sets no default, so every field of a new
				// row is DBNull until assigned, and rows with missing values are accepted on Add.
				dbTypeColumn = Columns.Add("dbType", typeof(string));
				dbVersionColumn = Columns.Add("dbVersion", typeof(string));
				systemTypeColumn = Columns.Add("systemType", typeof(string));
				// Named Script with a capital letter, unlike the lower-case script column of
				// DBSchemaScript; XML element names are case-sensitive, so the stored file must
				// use exactly this spelling.
				ScriptColumn = Columns.Add("Script", typeof(string));
				scriptTypeColumn = Columns.Add("scriptType", typeof(string));
			}

			/// <summary>
			/// Counts every row in Rows, including any whose RowState is Deleted.
			/// </summary>
			public int Count
			{
				get { return Rows.Count; }
			}

			/// <summary>
			/// Rows[index] throws IndexOutOfRangeException outside 0 to Count - 1; the cast holds
			/// because NewRowFromBuilder makes every row of this table a DBScriptsRow.
			/// </summary>
			public DBScriptsRow this[int index]
			{
				get { return (DBScriptsRow)Rows[index]; }
			}

			/// <summary>
			/// The returned row is detached, with every field DBNull, until AddDBScriptsRow puts it
			/// in the table.
			/// </summary>
			public DBScriptsRow NewDBScriptsRow()
			{
				return (DBScriptsRow)NewRow();
			}

			/// <summary>
			/// Rows.Add throws ArgumentException if the row already belongs to a table, this one
			/// included, so a row can be added only once.
			/// </summary>
			public void AddDBScriptsRow(DBScriptsRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove is Delete followed by AcceptChanges: the row leaves the table at once,
			/// and no Deleted row stays behind for change tracking.
			/// </summary>
			public void RemoveDBScriptsRow(DBScriptsRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// DataTable is not enumerable on its own. This method lets foreach run over the table,
			/// yielding each row as an object that a DBScriptsRow loop variable casts back.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}

			/// <summary>
			/// DataTable.NewRow calls this hook to build each row, which is why the casts in the
			/// indexer and in NewDBScriptsRow succeed.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DBScriptsRow(builder);
			}

			/// <summary>
			/// DataTable uses this type to create the arrays that Select returns, so those arrays
			/// can be cast to DBScriptsRow[].
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(DBScriptsRow);
			}
		}

		/// <summary>
		/// Typed row for DBScripts; every property indexes the row by the DataColumn held in its
		/// table, not by column name.
		/// </summary>
		public class DBScriptsRow : DataRow
		{
			private DBScriptsDataTable table;

			internal DBScriptsRow(DataRowBuilder builder) : base(builder)
			{
				// A DataRow stays in the table that built it, so the typed table cached here stays
				// valid for the row's whole lifetime.
				table = (DBScriptsDataTable)this.Table;
			}

			public string dbType
			{
				// For a DBNull field the indexer returns DBNull.Value, and the string cast then
				// throws InvalidCastException; every getter in the three row classes behaves this
				// way.
				get { return (string)this[table.dbTypeColumn]; }
				set { this[table.dbTypeColumn] = value; }
			}

			public string dbVersion
			{
				get { return (string)this[table.dbVersionColumn]; }
				set { this[table.dbVersionColumn] = value; }
			}

			public string systemType
			{
				get { return (string)this[table.systemTypeColumn]; }
				set { this[table.systemTypeColumn] = value; }
			}

			public string Script
			{
				get { return (string)this[table.ScriptColumn]; }
				set { this[table.ScriptColumn] = value; }
			}

			public string scriptType
			{
				get { return (string)this[table.scriptTypeColumn]; }
				set { this[table.scriptTypeColumn] = value; }
			}
		}
		#endregion

		#region DBSchemaScript
		/// <summary>
		/// Follows the DBScriptsDataTable pattern with four columns, one of which is an int order
		/// number.
		/// </summary>
		public class DBSchemaScriptDataTable : DataTable, IEnumerable
		{
			internal DataColumn dbTypeColumn;
			internal DataColumn scriptOrderColumn;
			internal DataColumn systemTypeColumn;
			internal DataColumn scriptColumn;

			public DBSchemaScriptDataTable() : base("DBSchemaScript")
			{
				dbTypeColumn = Columns.Add("dbType", typeof(string));
				// scriptOrder is the only int column, and values read from XML are converted to
				// int. Nothing in this class sorts rows by it, so Rows keeps the order in which
				// rows were added or loaded.
				scriptOrderColumn = Columns.Add("scriptOrder", typeof(int));
				systemTypeColumn = Columns.Add("systemType", typeof(string));
				// Lower-case script here, as opposed to Script in DBScripts.
				scriptColumn = Columns.Add("script", typeof(string));
			}

			public int Count
			{
				get { return Rows.Count; }
			}

			public DBSchemaScriptRow this[int index]
			{
				get { return (DBSchemaScriptRow)Rows[index]; }
			}

			public DBSchemaScriptRow NewDBSchemaScriptRow()
			{
				return (DBSchemaScriptRow)NewRow();
			}

			public void AddDBSchemaScriptRow(DBSchemaScriptRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDBSchemaScriptRow(DBSchemaScriptRow row)
			{
				Rows.Remove(row);
			}

			public IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new DBSchemaScriptRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(DBSchemaScriptRow);
			}
		}

		public class DBSchemaScriptRow : DataRow
		{
			private DBSchemaScriptDataTable table;

			internal DBSchemaScriptRow(DataRowBuilder builder) : base(builder)
			{
				table = (DBSchemaScriptDataTable)this.Table;
			}

			public string dbType
			{
				get { return (string)this[table.dbTypeColumn]; }
				set { this[table.dbTypeColumn] = value; }
			}

			public int scriptOrder
			{
				// Unboxing DBNull.Value to int throws InvalidCastException, so scriptOrder must be
				// assigned before it is read.
				get { return (int)this[table.scriptOrderColumn]; }
				set { this[table.scriptOrderColumn] = value; }
			}

			public string systemType
			{
				get { return (string)this[table.systemTypeColumn]; }
				set { this[table.systemTypeColumn] = value; }
			}

			public string script
			{
				get { return (string)this[table.scriptColumn]; }
				set { this[table.scriptColumn] = value; }
			}
		}
		#endregion

		#region Mask
		/// <summary>
		/// Offers only row creation; Mask rows are added, counted and read through the inherited
		/// Rows collection.
		/// </summary>
		public class MaskDataTable : DataTable
		{
			internal DataColumn maskTypeColumn;
			internal DataColumn maskDataColumn;

			public MaskDataTable() : base("Mask")
			{
				// Neither column is a key, so several rows may share a maskType, and nothing here
				// chooses between them.
				maskTypeColumn = Columns.Add("maskType", typeof(string));
				maskDataColumn = Columns.Add("maskData", typeof(string));
			}

			public MaskRow NewMaskRow()
			{
				return (MaskRow)NewRow();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new MaskRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(MaskRow);
			}
		}

		public class MaskRow : DataRow
		{
			private MaskDataTable table;

			internal MaskRow(DataRowBuilder builder) : base(builder)
			{
				table = (MaskDataTable)this.Table;
			}

			public string maskType
			{
				get { return (string)this[table.maskTypeColumn]; }
				set { this[table.maskTypeColumn] = value; }
			}

			public string maskData
			{
				get { return (string)this[table.maskDataColumn]; }
				set { this[table.maskDataColumn] = value; }
			}
		}
		#endregion
	}
}

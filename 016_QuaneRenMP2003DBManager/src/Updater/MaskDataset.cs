/*
 * Builds the five mask tables and links them with five relations in the constructor. Directory
 * tables are keyed by name, and field tables are keyed by auto-numbered ids. The constrained
 * relations cascade renames and deletes from a front or back directory to its fields and fixed
 * values. The two cross links between front and back fields are plain lookups. Typed row classes
 * wrap each column, and Find methods search by primary key.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.Mask
{
	/// <summary>
	/// Маска обмена: какие справочники MP-базы (фронт) из каких таблиц внешней базы (бэк)
	/// берутся и в какие таблицы бэка выгружаются, поле к полю. Хранится XML-файлом набора
	/// данных (MaskParser.Open/Save) и в файле скриптов (ScriptFile.SetMask/GetMask).
	/// FrontDirs/FrontFields - справочники и поля фронта: поле фронта берет значение из поля
	/// бэка (BackFieldId) или значение по умолчанию (UseDefault, Default); справочник с Fixed
	/// берет строки из FixedValues. BackDirs/BackFields - таблицы и поля бэка: таблица с Sales
	/// заполняется из справочника фронта (FrontDirName), ее поле - из поля фронта (FrontFieldId).
	/// </summary>
	[Serializable]
	public partial class MaskDataset : DataSet
	{
		/// <summary>
		/// These are the same instances as in Tables, so the properties and Tables by name agree.
		/// </summary>
		private FrontDirsDataTable tableFrontDirs;
		private FrontFieldsDataTable tableFrontFields;
		private BackDirsDataTable tableBackDirs;
		private BackFieldsDataTable tableBackFields;
		private FixedValuesDataTable tableFixedValues;

		public MaskDataset()
		{
			this.DataSetName = "MaskDataset";
			tableFrontDirs = new FrontDirsDataTable();
			tableFrontFields = new FrontFieldsDataTable();
			tableBackDirs = new BackDirsDataTable();
			tableBackFields = new BackFieldsDataTable();
			tableFixedValues = new FixedValuesDataTable();
			Tables.Add(tableFrontDirs);
			Tables.Add(tableFrontFields);
			Tables.Add(tableBackDirs);
			Tables.Add(tableBackFields);
			// The tables must already be in this DataSet before the relations are added. A
			// DataRelation between tables of different sets is rejected.
			Tables.Add(tableFixedValues);

			// Поля принадлежат своему справочнику: переименование и удаление справочника
			// переходят на его поля.
			Relations.Add(new DataRelation("FrontDirsFrontFields",
				tableFrontDirs.FrontDirNameColumn, tableFrontFields.FrontDirNameColumn, true));
			// With constraints on, a back field whose BackDirName matches no BackDirs row is
			// rejected when added, unless BackDirName is null.
			Relations.Add(new DataRelation("BackDirsBackFields",
				tableBackDirs.BackDirNameColumn, tableBackFields.BackDirNameColumn, true));
			// Связи полей - ссылки без ограничений: поле может быть ни с чем не связано.
			Relations.Add(new DataRelation("BackFieldsFrontFields",
				tableBackFields.BackFieldIdColumn, tableFrontFields.BackFieldIdColumn, false));
			// Without constraints, nothing checks the ids, and GetParentRow returns null for an id
			// that has no match.
			Relations.Add(new DataRelation("FrontFieldsBackFields",
				tableFrontFields.FrontFieldIdColumn, tableBackFields.FrontFieldIdColumn, false));
			// Fixed values follow their front directory: renaming it renames them, and deleting it
			// deletes them.
			Relations.Add(new DataRelation("FrontDirsFixedValues",
				tableFrontDirs.FrontDirNameColumn, tableFixedValues.FrontDirNameColumn, true));
		}

		public FrontDirsDataTable FrontDirs
		{
			get { return tableFrontDirs; }
		}

		public FrontFieldsDataTable FrontFields
		{
			get { return tableFrontFields; }
		}

		public BackDirsDataTable BackDirs
		{
			get { return tableBackDirs; }
		}

		public BackFieldsDataTable BackFields
		{
			get { return tableBackFields; }
		}

		public FixedValuesDataTable FixedValues
		{
			get { return tableFixedValues; }
		}

		#region FrontDirs
		public class FrontDirsDataTable : DataTable
		{
			internal DataColumn FrontDirNameColumn;
			internal DataColumn DescriptionColumn;
			internal DataColumn FixedColumn;
			internal DataColumn BackDirNameColumn;
			internal DataColumn SalesColumn;

			public FrontDirsDataTable() : base("FrontDirs")
			{
				FrontDirNameColumn = Columns.Add("FrontDirName", typeof(string));
				DescriptionColumn = Columns.Add("Description", typeof(string));
				// Fixed has no default value. AddFrontDirsRow always sets it, but rows built
				// otherwise may hold DBNull; check IsFixedNull before reading it.
				FixedColumn = Columns.Add("Fixed", typeof(bool));
				BackDirNameColumn = Columns.Add("BackDirName", typeof(string));
				// Справочник продаж (выгружается в бэк); редактор делит справочники по нему (Sales = 0/1).
				SalesColumn = Columns.Add("Sales", typeof(bool));
				// A null directory name makes the add throw. The primary key would enforce this as
				// well.
				FrontDirNameColumn.AllowDBNull = false;
				// The default lets new rows read Sales without hitting DBNull.
				SalesColumn.DefaultValue = false;
				// The key makes duplicate names throw ConstraintException. The table's comparison
				// ignores case by default, so "Goods" and "GOODS" count as the same key.
				PrimaryKey = new DataColumn[] { FrontDirNameColumn };
			}

			public FrontDirsRow this[int index]
			{
				get { return (FrontDirsRow)Rows[index]; }
			}

			public FrontDirsRow FindByFrontDirName(string frontDirName)
			{
				// Returns null when no row has the name, and the match follows the table's case
				// rule.
				return (FrontDirsRow)Rows.Find(frontDirName);
			}

			public FrontDirsRow AddFrontDirsRow(string frontDirName, string description, bool isFixed, string backDirName)
			{
				FrontDirsRow row = (FrontDirsRow)NewRow();
				row.FrontDirName = frontDirName;
				row.Description = description;
				row.Fixed = isFixed;
				// A null back table name is stored explicitly as DBNull, so IsBackDirNameNull
				// tells the caller the directory is not taken from the back.
				if (backDirName == null)
					row.SetBackDirNameNull();
				else
					row.BackDirName = backDirName;
				Rows.Add(row);
				return row;
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FrontDirsRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(FrontDirsRow);
			}
		}

		public class FrontDirsRow : DataRow
		{
			private FrontDirsDataTable table;

			internal FrontDirsRow(DataRowBuilder builder) : base(builder)
			{
				// The owning table is cached because the accessors need its column fields.
				table = (FrontDirsDataTable)this.Table;
			}

			public string FrontDirName
			{
				get { return (string)this[table.FrontDirNameColumn]; }
				set { this[table.FrontDirNameColumn] = value; }
			}

			public string Description
			{
				get { return (string)this[table.DescriptionColumn]; }
				set { this[table.DescriptionColumn] = value; }
			}

			public bool Fixed
			{
				get { return (bool)this[table.FixedColumn]; }
				set { this[table.FixedColumn] = value; }
			}

			public string BackDirName
			{
				// Throws InvalidCastException when the value is DBNull; check IsBackDirNameNull
				// first.
				get { return (string)this[table.BackDirNameColumn]; }
				set { this[table.BackDirNameColumn] = value; }
			}

			public bool Sales
			{
				get { return (bool)this[table.SalesColumn]; }
				set { this[table.SalesColumn] = value; }
			}

			public bool IsDescriptionNull() { return IsNull(table.DescriptionColumn); }
			public bool IsFixedNull() { return IsNull(table.FixedColumn); }
			public bool IsSalesNull() { return IsNull(table.SalesColumn); }
			public bool IsBackDirNameNull() { return IsNull(table.BackDirNameColumn); }
			public void SetBackDirNameNull() { this[table.BackDirNameColumn] = DBNull.Value; }

			public FrontFieldsRow[] GetFrontFieldsRows()
			{
				// Returns the fields whose FrontDirName matches, or an empty array. GetRowType
				// makes the child array a FrontFieldsRow[], so the cast holds.
				return (FrontFieldsRow[])GetChildRows("FrontDirsFrontFields");
			}
		}
		#endregion

		#region FrontFields
		public class FrontFieldsDataTable : DataTable
		{
			internal DataColumn FrontFieldIdColumn;
			internal DataColumn FrontDirNameColumn;
			internal DataColumn FieldNameColumn;
			internal DataColumn DescriptionColumn;
			internal DataColumn FieldTypeColumn;
			internal DataColumn DefaultColumn;
			internal DataColumn UseDefaultColumn;
			internal DataColumn BackFieldIdColumn;

			public FrontFieldsDataTable() : base("FrontFields")
			{
				FrontFieldIdColumn = Columns.Add("FrontFieldId", typeof(int));
				FrontDirNameColumn = Columns.Add("FrontDirName", typeof(string));
				FieldNameColumn = Columns.Add("FieldName", typeof(string));
				DescriptionColumn = Columns.Add("Description", typeof(string));
				FieldTypeColumn = Columns.Add("FieldType", typeof(int));
				DefaultColumn = Columns.Add("Default", typeof(string));
				UseDefaultColumn = Columns.Add("UseDefault", typeof(bool));
				// BackFieldId may be DBNull when a front field is not linked. Check
				// IsBackFieldIdNull before reading BackFieldId.
				BackFieldIdColumn = Columns.Add("BackFieldId", typeof(int));
				// New rows are numbered 1, 2, 3 and so on. Loading rows with larger ids moves the
				// counter past them, so after ids 1 to 5 the next new row gets 6.
				FrontFieldIdColumn.AutoIncrement = true;
				FrontFieldIdColumn.AutoIncrementSeed = 1;
				PrimaryKey = new DataColumn[] { FrontFieldIdColumn };
			}

			public FrontFieldsRow this[int index]
			{
				get { return (FrontFieldsRow)Rows[index]; }
			}

			public FrontFieldsRow FindByFrontFieldId(int frontFieldId)
			{
				return (FrontFieldsRow)Rows.Find(frontFieldId);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new FrontFieldsRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(FrontFieldsRow);
			}
		}

		public class FrontFieldsRow : DataRow
		{
			private FrontFieldsDataTable table;

			internal FrontFieldsRow(DataRowBuilder builder) : base(builder)
			{
				table = (FrontFieldsDataTable)this.Table;
			}

			public int FrontFieldId
			{
				get { return (int)this[table.FrontFieldIdColumn]; }
				set { this[table.FrontFieldIdColumn] = value; }
			}

			public string FrontDirName
			{
				get { return (string)this[table.FrontDirNameColumn]; }
				set { this[table.FrontDirNameColumn] = value; }
			}

			public string FieldName
			{
				get { return (string)this[table.FieldNameColumn]; }
				set { this[table.FieldNameColumn] = value; }
			}

			public string Description
			{
				get { return (string)this[table.DescriptionColumn]; }
				set { this[table.DescriptionColumn] = value; }
			}

			public int FieldType
			{
				get { return (int)this[table.FieldTypeColumn]; }
				set { this[table.FieldTypeColumn] = value; }
			}

			public string Default
			{
				get { return (string)this[table.DefaultColumn]; }
				set { this[table.DefaultColumn] = value; }
			}

			public bool UseDefault
			{
				get { return (bool)this[table.UseDefaultColumn]; }
				set { this[table.UseDefaultColumn] = value; }
			}

			public int BackFieldId
			{
				// Throws when the field is not linked; check IsBackFieldIdNull first.
				get { return (int)this[table.BackFieldIdColumn]; }
				set { this[table.BackFieldIdColumn] = value; }
			}

			public bool IsFieldNameNull() { return IsNull(table.FieldNameColumn); }
			public bool IsDescriptionNull() { return IsNull(table.DescriptionColumn); }
			public bool IsFieldTypeNull() { return IsNull(table.FieldTypeColumn); }
			public bool IsDefaultNull() { return IsNull(table.DefaultColumn); }
			public void SetDefaultNull() { this[table.DefaultColumn] = DBNull.Value; }
			public bool IsUseDefaultNull() { return IsNull(table.UseDefaultColumn); }
			public bool IsBackFieldIdNull() { return IsNull(table.BackFieldIdColumn); }
			public void SetBackFieldIdNull() { this[table.BackFieldIdColumn] = DBNull.Value; }

			public FrontDirsRow FrontDirsRow
			{
				// Returns null when FrontDirName is null or names no existing directory.
				get { return (FrontDirsRow)GetParentRow("FrontDirsFrontFields"); }
			}

			public BackFieldsRow BackFieldsRow
			{
				// Returns null when the field is unlinked or its id names no back field.
				get { return (BackFieldsRow)GetParentRow("BackFieldsFrontFields"); }
			}
		}
		#endregion

		#region BackDirs
		public class BackDirsDataTable : DataTable
		{
			internal DataColumn BackDirNameColumn;
			internal DataColumn DescriptionColumn;
			internal DataColumn SalesColumn;
			internal DataColumn FrontDirNameColumn;
			internal DataColumn CodePageColumn;

			public BackDirsDataTable() : base("BackDirs")
			{
				BackDirNameColumn = Columns.Add("BackDirName", typeof(string));
				DescriptionColumn = Columns.Add("Description", typeof(string));
				SalesColumn = Columns.Add("Sales", typeof(bool));
				// No relation covers this column, so nothing checks that the named front directory
				// exists.
				FrontDirNameColumn = Columns.Add("FrontDirName", typeof(string));
				// CodePage has no default, so check IsCodePageNull before reading CodePage.
				CodePageColumn = Columns.Add("CodePage", typeof(int));
				BackDirNameColumn.AllowDBNull = false;
				SalesColumn.DefaultValue = false;
				PrimaryKey = new DataColumn[] { BackDirNameColumn };
			}

			public BackDirsRow this[int index]
			{
				get { return (BackDirsRow)Rows[index]; }
			}

			public BackDirsRow FindByBackDirName(string backDirName)
			{
				return (BackDirsRow)Rows.Find(backDirName);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new BackDirsRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(BackDirsRow);
			}
		}

		public class BackDirsRow : DataRow
		{
			private BackDirsDataTable table;

			internal BackDirsRow(DataRowBuilder builder) : base(builder)
			{
				table = (BackDirsDataTable)this.Table;
			}

			public string BackDirName
			{
				get { return (string)this[table.BackDirNameColumn]; }
				set { this[table.BackDirNameColumn] = value; }
			}

			public string Description
			{
				get { return (string)this[table.DescriptionColumn]; }
				set { this[table.DescriptionColumn] = value; }
			}

			public bool Sales
			{
				get { return (bool)this[table.SalesColumn]; }
				set { this[table.SalesColumn] = value; }
			}

			public string FrontDirName
			{
				get { return (string)this[table.FrontDirNameColumn]; }
				set { this[table.FrontDirNameColumn] = value; }
			}

			public int CodePage
			{
				get { return (int)this[table.CodePageColumn]; }
				set { this[table.CodePageColumn] = value; }
			}

			public bool IsDescriptionNull() { return IsNull(table.DescriptionColumn); }
			public bool IsSalesNull() { return IsNull(table.SalesColumn); }
			public bool IsFrontDirNameNull() { return IsNull(table.FrontDirNameColumn); }
			public void SetFrontDirNameNull() { this[table.FrontDirNameColumn] = DBNull.Value; }
			public bool IsCodePageNull() { return IsNull(table.CodePageColumn); }

			public BackFieldsRow[] GetBackFieldsRows()
			{
				// Returns the back table's fields, or an empty array if it has none.
				return (BackFieldsRow[])GetChildRows("BackDirsBackFields");
			}
		}
		#endregion

		#region BackFields
		public class BackFieldsDataTable : DataTable
		{
			internal DataColumn BackFieldIdColumn;
			internal DataColumn BackDirNameColumn;
			internal DataColumn FieldNameColumn;
			internal DataColumn DescriptionColumn;
			internal DataColumn FieldTypeColumn;
			internal DataColumn DefaultColumn;
			internal DataColumn UseDefaultColumn;
			internal DataColumn FrontFieldIdColumn;

			public BackFieldsDataTable() : base("BackFields")
			{
				BackFieldIdColumn = Columns.Add("BackFieldId", typeof(int));
				BackDirNameColumn = Columns.Add("BackDirName", typeof(string));
				FieldNameColumn = Columns.Add("FieldName", typeof(string));
				DescriptionColumn = Columns.Add("Description", typeof(string));
				FieldTypeColumn = Columns.Add("FieldType", typeof(int));
				DefaultColumn = Columns.Add("Default", typeof(string));
				UseDefaultColumn = Columns.Add("UseDefault", typeof(bool));
				FrontFieldIdColumn = Columns.Add("FrontFieldId", typeof(int));
				BackFieldIdColumn.AutoIncrement = true;
				// Back and front field ids are numbered separately, so the same number can appear
				// in both tables. Links go only through the FrontFieldId and BackFieldId columns.
				BackFieldIdColumn.AutoIncrementSeed = 1;
				PrimaryKey = new DataColumn[] { BackFieldIdColumn };
			}

			public BackFieldsRow this[int index]
			{
				get { return (BackFieldsRow)Rows[index]; }
			}

			public BackFieldsRow FindByBackFieldId(int backFieldId)
			{
				return (BackFieldsRow)Rows.Find(backFieldId);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new BackFieldsRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(BackFieldsRow);
			}
		}

		public class BackFieldsRow : DataRow
		{
			private BackFieldsDataTable table;

			internal BackFieldsRow(DataRowBuilder builder) : base(builder)
			{
				table = (BackFieldsDataTable)this.Table;
			}

			public int BackFieldId
			{
				get { return (int)this[table.BackFieldIdColumn]; }
				set { this[table.BackFieldIdColumn] = value; }
			}

			public string BackDirName
			{
				get { return (string)this[table.BackDirNameColumn]; }
				set { this[table.BackDirNameColumn] = value; }
			}

			public string FieldName
			{
				get { return (string)this[table.FieldNameColumn]; }
				set { this[table.FieldNameColumn] = value; }
			}

			public string Description
			{
				get { return (string)this[table.DescriptionColumn]; }
				set { this[table.DescriptionColumn] = value; }
			}

			public int FieldType
			{
				get { return (int)this[table.FieldTypeColumn]; }
				set { this[table.FieldTypeColumn] = value; }
			}

			public string Default
			{
				get { return (string)this[table.DefaultColumn]; }
				set { this[table.DefaultColumn] = value; }
			}

			public bool UseDefault
			{
				get { return (bool)this[table.UseDefaultColumn]; }
				set { this[table.UseDefaultColumn] = value; }
			}

			public int FrontFieldId
			{
				// Throws when the back field is unlinked; check IsFrontFieldIdNull first.
				get { return (int)this[table.FrontFieldIdColumn]; }
				set { this[table.FrontFieldIdColumn] = value; }
			}

			public bool IsFieldNameNull() { return IsNull(table.FieldNameColumn); }
			public bool IsDescriptionNull() { return IsNull(table.DescriptionColumn); }
			public bool IsFieldTypeNull() { return IsNull(table.FieldTypeColumn); }
			public bool IsDefaultNull() { return IsNull(table.DefaultColumn); }
			public void SetDefaultNull() { this[table.DefaultColumn] = DBNull.Value; }
			public bool IsUseDefaultNull() { return IsNull(table.UseDefaultColumn); }
			public bool IsFrontFieldIdNull() { return IsNull(table.FrontFieldIdColumn); }
			public void SetFrontFieldIdNull() { this[table.FrontFieldIdColumn] = DBNull.Value; }

			public BackDirsRow BackDirsRow
			{
				get { return (BackDirsRow)GetParentRow("BackDirsBackFields"); }
			}

			public FrontFieldsRow FrontFieldsRow
			{
				// Returns null when the back field is unlinked or its id names no front field.
				get { return (FrontFieldsRow)GetParentRow("FrontFieldsBackFields"); }
			}
		}
		#endregion

		#region FixedValues
		/// <summary>
		/// Строки справочника с фиксированными значениями: номер строки, поле, значение текстом.
		/// </summary>
		public class FixedValuesDataTable : DataTable
		{
			internal DataColumn FrontDirNameColumn;
			internal DataColumn RowNumColumn;
			internal DataColumn FieldNameColumn;
			internal DataColumn ValueColumn;

			/// <summary>
			/// There is no primary key and no typed row class, so duplicate row, field and value
			/// entries are accepted and rows are reached through Rows.
			/// </summary>
			public FixedValuesDataTable() : base("FixedValues")
			{
				// Each value must name an existing front directory or be null, as the
				// FrontDirsFixedValues constraint enforces.
				FrontDirNameColumn = Columns.Add("FrontDirName", typeof(string));
				RowNumColumn = Columns.Add("RowNum", typeof(int));
				FieldNameColumn = Columns.Add("FieldName", typeof(string));
				ValueColumn = Columns.Add("Value", typeof(string));
			}
		}
		#endregion
	}
}

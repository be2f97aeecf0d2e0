// Typed DataSets of the document gateways: one table per database table (names and columns as in
// the Seller schema, 098_QuaneRen/Data/PostgreSQL/Seller/CreateShema.sql, whose names SyncConst holds).
// LoadData merges query results into them and SaveData writes them back, so each table has every column
// of its database table, in the same order.
using System;
using System.Data;
using QuaneRen.MP2003.Documents.DataSets;

namespace QuaneRen.MP2003.Documents.Gateways
{
	[Serializable]
	public partial class ProfileDataSet : DataSet
	{
		/// <summary>
		/// Each field holds the same table instance the constructor adds to Tables. The typed
		/// property and a lookup such as Tables["CASHPROFILE"] therefore return one object and
		/// share its rows.
		/// </summary>
		private CASHPROFILEDataTable tableCASHPROFILE;
		private CASHPROFILEPVGDataTable tableCASHPROFILEPVG;
		private CASHPROFILESPVGDataTable tableCASHPROFILESPVG;

		/// <summary>
		/// The name given to the base becomes DataSetName, which DataSet also writes as the root
		/// element of its XML. The order of Tables.Add fixes each table's index in Tables:
		/// CASHPROFILE is 0, CASHPROFILEPVG is 1 and CASHPROFILESPVG is 2.
		/// </summary>
		public ProfileDataSet() : base("ProfileDataSet")
		{
			// Table names must be unique within one DataSet. Adding a second table with any of
			// these names would throw DuplicateNameException.
			this.tableCASHPROFILE = new CASHPROFILEDataTable();
			Tables.Add(this.tableCASHPROFILE);
			this.tableCASHPROFILEPVG = new CASHPROFILEPVGDataTable();
			Tables.Add(this.tableCASHPROFILEPVG);
			this.tableCASHPROFILESPVG = new CASHPROFILESPVGDataTable();
			Tables.Add(this.tableCASHPROFILESPVG);
		}

		/// <summary>
		/// These properties only return the fields the constructor filled. They create nothing and
		/// do no lookup by name.
		/// </summary>
		public CASHPROFILEDataTable CASHPROFILE
		{
			get { return this.tableCASHPROFILE; }
		}

		public CASHPROFILEPVGDataTable CASHPROFILEPVG
		{
			get { return this.tableCASHPROFILEPVG; }
		}

		public CASHPROFILESPVGDataTable CASHPROFILESPVG
		{
			get { return this.tableCASHPROFILESPVG; }
		}

		[Serializable]
		public partial class CASHPROFILEDataTable : TypedDataTable<CASHPROFILERow>
		{
			/// <summary>
			/// The columns are kept as fields so that the row accessors index by DataColumn object
			/// rather than looking each column up by its name string.
			/// </summary>
			private DataColumn columnCASHPROFILEID;
			private DataColumn columnCASHPROFILENAME;
			private DataColumn columnSYSLOGPROFILEID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The name passed to the base is the TableName. Tables, and DataSet.Merge when it
			/// matches incoming tables, find the table by this name.
			/// </summary>
			public CASHPROFILEDataTable() : base("CASHPROFILE")
			{
				// The AddColumn calls run in this order, so CASHPROFILEID gets ordinal 0 and
				// UPDATENUM gets ordinal 4. Reordering the calls shifts every ordinal-based
				// access.
				this.columnCASHPROFILEID = AddColumn("CASHPROFILEID", typeof(int), null);
				this.columnCASHPROFILENAME = AddColumn("CASHPROFILENAME", typeof(string), null);
				this.columnSYSLOGPROFILEID = AddColumn("SYSLOGPROFILEID", typeof(int), null);
				// DELFLAG and UPDATENUM pass 0 as AddColumn's third argument, where the id, name
				// and SYSLOGPROFILEID columns pass null.
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Setting PrimaryKey makes DataTable add a unique constraint and set AllowDBNull
				// to false on CASHPROFILEID. Rows.Add then throws for a second row with the same
				// id and for a row whose id is null.
				PrimaryKey = new DataColumn[] { this.columnCASHPROFILEID };
			}

			public DataColumn CASHPROFILEIDColumn
			{
				get { return this.columnCASHPROFILEID; }
			}

			public DataColumn CASHPROFILENAMEColumn
			{
				get { return this.columnCASHPROFILENAME; }
			}

			public DataColumn SYSLOGPROFILEIDColumn
			{
				get { return this.columnSYSLOGPROFILEID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			/// <summary>
			/// DataTable.NewRow returns a detached row that has this table's columns. It stays
			/// outside Rows until AddCASHPROFILERow is called. The cast relies on CreateRow below
			/// producing every row of this table.
			/// </summary>
			public CASHPROFILERow NewCASHPROFILERow()
			{
				return (CASHPROFILERow)NewRow();
			}

			/// <summary>
			/// Rows.Add checks the primary-key constraint here. A duplicate CASHPROFILEID therefore
			/// fails at this call, not when the row's fields were filled.
			/// </summary>
			public void AddCASHPROFILERow(CASHPROFILERow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove takes the row out of the table at once and leaves it Detached. Unlike
			/// DataRow.Delete, it keeps no row in the Deleted state inside the table.
			/// </summary>
			public void RemoveCASHPROFILERow(CASHPROFILERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The key has a single column, so exactly one value goes to FindByKey.
			/// </summary>
			public CASHPROFILERow FindByCASHPROFILEID(int CASHPROFILEID)
			{
				return FindByKey(CASHPROFILEID);
			}

			/// <summary>
			/// Every row this table builds comes from here, so each one is a CASHPROFILERow. The
			/// cast in NewCASHPROFILERow depends on that.
			/// </summary>
			protected override CASHPROFILERow CreateRow(DataRowBuilder builder)
			{
				return new CASHPROFILERow(builder);
			}
		}

		public partial class CASHPROFILERow : TypedDataRow
		{
			private CASHPROFILEDataTable tableCASHPROFILE;

			/// <summary>
			/// CreateRow above calls this constructor. It caches Table cast to
			/// CASHPROFILEDataTable, so each accessor reaches its DataColumn through a typed
			/// property instead of by name.
			/// </summary>
			internal CASHPROFILERow(DataRowBuilder builder) : base(builder)
			{
				this.tableCASHPROFILE = (CASHPROFILEDataTable)Table;
			}

			public int CASHPROFILEID
			{
				// GetValue and SetValue take the DataColumn object itself, not a column name or
				// ordinal.
				get { return GetValue<int>(this.tableCASHPROFILE.CASHPROFILEIDColumn); }
				set { SetValue(this.tableCASHPROFILE.CASHPROFILEIDColumn, value); }
			}

			public bool IsCASHPROFILEIDNull()
			{
				return IsNull(this.tableCASHPROFILE.CASHPROFILEIDColumn);
			}

			/// <summary>
			/// CASHPROFILEID is a key column with AllowDBNull false. Writing DBNull to a row
			/// already in the table raises NoNullAllowedException; on a detached row the failure
			/// comes later, at Rows.Add.
			/// </summary>
			public void SetCASHPROFILEIDNull()
			{
				this[this.tableCASHPROFILE.CASHPROFILEIDColumn] = DBNull.Value;
			}

			public string CASHPROFILENAME
			{
				get { return GetValue<string>(this.tableCASHPROFILE.CASHPROFILENAMEColumn); }
				set { SetValue(this.tableCASHPROFILE.CASHPROFILENAMEColumn, value); }
			}

			public bool IsCASHPROFILENAMENull()
			{
				return IsNull(this.tableCASHPROFILE.CASHPROFILENAMEColumn);
			}

			public void SetCASHPROFILENAMENull()
			{
				this[this.tableCASHPROFILE.CASHPROFILENAMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// An int property has no null value. Call IsSYSLOGPROFILEIDNull first to tell a null
			/// SYSLOGPROFILEID from a stored id.
			/// </summary>
			public int SYSLOGPROFILEID
			{
				get { return GetValue<int>(this.tableCASHPROFILE.SYSLOGPROFILEIDColumn); }
				set { SetValue(this.tableCASHPROFILE.SYSLOGPROFILEIDColumn, value); }
			}

			public bool IsSYSLOGPROFILEIDNull()
			{
				return IsNull(this.tableCASHPROFILE.SYSLOGPROFILEIDColumn);
			}

			public void SetSYSLOGPROFILEIDNull()
			{
				this[this.tableCASHPROFILE.SYSLOGPROFILEIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// DELFLAG goes through GetValue&lt;int&gt; and SetValue like every other column.
			/// Nothing in this class changes it when a row is edited or removed.
			/// </summary>
			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCASHPROFILE.DELFLAGColumn); }
				set { SetValue(this.tableCASHPROFILE.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCASHPROFILE.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCASHPROFILE.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCASHPROFILE.UPDATENUMColumn); }
				set { SetValue(this.tableCASHPROFILE.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCASHPROFILE.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCASHPROFILE.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class CASHPROFILEPVGDataTable : TypedDataTable<CASHPROFILEPVGRow>
		{
			/// <summary>
			/// The layout is the same as CASHPROFILEDataTable. CASHPROFILEID appears here as the
			/// first part of the key, and this class declares no DataRelation to CASHPROFILE.
			/// </summary>
			private DataColumn columnCASHPROFILEID;
			private DataColumn columnCASHPROFILEPVGKEY;
			private DataColumn columnCASHPROFILEPVGVALUE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public CASHPROFILEPVGDataTable() : base("CASHPROFILEPVG")
			{
				this.columnCASHPROFILEID = AddColumn("CASHPROFILEID", typeof(int), null);
				this.columnCASHPROFILEPVGKEY = AddColumn("CASHPROFILEPVGKEY", typeof(int), null);
				// CASHPROFILEPVGVALUE is an int with 0 as AddColumn's third argument. The value
				// column of CASHPROFILESPVG is instead a string with null.
				this.columnCASHPROFILEPVGVALUE = AddColumn("CASHPROFILEPVGVALUE", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key is the pair (CASHPROFILEID, CASHPROFILEPVGKEY), so one profile can own
				// many rows. For example, (5, 1) and (5, 2) coexist, while Rows.Add rejects a
				// second (5, 1).
				PrimaryKey = new DataColumn[] { this.columnCASHPROFILEID, this.columnCASHPROFILEPVGKEY };
			}

			public DataColumn CASHPROFILEIDColumn
			{
				get { return this.columnCASHPROFILEID; }
			}

			public DataColumn CASHPROFILEPVGKEYColumn
			{
				get { return this.columnCASHPROFILEPVGKEY; }
			}

			public DataColumn CASHPROFILEPVGVALUEColumn
			{
				get { return this.columnCASHPROFILEPVGVALUE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public CASHPROFILEPVGRow NewCASHPROFILEPVGRow()
			{
				return (CASHPROFILEPVGRow)NewRow();
			}

			public void AddCASHPROFILEPVGRow(CASHPROFILEPVGRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCASHPROFILEPVGRow(CASHPROFILEPVGRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The arguments go to FindByKey in PrimaryKey order, id first and key second. Swapping
			/// them looks up a different pair, for example (1, 5) instead of (5, 1).
			/// </summary>
			public CASHPROFILEPVGRow FindByCASHPROFILEIDCASHPROFILEPVGKEY(int CASHPROFILEID, int CASHPROFILEPVGKEY)
			{
				return FindByKey(CASHPROFILEID, CASHPROFILEPVGKEY);
			}

			protected override CASHPROFILEPVGRow CreateRow(DataRowBuilder builder)
			{
				return new CASHPROFILEPVGRow(builder);
			}
		}

		public partial class CASHPROFILEPVGRow : TypedDataRow
		{
			private CASHPROFILEPVGDataTable tableCASHPROFILEPVG;

			internal CASHPROFILEPVGRow(DataRowBuilder builder) : base(builder)
			{
				// The cast of Table holds for every row that CreateRow of CASHPROFILEPVGDataTable
				// builds through this constructor.
				this.tableCASHPROFILEPVG = (CASHPROFILEPVGDataTable)Table;
			}

			public int CASHPROFILEID
			{
				get { return GetValue<int>(this.tableCASHPROFILEPVG.CASHPROFILEIDColumn); }
				set { SetValue(this.tableCASHPROFILEPVG.CASHPROFILEIDColumn, value); }
			}

			public bool IsCASHPROFILEIDNull()
			{
				return IsNull(this.tableCASHPROFILEPVG.CASHPROFILEIDColumn);
			}

			public void SetCASHPROFILEIDNull()
			{
				this[this.tableCASHPROFILEPVG.CASHPROFILEIDColumn] = DBNull.Value;
			}

			public int CASHPROFILEPVGKEY
			{
				get { return GetValue<int>(this.tableCASHPROFILEPVG.CASHPROFILEPVGKEYColumn); }
				set { SetValue(this.tableCASHPROFILEPVG.CASHPROFILEPVGKEYColumn, value); }
			}

			public bool IsCASHPROFILEPVGKEYNull()
			{
				return IsNull(this.tableCASHPROFILEPVG.CASHPROFILEPVGKEYColumn);
			}

			/// <summary>
			/// CASHPROFILEPVGKEY is part of the primary key, so it disallows null. This call fails
			/// on a row already in the table.
			/// </summary>
			public void SetCASHPROFILEPVGKEYNull()
			{
				this[this.tableCASHPROFILEPVG.CASHPROFILEPVGKEYColumn] = DBNull.Value;
			}

			public int CASHPROFILEPVGVALUE
			{
				get { return GetValue<int>(this.tableCASHPROFILEPVG.CASHPROFILEPVGVALUEColumn); }
				set { SetValue(this.tableCASHPROFILEPVG.CASHPROFILEPVGVALUEColumn, value); }
			}

			public bool IsCASHPROFILEPVGVALUENull()
			{
				return IsNull(this.tableCASHPROFILEPVG.CASHPROFILEPVGVALUEColumn);
			}

			public void SetCASHPROFILEPVGVALUENull()
			{
				this[this.tableCASHPROFILEPVG.CASHPROFILEPVGVALUEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCASHPROFILEPVG.DELFLAGColumn); }
				set { SetValue(this.tableCASHPROFILEPVG.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCASHPROFILEPVG.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCASHPROFILEPVG.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCASHPROFILEPVG.UPDATENUMColumn); }
				set { SetValue(this.tableCASHPROFILEPVG.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCASHPROFILEPVG.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCASHPROFILEPVG.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class CASHPROFILESPVGDataTable : TypedDataTable<CASHPROFILESPVGRow>
		{
			private DataColumn columnCASHPROFILEID;
			private DataColumn columnCASHPROFILESPVGKEY;
			private DataColumn columnCASHPROFILESPVGVALUE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public CASHPROFILESPVGDataTable() : base("CASHPROFILESPVG")
			{
				this.columnCASHPROFILEID = AddColumn("CASHPROFILEID", typeof(int), null);
				this.columnCASHPROFILESPVGKEY = AddColumn("CASHPROFILESPVGKEY", typeof(int), null);
				this.columnCASHPROFILESPVGVALUE = AddColumn("CASHPROFILESPVGVALUE", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key (CASHPROFILEID, CASHPROFILESPVGKEY) mirrors CASHPROFILEPVG. Because each
				// unique constraint covers its own table only, the same pair may exist in both
				// tables.
				PrimaryKey = new DataColumn[] { this.columnCASHPROFILEID, this.columnCASHPROFILESPVGKEY };
			}

			public DataColumn CASHPROFILEIDColumn
			{
				get { return this.columnCASHPROFILEID; }
			}

			public DataColumn CASHPROFILESPVGKEYColumn
			{
				get { return this.columnCASHPROFILESPVGKEY; }
			}

			public DataColumn CASHPROFILESPVGVALUEColumn
			{
				get { return this.columnCASHPROFILESPVGVALUE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public CASHPROFILESPVGRow NewCASHPROFILESPVGRow()
			{
				return (CASHPROFILESPVGRow)NewRow();
			}

			public void AddCASHPROFILESPVGRow(CASHPROFILESPVGRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCASHPROFILESPVGRow(CASHPROFILESPVGRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The two values go to FindByKey in PrimaryKey order: CASHPROFILEID, then
			/// CASHPROFILESPVGKEY.
			/// </summary>
			public CASHPROFILESPVGRow FindByCASHPROFILEIDCASHPROFILESPVGKEY(int CASHPROFILEID, int CASHPROFILESPVGKEY)
			{
				return FindByKey(CASHPROFILEID, CASHPROFILESPVGKEY);
			}

			protected override CASHPROFILESPVGRow CreateRow(DataRowBuilder builder)
			{
				return new CASHPROFILESPVGRow(builder);
			}
		}

		public partial class CASHPROFILESPVGRow : TypedDataRow
		{
			private CASHPROFILESPVGDataTable tableCASHPROFILESPVG;

			internal CASHPROFILESPVGRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCASHPROFILESPVG = (CASHPROFILESPVGDataTable)Table;
			}

			public int CASHPROFILEID
			{
				get { return GetValue<int>(this.tableCASHPROFILESPVG.CASHPROFILEIDColumn); }
				set { SetValue(this.tableCASHPROFILESPVG.CASHPROFILEIDColumn, value); }
			}

			public bool IsCASHPROFILEIDNull()
			{
				return IsNull(this.tableCASHPROFILESPVG.CASHPROFILEIDColumn);
			}

			public void SetCASHPROFILEIDNull()
			{
				this[this.tableCASHPROFILESPVG.CASHPROFILEIDColumn] = DBNull.Value;
			}

			public int CASHPROFILESPVGKEY
			{
				get { return GetValue<int>(this.tableCASHPROFILESPVG.CASHPROFILESPVGKEYColumn); }
				set { SetValue(this.tableCASHPROFILESPVG.CASHPROFILESPVGKEYColumn, value); }
			}

			public bool IsCASHPROFILESPVGKEYNull()
			{
				return IsNull(this.tableCASHPROFILESPVG.CASHPROFILESPVGKEYColumn);
			}

			public void SetCASHPROFILESPVGKEYNull()
			{
				this[this.tableCASHPROFILESPVG.CASHPROFILESPVGKEYColumn] = DBNull.Value;
			}

			/// <summary>
			/// This is the only value column in these three tables that is typed string.
			/// GetValue&lt;string&gt; reads it, and IsCASHPROFILESPVGVALUENull separates a null
			/// from any stored text.
			/// </summary>
			public string CASHPROFILESPVGVALUE
			{
				get { return GetValue<string>(this.tableCASHPROFILESPVG.CASHPROFILESPVGVALUEColumn); }
				set { SetValue(this.tableCASHPROFILESPVG.CASHPROFILESPVGVALUEColumn, value); }
			}

			public bool IsCASHPROFILESPVGVALUENull()
			{
				return IsNull(this.tableCASHPROFILESPVG.CASHPROFILESPVGVALUEColumn);
			}

			public void SetCASHPROFILESPVGVALUENull()
			{
				this[this.tableCASHPROFILESPVG.CASHPROFILESPVGVALUEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCASHPROFILESPVG.DELFLAGColumn); }
				set { SetValue(this.tableCASHPROFILESPVG.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCASHPROFILESPVG.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCASHPROFILESPVG.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCASHPROFILESPVG.UPDATENUMColumn); }
				set { SetValue(this.tableCASHPROFILESPVG.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCASHPROFILESPVG.UPDATENUMColumn);
			}

			/// <summary>
			/// Clearing UPDATENUM stores DBNull, not the 0 passed as its third argument when the
			/// column was added.
			/// </summary>
			public void SetUPDATENUMNull()
			{
				this[this.tableCASHPROFILESPVG.UPDATENUMColumn] = DBNull.Value;
			}
		}
	}
}

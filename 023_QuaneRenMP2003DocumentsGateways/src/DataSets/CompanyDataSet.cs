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
	public partial class CompanyDataSet : DataSet
	{
		/// <summary>
		/// Each table field is assigned once in the constructor, and that same object is added to
		/// Tables. The typed property and a lookup such as Tables["COMPANY"] therefore reach one
		/// table and one set of rows.
		/// </summary>
		private COMPANYDataTable tableCOMPANY;
		/// <summary>
		/// COMPANY.COMPANYGRPID refers to these rows only by value. The constructor adds no
		/// DataRelation, so a company's group is found by passing that id to
		/// COMPANYGRP.FindByCOMPANYGRPID.
		/// </summary>
		private COMPANYGRPDataTable tableCOMPANYGRP;
		private FIRMDataTable tableFIRM;
		/// <summary>
		/// This table holds pairs of FIRMID and WAREHOUSEID, both of which are its key. Each pair
		/// can appear only once.
		/// </summary>
		private FIRMWAREHOUSEDataTable tableFIRMWAREHOUSE;
		private PRCLEVELDataTable tablePRCLEVEL;
		private SAREADataTable tableSAREA;
		private SAUSERDataTable tableSAUSER;
		private SAUSERPROFILEDataTable tableSAUSERPROFILE;
		/// <summary>
		/// This table is keyed by SAUSERPROFILEID together with SAUSERPVGKEY. A profile can have
		/// many rows here, but only one per key value.
		/// </summary>
		private SAUSERPVGDataTable tableSAUSERPVG;
		/// <summary>
		/// This table holds pairs of SAREAID and SAUSERID. The pair is the key, so each combination
		/// appears once while each id on its own may repeat.
		/// </summary>
		private SAREASAUSERDataTable tableSAREASAUSER;
		private WAREHOUSEDataTable tableWAREHOUSE;

		/// <summary>
		/// base("CompanyDataSet") sets DataSetName. The eleven tables are then created and added in
		/// a fixed order, so Tables[0] is COMPANY and Tables[10] is WAREHOUSE. Tables.Add throws
		/// DuplicateNameException if two tables share a name, so every table class must use its own
		/// name.
		/// </summary>
		public CompanyDataSet() : base("CompanyDataSet")
		{
			// Each table is created and then added at once, so its field never refers to a table
			// outside this DataSet. Tables.Add throws ArgumentException for a table that already
			// belongs to another DataSet, so these instances cannot also be added elsewhere.
			this.tableCOMPANY = new COMPANYDataTable();
			Tables.Add(this.tableCOMPANY);
			this.tableCOMPANYGRP = new COMPANYGRPDataTable();
			Tables.Add(this.tableCOMPANYGRP);
			this.tableFIRM = new FIRMDataTable();
			Tables.Add(this.tableFIRM);
			this.tableFIRMWAREHOUSE = new FIRMWAREHOUSEDataTable();
			Tables.Add(this.tableFIRMWAREHOUSE);
			this.tablePRCLEVEL = new PRCLEVELDataTable();
			Tables.Add(this.tablePRCLEVEL);
			this.tableSAREA = new SAREADataTable();
			Tables.Add(this.tableSAREA);
			this.tableSAUSER = new SAUSERDataTable();
			Tables.Add(this.tableSAUSER);
			this.tableSAUSERPROFILE = new SAUSERPROFILEDataTable();
			Tables.Add(this.tableSAUSERPROFILE);
			this.tableSAUSERPVG = new SAUSERPVGDataTable();
			Tables.Add(this.tableSAUSERPVG);
			this.tableSAREASAUSER = new SAREASAUSERDataTable();
			Tables.Add(this.tableSAREASAUSER);
			// WAREHOUSE is added last. Code that walks Tables by index sees the tables in the
			// order of these calls, not in alphabetical order.
			this.tableWAREHOUSE = new WAREHOUSEDataTable();
			Tables.Add(this.tableWAREHOUSE);
		}

		/// <summary>
		/// Each property returns the field filled in the constructor, with no lazy creation and no
		/// lookup by name. A caller that removes the table from Tables still gets the removed
		/// object back from the property.
		/// </summary>
		public COMPANYDataTable COMPANY
		{
			get { return this.tableCOMPANY; }
		}

		public COMPANYGRPDataTable COMPANYGRP
		{
			get { return this.tableCOMPANYGRP; }
		}

		public FIRMDataTable FIRM
		{
			get { return this.tableFIRM; }
		}

		public FIRMWAREHOUSEDataTable FIRMWAREHOUSE
		{
			get { return this.tableFIRMWAREHOUSE; }
		}

		public PRCLEVELDataTable PRCLEVEL
		{
			get { return this.tablePRCLEVEL; }
		}

		public SAREADataTable SAREA
		{
			get { return this.tableSAREA; }
		}

		public SAUSERDataTable SAUSER
		{
			get { return this.tableSAUSER; }
		}

		public SAUSERPROFILEDataTable SAUSERPROFILE
		{
			get { return this.tableSAUSERPROFILE; }
		}

		public SAUSERPVGDataTable SAUSERPVG
		{
			get { return this.tableSAUSERPVG; }
		}

		public SAREASAUSERDataTable SAREASAUSER
		{
			get { return this.tableSAREASAUSER; }
		}

		public WAREHOUSEDataTable WAREHOUSE
		{
			get { return this.tableWAREHOUSE; }
		}

		[Serializable]
		public partial class COMPANYDataTable : TypedDataTable<COMPANYRow>
		{
			/// <summary>
			/// The column objects are kept in fields so that row accessors pass a DataColumn
			/// directly instead of looking each column up by name on every read or write.
			/// </summary>
			private DataColumn columnCERTIFICATENUM;
			private DataColumn columnCOMPANYGRPID;
			private DataColumn columnCOMPANYID;
			private DataColumn columnCOMPANYNAME;
			private DataColumn columnCOMPANYSNAME;
			private DataColumn columnJURIDICALADDR;
			private DataColumn columnMAILADDR;
			private DataColumn columnPAYVAT;
			private DataColumn columnPHONES;
			private DataColumn columnPURCHPRCLEVELID;
			private DataColumn columnREGISTRYNUM;
			private DataColumn columnTAXIDENTNUM;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The AddColumn calls run in column order. COMPANYID is the third column (ordinal 2)
			/// even though it is the key, so code that reads values by index must count from
			/// CERTIFICATENUM.
			/// </summary>
			public COMPANYDataTable() : base("COMPANY")
			{
				// The third argument to AddColumn is null for every column of the table except
				// DELFLAG and UPDATENUM, which get 0.
				this.columnCERTIFICATENUM = AddColumn("CERTIFICATENUM", typeof(string), null);
				this.columnCOMPANYGRPID = AddColumn("COMPANYGRPID", typeof(int), null);
				this.columnCOMPANYID = AddColumn("COMPANYID", typeof(int), null);
				this.columnCOMPANYNAME = AddColumn("COMPANYNAME", typeof(string), null);
				this.columnCOMPANYSNAME = AddColumn("COMPANYSNAME", typeof(string), null);
				this.columnJURIDICALADDR = AddColumn("JURIDICALADDR", typeof(string), null);
				this.columnMAILADDR = AddColumn("MAILADDR", typeof(string), null);
				this.columnPAYVAT = AddColumn("PAYVAT", typeof(int), null);
				this.columnPHONES = AddColumn("PHONES", typeof(string), null);
				this.columnPURCHPRCLEVELID = AddColumn("PURCHPRCLEVELID", typeof(int), null);
				this.columnREGISTRYNUM = AddColumn("REGISTRYNUM", typeof(string), null);
				this.columnTAXIDENTNUM = AddColumn("TAXIDENTNUM", typeof(string), null);
				// DELFLAG and UPDATENUM come last in every table and are the only columns here
				// given 0 instead of null as the third argument.
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key can only be set once its columns exist. Setting PrimaryKey makes
				// COMPANYID unique and disallows DBNull in it, so two rows with COMPANYID 7 cannot
				// both be in the table. DataSet.Merge also uses this key to match incoming rows to
				// existing ones: a merged row with COMPANYID 7 updates the row already holding 7
				// instead of being appended.
				PrimaryKey = new DataColumn[] { this.columnCOMPANYID };
			}

			/// <summary>
			/// The column properties give row accessors and callers the exact DataColumn objects,
			/// for example for DataRow indexers, IsNull checks or DataView sorting, without relying
			/// on column names.
			/// </summary>
			public DataColumn CERTIFICATENUMColumn
			{
				get { return this.columnCERTIFICATENUM; }
			}

			public DataColumn COMPANYGRPIDColumn
			{
				get { return this.columnCOMPANYGRPID; }
			}

			public DataColumn COMPANYIDColumn
			{
				get { return this.columnCOMPANYID; }
			}

			public DataColumn COMPANYNAMEColumn
			{
				get { return this.columnCOMPANYNAME; }
			}

			public DataColumn COMPANYSNAMEColumn
			{
				get { return this.columnCOMPANYSNAME; }
			}

			public DataColumn JURIDICALADDRColumn
			{
				get { return this.columnJURIDICALADDR; }
			}

			public DataColumn MAILADDRColumn
			{
				get { return this.columnMAILADDR; }
			}

			public DataColumn PAYVATColumn
			{
				get { return this.columnPAYVAT; }
			}

			public DataColumn PHONESColumn
			{
				get { return this.columnPHONES; }
			}

			public DataColumn PURCHPRCLEVELIDColumn
			{
				get { return this.columnPURCHPRCLEVELID; }
			}

			public DataColumn REGISTRYNUMColumn
			{
				get { return this.columnREGISTRYNUM; }
			}

			public DataColumn TAXIDENTNUMColumn
			{
				get { return this.columnTAXIDENTNUM; }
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
			/// DataTable.NewRow returns a detached row with this table's schema. It does not appear
			/// in Rows, and cannot be found by its key, until AddCOMPANYRow is called. The cast to
			/// COMPANYRow depends on rows being built through CreateRow below.
			/// </summary>
			public COMPANYRow NewCOMPANYRow()
			{
				return (COMPANYRow)NewRow();
			}

			/// <summary>
			/// Rows.Add attaches the row and checks the table's constraints. A second row with an
			/// existing COMPANYID throws ConstraintException, a null COMPANYID throws
			/// NoNullAllowedException, and a row that already belongs to a table throws
			/// ArgumentException.
			/// </summary>
			public void AddCOMPANYRow(COMPANYRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// In ADO.NET, Rows.Remove works like Delete followed by AcceptChanges. The row is
			/// discarded outright and leaves no Deleted state behind, so GetChanges will not report
			/// it. DataRow.Delete, by contrast, keeps the row in the Deleted state until
			/// AcceptChanges.
			/// </summary>
			public void RemoveCOMPANYRow(COMPANYRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The id goes to FindByKey as the single value of the key set in the constructor.
			/// FindByCOMPANYID(7) therefore looks for the row whose COMPANYID is 7, and matches no
			/// other column.
			/// </summary>
			public COMPANYRow FindByCOMPANYID(int COMPANYID)
			{
				return FindByKey(COMPANYID);
			}

			/// <summary>
			/// Rows of this table are built through this override. That is why NewCOMPANYRow and
			/// rows added by loading or merging can be cast to COMPANYRow.
			/// </summary>
			protected override COMPANYRow CreateRow(DataRowBuilder builder)
			{
				return new COMPANYRow(builder);
			}
		}

		public partial class COMPANYRow : TypedDataRow
		{
			/// <summary>
			/// The typed table is cached once so that each accessor can reach its column properties
			/// without casting Table again on every call.
			/// </summary>
			private COMPANYDataTable tableCOMPANY;

			/// <summary>
			/// The constructor is internal, so code outside this assembly cannot build a row
			/// directly; it obtains one through NewCOMPANYRow. base(builder) runs first, which is
			/// why Table is already set when the cast below runs.
			/// </summary>
			internal COMPANYRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCOMPANY = (COMPANYDataTable)Table;
			}

			/// <summary>
			/// Every typed property reads through GetValue with the column of its cached table and
			/// writes through SetValue. The property name, the column and the CLR type (string
			/// here) must stay in step with the AddColumn call for that column.
			/// </summary>
			public string CERTIFICATENUM
			{
				get { return GetValue<string>(this.tableCOMPANY.CERTIFICATENUMColumn); }
				set { SetValue(this.tableCOMPANY.CERTIFICATENUMColumn, value); }
			}

			/// <summary>
			/// IsCERTIFICATENUMNull tests the stored value for DBNull. This is the way to tell a
			/// column that was never set or was loaded as null from one that holds text.
			/// </summary>
			public bool IsCERTIFICATENUMNull()
			{
				return IsNull(this.tableCOMPANY.CERTIFICATENUMColumn);
			}

			/// <summary>
			/// Null setters write DBNull.Value through the DataRow indexer directly rather than
			/// through SetValue, so they store the database null marker itself.
			/// </summary>
			public void SetCERTIFICATENUMNull()
			{
				this[this.tableCOMPANY.CERTIFICATENUMColumn] = DBNull.Value;
			}

			/// <summary>
			/// An int property cannot return null, so IsCOMPANYGRPIDNull must be checked first to
			/// tell a missing group from a real id. For a set id,
			/// COMPANYGRP.FindByCOMPANYGRPID(row.COMPANYGRPID) gives the group row.
			/// </summary>
			public int COMPANYGRPID
			{
				get { return GetValue<int>(this.tableCOMPANY.COMPANYGRPIDColumn); }
				set { SetValue(this.tableCOMPANY.COMPANYGRPIDColumn, value); }
			}

			public bool IsCOMPANYGRPIDNull()
			{
				return IsNull(this.tableCOMPANY.COMPANYGRPIDColumn);
			}

			public void SetCOMPANYGRPIDNull()
			{
				this[this.tableCOMPANY.COMPANYGRPIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// COMPANYID is the key. Changing it on a row that is already in the table changes the
			/// value FindByCOMPANYID will find it under, and setting it to an id another row
			/// already holds throws ConstraintException.
			/// </summary>
			public int COMPANYID
			{
				get { return GetValue<int>(this.tableCOMPANY.COMPANYIDColumn); }
				set { SetValue(this.tableCOMPANY.COMPANYIDColumn, value); }
			}

			public bool IsCOMPANYIDNull()
			{
				return IsNull(this.tableCOMPANY.COMPANYIDColumn);
			}

			/// <summary>
			/// The key column does not accept DBNull once PrimaryKey is set, so this call fails
			/// with NoNullAllowedException on a row that is in the table.
			/// </summary>
			public void SetCOMPANYIDNull()
			{
				this[this.tableCOMPANY.COMPANYIDColumn] = DBNull.Value;
			}

			public string COMPANYNAME
			{
				get { return GetValue<string>(this.tableCOMPANY.COMPANYNAMEColumn); }
				set { SetValue(this.tableCOMPANY.COMPANYNAMEColumn, value); }
			}

			public bool IsCOMPANYNAMENull()
			{
				return IsNull(this.tableCOMPANY.COMPANYNAMEColumn);
			}

			public void SetCOMPANYNAMENull()
			{
				this[this.tableCOMPANY.COMPANYNAMEColumn] = DBNull.Value;
			}

			public string COMPANYSNAME
			{
				get { return GetValue<string>(this.tableCOMPANY.COMPANYSNAMEColumn); }
				set { SetValue(this.tableCOMPANY.COMPANYSNAMEColumn, value); }
			}

			public bool IsCOMPANYSNAMENull()
			{
				return IsNull(this.tableCOMPANY.COMPANYSNAMEColumn);
			}

			public void SetCOMPANYSNAMENull()
			{
				this[this.tableCOMPANY.COMPANYSNAMEColumn] = DBNull.Value;
			}

			public string JURIDICALADDR
			{
				get { return GetValue<string>(this.tableCOMPANY.JURIDICALADDRColumn); }
				set { SetValue(this.tableCOMPANY.JURIDICALADDRColumn, value); }
			}

			public bool IsJURIDICALADDRNull()
			{
				return IsNull(this.tableCOMPANY.JURIDICALADDRColumn);
			}

			public void SetJURIDICALADDRNull()
			{
				this[this.tableCOMPANY.JURIDICALADDRColumn] = DBNull.Value;
			}

			public string MAILADDR
			{
				get { return GetValue<string>(this.tableCOMPANY.MAILADDRColumn); }
				set { SetValue(this.tableCOMPANY.MAILADDRColumn, value); }
			}

			public bool IsMAILADDRNull()
			{
				return IsNull(this.tableCOMPANY.MAILADDRColumn);
			}

			public void SetMAILADDRNull()
			{
				this[this.tableCOMPANY.MAILADDRColumn] = DBNull.Value;
			}

			/// <summary>
			/// PAYVAT is stored as an int column. Its accessor follows the same GetValue, IsNull
			/// and DBNull pattern as every other column of this row.
			/// </summary>
			public int PAYVAT
			{
				get { return GetValue<int>(this.tableCOMPANY.PAYVATColumn); }
				set { SetValue(this.tableCOMPANY.PAYVATColumn, value); }
			}

			public bool IsPAYVATNull()
			{
				return IsNull(this.tableCOMPANY.PAYVATColumn);
			}

			public void SetPAYVATNull()
			{
				this[this.tableCOMPANY.PAYVATColumn] = DBNull.Value;
			}

			public string PHONES
			{
				get { return GetValue<string>(this.tableCOMPANY.PHONESColumn); }
				set { SetValue(this.tableCOMPANY.PHONESColumn, value); }
			}

			public bool IsPHONESNull()
			{
				return IsNull(this.tableCOMPANY.PHONESColumn);
			}

			public void SetPHONESNull()
			{
				this[this.tableCOMPANY.PHONESColumn] = DBNull.Value;
			}

			/// <summary>
			/// PURCHPRCLEVELID is an int column that is not part of the key. Like COMPANYGRPID, it
			/// must be checked with IsPURCHPRCLEVELIDNull before its value is read.
			/// </summary>
			public int PURCHPRCLEVELID
			{
				get { return GetValue<int>(this.tableCOMPANY.PURCHPRCLEVELIDColumn); }
				set { SetValue(this.tableCOMPANY.PURCHPRCLEVELIDColumn, value); }
			}

			public bool IsPURCHPRCLEVELIDNull()
			{
				return IsNull(this.tableCOMPANY.PURCHPRCLEVELIDColumn);
			}

			public void SetPURCHPRCLEVELIDNull()
			{
				this[this.tableCOMPANY.PURCHPRCLEVELIDColumn] = DBNull.Value;
			}

			public string REGISTRYNUM
			{
				get { return GetValue<string>(this.tableCOMPANY.REGISTRYNUMColumn); }
				set { SetValue(this.tableCOMPANY.REGISTRYNUMColumn, value); }
			}

			public bool IsREGISTRYNUMNull()
			{
				return IsNull(this.tableCOMPANY.REGISTRYNUMColumn);
			}

			public void SetREGISTRYNUMNull()
			{
				this[this.tableCOMPANY.REGISTRYNUMColumn] = DBNull.Value;
			}

			public string TAXIDENTNUM
			{
				get { return GetValue<string>(this.tableCOMPANY.TAXIDENTNUMColumn); }
				set { SetValue(this.tableCOMPANY.TAXIDENTNUMColumn, value); }
			}

			public bool IsTAXIDENTNUMNull()
			{
				return IsNull(this.tableCOMPANY.TAXIDENTNUMColumn);
			}

			public void SetTAXIDENTNUMNull()
			{
				this[this.tableCOMPANY.TAXIDENTNUMColumn] = DBNull.Value;
			}

			/// <summary>
			/// DELFLAG is read and written like any other int column. Whatever its value, the row
			/// stays in the table and is still found by FindByCOMPANYID.
			/// </summary>
			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCOMPANY.DELFLAGColumn); }
				set { SetValue(this.tableCOMPANY.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCOMPANY.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCOMPANY.DELFLAGColumn] = DBNull.Value;
			}

			/// <summary>
			/// UPDATENUM closes the COMPANY columns, matching the last AddColumn call in the table
			/// constructor.
			/// </summary>
			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCOMPANY.UPDATENUMColumn); }
				set { SetValue(this.tableCOMPANY.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCOMPANY.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCOMPANY.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class COMPANYGRPDataTable : TypedDataTable<COMPANYGRPRow>
		{
			/// <summary>
			/// The group table needs only its own id, a parent id and the two closing columns
			/// shared by every table.
			/// </summary>
			private DataColumn columnCOMPANYGRPID;
			private DataColumn columnPARENTCOMPANYGRPID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// COMPANYGRPID is both the first column and the key, so ordinal 0 and the key coincide
			/// here, unlike in COMPANY.
			/// </summary>
			public COMPANYGRPDataTable() : base("COMPANYGRP")
			{
				this.columnCOMPANYGRPID = AddColumn("COMPANYGRPID", typeof(int), null);
				// PARENTCOMPANYGRPID points at another row of this same table. With no relation
				// defined, a parent is found with FindByCOMPANYGRPID on this table, and walking
				// several levels up means one lookup per level.
				this.columnPARENTCOMPANYGRPID = AddColumn("PARENTCOMPANYGRPID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Only COMPANYGRPID is unique. Many groups may share the same PARENTCOMPANYGRPID,
				// and this table does not check that a parent id exists.
				PrimaryKey = new DataColumn[] { this.columnCOMPANYGRPID };
			}

			public DataColumn COMPANYGRPIDColumn
			{
				get { return this.columnCOMPANYGRPID; }
			}

			public DataColumn PARENTCOMPANYGRPIDColumn
			{
				get { return this.columnPARENTCOMPANYGRPID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public COMPANYGRPRow NewCOMPANYGRPRow()
			{
				return (COMPANYGRPRow)NewRow();
			}

			public void AddCOMPANYGRPRow(COMPANYGRPRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCOMPANYGRPRow(COMPANYGRPRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// When climbing a chain of groups, each step passes the current row's
			/// PARENTCOMPANYGRPID here. For example, a group 12 whose parent is 4 leads to
			/// FindByCOMPANYGRPID(4).
			/// </summary>
			public COMPANYGRPRow FindByCOMPANYGRPID(int COMPANYGRPID)
			{
				return FindByKey(COMPANYGRPID);
			}

			protected override COMPANYGRPRow CreateRow(DataRowBuilder builder)
			{
				return new COMPANYGRPRow(builder);
			}
		}

		public partial class COMPANYGRPRow : TypedDataRow
		{
			private COMPANYGRPDataTable tableCOMPANYGRP;

			internal COMPANYGRPRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCOMPANYGRP = (COMPANYGRPDataTable)Table;
			}

			public int COMPANYGRPID
			{
				get { return GetValue<int>(this.tableCOMPANYGRP.COMPANYGRPIDColumn); }
				set { SetValue(this.tableCOMPANYGRP.COMPANYGRPIDColumn, value); }
			}

			public bool IsCOMPANYGRPIDNull()
			{
				return IsNull(this.tableCOMPANYGRP.COMPANYGRPIDColumn);
			}

			public void SetCOMPANYGRPIDNull()
			{
				this[this.tableCOMPANYGRP.COMPANYGRPIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// Test IsPARENTCOMPANYGRPIDNull before reading this int. A DBNull parent cannot be
			/// represented by the property and must be detected with that check.
			/// </summary>
			public int PARENTCOMPANYGRPID
			{
				get { return GetValue<int>(this.tableCOMPANYGRP.PARENTCOMPANYGRPIDColumn); }
				set { SetValue(this.tableCOMPANYGRP.PARENTCOMPANYGRPIDColumn, value); }
			}

			public bool IsPARENTCOMPANYGRPIDNull()
			{
				return IsNull(this.tableCOMPANYGRP.PARENTCOMPANYGRPIDColumn);
			}

			public void SetPARENTCOMPANYGRPIDNull()
			{
				this[this.tableCOMPANYGRP.PARENTCOMPANYGRPIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCOMPANYGRP.DELFLAGColumn); }
				set { SetValue(this.tableCOMPANYGRP.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCOMPANYGRP.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCOMPANYGRP.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCOMPANYGRP.UPDATENUMColumn); }
				set { SetValue(this.tableCOMPANYGRP.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCOMPANYGRP.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCOMPANYGRP.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class FIRMDataTable : TypedDataTable<FIRMRow>
		{
			private DataColumn columnASKPINCODE;
			private DataColumn columnCURRENCYID;
			private DataColumn columnFIRMID;
			private DataColumn columnFIRMNAME;
			private DataColumn columnLOYALTYCLUBID;
			private DataColumn columnCERTIFICATENUM;
			private DataColumn columnJURIDICALADDR;
			private DataColumn columnPHONES;
			private DataColumn columnREGISTRYNUM;
			private DataColumn columnTAXIDENTNUM;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// FIRMID is the third column (ordinal 2) and the key, so as in COMPANY, index-based
			/// reads do not start at the key.
			/// </summary>
			public FIRMDataTable() : base("FIRM")
			{
				// ASKPINCODE and CURRENCYID are plain int columns with null as the third argument,
				// unlike the 0 passed for DELFLAG and UPDATENUM.
				this.columnASKPINCODE = AddColumn("ASKPINCODE", typeof(int), null);
				this.columnCURRENCYID = AddColumn("CURRENCYID", typeof(int), null);
				this.columnFIRMID = AddColumn("FIRMID", typeof(int), null);
				this.columnFIRMNAME = AddColumn("FIRMNAME", typeof(string), null);
				this.columnLOYALTYCLUBID = AddColumn("LOYALTYCLUBID", typeof(int), null);
				// FIRM has columns with the same names as COMPANY columns, from CERTIFICATENUM to
				// TAXIDENTNUM, but they are separate DataColumn objects. A DataColumn can belong
				// to only one table, so each table creates its own.
				this.columnCERTIFICATENUM = AddColumn("CERTIFICATENUM", typeof(string), null);
				this.columnJURIDICALADDR = AddColumn("JURIDICALADDR", typeof(string), null);
				this.columnPHONES = AddColumn("PHONES", typeof(string), null);
				this.columnREGISTRYNUM = AddColumn("REGISTRYNUM", typeof(string), null);
				this.columnTAXIDENTNUM = AddColumn("TAXIDENTNUM", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// FIRMID becomes unique and non-null. Merged FIRM rows are matched to existing
				// ones by this id alone.
				PrimaryKey = new DataColumn[] { this.columnFIRMID };
			}

			public DataColumn ASKPINCODEColumn
			{
				get { return this.columnASKPINCODE; }
			}

			public DataColumn CURRENCYIDColumn
			{
				get { return this.columnCURRENCYID; }
			}

			public DataColumn FIRMIDColumn
			{
				get { return this.columnFIRMID; }
			}

			public DataColumn FIRMNAMEColumn
			{
				get { return this.columnFIRMNAME; }
			}

			public DataColumn LOYALTYCLUBIDColumn
			{
				get { return this.columnLOYALTYCLUBID; }
			}

			public DataColumn CERTIFICATENUMColumn
			{
				get { return this.columnCERTIFICATENUM; }
			}

			public DataColumn JURIDICALADDRColumn
			{
				get { return this.columnJURIDICALADDR; }
			}

			public DataColumn PHONESColumn
			{
				get { return this.columnPHONES; }
			}

			public DataColumn REGISTRYNUMColumn
			{
				get { return this.columnREGISTRYNUM; }
			}

			public DataColumn TAXIDENTNUMColumn
			{
				get { return this.columnTAXIDENTNUM; }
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
			/// As with every New...Row method, the returned FIRMRow is detached until AddFIRMRow.
			/// Its FIRMID must be set before adding, or the add fails on the null key.
			/// </summary>
			public FIRMRow NewFIRMRow()
			{
				return (FIRMRow)NewRow();
			}

			public void AddFIRMRow(FIRMRow row)
			{
				Rows.Add(row);
			}

			public void RemoveFIRMRow(FIRMRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindByFIRMID(5) looks only at the FIRMID key column, so rows that merely carry
			/// FIRMID 5 in other tables, such as FIRMWAREHOUSE or SAREA, are not involved.
			/// </summary>
			public FIRMRow FindByFIRMID(int FIRMID)
			{
				return FindByKey(FIRMID);
			}

			protected override FIRMRow CreateRow(DataRowBuilder builder)
			{
				return new FIRMRow(builder);
			}
		}

		public partial class FIRMRow : TypedDataRow
		{
			private FIRMDataTable tableFIRM;

			internal FIRMRow(DataRowBuilder builder) : base(builder)
			{
				// The cast holds because this constructor is reached only through
				// FIRMDataTable.CreateRow, whose table is always a FIRMDataTable.
				this.tableFIRM = (FIRMDataTable)Table;
			}

			public int ASKPINCODE
			{
				get { return GetValue<int>(this.tableFIRM.ASKPINCODEColumn); }
				set { SetValue(this.tableFIRM.ASKPINCODEColumn, value); }
			}

			public bool IsASKPINCODENull()
			{
				return IsNull(this.tableFIRM.ASKPINCODEColumn);
			}

			public void SetASKPINCODENull()
			{
				this[this.tableFIRM.ASKPINCODEColumn] = DBNull.Value;
			}

			public int CURRENCYID
			{
				get { return GetValue<int>(this.tableFIRM.CURRENCYIDColumn); }
				set { SetValue(this.tableFIRM.CURRENCYIDColumn, value); }
			}

			public bool IsCURRENCYIDNull()
			{
				return IsNull(this.tableFIRM.CURRENCYIDColumn);
			}

			public void SetCURRENCYIDNull()
			{
				this[this.tableFIRM.CURRENCYIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// FIRMID is the key of this table. Writing a FIRMID that another attached row already
			/// holds throws ConstraintException.
			/// </summary>
			public int FIRMID
			{
				get { return GetValue<int>(this.tableFIRM.FIRMIDColumn); }
				set { SetValue(this.tableFIRM.FIRMIDColumn, value); }
			}

			public bool IsFIRMIDNull()
			{
				return IsNull(this.tableFIRM.FIRMIDColumn);
			}

			public void SetFIRMIDNull()
			{
				this[this.tableFIRM.FIRMIDColumn] = DBNull.Value;
			}

			public string FIRMNAME
			{
				get { return GetValue<string>(this.tableFIRM.FIRMNAMEColumn); }
				set { SetValue(this.tableFIRM.FIRMNAMEColumn, value); }
			}

			public bool IsFIRMNAMENull()
			{
				return IsNull(this.tableFIRM.FIRMNAMEColumn);
			}

			public void SetFIRMNAMENull()
			{
				this[this.tableFIRM.FIRMNAMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// LOYALTYCLUBID is an int with no matching table in this DataSet. Check
			/// IsLOYALTYCLUBIDNull before reading it.
			/// </summary>
			public int LOYALTYCLUBID
			{
				get { return GetValue<int>(this.tableFIRM.LOYALTYCLUBIDColumn); }
				set { SetValue(this.tableFIRM.LOYALTYCLUBIDColumn, value); }
			}

			public bool IsLOYALTYCLUBIDNull()
			{
				return IsNull(this.tableFIRM.LOYALTYCLUBIDColumn);
			}

			public void SetLOYALTYCLUBIDNull()
			{
				this[this.tableFIRM.LOYALTYCLUBIDColumn] = DBNull.Value;
			}

			public string CERTIFICATENUM
			{
				get { return GetValue<string>(this.tableFIRM.CERTIFICATENUMColumn); }
				set { SetValue(this.tableFIRM.CERTIFICATENUMColumn, value); }
			}

			public bool IsCERTIFICATENUMNull()
			{
				return IsNull(this.tableFIRM.CERTIFICATENUMColumn);
			}

			public void SetCERTIFICATENUMNull()
			{
				this[this.tableFIRM.CERTIFICATENUMColumn] = DBNull.Value;
			}

			public string JURIDICALADDR
			{
				get { return GetValue<string>(this.tableFIRM.JURIDICALADDRColumn); }
				set { SetValue(this.tableFIRM.JURIDICALADDRColumn, value); }
			}

			public bool IsJURIDICALADDRNull()
			{
				return IsNull(this.tableFIRM.JURIDICALADDRColumn);
			}

			public void SetJURIDICALADDRNull()
			{
				this[this.tableFIRM.JURIDICALADDRColumn] = DBNull.Value;
			}

			public string PHONES
			{
				get { return GetValue<string>(this.tableFIRM.PHONESColumn); }
				set { SetValue(this.tableFIRM.PHONESColumn, value); }
			}

			public bool IsPHONESNull()
			{
				return IsNull(this.tableFIRM.PHONESColumn);
			}

			public void SetPHONESNull()
			{
				this[this.tableFIRM.PHONESColumn] = DBNull.Value;
			}

			public string REGISTRYNUM
			{
				get { return GetValue<string>(this.tableFIRM.REGISTRYNUMColumn); }
				set { SetValue(this.tableFIRM.REGISTRYNUMColumn, value); }
			}

			public bool IsREGISTRYNUMNull()
			{
				return IsNull(this.tableFIRM.REGISTRYNUMColumn);
			}

			public void SetREGISTRYNUMNull()
			{
				this[this.tableFIRM.REGISTRYNUMColumn] = DBNull.Value;
			}

			public string TAXIDENTNUM
			{
				get { return GetValue<string>(this.tableFIRM.TAXIDENTNUMColumn); }
				set { SetValue(this.tableFIRM.TAXIDENTNUMColumn, value); }
			}

			public bool IsTAXIDENTNUMNull()
			{
				return IsNull(this.tableFIRM.TAXIDENTNUMColumn);
			}

			public void SetTAXIDENTNUMNull()
			{
				this[this.tableFIRM.TAXIDENTNUMColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableFIRM.DELFLAGColumn); }
				set { SetValue(this.tableFIRM.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableFIRM.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableFIRM.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableFIRM.UPDATENUMColumn); }
				set { SetValue(this.tableFIRM.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableFIRM.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableFIRM.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class FIRMWAREHOUSEDataTable : TypedDataTable<FIRMWAREHOUSERow>
		{
			private DataColumn columnFIRMID;
			private DataColumn columnWAREHOUSEID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// This link table has only its two ids plus the two closing columns. Its key spans
			/// both ids.
			/// </summary>
			public FIRMWAREHOUSEDataTable() : base("FIRMWAREHOUSE")
			{
				this.columnFIRMID = AddColumn("FIRMID", typeof(int), null);
				this.columnWAREHOUSEID = AddColumn("WAREHOUSEID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// A composite key makes only the pair unique. Rows (3, 7) and (3, 8) can coexist,
				// but adding a second (3, 7) throws ConstraintException. Neither id may be DBNull,
				// and merged rows are matched on both values together.
				PrimaryKey = new DataColumn[] { this.columnFIRMID, this.columnWAREHOUSEID };
			}

			public DataColumn FIRMIDColumn
			{
				get { return this.columnFIRMID; }
			}

			public DataColumn WAREHOUSEIDColumn
			{
				get { return this.columnWAREHOUSEID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public FIRMWAREHOUSERow NewFIRMWAREHOUSERow()
			{
				return (FIRMWAREHOUSERow)NewRow();
			}

			public void AddFIRMWAREHOUSERow(FIRMWAREHOUSERow row)
			{
				Rows.Add(row);
			}

			public void RemoveFIRMWAREHOUSERow(FIRMWAREHOUSERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The two ids are passed to FindByKey in the same order as the PrimaryKey array, firm
			/// first and warehouse second. Swapping the arguments looks for a different pair.
			/// </summary>
			public FIRMWAREHOUSERow FindByFIRMIDWAREHOUSEID(int FIRMID, int WAREHOUSEID)
			{
				return FindByKey(FIRMID, WAREHOUSEID);
			}

			protected override FIRMWAREHOUSERow CreateRow(DataRowBuilder builder)
			{
				return new FIRMWAREHOUSERow(builder);
			}
		}

		public partial class FIRMWAREHOUSERow : TypedDataRow
		{
			private FIRMWAREHOUSEDataTable tableFIRMWAREHOUSE;

			internal FIRMWAREHOUSERow(DataRowBuilder builder) : base(builder)
			{
				this.tableFIRMWAREHOUSE = (FIRMWAREHOUSEDataTable)Table;
			}

			/// <summary>
			/// Changing FIRMID on an attached row changes its key pair. Moving (3, 7) to FIRMID 4
			/// fails if (4, 7) already exists.
			/// </summary>
			public int FIRMID
			{
				get { return GetValue<int>(this.tableFIRMWAREHOUSE.FIRMIDColumn); }
				set { SetValue(this.tableFIRMWAREHOUSE.FIRMIDColumn, value); }
			}

			public bool IsFIRMIDNull()
			{
				return IsNull(this.tableFIRMWAREHOUSE.FIRMIDColumn);
			}

			public void SetFIRMIDNull()
			{
				this[this.tableFIRMWAREHOUSE.FIRMIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// WAREHOUSEID is the second half of the key. It shares its name and int type with the
			/// key of WAREHOUSE, where FindByWAREHOUSEID takes the same value.
			/// </summary>
			public int WAREHOUSEID
			{
				get { return GetValue<int>(this.tableFIRMWAREHOUSE.WAREHOUSEIDColumn); }
				set { SetValue(this.tableFIRMWAREHOUSE.WAREHOUSEIDColumn, value); }
			}

			public bool IsWAREHOUSEIDNull()
			{
				return IsNull(this.tableFIRMWAREHOUSE.WAREHOUSEIDColumn);
			}

			public void SetWAREHOUSEIDNull()
			{
				this[this.tableFIRMWAREHOUSE.WAREHOUSEIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableFIRMWAREHOUSE.DELFLAGColumn); }
				set { SetValue(this.tableFIRMWAREHOUSE.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableFIRMWAREHOUSE.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableFIRMWAREHOUSE.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableFIRMWAREHOUSE.UPDATENUMColumn); }
				set { SetValue(this.tableFIRMWAREHOUSE.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableFIRMWAREHOUSE.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableFIRMWAREHOUSE.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class PRCLEVELDataTable : TypedDataTable<PRCLEVELRow>
		{
			private DataColumn columnPRCLEVELID;
			private DataColumn columnPRCLEVELKEY;
			private DataColumn columnPRCLEVELNAME;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// PRCLEVELID is the key in the first column. PRCLEVELKEY and PRCLEVELNAME follow as
			/// plain columns.
			/// </summary>
			public PRCLEVELDataTable() : base("PRCLEVEL")
			{
				this.columnPRCLEVELID = AddColumn("PRCLEVELID", typeof(int), null);
				// PRCLEVELKEY is not part of the key and has no unique constraint here, so two
				// rows may hold the same PRCLEVELKEY without error.
				this.columnPRCLEVELKEY = AddColumn("PRCLEVELKEY", typeof(int), null);
				this.columnPRCLEVELNAME = AddColumn("PRCLEVELNAME", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Only PRCLEVELID decides uniqueness and how rows are matched during a merge.
				PrimaryKey = new DataColumn[] { this.columnPRCLEVELID };
			}

			public DataColumn PRCLEVELIDColumn
			{
				get { return this.columnPRCLEVELID; }
			}

			public DataColumn PRCLEVELKEYColumn
			{
				get { return this.columnPRCLEVELKEY; }
			}

			public DataColumn PRCLEVELNAMEColumn
			{
				get { return this.columnPRCLEVELNAME; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public PRCLEVELRow NewPRCLEVELRow()
			{
				return (PRCLEVELRow)NewRow();
			}

			public void AddPRCLEVELRow(PRCLEVELRow row)
			{
				Rows.Add(row);
			}

			public void RemovePRCLEVELRow(PRCLEVELRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindByPRCLEVELID searches by PRCLEVELID only. Finding a row by PRCLEVELKEY needs a
			/// scan, a Select or a DataView.
			/// </summary>
			public PRCLEVELRow FindByPRCLEVELID(int PRCLEVELID)
			{
				return FindByKey(PRCLEVELID);
			}

			protected override PRCLEVELRow CreateRow(DataRowBuilder builder)
			{
				return new PRCLEVELRow(builder);
			}
		}

		public partial class PRCLEVELRow : TypedDataRow
		{
			private PRCLEVELDataTable tablePRCLEVEL;

			internal PRCLEVELRow(DataRowBuilder builder) : base(builder)
			{
				this.tablePRCLEVEL = (PRCLEVELDataTable)Table;
			}

			public int PRCLEVELID
			{
				get { return GetValue<int>(this.tablePRCLEVEL.PRCLEVELIDColumn); }
				set { SetValue(this.tablePRCLEVEL.PRCLEVELIDColumn, value); }
			}

			public bool IsPRCLEVELIDNull()
			{
				return IsNull(this.tablePRCLEVEL.PRCLEVELIDColumn);
			}

			public void SetPRCLEVELIDNull()
			{
				this[this.tablePRCLEVEL.PRCLEVELIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// PRCLEVELKEY is an int property, so a DBNull value must be detected with
			/// IsPRCLEVELKEYNull before it is read.
			/// </summary>
			public int PRCLEVELKEY
			{
				get { return GetValue<int>(this.tablePRCLEVEL.PRCLEVELKEYColumn); }
				set { SetValue(this.tablePRCLEVEL.PRCLEVELKEYColumn, value); }
			}

			public bool IsPRCLEVELKEYNull()
			{
				return IsNull(this.tablePRCLEVEL.PRCLEVELKEYColumn);
			}

			public void SetPRCLEVELKEYNull()
			{
				this[this.tablePRCLEVEL.PRCLEVELKEYColumn] = DBNull.Value;
			}

			public string PRCLEVELNAME
			{
				get { return GetValue<string>(this.tablePRCLEVEL.PRCLEVELNAMEColumn); }
				set { SetValue(this.tablePRCLEVEL.PRCLEVELNAMEColumn, value); }
			}

			public bool IsPRCLEVELNAMENull()
			{
				return IsNull(this.tablePRCLEVEL.PRCLEVELNAMEColumn);
			}

			public void SetPRCLEVELNAMENull()
			{
				this[this.tablePRCLEVEL.PRCLEVELNAMEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tablePRCLEVEL.DELFLAGColumn); }
				set { SetValue(this.tablePRCLEVEL.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tablePRCLEVEL.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tablePRCLEVEL.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tablePRCLEVEL.UPDATENUMColumn); }
				set { SetValue(this.tablePRCLEVEL.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tablePRCLEVEL.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tablePRCLEVEL.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class SAREADataTable : TypedDataTable<SAREARow>
		{
			private DataColumn columnASKPINCODE;
			private DataColumn columnCASHPROFILEID;
			private DataColumn columnCURRENCYID;
			private DataColumn columnFIRMID;
			private DataColumn columnPRCLEVELID;
			private DataColumn columnSAREAADDR;
			private DataColumn columnSAREAID;
			private DataColumn columnSAREANAME;
			private DataColumn columnWAREHOUSEID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// SAREAID is the seventh column (ordinal 6) and the key. Six columns precede it, so it
			/// sits well away from ordinal 0.
			/// </summary>
			public SAREADataTable() : base("SAREA")
			{
				this.columnASKPINCODE = AddColumn("ASKPINCODE", typeof(int), null);
				// CASHPROFILEID has no table with that key among the tables this DataSet's
				// constructor adds.
				this.columnCASHPROFILEID = AddColumn("CASHPROFILEID", typeof(int), null);
				this.columnCURRENCYID = AddColumn("CURRENCYID", typeof(int), null);
				// FIRMID, PRCLEVELID and WAREHOUSEID share their names and int type with the keys
				// of FIRM, PRCLEVEL and WAREHOUSE. No relation ties them together, so matching
				// rows are found with the corresponding FindBy methods.
				this.columnFIRMID = AddColumn("FIRMID", typeof(int), null);
				this.columnPRCLEVELID = AddColumn("PRCLEVELID", typeof(int), null);
				this.columnSAREAADDR = AddColumn("SAREAADDR", typeof(string), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnSAREANAME = AddColumn("SAREANAME", typeof(string), null);
				this.columnWAREHOUSEID = AddColumn("WAREHOUSEID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Only SAREAID is unique, so several SAREA rows may carry the same FIRMID or
				// WAREHOUSEID.
				PrimaryKey = new DataColumn[] { this.columnSAREAID };
			}

			public DataColumn ASKPINCODEColumn
			{
				get { return this.columnASKPINCODE; }
			}

			public DataColumn CASHPROFILEIDColumn
			{
				get { return this.columnCASHPROFILEID; }
			}

			public DataColumn CURRENCYIDColumn
			{
				get { return this.columnCURRENCYID; }
			}

			public DataColumn FIRMIDColumn
			{
				get { return this.columnFIRMID; }
			}

			public DataColumn PRCLEVELIDColumn
			{
				get { return this.columnPRCLEVELID; }
			}

			public DataColumn SAREAADDRColumn
			{
				get { return this.columnSAREAADDR; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn SAREANAMEColumn
			{
				get { return this.columnSAREANAME; }
			}

			public DataColumn WAREHOUSEIDColumn
			{
				get { return this.columnWAREHOUSEID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public SAREARow NewSAREARow()
			{
				return (SAREARow)NewRow();
			}

			public void AddSAREARow(SAREARow row)
			{
				Rows.Add(row);
			}

			public void RemoveSAREARow(SAREARow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindBySAREAID reads only the SAREAID key. The users linked to a given SAREA row are
			/// listed in SAREASAUSER, not here.
			/// </summary>
			public SAREARow FindBySAREAID(int SAREAID)
			{
				return FindByKey(SAREAID);
			}

			protected override SAREARow CreateRow(DataRowBuilder builder)
			{
				return new SAREARow(builder);
			}
		}

		public partial class SAREARow : TypedDataRow
		{
			private SAREADataTable tableSAREA;

			internal SAREARow(DataRowBuilder builder) : base(builder)
			{
				this.tableSAREA = (SAREADataTable)Table;
			}

			public int ASKPINCODE
			{
				get { return GetValue<int>(this.tableSAREA.ASKPINCODEColumn); }
				set { SetValue(this.tableSAREA.ASKPINCODEColumn, value); }
			}

			public bool IsASKPINCODENull()
			{
				return IsNull(this.tableSAREA.ASKPINCODEColumn);
			}

			public void SetASKPINCODENull()
			{
				this[this.tableSAREA.ASKPINCODEColumn] = DBNull.Value;
			}

			public int CASHPROFILEID
			{
				get { return GetValue<int>(this.tableSAREA.CASHPROFILEIDColumn); }
				set { SetValue(this.tableSAREA.CASHPROFILEIDColumn, value); }
			}

			public bool IsCASHPROFILEIDNull()
			{
				return IsNull(this.tableSAREA.CASHPROFILEIDColumn);
			}

			public void SetCASHPROFILEIDNull()
			{
				this[this.tableSAREA.CASHPROFILEIDColumn] = DBNull.Value;
			}

			public int CURRENCYID
			{
				get { return GetValue<int>(this.tableSAREA.CURRENCYIDColumn); }
				set { SetValue(this.tableSAREA.CURRENCYIDColumn, value); }
			}

			public bool IsCURRENCYIDNull()
			{
				return IsNull(this.tableSAREA.CURRENCYIDColumn);
			}

			public void SetCURRENCYIDNull()
			{
				this[this.tableSAREA.CURRENCYIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// An SAREA row's FIRMID can be passed to FIRM.FindByFIRMID. Check IsFIRMIDNull first,
			/// because the int property cannot show DBNull.
			/// </summary>
			public int FIRMID
			{
				get { return GetValue<int>(this.tableSAREA.FIRMIDColumn); }
				set { SetValue(this.tableSAREA.FIRMIDColumn, value); }
			}

			public bool IsFIRMIDNull()
			{
				return IsNull(this.tableSAREA.FIRMIDColumn);
			}

			public void SetFIRMIDNull()
			{
				this[this.tableSAREA.FIRMIDColumn] = DBNull.Value;
			}

			public int PRCLEVELID
			{
				get { return GetValue<int>(this.tableSAREA.PRCLEVELIDColumn); }
				set { SetValue(this.tableSAREA.PRCLEVELIDColumn, value); }
			}

			public bool IsPRCLEVELIDNull()
			{
				return IsNull(this.tableSAREA.PRCLEVELIDColumn);
			}

			public void SetPRCLEVELIDNull()
			{
				this[this.tableSAREA.PRCLEVELIDColumn] = DBNull.Value;
			}

			public string SAREAADDR
			{
				get { return GetValue<string>(this.tableSAREA.SAREAADDRColumn); }
				set { SetValue(this.tableSAREA.SAREAADDRColumn, value); }
			}

			public bool IsSAREAADDRNull()
			{
				return IsNull(this.tableSAREA.SAREAADDRColumn);
			}

			public void SetSAREAADDRNull()
			{
				this[this.tableSAREA.SAREAADDRColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAREAID is the key. Setting it to a value held by another row in the table throws
			/// ConstraintException, and setting DBNull on an attached row fails.
			/// </summary>
			public int SAREAID
			{
				get { return GetValue<int>(this.tableSAREA.SAREAIDColumn); }
				set { SetValue(this.tableSAREA.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableSAREA.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableSAREA.SAREAIDColumn] = DBNull.Value;
			}

			public string SAREANAME
			{
				get { return GetValue<string>(this.tableSAREA.SAREANAMEColumn); }
				set { SetValue(this.tableSAREA.SAREANAMEColumn, value); }
			}

			public bool IsSAREANAMENull()
			{
				return IsNull(this.tableSAREA.SAREANAMEColumn);
			}

			public void SetSAREANAMENull()
			{
				this[this.tableSAREA.SAREANAMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// WAREHOUSEID here is an ordinary column, unlike in FIRMWAREHOUSE where it is half of
			/// the key.
			/// </summary>
			public int WAREHOUSEID
			{
				get { return GetValue<int>(this.tableSAREA.WAREHOUSEIDColumn); }
				set { SetValue(this.tableSAREA.WAREHOUSEIDColumn, value); }
			}

			public bool IsWAREHOUSEIDNull()
			{
				return IsNull(this.tableSAREA.WAREHOUSEIDColumn);
			}

			public void SetWAREHOUSEIDNull()
			{
				this[this.tableSAREA.WAREHOUSEIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableSAREA.DELFLAGColumn); }
				set { SetValue(this.tableSAREA.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableSAREA.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableSAREA.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableSAREA.UPDATENUMColumn); }
				set { SetValue(this.tableSAREA.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableSAREA.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableSAREA.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class SAUSERDataTable : TypedDataTable<SAUSERRow>
		{
			private DataColumn columnSAUSERID;
			private DataColumn columnSAUSERNAME;
			private DataColumn columnSAUSERPASSWORD;
			private DataColumn columnSAUSERPROFILEID;
			private DataColumn columnSAUSERDISABLED;
			private DataColumn columnUSERSAREACONTROL;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// SAUSERID is the key in the first column. SAUSERPROFILEID follows as a plain int
			/// column whose value has the same name as the key of SAUSERPROFILE.
			/// </summary>
			public SAUSERDataTable() : base("SAUSER")
			{
				this.columnSAUSERID = AddColumn("SAUSERID", typeof(int), null);
				this.columnSAUSERNAME = AddColumn("SAUSERNAME", typeof(string), null);
				this.columnSAUSERPASSWORD = AddColumn("SAUSERPASSWORD", typeof(string), null);
				this.columnSAUSERPROFILEID = AddColumn("SAUSERPROFILEID", typeof(int), null);
				// SAUSERDISABLED and USERSAREACONTROL, like DELFLAG and UPDATENUM, receive 0
				// instead of null as AddColumn's third argument.
				this.columnSAUSERDISABLED = AddColumn("SAUSERDISABLED", typeof(int), (int)0);
				this.columnUSERSAREACONTROL = AddColumn("USERSAREACONTROL", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Only SAUSERID is unique, so two users may share a SAUSERNAME; this table does
				// not reject that.
				PrimaryKey = new DataColumn[] { this.columnSAUSERID };
			}

			public DataColumn SAUSERIDColumn
			{
				get { return this.columnSAUSERID; }
			}

			public DataColumn SAUSERNAMEColumn
			{
				get { return this.columnSAUSERNAME; }
			}

			public DataColumn SAUSERPASSWORDColumn
			{
				get { return this.columnSAUSERPASSWORD; }
			}

			public DataColumn SAUSERPROFILEIDColumn
			{
				get { return this.columnSAUSERPROFILEID; }
			}

			public DataColumn SAUSERDISABLEDColumn
			{
				get { return this.columnSAUSERDISABLED; }
			}

			public DataColumn USERSAREACONTROLColumn
			{
				get { return this.columnUSERSAREACONTROL; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public SAUSERRow NewSAUSERRow()
			{
				return (SAUSERRow)NewRow();
			}

			public void AddSAUSERRow(SAUSERRow row)
			{
				Rows.Add(row);
			}

			public void RemoveSAUSERRow(SAUSERRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindBySAUSERID reads only SAUSERID. Looking up a user by SAUSERNAME needs a scan or
			/// a Select.
			/// </summary>
			public SAUSERRow FindBySAUSERID(int SAUSERID)
			{
				return FindByKey(SAUSERID);
			}

			protected override SAUSERRow CreateRow(DataRowBuilder builder)
			{
				return new SAUSERRow(builder);
			}
		}

		public partial class SAUSERRow : TypedDataRow
		{
			private SAUSERDataTable tableSAUSER;

			internal SAUSERRow(DataRowBuilder builder) : base(builder)
			{
				this.tableSAUSER = (SAUSERDataTable)Table;
			}

			public int SAUSERID
			{
				get { return GetValue<int>(this.tableSAUSER.SAUSERIDColumn); }
				set { SetValue(this.tableSAUSER.SAUSERIDColumn, value); }
			}

			public bool IsSAUSERIDNull()
			{
				return IsNull(this.tableSAUSER.SAUSERIDColumn);
			}

			public void SetSAUSERIDNull()
			{
				this[this.tableSAUSER.SAUSERIDColumn] = DBNull.Value;
			}

			public string SAUSERNAME
			{
				get { return GetValue<string>(this.tableSAUSER.SAUSERNAMEColumn); }
				set { SetValue(this.tableSAUSER.SAUSERNAMEColumn, value); }
			}

			public bool IsSAUSERNAMENull()
			{
				return IsNull(this.tableSAUSER.SAUSERNAMEColumn);
			}

			public void SetSAUSERNAMENull()
			{
				this[this.tableSAUSER.SAUSERNAMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAUSERPASSWORD is an ordinary string column, read and written through the same
			/// GetValue and SetValue calls as every other column.
			/// </summary>
			public string SAUSERPASSWORD
			{
				get { return GetValue<string>(this.tableSAUSER.SAUSERPASSWORDColumn); }
				set { SetValue(this.tableSAUSER.SAUSERPASSWORDColumn, value); }
			}

			public bool IsSAUSERPASSWORDNull()
			{
				return IsNull(this.tableSAUSER.SAUSERPASSWORDColumn);
			}

			public void SetSAUSERPASSWORDNull()
			{
				this[this.tableSAUSER.SAUSERPASSWORDColumn] = DBNull.Value;
			}

			/// <summary>
			/// A user's SAUSERPROFILEID can be passed to SAUSERPROFILE.FindBySAUSERPROFILEID, and
			/// the same value selects that profile's SAUSERPVG rows.
			/// </summary>
			public int SAUSERPROFILEID
			{
				get { return GetValue<int>(this.tableSAUSER.SAUSERPROFILEIDColumn); }
				set { SetValue(this.tableSAUSER.SAUSERPROFILEIDColumn, value); }
			}

			public bool IsSAUSERPROFILEIDNull()
			{
				return IsNull(this.tableSAUSER.SAUSERPROFILEIDColumn);
			}

			public void SetSAUSERPROFILEIDNull()
			{
				this[this.tableSAUSER.SAUSERPROFILEIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAUSERDISABLED is an int like the other flags here, and its accessor applies no
			/// conversion to or from bool.
			/// </summary>
			public int SAUSERDISABLED
			{
				get { return GetValue<int>(this.tableSAUSER.SAUSERDISABLEDColumn); }
				set { SetValue(this.tableSAUSER.SAUSERDISABLEDColumn, value); }
			}

			public bool IsSAUSERDISABLEDNull()
			{
				return IsNull(this.tableSAUSER.SAUSERDISABLEDColumn);
			}

			public void SetSAUSERDISABLEDNull()
			{
				this[this.tableSAUSER.SAUSERDISABLEDColumn] = DBNull.Value;
			}

			/// <summary>
			/// USERSAREACONTROL is read as a plain int. Which SAREA rows a user is linked to is
			/// recorded separately in SAREASAUSER.
			/// </summary>
			public int USERSAREACONTROL
			{
				get { return GetValue<int>(this.tableSAUSER.USERSAREACONTROLColumn); }
				set { SetValue(this.tableSAUSER.USERSAREACONTROLColumn, value); }
			}

			public bool IsUSERSAREACONTROLNull()
			{
				return IsNull(this.tableSAUSER.USERSAREACONTROLColumn);
			}

			public void SetUSERSAREACONTROLNull()
			{
				this[this.tableSAUSER.USERSAREACONTROLColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableSAUSER.DELFLAGColumn); }
				set { SetValue(this.tableSAUSER.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableSAUSER.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableSAUSER.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableSAUSER.UPDATENUMColumn); }
				set { SetValue(this.tableSAUSER.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableSAUSER.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableSAUSER.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class SAUSERPROFILEDataTable : TypedDataTable<SAUSERPROFILERow>
		{
			private DataColumn columnSAUSERPROFILEID;
			private DataColumn columnSAUSERPROFILENAME;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The profile table holds just its id and name, followed by the two closing columns.
			/// </summary>
			public SAUSERPROFILEDataTable() : base("SAUSERPROFILE")
			{
				this.columnSAUSERPROFILEID = AddColumn("SAUSERPROFILEID", typeof(int), null);
				this.columnSAUSERPROFILENAME = AddColumn("SAUSERPROFILENAME", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// SAUSERPROFILEID is unique here, while the same id may appear many times in
				// SAUSER and SAUSERPVG.
				PrimaryKey = new DataColumn[] { this.columnSAUSERPROFILEID };
			}

			public DataColumn SAUSERPROFILEIDColumn
			{
				get { return this.columnSAUSERPROFILEID; }
			}

			public DataColumn SAUSERPROFILENAMEColumn
			{
				get { return this.columnSAUSERPROFILENAME; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public SAUSERPROFILERow NewSAUSERPROFILERow()
			{
				return (SAUSERPROFILERow)NewRow();
			}

			public void AddSAUSERPROFILERow(SAUSERPROFILERow row)
			{
				Rows.Add(row);
			}

			public void RemoveSAUSERPROFILERow(SAUSERPROFILERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindBySAUSERPROFILEID reads only the key. The profile's SAUSERPVG rows have to be
			/// gathered from that table.
			/// </summary>
			public SAUSERPROFILERow FindBySAUSERPROFILEID(int SAUSERPROFILEID)
			{
				return FindByKey(SAUSERPROFILEID);
			}

			protected override SAUSERPROFILERow CreateRow(DataRowBuilder builder)
			{
				return new SAUSERPROFILERow(builder);
			}
		}

		public partial class SAUSERPROFILERow : TypedDataRow
		{
			private SAUSERPROFILEDataTable tableSAUSERPROFILE;

			internal SAUSERPROFILERow(DataRowBuilder builder) : base(builder)
			{
				this.tableSAUSERPROFILE = (SAUSERPROFILEDataTable)Table;
			}

			public int SAUSERPROFILEID
			{
				get { return GetValue<int>(this.tableSAUSERPROFILE.SAUSERPROFILEIDColumn); }
				set { SetValue(this.tableSAUSERPROFILE.SAUSERPROFILEIDColumn, value); }
			}

			public bool IsSAUSERPROFILEIDNull()
			{
				return IsNull(this.tableSAUSERPROFILE.SAUSERPROFILEIDColumn);
			}

			public void SetSAUSERPROFILEIDNull()
			{
				this[this.tableSAUSERPROFILE.SAUSERPROFILEIDColumn] = DBNull.Value;
			}

			public string SAUSERPROFILENAME
			{
				get { return GetValue<string>(this.tableSAUSERPROFILE.SAUSERPROFILENAMEColumn); }
				set { SetValue(this.tableSAUSERPROFILE.SAUSERPROFILENAMEColumn, value); }
			}

			public bool IsSAUSERPROFILENAMENull()
			{
				return IsNull(this.tableSAUSERPROFILE.SAUSERPROFILENAMEColumn);
			}

			public void SetSAUSERPROFILENAMENull()
			{
				this[this.tableSAUSERPROFILE.SAUSERPROFILENAMEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableSAUSERPROFILE.DELFLAGColumn); }
				set { SetValue(this.tableSAUSERPROFILE.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableSAUSERPROFILE.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableSAUSERPROFILE.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableSAUSERPROFILE.UPDATENUMColumn); }
				set { SetValue(this.tableSAUSERPROFILE.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableSAUSERPROFILE.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableSAUSERPROFILE.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class SAUSERPVGDataTable : TypedDataTable<SAUSERPVGRow>
		{
			private DataColumn columnSAUSERPROFILEID;
			private DataColumn columnSAUSERPVGKEY;
			private DataColumn columnSAUSERPVGVALUE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The key is SAUSERPROFILEID plus SAUSERPVGKEY, and SAUSERPVGVALUE holds the int for
			/// that pair. SAUSERPVGVALUE gets 0 as its third argument, as the closing columns do.
			/// </summary>
			public SAUSERPVGDataTable() : base("SAUSERPVG")
			{
				this.columnSAUSERPROFILEID = AddColumn("SAUSERPROFILEID", typeof(int), null);
				this.columnSAUSERPVGKEY = AddColumn("SAUSERPVGKEY", typeof(int), null);
				this.columnSAUSERPVGVALUE = AddColumn("SAUSERPVGVALUE", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Each profile holds at most one row per SAUSERPVGKEY. Rows (5, 12) and (5, 13)
				// can coexist, but a second (5, 12) throws ConstraintException. A merge matches
				// rows on both values.
				PrimaryKey = new DataColumn[] { this.columnSAUSERPROFILEID, this.columnSAUSERPVGKEY };
			}

			public DataColumn SAUSERPROFILEIDColumn
			{
				get { return this.columnSAUSERPROFILEID; }
			}

			public DataColumn SAUSERPVGKEYColumn
			{
				get { return this.columnSAUSERPVGKEY; }
			}

			public DataColumn SAUSERPVGVALUEColumn
			{
				get { return this.columnSAUSERPVGVALUE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public SAUSERPVGRow NewSAUSERPVGRow()
			{
				return (SAUSERPVGRow)NewRow();
			}

			public void AddSAUSERPVGRow(SAUSERPVGRow row)
			{
				Rows.Add(row);
			}

			public void RemoveSAUSERPVGRow(SAUSERPVGRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The arguments follow the PrimaryKey order, profile first and key second.
			/// FindBySAUSERPROFILEIDSAUSERPVGKEY(5, 12) looks for the row holding profile 5 and key
			/// 12.
			/// </summary>
			public SAUSERPVGRow FindBySAUSERPROFILEIDSAUSERPVGKEY(int SAUSERPROFILEID, int SAUSERPVGKEY)
			{
				return FindByKey(SAUSERPROFILEID, SAUSERPVGKEY);
			}

			protected override SAUSERPVGRow CreateRow(DataRowBuilder builder)
			{
				return new SAUSERPVGRow(builder);
			}
		}

		public partial class SAUSERPVGRow : TypedDataRow
		{
			private SAUSERPVGDataTable tableSAUSERPVG;

			internal SAUSERPVGRow(DataRowBuilder builder) : base(builder)
			{
				this.tableSAUSERPVG = (SAUSERPVGDataTable)Table;
			}

			public int SAUSERPROFILEID
			{
				get { return GetValue<int>(this.tableSAUSERPVG.SAUSERPROFILEIDColumn); }
				set { SetValue(this.tableSAUSERPVG.SAUSERPROFILEIDColumn, value); }
			}

			public bool IsSAUSERPROFILEIDNull()
			{
				return IsNull(this.tableSAUSERPVG.SAUSERPROFILEIDColumn);
			}

			public void SetSAUSERPROFILEIDNull()
			{
				this[this.tableSAUSERPVG.SAUSERPROFILEIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAUSERPVGKEY is half of the key. Changing it on an attached row fails if the profile
			/// already has a row with the new key value.
			/// </summary>
			public int SAUSERPVGKEY
			{
				get { return GetValue<int>(this.tableSAUSERPVG.SAUSERPVGKEYColumn); }
				set { SetValue(this.tableSAUSERPVG.SAUSERPVGKEYColumn, value); }
			}

			public bool IsSAUSERPVGKEYNull()
			{
				return IsNull(this.tableSAUSERPVG.SAUSERPVGKEYColumn);
			}

			public void SetSAUSERPVGKEYNull()
			{
				this[this.tableSAUSERPVG.SAUSERPVGKEYColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAUSERPVGVALUE is the only column here outside the key and the closing pair.
			/// Updating it changes no row's identity.
			/// </summary>
			public int SAUSERPVGVALUE
			{
				get { return GetValue<int>(this.tableSAUSERPVG.SAUSERPVGVALUEColumn); }
				set { SetValue(this.tableSAUSERPVG.SAUSERPVGVALUEColumn, value); }
			}

			public bool IsSAUSERPVGVALUENull()
			{
				return IsNull(this.tableSAUSERPVG.SAUSERPVGVALUEColumn);
			}

			public void SetSAUSERPVGVALUENull()
			{
				this[this.tableSAUSERPVG.SAUSERPVGVALUEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableSAUSERPVG.DELFLAGColumn); }
				set { SetValue(this.tableSAUSERPVG.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableSAUSERPVG.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableSAUSERPVG.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableSAUSERPVG.UPDATENUMColumn); }
				set { SetValue(this.tableSAUSERPVG.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableSAUSERPVG.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableSAUSERPVG.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class SAREASAUSERDataTable : TypedDataTable<SAREASAUSERRow>
		{
			private DataColumn columnSAREAID;
			private DataColumn columnSAUSERID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// SAREAID comes first and SAUSERID second, in both the columns and the key. That order
			/// is the argument order for the find method below.
			/// </summary>
			public SAREASAUSERDataTable() : base("SAREASAUSER")
			{
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnSAUSERID = AddColumn("SAUSERID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Only the pair is unique. One SAUSER may be linked to many SAREA rows and the
				// other way round, but each link appears once; neither id may be DBNull.
				PrimaryKey = new DataColumn[] { this.columnSAREAID, this.columnSAUSERID };
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn SAUSERIDColumn
			{
				get { return this.columnSAUSERID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public SAREASAUSERRow NewSAREASAUSERRow()
			{
				return (SAREASAUSERRow)NewRow();
			}

			public void AddSAREASAUSERRow(SAREASAUSERRow row)
			{
				Rows.Add(row);
			}

			public void RemoveSAREASAUSERRow(SAREASAUSERRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The arguments go to FindByKey as SAREAID first, then SAUSERID.
			/// FindBySAREAIDSAUSERID(2, 9) looks for the link between SAREA 2 and SAUSER 9, not
			/// between SAREA 9 and SAUSER 2.
			/// </summary>
			public SAREASAUSERRow FindBySAREAIDSAUSERID(int SAREAID, int SAUSERID)
			{
				return FindByKey(SAREAID, SAUSERID);
			}

			protected override SAREASAUSERRow CreateRow(DataRowBuilder builder)
			{
				return new SAREASAUSERRow(builder);
			}
		}

		public partial class SAREASAUSERRow : TypedDataRow
		{
			private SAREASAUSERDataTable tableSAREASAUSER;

			internal SAREASAUSERRow(DataRowBuilder builder) : base(builder)
			{
				this.tableSAREASAUSER = (SAREASAUSERDataTable)Table;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableSAREASAUSER.SAREAIDColumn); }
				set { SetValue(this.tableSAREASAUSER.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableSAREASAUSER.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableSAREASAUSER.SAREAIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAUSERID is the second half of the key. Changing it on an attached row makes a
			/// different link, which fails if that link already exists.
			/// </summary>
			public int SAUSERID
			{
				get { return GetValue<int>(this.tableSAREASAUSER.SAUSERIDColumn); }
				set { SetValue(this.tableSAREASAUSER.SAUSERIDColumn, value); }
			}

			public bool IsSAUSERIDNull()
			{
				return IsNull(this.tableSAREASAUSER.SAUSERIDColumn);
			}

			public void SetSAUSERIDNull()
			{
				this[this.tableSAREASAUSER.SAUSERIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableSAREASAUSER.DELFLAGColumn); }
				set { SetValue(this.tableSAREASAUSER.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableSAREASAUSER.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableSAREASAUSER.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableSAREASAUSER.UPDATENUMColumn); }
				set { SetValue(this.tableSAREASAUSER.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableSAREASAUSER.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableSAREASAUSER.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class WAREHOUSEDataTable : TypedDataTable<WAREHOUSERow>
		{
			private DataColumn columnWAREHOUSEID;
			private DataColumn columnWAREHOUSENAME;
			private DataColumn columnWAREHOUSEADDR;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// WAREHOUSEID is the key in the first column, followed by the name and the address
			/// string columns.
			/// </summary>
			public WAREHOUSEDataTable() : base("WAREHOUSE")
			{
				this.columnWAREHOUSEID = AddColumn("WAREHOUSEID", typeof(int), null);
				this.columnWAREHOUSENAME = AddColumn("WAREHOUSENAME", typeof(string), null);
				this.columnWAREHOUSEADDR = AddColumn("WAREHOUSEADDR", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// WAREHOUSEID is unique here, while SAREA and FIRMWAREHOUSE may carry the same
				// warehouse id many times.
				PrimaryKey = new DataColumn[] { this.columnWAREHOUSEID };
			}

			public DataColumn WAREHOUSEIDColumn
			{
				get { return this.columnWAREHOUSEID; }
			}

			public DataColumn WAREHOUSENAMEColumn
			{
				get { return this.columnWAREHOUSENAME; }
			}

			public DataColumn WAREHOUSEADDRColumn
			{
				get { return this.columnWAREHOUSEADDR; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public WAREHOUSERow NewWAREHOUSERow()
			{
				return (WAREHOUSERow)NewRow();
			}

			public void AddWAREHOUSERow(WAREHOUSERow row)
			{
				Rows.Add(row);
			}

			public void RemoveWAREHOUSERow(WAREHOUSERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindByWAREHOUSEID takes the value held in an SAREA row's or FIRMWAREHOUSE row's
			/// WAREHOUSEID column. It checks only this table's key.
			/// </summary>
			public WAREHOUSERow FindByWAREHOUSEID(int WAREHOUSEID)
			{
				return FindByKey(WAREHOUSEID);
			}

			protected override WAREHOUSERow CreateRow(DataRowBuilder builder)
			{
				return new WAREHOUSERow(builder);
			}
		}

		public partial class WAREHOUSERow : TypedDataRow
		{
			private WAREHOUSEDataTable tableWAREHOUSE;

			internal WAREHOUSERow(DataRowBuilder builder) : base(builder)
			{
				this.tableWAREHOUSE = (WAREHOUSEDataTable)Table;
			}

			/// <summary>
			/// WAREHOUSEID is the key. Writing a value held by another attached row throws
			/// ConstraintException.
			/// </summary>
			public int WAREHOUSEID
			{
				get { return GetValue<int>(this.tableWAREHOUSE.WAREHOUSEIDColumn); }
				set { SetValue(this.tableWAREHOUSE.WAREHOUSEIDColumn, value); }
			}

			public bool IsWAREHOUSEIDNull()
			{
				return IsNull(this.tableWAREHOUSE.WAREHOUSEIDColumn);
			}

			public void SetWAREHOUSEIDNull()
			{
				this[this.tableWAREHOUSE.WAREHOUSEIDColumn] = DBNull.Value;
			}

			public string WAREHOUSENAME
			{
				get { return GetValue<string>(this.tableWAREHOUSE.WAREHOUSENAMEColumn); }
				set { SetValue(this.tableWAREHOUSE.WAREHOUSENAMEColumn, value); }
			}

			public bool IsWAREHOUSENAMENull()
			{
				return IsNull(this.tableWAREHOUSE.WAREHOUSENAMEColumn);
			}

			public void SetWAREHOUSENAMENull()
			{
				this[this.tableWAREHOUSE.WAREHOUSENAMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// WAREHOUSEADDR is a string column. Use IsWAREHOUSEADDRNull to tell a DBNull address
			/// from one that holds text.
			/// </summary>
			public string WAREHOUSEADDR
			{
				get { return GetValue<string>(this.tableWAREHOUSE.WAREHOUSEADDRColumn); }
				set { SetValue(this.tableWAREHOUSE.WAREHOUSEADDRColumn, value); }
			}

			public bool IsWAREHOUSEADDRNull()
			{
				return IsNull(this.tableWAREHOUSE.WAREHOUSEADDRColumn);
			}

			public void SetWAREHOUSEADDRNull()
			{
				this[this.tableWAREHOUSE.WAREHOUSEADDRColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableWAREHOUSE.DELFLAGColumn); }
				set { SetValue(this.tableWAREHOUSE.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableWAREHOUSE.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableWAREHOUSE.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableWAREHOUSE.UPDATENUMColumn); }
				set { SetValue(this.tableWAREHOUSE.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableWAREHOUSE.UPDATENUMColumn);
			}

			/// <summary>
			/// As with every null setter in this DataSet, DBNull goes in through the DataRow
			/// indexer. UPDATENUM accepts it because it is not a key column.
			/// </summary>
			public void SetUPDATENUMNull()
			{
				this[this.tableWAREHOUSE.UPDATENUMColumn] = DBNull.Value;
			}
		}
	}
}

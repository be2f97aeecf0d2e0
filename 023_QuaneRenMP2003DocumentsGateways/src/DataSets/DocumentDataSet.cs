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
	public partial class DocumentDataSet : DataSet
	{
		private LOCALDOCDataTable tableLOCALDOC;
		private LOCALDOCHEADERDataTable tableLOCALDOCHEADER;
		private LOCALDOCITEMSDataTable tableLOCALDOCITEMS;
		private TASKDataTable tableTASK;
		private TASKTRANSLOGDataTable tableTASKTRANSLOG;
		private DOCREQUESTDataTable tableDOCREQUEST;
		private DOCREQUESTHEADERDataTable tableDOCREQUESTHEADER;
		private DOCREQUESTITEMSDataTable tableDOCREQUESTITEMS;
		private PROBLEMDOCDataTable tablePROBLEMDOC;

		/// <summary>
		/// Passing "DocumentDataSet" to the base sets DataSetName. The constructor builds all nine
		/// tables at once and adds them in a fixed order, so Tables[0] is LOCALDOC and Tables[8] is
		/// PROBLEMDOC; any code that reaches tables by position depends on this order. No relations
		/// or foreign-key constraints are created here, so header, item, task or problem rows are
		/// accepted whether or not a row with the same DOCID exists in another table.
		/// </summary>
		public DocumentDataSet() : base("DocumentDataSet")
		{
			this.tableLOCALDOC = new LOCALDOCDataTable();
			// Tables.Add refuses a second table with a name already in the data set, so every
			// typed table must keep the distinct name it passes to its base constructor, or
			// construction of the whole data set fails at that point.
			Tables.Add(this.tableLOCALDOC);
			this.tableLOCALDOCHEADER = new LOCALDOCHEADERDataTable();
			Tables.Add(this.tableLOCALDOCHEADER);
			this.tableLOCALDOCITEMS = new LOCALDOCITEMSDataTable();
			Tables.Add(this.tableLOCALDOCITEMS);
			this.tableTASK = new TASKDataTable();
			Tables.Add(this.tableTASK);
			this.tableTASKTRANSLOG = new TASKTRANSLOGDataTable();
			Tables.Add(this.tableTASKTRANSLOG);
			this.tableDOCREQUEST = new DOCREQUESTDataTable();
			Tables.Add(this.tableDOCREQUEST);
			this.tableDOCREQUESTHEADER = new DOCREQUESTHEADERDataTable();
			Tables.Add(this.tableDOCREQUESTHEADER);
			this.tableDOCREQUESTITEMS = new DOCREQUESTITEMSDataTable();
			Tables.Add(this.tableDOCREQUESTITEMS);
			this.tablePROBLEMDOC = new PROBLEMDOCDataTable();
			Tables.Add(this.tablePROBLEMDOC);
		}

		/// <summary>
		/// Each typed property returns the field set in the constructor and never builds a table
		/// itself, so it yields the same object that Tables holds under the name "LOCALDOC"; rows
		/// added through either path are visible through both.
		/// </summary>
		public LOCALDOCDataTable LOCALDOC
		{
			get { return this.tableLOCALDOC; }
		}

		public LOCALDOCHEADERDataTable LOCALDOCHEADER
		{
			get { return this.tableLOCALDOCHEADER; }
		}

		public LOCALDOCITEMSDataTable LOCALDOCITEMS
		{
			get { return this.tableLOCALDOCITEMS; }
		}

		public TASKDataTable TASK
		{
			get { return this.tableTASK; }
		}

		public TASKTRANSLOGDataTable TASKTRANSLOG
		{
			get { return this.tableTASKTRANSLOG; }
		}

		public DOCREQUESTDataTable DOCREQUEST
		{
			get { return this.tableDOCREQUEST; }
		}

		public DOCREQUESTHEADERDataTable DOCREQUESTHEADER
		{
			get { return this.tableDOCREQUESTHEADER; }
		}

		public DOCREQUESTITEMSDataTable DOCREQUESTITEMS
		{
			get { return this.tableDOCREQUESTITEMS; }
		}

		public PROBLEMDOCDataTable PROBLEMDOC
		{
			get { return this.tablePROBLEMDOC; }
		}

		[Serializable]
		public partial class LOCALDOCDataTable : TypedDataTable<LOCALDOCRow>
		{
			/// <summary>
			/// Column fields are filled once in the constructor and only exposed through read-only
			/// properties, so the row class can address columns by object rather than by name on
			/// every get and set.
			/// </summary>
			private DataColumn columnDOCID;
			private DataColumn columnDOCTYPE;
			private DataColumn columnDOCNUM;
			private DataColumn columnDOCDATE;
			private DataColumn columnDOCSTATUS;
			private DataColumn columnPARENTDOCID;
			private DataColumn columnSAREAID;
			private DataColumn columnBLOCKSAUSERID;
			private DataColumn columnBLOCKSTATION;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The AddColumn calls fix the column ordinals: DOCID is 0 and UPDATENUM is 10, and
			/// inserting or reordering a call shifts every later column, so code that reads columns
			/// by position would silently read a different column. The third argument is null for
			/// identifiers, text and DOCTYPE, and (int)0 for DOCSTATUS, DELFLAG and UPDATENUM.
			/// </summary>
			public LOCALDOCDataTable() : base("LOCALDOC")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnDOCTYPE = AddColumn("DOCTYPE", typeof(int), null);
				this.columnDOCNUM = AddColumn("DOCNUM", typeof(string), null);
				// DOCDATE is declared as string, not as a date type, so the table does no date
				// parsing or validation and any text is accepted; sorting or comparing on this
				// column orders characters, not points in time.
				this.columnDOCDATE = AddColumn("DOCDATE", typeof(string), null);
				this.columnDOCSTATUS = AddColumn("DOCSTATUS", typeof(int), (int)0);
				this.columnPARENTDOCID = AddColumn("PARENTDOCID", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnBLOCKSAUSERID = AddColumn("BLOCKSAUSERID", typeof(int), null);
				this.columnBLOCKSTATION = AddColumn("BLOCKSTATION", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Assigning PrimaryKey makes DOCID unique and non-nullable within this table, so
				// at most one row exists per DOCID, Rows.Add refuses a duplicate or a row whose
				// DOCID is DBNull, and FindByDOCID has a key to search on.
				PrimaryKey = new DataColumn[] { this.columnDOCID };
			}

			/// <summary>
			/// The row class reaches DOCID only through this accessor, so replacing the column
			/// object would have to keep this property in step or row reads would target a column
			/// no longer in the table.
			/// </summary>
			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn DOCTYPEColumn
			{
				get { return this.columnDOCTYPE; }
			}

			public DataColumn DOCNUMColumn
			{
				get { return this.columnDOCNUM; }
			}

			public DataColumn DOCDATEColumn
			{
				get { return this.columnDOCDATE; }
			}

			public DataColumn DOCSTATUSColumn
			{
				get { return this.columnDOCSTATUS; }
			}

			public DataColumn PARENTDOCIDColumn
			{
				get { return this.columnPARENTDOCID; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn BLOCKSAUSERIDColumn
			{
				get { return this.columnBLOCKSAUSERID; }
			}

			public DataColumn BLOCKSTATIONColumn
			{
				get { return this.columnBLOCKSTATION; }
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
			/// NewRow only creates a row with this table's columns that is not yet in Rows; it
			/// stays detached until AddLOCALDOCRow is called. The cast succeeds because rows of
			/// this table are built by the CreateRow override below.
			/// </summary>
			public LOCALDOCRow NewLOCALDOCRow()
			{
				return (LOCALDOCRow)NewRow();
			}

			/// <summary>
			/// The primary key is checked here: a row whose DOCID already exists in the table, or
			/// whose DOCID is DBNull, is refused with an exception and the table stays unchanged. A
			/// row that already belongs to a table cannot be added again either.
			/// </summary>
			public void AddLOCALDOCRow(LOCALDOCRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove takes the row out of the table entirely instead of marking it Deleted,
			/// so nothing of it remains for change tracking to report; use the row's Delete when
			/// the removal itself must still be visible afterwards.
			/// </summary>
			public void RemoveLOCALDOCRow(LOCALDOCRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The key is passed as a plain int, so a search for DBNull cannot be expressed, which
			/// matches DOCID being non-nullable under the primary key. Example: after adding rows
			/// with DOCID 10 and 11, FindByDOCID(11) yields the second row only.
			/// </summary>
			public LOCALDOCRow FindByDOCID(int DOCID)
			{
				return FindByKey(DOCID);
			}

			/// <summary>
			/// This override pairs the table with LOCALDOCRow; both the cast in NewLOCALDOCRow and
			/// the cast of Table in the row constructor rely on the row type built here matching
			/// this table class.
			/// </summary>
			protected override LOCALDOCRow CreateRow(DataRowBuilder builder)
			{
				return new LOCALDOCRow(builder);
			}
		}

		public partial class LOCALDOCRow : TypedDataRow
		{
			/// <summary>
			/// Typed table cached once in the constructor so each accessor reaches its column
			/// objects without casting Table again or looking columns up by name.
			/// </summary>
			private LOCALDOCDataTable tableLOCALDOC;

			/// <summary>
			/// The cast of Table succeeds when the builder comes from LOCALDOCDataTable.CreateRow;
			/// the constructor is internal, so code outside this assembly obtains rows through
			/// NewLOCALDOCRow instead.
			/// </summary>
			internal LOCALDOCRow(DataRowBuilder builder) : base(builder)
			{
				this.tableLOCALDOC = (LOCALDOCDataTable)Table;
			}

			/// <summary>
			/// DOCID is the key column: assigning a value already used by another row in the table
			/// is refused by the unique constraint, while assigning a new value moves the row under
			/// that key for later FindByDOCID calls.
			/// </summary>
			public int DOCID
			{
				get { return GetValue<int>(this.tableLOCALDOC.DOCIDColumn); }
				set { SetValue(this.tableLOCALDOC.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableLOCALDOC.DOCIDColumn);
			}

			/// <summary>
			/// For a row already in the table this is refused, since the primary key made DOCID
			/// non-nullable; on a row not yet added the check comes when AddLOCALDOCRow is called.
			/// </summary>
			public void SetDOCIDNull()
			{
				this[this.tableLOCALDOC.DOCIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// The property type is a non-nullable int and cannot report DBNull itself, so callers
			/// that must tell an absent DOCTYPE from a stored number call IsDOCTYPENull first.
			/// </summary>
			public int DOCTYPE
			{
				get { return GetValue<int>(this.tableLOCALDOC.DOCTYPEColumn); }
				set { SetValue(this.tableLOCALDOC.DOCTYPEColumn, value); }
			}

			public bool IsDOCTYPENull()
			{
				return IsNull(this.tableLOCALDOC.DOCTYPEColumn);
			}

			public void SetDOCTYPENull()
			{
				// DBNull is written through the row indexer rather than SetValue because the typed
				// setter only accepts int and has no way to carry DBNull.
				this[this.tableLOCALDOC.DOCTYPEColumn] = DBNull.Value;
			}

			/// <summary>
			/// DOCNUM is text rather than a number, so whatever characters are stored are kept as
			/// they are, with no numeric conversion or range check.
			/// </summary>
			public string DOCNUM
			{
				get { return GetValue<string>(this.tableLOCALDOC.DOCNUMColumn); }
				set { SetValue(this.tableLOCALDOC.DOCNUMColumn, value); }
			}

			public bool IsDOCNUMNull()
			{
				return IsNull(this.tableLOCALDOC.DOCNUMColumn);
			}

			public void SetDOCNUMNull()
			{
				this[this.tableLOCALDOC.DOCNUMColumn] = DBNull.Value;
			}

			public string DOCDATE
			{
				get { return GetValue<string>(this.tableLOCALDOC.DOCDATEColumn); }
				set { SetValue(this.tableLOCALDOC.DOCDATEColumn, value); }
			}

			public bool IsDOCDATENull()
			{
				return IsNull(this.tableLOCALDOC.DOCDATEColumn);
			}

			public void SetDOCDATENull()
			{
				this[this.tableLOCALDOC.DOCDATEColumn] = DBNull.Value;
			}

			/// <summary>
			/// DOCSTATUS is a plain int here; the row class attaches no meaning to its values, so
			/// every status test is an integer comparison made by the caller.
			/// </summary>
			public int DOCSTATUS
			{
				get { return GetValue<int>(this.tableLOCALDOC.DOCSTATUSColumn); }
				set { SetValue(this.tableLOCALDOC.DOCSTATUSColumn, value); }
			}

			public bool IsDOCSTATUSNull()
			{
				return IsNull(this.tableLOCALDOC.DOCSTATUSColumn);
			}

			public void SetDOCSTATUSNull()
			{
				this[this.tableLOCALDOC.DOCSTATUSColumn] = DBNull.Value;
			}

			public int PARENTDOCID
			{
				get { return GetValue<int>(this.tableLOCALDOC.PARENTDOCIDColumn); }
				set { SetValue(this.tableLOCALDOC.PARENTDOCIDColumn, value); }
			}

			public bool IsPARENTDOCIDNull()
			{
				return IsNull(this.tableLOCALDOC.PARENTDOCIDColumn);
			}

			public void SetPARENTDOCIDNull()
			{
				this[this.tableLOCALDOC.PARENTDOCIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// SAREAID is an ordinary column in LOCALDOC, not part of the key, so two rows with
			/// different DOCID may share a SAREAID and the table does not check it against any
			/// other table.
			/// </summary>
			public int SAREAID
			{
				get { return GetValue<int>(this.tableLOCALDOC.SAREAIDColumn); }
				set { SetValue(this.tableLOCALDOC.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableLOCALDOC.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableLOCALDOC.SAREAIDColumn] = DBNull.Value;
			}

			public int BLOCKSAUSERID
			{
				get { return GetValue<int>(this.tableLOCALDOC.BLOCKSAUSERIDColumn); }
				set { SetValue(this.tableLOCALDOC.BLOCKSAUSERIDColumn, value); }
			}

			public bool IsBLOCKSAUSERIDNull()
			{
				return IsNull(this.tableLOCALDOC.BLOCKSAUSERIDColumn);
			}

			public void SetBLOCKSAUSERIDNull()
			{
				this[this.tableLOCALDOC.BLOCKSAUSERIDColumn] = DBNull.Value;
			}

			public string BLOCKSTATION
			{
				get { return GetValue<string>(this.tableLOCALDOC.BLOCKSTATIONColumn); }
				set { SetValue(this.tableLOCALDOC.BLOCKSTATIONColumn, value); }
			}

			public bool IsBLOCKSTATIONNull()
			{
				return IsNull(this.tableLOCALDOC.BLOCKSTATIONColumn);
			}

			public void SetBLOCKSTATIONNull()
			{
				this[this.tableLOCALDOC.BLOCKSTATIONColumn] = DBNull.Value;
			}

			/// <summary>
			/// DELFLAG only stores an int; setting it leaves the row in the table and in
			/// FindByDOCID results, unlike RemoveLOCALDOCRow, which takes the row out.
			/// </summary>
			public int DELFLAG
			{
				get { return GetValue<int>(this.tableLOCALDOC.DELFLAGColumn); }
				set { SetValue(this.tableLOCALDOC.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableLOCALDOC.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableLOCALDOC.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableLOCALDOC.UPDATENUMColumn); }
				set { SetValue(this.tableLOCALDOC.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableLOCALDOC.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableLOCALDOC.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class LOCALDOCHEADERDataTable : TypedDataTable<LOCALDOCHEADERRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnFIELDKEY;
			private DataColumn columnFIELDVALUE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The key is composite, DOCID then FIELDKEY, so one document may carry many header
			/// rows, one per field key. Example: rows (42, 1) and (42, 2) coexist, while adding a
			/// second row (42, 1) is refused.
			/// </summary>
			public LOCALDOCHEADERDataTable() : base("LOCALDOCHEADER")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnFIELDKEY = AddColumn("FIELDKEY", typeof(int), null);
				// FIELDVALUE is text for every FIELDKEY, so a header field holding a number is
				// stored and read as a string and must be converted by the caller.
				this.columnFIELDVALUE = AddColumn("FIELDVALUE", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key array's order, DOCID first and FIELDKEY second, is the order in which
				// FindByDOCIDFIELDKEY must pass its values.
				PrimaryKey = new DataColumn[] { this.columnDOCID, this.columnFIELDKEY };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn FIELDKEYColumn
			{
				get { return this.columnFIELDKEY; }
			}

			public DataColumn FIELDVALUEColumn
			{
				get { return this.columnFIELDVALUE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public LOCALDOCHEADERRow NewLOCALDOCHEADERRow()
			{
				return (LOCALDOCHEADERRow)NewRow();
			}

			public void AddLOCALDOCHEADERRow(LOCALDOCHEADERRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Like the other Remove methods, this drops the row at once instead of marking it
			/// Deleted, so no record of the header row stays in the table.
			/// </summary>
			public void RemoveLOCALDOCHEADERRow(LOCALDOCHEADERRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Values are passed in PrimaryKey order. Example: with a row (42, 1) in the table,
			/// FindByDOCIDFIELDKEY(42, 1) yields it, while FindByDOCIDFIELDKEY(1, 42) searches for
			/// document 1 with field key 42 and does not.
			/// </summary>
			public LOCALDOCHEADERRow FindByDOCIDFIELDKEY(int DOCID, int FIELDKEY)
			{
				return FindByKey(DOCID, FIELDKEY);
			}

			protected override LOCALDOCHEADERRow CreateRow(DataRowBuilder builder)
			{
				return new LOCALDOCHEADERRow(builder);
			}
		}

		public partial class LOCALDOCHEADERRow : TypedDataRow
		{
			private LOCALDOCHEADERDataTable tableLOCALDOCHEADER;

			internal LOCALDOCHEADERRow(DataRowBuilder builder) : base(builder)
			{
				// Same caching as the other row classes; the cast relies on this row having been
				// built by LOCALDOCHEADERDataTable.CreateRow.
				this.tableLOCALDOCHEADER = (LOCALDOCHEADERDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableLOCALDOCHEADER.DOCIDColumn); }
				set { SetValue(this.tableLOCALDOCHEADER.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableLOCALDOCHEADER.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				// DOCID is part of the composite key and so non-nullable; for a row in the table
				// this assignment is refused.
				this[this.tableLOCALDOCHEADER.DOCIDColumn] = DBNull.Value;
			}

			public int FIELDKEY
			{
				get { return GetValue<int>(this.tableLOCALDOCHEADER.FIELDKEYColumn); }
				set { SetValue(this.tableLOCALDOCHEADER.FIELDKEYColumn, value); }
			}

			public bool IsFIELDKEYNull()
			{
				return IsNull(this.tableLOCALDOCHEADER.FIELDKEYColumn);
			}

			public void SetFIELDKEYNull()
			{
				this[this.tableLOCALDOCHEADER.FIELDKEYColumn] = DBNull.Value;
			}

			/// <summary>
			/// Values come back exactly as stored as strings; no conversion based on FIELDKEY
			/// happens in this class.
			/// </summary>
			public string FIELDVALUE
			{
				get { return GetValue<string>(this.tableLOCALDOCHEADER.FIELDVALUEColumn); }
				set { SetValue(this.tableLOCALDOCHEADER.FIELDVALUEColumn, value); }
			}

			public bool IsFIELDVALUENull()
			{
				return IsNull(this.tableLOCALDOCHEADER.FIELDVALUEColumn);
			}

			public void SetFIELDVALUENull()
			{
				this[this.tableLOCALDOCHEADER.FIELDVALUEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableLOCALDOCHEADER.DELFLAGColumn); }
				set { SetValue(this.tableLOCALDOCHEADER.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableLOCALDOCHEADER.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableLOCALDOCHEADER.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableLOCALDOCHEADER.UPDATENUMColumn); }
				set { SetValue(this.tableLOCALDOCHEADER.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableLOCALDOCHEADER.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableLOCALDOCHEADER.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class LOCALDOCITEMSDataTable : TypedDataTable<LOCALDOCITEMSRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnITEMNUM;
			private DataColumn columnARTID;
			private DataColumn columnARTCODE;
			private DataColumn columnARTNAME;
			private DataColumn columnBARCODE;
			private DataColumn columnPACKID;
			private DataColumn columnPACKNAME;
			private DataColumn columnUNITID;
			private DataColumn columnUNITNAME;
			private DataColumn columnQUANTITY;
			private DataColumn columnRESTQUANTITY;
			private DataColumn columnPRICE;
			private DataColumn columnPRICEVAT;
			private DataColumn columnITEMSUM;
			private DataColumn columnITEMSUMVAT;
			private DataColumn columnITEMSUMTOTAL;
			private DataColumn columnITEMSUMTOTALVAT;
			private DataColumn columnDISCOUNTSUM;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Keyed on DOCID and ITEMNUM, so item numbers repeat across documents: item 1 of
			/// document 42 and item 1 of document 43 are separate rows, while a second item 1 for
			/// document 42 is refused. QUANTITY and all price, sum and discount columns get (int)0,
			/// but RESTQUANTITY gets null like the identifier and name columns.
			/// </summary>
			public LOCALDOCITEMSDataTable() : base("LOCALDOCITEMS")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnITEMNUM = AddColumn("ITEMNUM", typeof(int), null);
				this.columnARTID = AddColumn("ARTID", typeof(int), null);
				// ARTCODE is an int column whereas BARCODE below is a string, so article codes
				// must fit int range while barcodes keep any text.
				this.columnARTCODE = AddColumn("ARTCODE", typeof(int), null);
				this.columnARTNAME = AddColumn("ARTNAME", typeof(string), null);
				this.columnBARCODE = AddColumn("BARCODE", typeof(string), null);
				this.columnPACKID = AddColumn("PACKID", typeof(int), null);
				this.columnPACKNAME = AddColumn("PACKNAME", typeof(string), null);
				this.columnUNITID = AddColumn("UNITID", typeof(int), null);
				this.columnUNITNAME = AddColumn("UNITNAME", typeof(string), null);
				this.columnQUANTITY = AddColumn("QUANTITY", typeof(int), (int)0);
				this.columnRESTQUANTITY = AddColumn("RESTQUANTITY", typeof(int), null);
				// Prices, sums and the discount are int columns and their typed setters take int,
				// so a caller holding a fractional amount must convert it before assigning; the
				// table cannot hold a fraction.
				this.columnPRICE = AddColumn("PRICE", typeof(int), (int)0);
				this.columnPRICEVAT = AddColumn("PRICEVAT", typeof(int), (int)0);
				this.columnITEMSUM = AddColumn("ITEMSUM", typeof(int), (int)0);
				this.columnITEMSUMVAT = AddColumn("ITEMSUMVAT", typeof(int), (int)0);
				// Nothing here derives one amount from another: ITEMSUM is not computed from
				// QUANTITY and PRICE, nor ITEMSUMTOTAL from ITEMSUM and DISCOUNTSUM. Example:
				// QUANTITY 3, PRICE 100 and ITEMSUM 250 are accepted as set.
				this.columnITEMSUMTOTAL = AddColumn("ITEMSUMTOTAL", typeof(int), (int)0);
				this.columnITEMSUMTOTALVAT = AddColumn("ITEMSUMTOTALVAT", typeof(int), (int)0);
				this.columnDISCOUNTSUM = AddColumn("DISCOUNTSUM", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key order, DOCID then ITEMNUM, is the argument order of FindByDOCIDITEMNUM.
				PrimaryKey = new DataColumn[] { this.columnDOCID, this.columnITEMNUM };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn ITEMNUMColumn
			{
				get { return this.columnITEMNUM; }
			}

			public DataColumn ARTIDColumn
			{
				get { return this.columnARTID; }
			}

			public DataColumn ARTCODEColumn
			{
				get { return this.columnARTCODE; }
			}

			public DataColumn ARTNAMEColumn
			{
				get { return this.columnARTNAME; }
			}

			public DataColumn BARCODEColumn
			{
				get { return this.columnBARCODE; }
			}

			public DataColumn PACKIDColumn
			{
				get { return this.columnPACKID; }
			}

			public DataColumn PACKNAMEColumn
			{
				get { return this.columnPACKNAME; }
			}

			public DataColumn UNITIDColumn
			{
				get { return this.columnUNITID; }
			}

			public DataColumn UNITNAMEColumn
			{
				get { return this.columnUNITNAME; }
			}

			public DataColumn QUANTITYColumn
			{
				get { return this.columnQUANTITY; }
			}

			public DataColumn RESTQUANTITYColumn
			{
				get { return this.columnRESTQUANTITY; }
			}

			public DataColumn PRICEColumn
			{
				get { return this.columnPRICE; }
			}

			public DataColumn PRICEVATColumn
			{
				get { return this.columnPRICEVAT; }
			}

			public DataColumn ITEMSUMColumn
			{
				get { return this.columnITEMSUM; }
			}

			public DataColumn ITEMSUMVATColumn
			{
				get { return this.columnITEMSUMVAT; }
			}

			public DataColumn ITEMSUMTOTALColumn
			{
				get { return this.columnITEMSUMTOTAL; }
			}

			public DataColumn ITEMSUMTOTALVATColumn
			{
				get { return this.columnITEMSUMTOTALVAT; }
			}

			public DataColumn DISCOUNTSUMColumn
			{
				get { return this.columnDISCOUNTSUM; }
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
			/// Returns a detached item row; it is not counted in Rows until AddLOCALDOCITEMSRow
			/// succeeds.
			/// </summary>
			public LOCALDOCITEMSRow NewLOCALDOCITEMSRow()
			{
				return (LOCALDOCITEMSRow)NewRow();
			}

			/// <summary>
			/// Refused when the (DOCID, ITEMNUM) pair is already present or either part is DBNull;
			/// the table is left unchanged on refusal.
			/// </summary>
			public void AddLOCALDOCITEMSRow(LOCALDOCITEMSRow row)
			{
				Rows.Add(row);
			}

			public void RemoveLOCALDOCITEMSRow(LOCALDOCITEMSRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Example: with items (42, 1) and (42, 2) present, FindByDOCIDITEMNUM(42, 2) yields
			/// the second line; no call returns all lines of document 42 at once.
			/// </summary>
			public LOCALDOCITEMSRow FindByDOCIDITEMNUM(int DOCID, int ITEMNUM)
			{
				return FindByKey(DOCID, ITEMNUM);
			}

			protected override LOCALDOCITEMSRow CreateRow(DataRowBuilder builder)
			{
				return new LOCALDOCITEMSRow(builder);
			}
		}

		public partial class LOCALDOCITEMSRow : TypedDataRow
		{
			private LOCALDOCITEMSDataTable tableLOCALDOCITEMS;

			internal LOCALDOCITEMSRow(DataRowBuilder builder) : base(builder)
			{
				// Caches the typed table for the many column accessors below; the cast holds for
				// rows built by LOCALDOCITEMSDataTable.CreateRow.
				this.tableLOCALDOCITEMS = (LOCALDOCITEMSDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.DOCIDColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tableLOCALDOCITEMS.DOCIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// ITEMNUM is half of the key, so changing it on an attached row to a number the same
			/// document already uses is refused by the unique constraint.
			/// </summary>
			public int ITEMNUM
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ITEMNUMColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ITEMNUMColumn, value); }
			}

			public bool IsITEMNUMNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ITEMNUMColumn);
			}

			public void SetITEMNUMNull()
			{
				this[this.tableLOCALDOCITEMS.ITEMNUMColumn] = DBNull.Value;
			}

			public int ARTID
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ARTIDColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ARTIDColumn, value); }
			}

			public bool IsARTIDNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ARTIDColumn);
			}

			public void SetARTIDNull()
			{
				this[this.tableLOCALDOCITEMS.ARTIDColumn] = DBNull.Value;
			}

			public int ARTCODE
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ARTCODEColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ARTCODEColumn, value); }
			}

			public bool IsARTCODENull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ARTCODEColumn);
			}

			public void SetARTCODENull()
			{
				this[this.tableLOCALDOCITEMS.ARTCODEColumn] = DBNull.Value;
			}

			public string ARTNAME
			{
				get { return GetValue<string>(this.tableLOCALDOCITEMS.ARTNAMEColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ARTNAMEColumn, value); }
			}

			public bool IsARTNAMENull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ARTNAMEColumn);
			}

			public void SetARTNAMENull()
			{
				this[this.tableLOCALDOCITEMS.ARTNAMEColumn] = DBNull.Value;
			}

			public string BARCODE
			{
				get { return GetValue<string>(this.tableLOCALDOCITEMS.BARCODEColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.BARCODEColumn, value); }
			}

			public bool IsBARCODENull()
			{
				return IsNull(this.tableLOCALDOCITEMS.BARCODEColumn);
			}

			public void SetBARCODENull()
			{
				this[this.tableLOCALDOCITEMS.BARCODEColumn] = DBNull.Value;
			}

			public int PACKID
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.PACKIDColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.PACKIDColumn, value); }
			}

			public bool IsPACKIDNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.PACKIDColumn);
			}

			public void SetPACKIDNull()
			{
				this[this.tableLOCALDOCITEMS.PACKIDColumn] = DBNull.Value;
			}

			public string PACKNAME
			{
				get { return GetValue<string>(this.tableLOCALDOCITEMS.PACKNAMEColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.PACKNAMEColumn, value); }
			}

			public bool IsPACKNAMENull()
			{
				return IsNull(this.tableLOCALDOCITEMS.PACKNAMEColumn);
			}

			public void SetPACKNAMENull()
			{
				this[this.tableLOCALDOCITEMS.PACKNAMEColumn] = DBNull.Value;
			}

			public int UNITID
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.UNITIDColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.UNITIDColumn, value); }
			}

			public bool IsUNITIDNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.UNITIDColumn);
			}

			public void SetUNITIDNull()
			{
				this[this.tableLOCALDOCITEMS.UNITIDColumn] = DBNull.Value;
			}

			public string UNITNAME
			{
				get { return GetValue<string>(this.tableLOCALDOCITEMS.UNITNAMEColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.UNITNAMEColumn, value); }
			}

			public bool IsUNITNAMENull()
			{
				return IsNull(this.tableLOCALDOCITEMS.UNITNAMEColumn);
			}

			public void SetUNITNAMENull()
			{
				this[this.tableLOCALDOCITEMS.UNITNAMEColumn] = DBNull.Value;
			}

			public int QUANTITY
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.QUANTITYColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.QUANTITYColumn, value); }
			}

			public bool IsQUANTITYNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.QUANTITYColumn);
			}

			public void SetQUANTITYNull()
			{
				this[this.tableLOCALDOCITEMS.QUANTITYColumn] = DBNull.Value;
			}

			/// <summary>
			/// RESTQUANTITY is the one amount column created with null rather than (int)0, so test
			/// IsRESTQUANTITYNull before reading it when the value may be absent, since the int
			/// property cannot show DBNull.
			/// </summary>
			public int RESTQUANTITY
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.RESTQUANTITYColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.RESTQUANTITYColumn, value); }
			}

			public bool IsRESTQUANTITYNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.RESTQUANTITYColumn);
			}

			public void SetRESTQUANTITYNull()
			{
				this[this.tableLOCALDOCITEMS.RESTQUANTITYColumn] = DBNull.Value;
			}

			public int PRICE
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.PRICEColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.PRICEColumn, value); }
			}

			public bool IsPRICENull()
			{
				return IsNull(this.tableLOCALDOCITEMS.PRICEColumn);
			}

			public void SetPRICENull()
			{
				this[this.tableLOCALDOCITEMS.PRICEColumn] = DBNull.Value;
			}

			public int PRICEVAT
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.PRICEVATColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.PRICEVATColumn, value); }
			}

			public bool IsPRICEVATNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.PRICEVATColumn);
			}

			public void SetPRICEVATNull()
			{
				this[this.tableLOCALDOCITEMS.PRICEVATColumn] = DBNull.Value;
			}

			/// <summary>
			/// ITEMSUM holds whatever int the caller sets; callers summing several lines into it
			/// work within int range, and the table does no overflow check of its own.
			/// </summary>
			public int ITEMSUM
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ITEMSUMColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ITEMSUMColumn, value); }
			}

			public bool IsITEMSUMNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ITEMSUMColumn);
			}

			public void SetITEMSUMNull()
			{
				this[this.tableLOCALDOCITEMS.ITEMSUMColumn] = DBNull.Value;
			}

			public int ITEMSUMVAT
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ITEMSUMVATColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ITEMSUMVATColumn, value); }
			}

			public bool IsITEMSUMVATNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ITEMSUMVATColumn);
			}

			public void SetITEMSUMVATNull()
			{
				this[this.tableLOCALDOCITEMS.ITEMSUMVATColumn] = DBNull.Value;
			}

			public int ITEMSUMTOTAL
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ITEMSUMTOTALColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ITEMSUMTOTALColumn, value); }
			}

			public bool IsITEMSUMTOTALNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ITEMSUMTOTALColumn);
			}

			public void SetITEMSUMTOTALNull()
			{
				this[this.tableLOCALDOCITEMS.ITEMSUMTOTALColumn] = DBNull.Value;
			}

			public int ITEMSUMTOTALVAT
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.ITEMSUMTOTALVATColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.ITEMSUMTOTALVATColumn, value); }
			}

			public bool IsITEMSUMTOTALVATNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.ITEMSUMTOTALVATColumn);
			}

			public void SetITEMSUMTOTALVATNull()
			{
				this[this.tableLOCALDOCITEMS.ITEMSUMTOTALVATColumn] = DBNull.Value;
			}

			/// <summary>
			/// DISCOUNTSUM is stored beside the sums but is not applied to them by this class; any
			/// relation between it and ITEMSUMTOTAL is kept by the code that fills the row.
			/// </summary>
			public int DISCOUNTSUM
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.DISCOUNTSUMColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.DISCOUNTSUMColumn, value); }
			}

			public bool IsDISCOUNTSUMNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.DISCOUNTSUMColumn);
			}

			public void SetDISCOUNTSUMNull()
			{
				this[this.tableLOCALDOCITEMS.DISCOUNTSUMColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.DELFLAGColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableLOCALDOCITEMS.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableLOCALDOCITEMS.UPDATENUMColumn); }
				set { SetValue(this.tableLOCALDOCITEMS.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableLOCALDOCITEMS.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableLOCALDOCITEMS.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class TASKDataTable : TypedDataTable<TASKRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnTASKUSERID;
			private DataColumn columnTASKSTATUS;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Keyed on DOCID alone, so at most one TASK row exists per document, unlike the header
			/// and item tables. TASKUSERID gets null as its third argument, while TASKSTATUS,
			/// DELFLAG and UPDATENUM get (int)0.
			/// </summary>
			public TASKDataTable() : base("TASK")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnTASKUSERID = AddColumn("TASKUSERID", typeof(int), null);
				this.columnTASKSTATUS = AddColumn("TASKSTATUS", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				PrimaryKey = new DataColumn[] { this.columnDOCID };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn TASKUSERIDColumn
			{
				get { return this.columnTASKUSERID; }
			}

			public DataColumn TASKSTATUSColumn
			{
				get { return this.columnTASKSTATUS; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public TASKRow NewTASKRow()
			{
				return (TASKRow)NewRow();
			}

			public void AddTASKRow(TASKRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Drops the task row outright rather than marking it Deleted.
			/// </summary>
			public void RemoveTASKRow(TASKRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Example: with task rows for DOCID 5 and 6, FindByDOCID(6) yields the second; a
			/// second row for DOCID 6 could never have been added.
			/// </summary>
			public TASKRow FindByDOCID(int DOCID)
			{
				return FindByKey(DOCID);
			}

			protected override TASKRow CreateRow(DataRowBuilder builder)
			{
				return new TASKRow(builder);
			}
		}

		public partial class TASKRow : TypedDataRow
		{
			private TASKDataTable tableTASK;

			internal TASKRow(DataRowBuilder builder) : base(builder)
			{
				// The cast relies on the row being built by TASKDataTable.CreateRow.
				this.tableTASK = (TASKDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableTASK.DOCIDColumn); }
				set { SetValue(this.tableTASK.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableTASK.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tableTASK.DOCIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// TASKUSERID is not part of the key, so several tasks may name the same user;
			/// IsTASKUSERIDNull tells whether a user is set at all.
			/// </summary>
			public int TASKUSERID
			{
				get { return GetValue<int>(this.tableTASK.TASKUSERIDColumn); }
				set { SetValue(this.tableTASK.TASKUSERIDColumn, value); }
			}

			public bool IsTASKUSERIDNull()
			{
				return IsNull(this.tableTASK.TASKUSERIDColumn);
			}

			public void SetTASKUSERIDNull()
			{
				this[this.tableTASK.TASKUSERIDColumn] = DBNull.Value;
			}

			public int TASKSTATUS
			{
				get { return GetValue<int>(this.tableTASK.TASKSTATUSColumn); }
				set { SetValue(this.tableTASK.TASKSTATUSColumn, value); }
			}

			public bool IsTASKSTATUSNull()
			{
				return IsNull(this.tableTASK.TASKSTATUSColumn);
			}

			public void SetTASKSTATUSNull()
			{
				this[this.tableTASK.TASKSTATUSColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableTASK.DELFLAGColumn); }
				set { SetValue(this.tableTASK.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableTASK.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableTASK.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableTASK.UPDATENUMColumn); }
				set { SetValue(this.tableTASK.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableTASK.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableTASK.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class TASKTRANSLOGDataTable : TypedDataTable<TASKTRANSLOGRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnSYNCSTATUS;
			private DataColumn columnISMODIFIED;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Also keyed on DOCID alone, so each document has at most one log row here and an
			/// update must change that row rather than add another. SYNCSTATUS and ISMODIFIED are
			/// int columns, not bool, and both get (int)0 as their third argument.
			/// </summary>
			public TASKTRANSLOGDataTable() : base("TASKTRANSLOG")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnSYNCSTATUS = AddColumn("SYNCSTATUS", typeof(int), (int)0);
				this.columnISMODIFIED = AddColumn("ISMODIFIED", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				PrimaryKey = new DataColumn[] { this.columnDOCID };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn SYNCSTATUSColumn
			{
				get { return this.columnSYNCSTATUS; }
			}

			public DataColumn ISMODIFIEDColumn
			{
				get { return this.columnISMODIFIED; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public TASKTRANSLOGRow NewTASKTRANSLOGRow()
			{
				return (TASKTRANSLOGRow)NewRow();
			}

			public void AddTASKTRANSLOGRow(TASKTRANSLOGRow row)
			{
				Rows.Add(row);
			}

			public void RemoveTASKTRANSLOGRow(TASKTRANSLOGRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Finds the single log row of a document; the int parameter matches the non-nullable
			/// key.
			/// </summary>
			public TASKTRANSLOGRow FindByDOCID(int DOCID)
			{
				return FindByKey(DOCID);
			}

			protected override TASKTRANSLOGRow CreateRow(DataRowBuilder builder)
			{
				return new TASKTRANSLOGRow(builder);
			}
		}

		public partial class TASKTRANSLOGRow : TypedDataRow
		{
			private TASKTRANSLOGDataTable tableTASKTRANSLOG;

			internal TASKTRANSLOGRow(DataRowBuilder builder) : base(builder)
			{
				// The cast relies on the row being built by TASKTRANSLOGDataTable.CreateRow.
				this.tableTASKTRANSLOG = (TASKTRANSLOGDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableTASKTRANSLOG.DOCIDColumn); }
				set { SetValue(this.tableTASKTRANSLOG.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableTASKTRANSLOG.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tableTASKTRANSLOG.DOCIDColumn] = DBNull.Value;
			}

			public int SYNCSTATUS
			{
				get { return GetValue<int>(this.tableTASKTRANSLOG.SYNCSTATUSColumn); }
				set { SetValue(this.tableTASKTRANSLOG.SYNCSTATUSColumn, value); }
			}

			public bool IsSYNCSTATUSNull()
			{
				return IsNull(this.tableTASKTRANSLOG.SYNCSTATUSColumn);
			}

			public void SetSYNCSTATUSNull()
			{
				this[this.tableTASKTRANSLOG.SYNCSTATUSColumn] = DBNull.Value;
			}

			/// <summary>
			/// ISMODIFIED is an int, so a test is an integer comparison such as against 0; it
			/// cannot be used directly as a bool condition.
			/// </summary>
			public int ISMODIFIED
			{
				get { return GetValue<int>(this.tableTASKTRANSLOG.ISMODIFIEDColumn); }
				set { SetValue(this.tableTASKTRANSLOG.ISMODIFIEDColumn, value); }
			}

			public bool IsISMODIFIEDNull()
			{
				return IsNull(this.tableTASKTRANSLOG.ISMODIFIEDColumn);
			}

			public void SetISMODIFIEDNull()
			{
				this[this.tableTASKTRANSLOG.ISMODIFIEDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableTASKTRANSLOG.DELFLAGColumn); }
				set { SetValue(this.tableTASKTRANSLOG.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableTASKTRANSLOG.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableTASKTRANSLOG.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableTASKTRANSLOG.UPDATENUMColumn); }
				set { SetValue(this.tableTASKTRANSLOG.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableTASKTRANSLOG.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableTASKTRANSLOG.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DOCREQUESTDataTable : TypedDataTable<DOCREQUESTRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnSAREAID;
			private DataColumn columnDOCTYPE;
			private DataColumn columnDOCNUM;
			private DataColumn columnDOCDATE;
			private DataColumn columnDOCSTATUS;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Keyed on DOCID and SAREAID, unlike LOCALDOC keyed on DOCID alone, so the same DOCID
			/// may appear once per SAREAID. Example: rows (7, 1) and (7, 2) coexist; adding a
			/// second (7, 1) is refused.
			/// </summary>
			public DOCREQUESTDataTable() : base("DOCREQUEST")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnDOCTYPE = AddColumn("DOCTYPE", typeof(int), null);
				this.columnDOCNUM = AddColumn("DOCNUM", typeof(string), null);
				this.columnDOCDATE = AddColumn("DOCDATE", typeof(string), null);
				this.columnDOCSTATUS = AddColumn("DOCSTATUS", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key order, DOCID then SAREAID, is the argument order FindByDOCIDSAREAID
				// uses.
				PrimaryKey = new DataColumn[] { this.columnDOCID, this.columnSAREAID };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn DOCTYPEColumn
			{
				get { return this.columnDOCTYPE; }
			}

			public DataColumn DOCNUMColumn
			{
				get { return this.columnDOCNUM; }
			}

			public DataColumn DOCDATEColumn
			{
				get { return this.columnDOCDATE; }
			}

			public DataColumn DOCSTATUSColumn
			{
				get { return this.columnDOCSTATUS; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public DOCREQUESTRow NewDOCREQUESTRow()
			{
				return (DOCREQUESTRow)NewRow();
			}

			public void AddDOCREQUESTRow(DOCREQUESTRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDOCREQUESTRow(DOCREQUESTRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Both key parts are needed: FindByDOCIDSAREAID(7, 1) yields only the row for SAREAID
			/// 1, even when DOCID 7 also exists under SAREAID 2.
			/// </summary>
			public DOCREQUESTRow FindByDOCIDSAREAID(int DOCID, int SAREAID)
			{
				return FindByKey(DOCID, SAREAID);
			}

			protected override DOCREQUESTRow CreateRow(DataRowBuilder builder)
			{
				return new DOCREQUESTRow(builder);
			}
		}

		public partial class DOCREQUESTRow : TypedDataRow
		{
			private DOCREQUESTDataTable tableDOCREQUEST;

			internal DOCREQUESTRow(DataRowBuilder builder) : base(builder)
			{
				// The cast relies on the row being built by DOCREQUESTDataTable.CreateRow.
				this.tableDOCREQUEST = (DOCREQUESTDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableDOCREQUEST.DOCIDColumn); }
				set { SetValue(this.tableDOCREQUEST.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableDOCREQUEST.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tableDOCREQUEST.DOCIDColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableDOCREQUEST.SAREAIDColumn); }
				set { SetValue(this.tableDOCREQUEST.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableDOCREQUEST.SAREAIDColumn);
			}

			/// <summary>
			/// SAREAID is part of the key here, so this is refused for a row in the table, unlike
			/// the same call on LOCALDOC rows, where SAREAID is an ordinary nullable column.
			/// </summary>
			public void SetSAREAIDNull()
			{
				this[this.tableDOCREQUEST.SAREAIDColumn] = DBNull.Value;
			}

			public int DOCTYPE
			{
				get { return GetValue<int>(this.tableDOCREQUEST.DOCTYPEColumn); }
				set { SetValue(this.tableDOCREQUEST.DOCTYPEColumn, value); }
			}

			public bool IsDOCTYPENull()
			{
				return IsNull(this.tableDOCREQUEST.DOCTYPEColumn);
			}

			public void SetDOCTYPENull()
			{
				this[this.tableDOCREQUEST.DOCTYPEColumn] = DBNull.Value;
			}

			public string DOCNUM
			{
				get { return GetValue<string>(this.tableDOCREQUEST.DOCNUMColumn); }
				set { SetValue(this.tableDOCREQUEST.DOCNUMColumn, value); }
			}

			public bool IsDOCNUMNull()
			{
				return IsNull(this.tableDOCREQUEST.DOCNUMColumn);
			}

			public void SetDOCNUMNull()
			{
				this[this.tableDOCREQUEST.DOCNUMColumn] = DBNull.Value;
			}

			/// <summary>
			/// DOCDATE is text here as in LOCALDOC; the table neither parses nor checks it.
			/// </summary>
			public string DOCDATE
			{
				get { return GetValue<string>(this.tableDOCREQUEST.DOCDATEColumn); }
				set { SetValue(this.tableDOCREQUEST.DOCDATEColumn, value); }
			}

			public bool IsDOCDATENull()
			{
				return IsNull(this.tableDOCREQUEST.DOCDATEColumn);
			}

			public void SetDOCDATENull()
			{
				this[this.tableDOCREQUEST.DOCDATEColumn] = DBNull.Value;
			}

			public int DOCSTATUS
			{
				get { return GetValue<int>(this.tableDOCREQUEST.DOCSTATUSColumn); }
				set { SetValue(this.tableDOCREQUEST.DOCSTATUSColumn, value); }
			}

			public bool IsDOCSTATUSNull()
			{
				return IsNull(this.tableDOCREQUEST.DOCSTATUSColumn);
			}

			public void SetDOCSTATUSNull()
			{
				this[this.tableDOCREQUEST.DOCSTATUSColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableDOCREQUEST.DELFLAGColumn); }
				set { SetValue(this.tableDOCREQUEST.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableDOCREQUEST.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableDOCREQUEST.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableDOCREQUEST.UPDATENUMColumn); }
				set { SetValue(this.tableDOCREQUEST.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableDOCREQUEST.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableDOCREQUEST.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DOCREQUESTHEADERDataTable : TypedDataTable<DOCREQUESTHEADERRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnSAREAID;
			private DataColumn columnFIELDKEY;
			private DataColumn columnFIELDVALUE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Three-part key DOCID, SAREAID, FIELDKEY: each field appears once per document per
			/// SAREAID. Example: (7, 1, 3) and (7, 2, 3) coexist, while a second (7, 1, 3) is
			/// refused. FIELDVALUE is text whatever the field holds.
			/// </summary>
			public DOCREQUESTHEADERDataTable() : base("DOCREQUESTHEADER")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnFIELDKEY = AddColumn("FIELDKEY", typeof(int), null);
				this.columnFIELDVALUE = AddColumn("FIELDVALUE", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				PrimaryKey = new DataColumn[] { this.columnDOCID, this.columnSAREAID, this.columnFIELDKEY };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn FIELDKEYColumn
			{
				get { return this.columnFIELDKEY; }
			}

			public DataColumn FIELDVALUEColumn
			{
				get { return this.columnFIELDVALUE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public DOCREQUESTHEADERRow NewDOCREQUESTHEADERRow()
			{
				return (DOCREQUESTHEADERRow)NewRow();
			}

			public void AddDOCREQUESTHEADERRow(DOCREQUESTHEADERRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDOCREQUESTHEADERRow(DOCREQUESTHEADERRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Arguments follow the key order DOCID, SAREAID, FIELDKEY; swapping any two searches
			/// for a different row.
			/// </summary>
			public DOCREQUESTHEADERRow FindByDOCIDSAREAIDFIELDKEY(int DOCID, int SAREAID, int FIELDKEY)
			{
				return FindByKey(DOCID, SAREAID, FIELDKEY);
			}

			protected override DOCREQUESTHEADERRow CreateRow(DataRowBuilder builder)
			{
				return new DOCREQUESTHEADERRow(builder);
			}
		}

		public partial class DOCREQUESTHEADERRow : TypedDataRow
		{
			private DOCREQUESTHEADERDataTable tableDOCREQUESTHEADER;

			internal DOCREQUESTHEADERRow(DataRowBuilder builder) : base(builder)
			{
				// The cast relies on the row being built by DOCREQUESTHEADERDataTable.CreateRow.
				this.tableDOCREQUESTHEADER = (DOCREQUESTHEADERDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableDOCREQUESTHEADER.DOCIDColumn); }
				set { SetValue(this.tableDOCREQUESTHEADER.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableDOCREQUESTHEADER.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tableDOCREQUESTHEADER.DOCIDColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableDOCREQUESTHEADER.SAREAIDColumn); }
				set { SetValue(this.tableDOCREQUESTHEADER.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableDOCREQUESTHEADER.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableDOCREQUESTHEADER.SAREAIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// FIELDKEY is the third key part; changing it on an attached row to a key the same
			/// document and SAREAID already use is refused.
			/// </summary>
			public int FIELDKEY
			{
				get { return GetValue<int>(this.tableDOCREQUESTHEADER.FIELDKEYColumn); }
				set { SetValue(this.tableDOCREQUESTHEADER.FIELDKEYColumn, value); }
			}

			public bool IsFIELDKEYNull()
			{
				return IsNull(this.tableDOCREQUESTHEADER.FIELDKEYColumn);
			}

			public void SetFIELDKEYNull()
			{
				this[this.tableDOCREQUESTHEADER.FIELDKEYColumn] = DBNull.Value;
			}

			public string FIELDVALUE
			{
				get { return GetValue<string>(this.tableDOCREQUESTHEADER.FIELDVALUEColumn); }
				set { SetValue(this.tableDOCREQUESTHEADER.FIELDVALUEColumn, value); }
			}

			public bool IsFIELDVALUENull()
			{
				return IsNull(this.tableDOCREQUESTHEADER.FIELDVALUEColumn);
			}

			public void SetFIELDVALUENull()
			{
				this[this.tableDOCREQUESTHEADER.FIELDVALUEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableDOCREQUESTHEADER.DELFLAGColumn); }
				set { SetValue(this.tableDOCREQUESTHEADER.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableDOCREQUESTHEADER.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableDOCREQUESTHEADER.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableDOCREQUESTHEADER.UPDATENUMColumn); }
				set { SetValue(this.tableDOCREQUESTHEADER.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableDOCREQUESTHEADER.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableDOCREQUESTHEADER.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DOCREQUESTITEMSDataTable : TypedDataTable<DOCREQUESTITEMSRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnSAREAID;
			private DataColumn columnITEMNUM;
			private DataColumn columnARTID;
			private DataColumn columnPACKID;
			private DataColumn columnQUANTITY;
			private DataColumn columnPRICE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Three-part key DOCID, SAREAID, ITEMNUM numbers lines per document and SAREAID. Only
			/// ARTID, PACKID, QUANTITY and PRICE describe a line here; there are no name, barcode,
			/// unit or sum columns as in LOCALDOCITEMS.
			/// </summary>
			public DOCREQUESTITEMSDataTable() : base("DOCREQUESTITEMS")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnITEMNUM = AddColumn("ITEMNUM", typeof(int), null);
				this.columnARTID = AddColumn("ARTID", typeof(int), null);
				this.columnPACKID = AddColumn("PACKID", typeof(int), null);
				this.columnQUANTITY = AddColumn("QUANTITY", typeof(int), (int)0);
				this.columnPRICE = AddColumn("PRICE", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				PrimaryKey = new DataColumn[] { this.columnDOCID, this.columnSAREAID, this.columnITEMNUM };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn ITEMNUMColumn
			{
				get { return this.columnITEMNUM; }
			}

			public DataColumn ARTIDColumn
			{
				get { return this.columnARTID; }
			}

			public DataColumn PACKIDColumn
			{
				get { return this.columnPACKID; }
			}

			public DataColumn QUANTITYColumn
			{
				get { return this.columnQUANTITY; }
			}

			public DataColumn PRICEColumn
			{
				get { return this.columnPRICE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public DOCREQUESTITEMSRow NewDOCREQUESTITEMSRow()
			{
				return (DOCREQUESTITEMSRow)NewRow();
			}

			public void AddDOCREQUESTITEMSRow(DOCREQUESTITEMSRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDOCREQUESTITEMSRow(DOCREQUESTITEMSRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Example: with lines (7, 1, 1) and (7, 1, 2), FindByDOCIDSAREAIDITEMNUM(7, 1, 2)
			/// yields the second; the same call with SAREAID 2 finds neither.
			/// </summary>
			public DOCREQUESTITEMSRow FindByDOCIDSAREAIDITEMNUM(int DOCID, int SAREAID, int ITEMNUM)
			{
				return FindByKey(DOCID, SAREAID, ITEMNUM);
			}

			protected override DOCREQUESTITEMSRow CreateRow(DataRowBuilder builder)
			{
				return new DOCREQUESTITEMSRow(builder);
			}
		}

		public partial class DOCREQUESTITEMSRow : TypedDataRow
		{
			private DOCREQUESTITEMSDataTable tableDOCREQUESTITEMS;

			internal DOCREQUESTITEMSRow(DataRowBuilder builder) : base(builder)
			{
				// The cast relies on the row being built by DOCREQUESTITEMSDataTable.CreateRow.
				this.tableDOCREQUESTITEMS = (DOCREQUESTITEMSDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.DOCIDColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tableDOCREQUESTITEMS.DOCIDColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.SAREAIDColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableDOCREQUESTITEMS.SAREAIDColumn] = DBNull.Value;
			}

			public int ITEMNUM
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.ITEMNUMColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.ITEMNUMColumn, value); }
			}

			public bool IsITEMNUMNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.ITEMNUMColumn);
			}

			public void SetITEMNUMNull()
			{
				this[this.tableDOCREQUESTITEMS.ITEMNUMColumn] = DBNull.Value;
			}

			public int ARTID
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.ARTIDColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.ARTIDColumn, value); }
			}

			public bool IsARTIDNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.ARTIDColumn);
			}

			public void SetARTIDNull()
			{
				this[this.tableDOCREQUESTITEMS.ARTIDColumn] = DBNull.Value;
			}

			public int PACKID
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.PACKIDColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.PACKIDColumn, value); }
			}

			public bool IsPACKIDNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.PACKIDColumn);
			}

			public void SetPACKIDNull()
			{
				this[this.tableDOCREQUESTITEMS.PACKIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// QUANTITY is int and the table does not check it against PRICE or any limit; zero and
			/// negative values are stored as given.
			/// </summary>
			public int QUANTITY
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.QUANTITYColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.QUANTITYColumn, value); }
			}

			public bool IsQUANTITYNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.QUANTITYColumn);
			}

			public void SetQUANTITYNull()
			{
				this[this.tableDOCREQUESTITEMS.QUANTITYColumn] = DBNull.Value;
			}

			public int PRICE
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.PRICEColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.PRICEColumn, value); }
			}

			public bool IsPRICENull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.PRICEColumn);
			}

			public void SetPRICENull()
			{
				this[this.tableDOCREQUESTITEMS.PRICEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.DELFLAGColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableDOCREQUESTITEMS.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableDOCREQUESTITEMS.UPDATENUMColumn); }
				set { SetValue(this.tableDOCREQUESTITEMS.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableDOCREQUESTITEMS.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableDOCREQUESTITEMS.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class PROBLEMDOCDataTable : TypedDataTable<PROBLEMDOCRow>
		{
			private DataColumn columnDOCID;
			private DataColumn columnSAREAID;
			private DataColumn columnDOCDATE;
			private DataColumn columnPROBLEMTEXT;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Keyed on DOCID and SAREAID, so each pair holds at most one PROBLEMTEXT; recording a
			/// new text for the same pair means overwriting that row's PROBLEMTEXT, since adding a
			/// second row is refused. DOCDATE and PROBLEMTEXT are text columns created with null.
			/// </summary>
			public PROBLEMDOCDataTable() : base("PROBLEMDOC")
			{
				this.columnDOCID = AddColumn("DOCID", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnDOCDATE = AddColumn("DOCDATE", typeof(string), null);
				this.columnPROBLEMTEXT = AddColumn("PROBLEMTEXT", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				PrimaryKey = new DataColumn[] { this.columnDOCID, this.columnSAREAID };
			}

			public DataColumn DOCIDColumn
			{
				get { return this.columnDOCID; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn DOCDATEColumn
			{
				get { return this.columnDOCDATE; }
			}

			public DataColumn PROBLEMTEXTColumn
			{
				get { return this.columnPROBLEMTEXT; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public PROBLEMDOCRow NewPROBLEMDOCRow()
			{
				return (PROBLEMDOCRow)NewRow();
			}

			public void AddPROBLEMDOCRow(PROBLEMDOCRow row)
			{
				Rows.Add(row);
			}

			public void RemovePROBLEMDOCRow(PROBLEMDOCRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Example: with a problem row (9, 2), FindByDOCIDSAREAID(9, 2) yields it; (9, 1) finds
			/// nothing unless its own row was added.
			/// </summary>
			public PROBLEMDOCRow FindByDOCIDSAREAID(int DOCID, int SAREAID)
			{
				return FindByKey(DOCID, SAREAID);
			}

			protected override PROBLEMDOCRow CreateRow(DataRowBuilder builder)
			{
				return new PROBLEMDOCRow(builder);
			}
		}

		public partial class PROBLEMDOCRow : TypedDataRow
		{
			private PROBLEMDOCDataTable tablePROBLEMDOC;

			internal PROBLEMDOCRow(DataRowBuilder builder) : base(builder)
			{
				// The cast relies on the row being built by PROBLEMDOCDataTable.CreateRow.
				this.tablePROBLEMDOC = (PROBLEMDOCDataTable)Table;
			}

			public int DOCID
			{
				get { return GetValue<int>(this.tablePROBLEMDOC.DOCIDColumn); }
				set { SetValue(this.tablePROBLEMDOC.DOCIDColumn, value); }
			}

			public bool IsDOCIDNull()
			{
				return IsNull(this.tablePROBLEMDOC.DOCIDColumn);
			}

			public void SetDOCIDNull()
			{
				this[this.tablePROBLEMDOC.DOCIDColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tablePROBLEMDOC.SAREAIDColumn); }
				set { SetValue(this.tablePROBLEMDOC.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tablePROBLEMDOC.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tablePROBLEMDOC.SAREAIDColumn] = DBNull.Value;
			}

			public string DOCDATE
			{
				get { return GetValue<string>(this.tablePROBLEMDOC.DOCDATEColumn); }
				set { SetValue(this.tablePROBLEMDOC.DOCDATEColumn, value); }
			}

			public bool IsDOCDATENull()
			{
				return IsNull(this.tablePROBLEMDOC.DOCDATEColumn);
			}

			public void SetDOCDATENull()
			{
				this[this.tablePROBLEMDOC.DOCDATEColumn] = DBNull.Value;
			}

			/// <summary>
			/// Setting PROBLEMTEXT replaces the single stored text; the row keeps no earlier texts.
			/// </summary>
			public string PROBLEMTEXT
			{
				get { return GetValue<string>(this.tablePROBLEMDOC.PROBLEMTEXTColumn); }
				set { SetValue(this.tablePROBLEMDOC.PROBLEMTEXTColumn, value); }
			}

			public bool IsPROBLEMTEXTNull()
			{
				return IsNull(this.tablePROBLEMDOC.PROBLEMTEXTColumn);
			}

			/// <summary>
			/// Unlike the key columns, PROBLEMTEXT may be set to DBNull on a row in the table;
			/// IsPROBLEMTEXTNull then reports true.
			/// </summary>
			public void SetPROBLEMTEXTNull()
			{
				this[this.tablePROBLEMDOC.PROBLEMTEXTColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tablePROBLEMDOC.DELFLAGColumn); }
				set { SetValue(this.tablePROBLEMDOC.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tablePROBLEMDOC.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tablePROBLEMDOC.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tablePROBLEMDOC.UPDATENUMColumn); }
				set { SetValue(this.tablePROBLEMDOC.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tablePROBLEMDOC.UPDATENUMColumn);
			}

			/// <summary>
			/// UPDATENUM is an ordinary nullable int column like in every other table here; nothing
			/// in this class changes it when other columns of the row are set.
			/// </summary>
			public void SetUPDATENUMNull()
			{
				this[this.tablePROBLEMDOC.UPDATENUMColumn] = DBNull.Value;
			}
		}
	}
}

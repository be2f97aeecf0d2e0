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
	public partial class RequestDataSet : DataSet
	{
		/// <summary>
		/// The six fields hold the table instances the constructor creates. The typed properties
		/// return them, and a lookup through Tables by name returns the same objects.
		/// </summary>
		private REQUESTREGISTRYDataTable tableREQUESTREGISTRY;
		private REQUESTREGISTRYITEMSDataTable tableREQUESTREGISTRYITEMS;
		private LOCALREQUESTDataTable tableLOCALREQUEST;
		private LOCALREQUESTITEMSDataTable tableLOCALREQUESTITEMS;
		private BACKREQUESTDataTable tableBACKREQUEST;
		private BACKREQUESTITEMSDataTable tableBACKREQUESTITEMS;

		/// <summary>
		/// DataSetName becomes "RequestDataSet". The order of Tables.Add gives REQUESTREGISTRY
		/// index 0 through BACKREQUESTITEMS index 5, and each table is followed by the table whose
		/// name adds ITEMS.
		/// </summary>
		public RequestDataSet() : base("RequestDataSet")
		{
			// A DataTable belongs to at most one DataSet, so each instance here is created new.
			// Adding a table that already has a DataSet throws ArgumentException.
			this.tableREQUESTREGISTRY = new REQUESTREGISTRYDataTable();
			Tables.Add(this.tableREQUESTREGISTRY);
			this.tableREQUESTREGISTRYITEMS = new REQUESTREGISTRYITEMSDataTable();
			Tables.Add(this.tableREQUESTREGISTRYITEMS);
			this.tableLOCALREQUEST = new LOCALREQUESTDataTable();
			Tables.Add(this.tableLOCALREQUEST);
			this.tableLOCALREQUESTITEMS = new LOCALREQUESTITEMSDataTable();
			Tables.Add(this.tableLOCALREQUESTITEMS);
			this.tableBACKREQUEST = new BACKREQUESTDataTable();
			Tables.Add(this.tableBACKREQUEST);
			this.tableBACKREQUESTITEMS = new BACKREQUESTITEMSDataTable();
			Tables.Add(this.tableBACKREQUESTITEMS);
		}

		/// <summary>
		/// The six accessors return fields that the constructor sets once. They do no lookup and
		/// create nothing.
		/// </summary>
		public REQUESTREGISTRYDataTable REQUESTREGISTRY
		{
			get { return this.tableREQUESTREGISTRY; }
		}

		public REQUESTREGISTRYITEMSDataTable REQUESTREGISTRYITEMS
		{
			get { return this.tableREQUESTREGISTRYITEMS; }
		}

		public LOCALREQUESTDataTable LOCALREQUEST
		{
			get { return this.tableLOCALREQUEST; }
		}

		public LOCALREQUESTITEMSDataTable LOCALREQUESTITEMS
		{
			get { return this.tableLOCALREQUESTITEMS; }
		}

		public BACKREQUESTDataTable BACKREQUEST
		{
			get { return this.tableBACKREQUEST; }
		}

		public BACKREQUESTITEMSDataTable BACKREQUESTITEMS
		{
			get { return this.tableBACKREQUESTITEMS; }
		}

		[Serializable]
		public partial class REQUESTREGISTRYDataTable : TypedDataTable<REQUESTREGISTRYRow>
		{
			/// <summary>
			/// Columns are kept as fields so the row accessors index by DataColumn rather than by
			/// name.
			/// </summary>
			private DataColumn columnREQUESTID;
			private DataColumn columnPARENTREQUESTID;
			private DataColumn columnREQUESTTYPE;
			private DataColumn columnREQUESTTIME;
			private DataColumn columnREQUESTSENDTIME;
			private DataColumn columnISSENT;
			private DataColumn columnSAUSERID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// REQUESTREGISTRY has a single-column key, REQUESTID. The keys of LOCALREQUEST and
			/// BACKREQUEST also include SAREAID and SYSTEMID.
			/// </summary>
			public REQUESTREGISTRYDataTable() : base("REQUESTREGISTRY")
			{
				this.columnREQUESTID = AddColumn("REQUESTID", typeof(int), null);
				// PARENTREQUESTID is a plain int column. This class declares no DataRelation or
				// constraint that ties it to the REQUESTID of another row.
				this.columnPARENTREQUESTID = AddColumn("PARENTREQUESTID", typeof(int), null);
				this.columnREQUESTTYPE = AddColumn("REQUESTTYPE", typeof(int), null);
				// REQUESTTIME and REQUESTSENDTIME are stored as strings. Sorting or filtering on
				// them in a DataView compares text, not times, so "10:00" sorts before "9:00".
				this.columnREQUESTTIME = AddColumn("REQUESTTIME", typeof(string), null);
				this.columnREQUESTSENDTIME = AddColumn("REQUESTSENDTIME", typeof(string), null);
				// ISSENT, DELFLAG and UPDATENUM pass 0 as AddColumn's third argument. REQUESTTYPE
				// and SAUSERID pass null.
				this.columnISSENT = AddColumn("ISSENT", typeof(int), (int)0);
				this.columnSAUSERID = AddColumn("SAUSERID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Setting PrimaryKey adds a unique constraint on REQUESTID and forbids null in it.
				// For example, adding a second row with REQUESTID 7 throws ConstraintException.
				PrimaryKey = new DataColumn[] { this.columnREQUESTID };
			}

			public DataColumn REQUESTIDColumn
			{
				get { return this.columnREQUESTID; }
			}

			public DataColumn PARENTREQUESTIDColumn
			{
				get { return this.columnPARENTREQUESTID; }
			}

			public DataColumn REQUESTTYPEColumn
			{
				get { return this.columnREQUESTTYPE; }
			}

			public DataColumn REQUESTTIMEColumn
			{
				get { return this.columnREQUESTTIME; }
			}

			public DataColumn REQUESTSENDTIMEColumn
			{
				get { return this.columnREQUESTSENDTIME; }
			}

			public DataColumn ISSENTColumn
			{
				get { return this.columnISSENT; }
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

			/// <summary>
			/// The row returned is detached. REQUESTID has to be set before AddREQUESTREGISTRYRow,
			/// because Rows.Add rejects a null key.
			/// </summary>
			public REQUESTREGISTRYRow NewREQUESTREGISTRYRow()
			{
				return (REQUESTREGISTRYRow)NewRow();
			}

			/// <summary>
			/// The key constraint is checked at this call, so a duplicate REQUESTID fails here.
			/// </summary>
			public void AddREQUESTREGISTRYRow(REQUESTREGISTRYRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove detaches the row at once. Unlike DataRow.Delete, no row in the Deleted
			/// state stays in the table.
			/// </summary>
			public void RemoveREQUESTREGISTRYRow(REQUESTREGISTRYRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The key has one column, so FindByKey receives a single value.
			/// </summary>
			public REQUESTREGISTRYRow FindByREQUESTID(int REQUESTID)
			{
				return FindByKey(REQUESTID);
			}

			/// <summary>
			/// Every row of this table is built here, which is what the cast in
			/// NewREQUESTREGISTRYRow relies on.
			/// </summary>
			protected override REQUESTREGISTRYRow CreateRow(DataRowBuilder builder)
			{
				return new REQUESTREGISTRYRow(builder);
			}
		}

		public partial class REQUESTREGISTRYRow : TypedDataRow
		{
			private REQUESTREGISTRYDataTable tableREQUESTREGISTRY;

			/// <summary>
			/// This caches Table as REQUESTREGISTRYDataTable, so each accessor reaches its column
			/// through a typed property of the owning table.
			/// </summary>
			internal REQUESTREGISTRYRow(DataRowBuilder builder) : base(builder)
			{
				this.tableREQUESTREGISTRY = (REQUESTREGISTRYDataTable)Table;
			}

			public int REQUESTID
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.REQUESTIDColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.REQUESTIDColumn, value); }
			}

			public bool IsREQUESTIDNull()
			{
				return IsNull(this.tableREQUESTREGISTRY.REQUESTIDColumn);
			}

			public void SetREQUESTIDNull()
			{
				this[this.tableREQUESTREGISTRY.REQUESTIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// An int property has no null value. Use IsPARENTREQUESTIDNull to tell a null
			/// PARENTREQUESTID from a stored id.
			/// </summary>
			public int PARENTREQUESTID
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.PARENTREQUESTIDColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.PARENTREQUESTIDColumn, value); }
			}

			public bool IsPARENTREQUESTIDNull()
			{
				return IsNull(this.tableREQUESTREGISTRY.PARENTREQUESTIDColumn);
			}

			public void SetPARENTREQUESTIDNull()
			{
				// PARENTREQUESTID is outside the key, so it can be cleared on a row already in the
				// table without breaking the key constraint.
				this[this.tableREQUESTREGISTRY.PARENTREQUESTIDColumn] = DBNull.Value;
			}

			public int REQUESTTYPE
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.REQUESTTYPEColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.REQUESTTYPEColumn, value); }
			}

			public bool IsREQUESTTYPENull()
			{
				return IsNull(this.tableREQUESTREGISTRY.REQUESTTYPEColumn);
			}

			public void SetREQUESTTYPENull()
			{
				this[this.tableREQUESTREGISTRY.REQUESTTYPEColumn] = DBNull.Value;
			}

			/// <summary>
			/// REQUESTTIME is returned exactly as the stored text. This property does no parsing or
			/// formatting.
			/// </summary>
			public string REQUESTTIME
			{
				get { return GetValue<string>(this.tableREQUESTREGISTRY.REQUESTTIMEColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.REQUESTTIMEColumn, value); }
			}

			public bool IsREQUESTTIMENull()
			{
				return IsNull(this.tableREQUESTREGISTRY.REQUESTTIMEColumn);
			}

			public void SetREQUESTTIMENull()
			{
				this[this.tableREQUESTREGISTRY.REQUESTTIMEColumn] = DBNull.Value;
			}

			public string REQUESTSENDTIME
			{
				get { return GetValue<string>(this.tableREQUESTREGISTRY.REQUESTSENDTIMEColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.REQUESTSENDTIMEColumn, value); }
			}

			public bool IsREQUESTSENDTIMENull()
			{
				return IsNull(this.tableREQUESTREGISTRY.REQUESTSENDTIMEColumn);
			}

			public void SetREQUESTSENDTIMENull()
			{
				this[this.tableREQUESTREGISTRY.REQUESTSENDTIMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// ISSENT is an int column, not a bool. The property hands back whatever integer is
			/// stored, so tests on it compare numbers.
			/// </summary>
			public int ISSENT
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.ISSENTColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.ISSENTColumn, value); }
			}

			public bool IsISSENTNull()
			{
				return IsNull(this.tableREQUESTREGISTRY.ISSENTColumn);
			}

			public void SetISSENTNull()
			{
				this[this.tableREQUESTREGISTRY.ISSENTColumn] = DBNull.Value;
			}

			public int SAUSERID
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.SAUSERIDColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.SAUSERIDColumn, value); }
			}

			public bool IsSAUSERIDNull()
			{
				return IsNull(this.tableREQUESTREGISTRY.SAUSERIDColumn);
			}

			public void SetSAUSERIDNull()
			{
				this[this.tableREQUESTREGISTRY.SAUSERIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.DELFLAGColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableREQUESTREGISTRY.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableREQUESTREGISTRY.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRY.UPDATENUMColumn); }
				set { SetValue(this.tableREQUESTREGISTRY.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableREQUESTREGISTRY.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				// Clearing UPDATENUM stores DBNull, not the 0 passed when the column was added.
				this[this.tableREQUESTREGISTRY.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class REQUESTREGISTRYITEMSDataTable : TypedDataTable<REQUESTREGISTRYITEMSRow>
		{
			/// <summary>
			/// The items table keeps its own copy of REQUESTID. This class declares no DataRelation
			/// to REQUESTREGISTRY.
			/// </summary>
			private DataColumn columnREQUESTID;
			private DataColumn columnITEMNUM;
			private DataColumn columnITEMKEY;
			private DataColumn columnITEMVALUE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public REQUESTREGISTRYITEMSDataTable() : base("REQUESTREGISTRYITEMS")
			{
				this.columnREQUESTID = AddColumn("REQUESTID", typeof(int), null);
				this.columnITEMNUM = AddColumn("ITEMNUM", typeof(int), null);
				this.columnITEMKEY = AddColumn("ITEMKEY", typeof(int), null);
				// ITEMKEY is typed int and ITEMVALUE is typed string. Both sit outside the key.
				this.columnITEMVALUE = AddColumn("ITEMVALUE", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key (REQUESTID, ITEMNUM) lets one request own numbered items, so (7, 1) and
				// (7, 2) coexist. ITEMKEY is not part of the key, so two items of request 7 may
				// share an ITEMKEY.
				PrimaryKey = new DataColumn[] { this.columnREQUESTID, this.columnITEMNUM };
			}

			public DataColumn REQUESTIDColumn
			{
				get { return this.columnREQUESTID; }
			}

			public DataColumn ITEMNUMColumn
			{
				get { return this.columnITEMNUM; }
			}

			public DataColumn ITEMKEYColumn
			{
				get { return this.columnITEMKEY; }
			}

			public DataColumn ITEMVALUEColumn
			{
				get { return this.columnITEMVALUE; }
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
			/// The row returned is detached. REQUESTID and ITEMNUM both need values before
			/// AddREQUESTREGISTRYITEMSRow, because neither key part may be null.
			/// </summary>
			public REQUESTREGISTRYITEMSRow NewREQUESTREGISTRYITEMSRow()
			{
				return (REQUESTREGISTRYITEMSRow)NewRow();
			}

			public void AddREQUESTREGISTRYITEMSRow(REQUESTREGISTRYITEMSRow row)
			{
				Rows.Add(row);
			}

			public void RemoveREQUESTREGISTRYITEMSRow(REQUESTREGISTRYITEMSRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The arguments follow PrimaryKey order: REQUESTID, then ITEMNUM.
			/// </summary>
			public REQUESTREGISTRYITEMSRow FindByREQUESTIDITEMNUM(int REQUESTID, int ITEMNUM)
			{
				return FindByKey(REQUESTID, ITEMNUM);
			}

			protected override REQUESTREGISTRYITEMSRow CreateRow(DataRowBuilder builder)
			{
				return new REQUESTREGISTRYITEMSRow(builder);
			}
		}

		public partial class REQUESTREGISTRYITEMSRow : TypedDataRow
		{
			private REQUESTREGISTRYITEMSDataTable tableREQUESTREGISTRYITEMS;

			/// <summary>
			/// CreateRow of REQUESTREGISTRYITEMSDataTable calls this constructor, so the cast of
			/// Table holds.
			/// </summary>
			internal REQUESTREGISTRYITEMSRow(DataRowBuilder builder) : base(builder)
			{
				this.tableREQUESTREGISTRYITEMS = (REQUESTREGISTRYITEMSDataTable)Table;
			}

			public int REQUESTID
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRYITEMS.REQUESTIDColumn); }
				set { SetValue(this.tableREQUESTREGISTRYITEMS.REQUESTIDColumn, value); }
			}

			public bool IsREQUESTIDNull()
			{
				return IsNull(this.tableREQUESTREGISTRYITEMS.REQUESTIDColumn);
			}

			public void SetREQUESTIDNull()
			{
				// REQUESTID is a key part with AllowDBNull false. Writing DBNull here raises
				// NoNullAllowedException on a row already in the table.
				this[this.tableREQUESTREGISTRYITEMS.REQUESTIDColumn] = DBNull.Value;
			}

			public int ITEMNUM
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRYITEMS.ITEMNUMColumn); }
				set { SetValue(this.tableREQUESTREGISTRYITEMS.ITEMNUMColumn, value); }
			}

			public bool IsITEMNUMNull()
			{
				return IsNull(this.tableREQUESTREGISTRYITEMS.ITEMNUMColumn);
			}

			public void SetITEMNUMNull()
			{
				// ITEMNUM is also a key part, so the same restriction applies to this call.
				this[this.tableREQUESTREGISTRYITEMS.ITEMNUMColumn] = DBNull.Value;
			}

			public int ITEMKEY
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRYITEMS.ITEMKEYColumn); }
				set { SetValue(this.tableREQUESTREGISTRYITEMS.ITEMKEYColumn, value); }
			}

			public bool IsITEMKEYNull()
			{
				return IsNull(this.tableREQUESTREGISTRYITEMS.ITEMKEYColumn);
			}

			public void SetITEMKEYNull()
			{
				this[this.tableREQUESTREGISTRYITEMS.ITEMKEYColumn] = DBNull.Value;
			}

			/// <summary>
			/// ITEMVALUE is returned as the stored string. IsITEMVALUENull separates a null from
			/// any text.
			/// </summary>
			public string ITEMVALUE
			{
				get { return GetValue<string>(this.tableREQUESTREGISTRYITEMS.ITEMVALUEColumn); }
				set { SetValue(this.tableREQUESTREGISTRYITEMS.ITEMVALUEColumn, value); }
			}

			public bool IsITEMVALUENull()
			{
				return IsNull(this.tableREQUESTREGISTRYITEMS.ITEMVALUEColumn);
			}

			public void SetITEMVALUENull()
			{
				this[this.tableREQUESTREGISTRYITEMS.ITEMVALUEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRYITEMS.DELFLAGColumn); }
				set { SetValue(this.tableREQUESTREGISTRYITEMS.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableREQUESTREGISTRYITEMS.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableREQUESTREGISTRYITEMS.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableREQUESTREGISTRYITEMS.UPDATENUMColumn); }
				set { SetValue(this.tableREQUESTREGISTRYITEMS.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableREQUESTREGISTRYITEMS.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableREQUESTREGISTRYITEMS.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class LOCALREQUESTDataTable : TypedDataTable<LOCALREQUESTRow>
		{
			/// <summary>
			/// The field order follows the column order below, which differs from
			/// BACKREQUESTDataTable: here ITEMSCOUNT comes first.
			/// </summary>
			private DataColumn columnITEMSCOUNT;
			private DataColumn columnREQUESTID;
			private DataColumn columnREQUESTTIME;
			private DataColumn columnREQUESTTYPE;
			private DataColumn columnSAREAID;
			private DataColumn columnSYSTEMID;
			private DataColumn columnTARGETSYSTEM;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public LOCALREQUESTDataTable() : base("LOCALREQUEST")
			{
				// The AddColumn order sets ordinals: here ITEMSCOUNT is 0 and REQUESTID is 1,
				// while in BACKREQUEST SAREAID is 0. Code that reads by ordinal cannot use the
				// same positions for both tables.
				this.columnITEMSCOUNT = AddColumn("ITEMSCOUNT", typeof(int), null);
				this.columnREQUESTID = AddColumn("REQUESTID", typeof(int), null);
				this.columnREQUESTTIME = AddColumn("REQUESTTIME", typeof(string), null);
				// REQUESTTYPE and ITEMSCOUNT pass null as AddColumn's third argument here, but 0
				// in BACKREQUESTDataTable.
				this.columnREQUESTTYPE = AddColumn("REQUESTTYPE", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnSYSTEMID = AddColumn("SYSTEMID", typeof(int), null);
				this.columnTARGETSYSTEM = AddColumn("TARGETSYSTEM", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key order is SAREAID, SYSTEMID, REQUESTID, not the column order. A REQUESTID
				// may repeat across areas or systems, so (1, 2, 7) and (1, 3, 7) are distinct
				// rows; REQUESTID alone is not unique as it is in REQUESTREGISTRY.
				PrimaryKey = new DataColumn[] { this.columnSAREAID, this.columnSYSTEMID, this.columnREQUESTID };
			}

			public DataColumn ITEMSCOUNTColumn
			{
				get { return this.columnITEMSCOUNT; }
			}

			public DataColumn REQUESTIDColumn
			{
				get { return this.columnREQUESTID; }
			}

			public DataColumn REQUESTTIMEColumn
			{
				get { return this.columnREQUESTTIME; }
			}

			public DataColumn REQUESTTYPEColumn
			{
				get { return this.columnREQUESTTYPE; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn SYSTEMIDColumn
			{
				get { return this.columnSYSTEMID; }
			}

			public DataColumn TARGETSYSTEMColumn
			{
				get { return this.columnTARGETSYSTEM; }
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
			/// The row returned is detached. SAREAID, SYSTEMID and REQUESTID all need values before
			/// AddLOCALREQUESTRow, since no key part may be null.
			/// </summary>
			public LOCALREQUESTRow NewLOCALREQUESTRow()
			{
				return (LOCALREQUESTRow)NewRow();
			}

			public void AddLOCALREQUESTRow(LOCALREQUESTRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove detaches the row. The rows of LOCALREQUESTITEMS that share its key
			/// values stay where they are.
			/// </summary>
			public void RemoveLOCALREQUESTRow(LOCALREQUESTRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The arguments follow PrimaryKey order, not the declared column order, in which
			/// REQUESTID comes before SAREAID and SYSTEMID.
			/// </summary>
			public LOCALREQUESTRow FindBySAREAIDSYSTEMIDREQUESTID(int SAREAID, int SYSTEMID, int REQUESTID)
			{
				return FindByKey(SAREAID, SYSTEMID, REQUESTID);
			}

			protected override LOCALREQUESTRow CreateRow(DataRowBuilder builder)
			{
				return new LOCALREQUESTRow(builder);
			}
		}

		public partial class LOCALREQUESTRow : TypedDataRow
		{
			private LOCALREQUESTDataTable tableLOCALREQUEST;

			/// <summary>
			/// This caches Table as LOCALREQUESTDataTable for the accessors. CreateRow of that
			/// table is the caller.
			/// </summary>
			internal LOCALREQUESTRow(DataRowBuilder builder) : base(builder)
			{
				this.tableLOCALREQUEST = (LOCALREQUESTDataTable)Table;
			}

			public int ITEMSCOUNT
			{
				// ITEMSCOUNT is a stored value, not counted from LOCALREQUESTITEMS. Nothing in
				// this class keeps it equal to the number of item rows.
				get { return GetValue<int>(this.tableLOCALREQUEST.ITEMSCOUNTColumn); }
				set { SetValue(this.tableLOCALREQUEST.ITEMSCOUNTColumn, value); }
			}

			public bool IsITEMSCOUNTNull()
			{
				return IsNull(this.tableLOCALREQUEST.ITEMSCOUNTColumn);
			}

			public void SetITEMSCOUNTNull()
			{
				this[this.tableLOCALREQUEST.ITEMSCOUNTColumn] = DBNull.Value;
			}

			public int REQUESTID
			{
				get { return GetValue<int>(this.tableLOCALREQUEST.REQUESTIDColumn); }
				set { SetValue(this.tableLOCALREQUEST.REQUESTIDColumn, value); }
			}

			public bool IsREQUESTIDNull()
			{
				return IsNull(this.tableLOCALREQUEST.REQUESTIDColumn);
			}

			public void SetREQUESTIDNull()
			{
				this[this.tableLOCALREQUEST.REQUESTIDColumn] = DBNull.Value;
			}

			public string REQUESTTIME
			{
				get { return GetValue<string>(this.tableLOCALREQUEST.REQUESTTIMEColumn); }
				set { SetValue(this.tableLOCALREQUEST.REQUESTTIMEColumn, value); }
			}

			public bool IsREQUESTTIMENull()
			{
				return IsNull(this.tableLOCALREQUEST.REQUESTTIMEColumn);
			}

			public void SetREQUESTTIMENull()
			{
				this[this.tableLOCALREQUEST.REQUESTTIMEColumn] = DBNull.Value;
			}

			public int REQUESTTYPE
			{
				get { return GetValue<int>(this.tableLOCALREQUEST.REQUESTTYPEColumn); }
				set { SetValue(this.tableLOCALREQUEST.REQUESTTYPEColumn, value); }
			}

			public bool IsREQUESTTYPENull()
			{
				return IsNull(this.tableLOCALREQUEST.REQUESTTYPEColumn);
			}

			public void SetREQUESTTYPENull()
			{
				this[this.tableLOCALREQUEST.REQUESTTYPEColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableLOCALREQUEST.SAREAIDColumn); }
				set { SetValue(this.tableLOCALREQUEST.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableLOCALREQUEST.SAREAIDColumn);
			}

			/// <summary>
			/// SAREAID is a key part with AllowDBNull false. This call raises
			/// NoNullAllowedException on a row already in the table.
			/// </summary>
			public void SetSAREAIDNull()
			{
				this[this.tableLOCALREQUEST.SAREAIDColumn] = DBNull.Value;
			}

			public int SYSTEMID
			{
				get { return GetValue<int>(this.tableLOCALREQUEST.SYSTEMIDColumn); }
				set { SetValue(this.tableLOCALREQUEST.SYSTEMIDColumn, value); }
			}

			public bool IsSYSTEMIDNull()
			{
				return IsNull(this.tableLOCALREQUEST.SYSTEMIDColumn);
			}

			public void SetSYSTEMIDNull()
			{
				// SYSTEMID is a key part too, so the same restriction applies to this call.
				this[this.tableLOCALREQUEST.SYSTEMIDColumn] = DBNull.Value;
			}

			public int TARGETSYSTEM
			{
				// TARGETSYSTEM is outside the key. Two rows with equal key parts other than
				// TARGETSYSTEM still collide.
				get { return GetValue<int>(this.tableLOCALREQUEST.TARGETSYSTEMColumn); }
				set { SetValue(this.tableLOCALREQUEST.TARGETSYSTEMColumn, value); }
			}

			public bool IsTARGETSYSTEMNull()
			{
				return IsNull(this.tableLOCALREQUEST.TARGETSYSTEMColumn);
			}

			public void SetTARGETSYSTEMNull()
			{
				this[this.tableLOCALREQUEST.TARGETSYSTEMColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableLOCALREQUEST.DELFLAGColumn); }
				set { SetValue(this.tableLOCALREQUEST.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableLOCALREQUEST.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableLOCALREQUEST.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableLOCALREQUEST.UPDATENUMColumn); }
				set { SetValue(this.tableLOCALREQUEST.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableLOCALREQUEST.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableLOCALREQUEST.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class LOCALREQUESTITEMSDataTable : TypedDataTable<LOCALREQUESTITEMSRow>
		{
			/// <summary>
			/// The columns mirror BACKREQUESTITEMS, but REQUESTKEY has a different type and the
			/// column order differs.
			/// </summary>
			private DataColumn columnREQUESTID;
			private DataColumn columnREQUESTKEY;
			private DataColumn columnREQUESTVAL;
			private DataColumn columnSAREAID;
			private DataColumn columnSYSTEMID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public LOCALREQUESTITEMSDataTable() : base("LOCALREQUESTITEMS")
			{
				this.columnREQUESTID = AddColumn("REQUESTID", typeof(int), null);
				// REQUESTKEY is an int here but a string in BACKREQUESTITEMS. A key value cannot
				// be passed between the two Find methods without conversion.
				this.columnREQUESTKEY = AddColumn("REQUESTKEY", typeof(int), null);
				this.columnREQUESTVAL = AddColumn("REQUESTVAL", typeof(string), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnSYSTEMID = AddColumn("SYSTEMID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key has four parts: (SAREAID, SYSTEMID, REQUESTID, REQUESTKEY). The request
				// named by the first three may hold one row per REQUESTKEY, for example (1, 2, 7,
				// 3) and (1, 2, 7, 4).
				PrimaryKey = new DataColumn[] { this.columnSAREAID, this.columnSYSTEMID, this.columnREQUESTID, this.columnREQUESTKEY };
			}

			public DataColumn REQUESTIDColumn
			{
				get { return this.columnREQUESTID; }
			}

			public DataColumn REQUESTKEYColumn
			{
				get { return this.columnREQUESTKEY; }
			}

			public DataColumn REQUESTVALColumn
			{
				get { return this.columnREQUESTVAL; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn SYSTEMIDColumn
			{
				get { return this.columnSYSTEMID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public LOCALREQUESTITEMSRow NewLOCALREQUESTITEMSRow()
			{
				return (LOCALREQUESTITEMSRow)NewRow();
			}

			public void AddLOCALREQUESTITEMSRow(LOCALREQUESTITEMSRow row)
			{
				Rows.Add(row);
			}

			public void RemoveLOCALREQUESTITEMSRow(LOCALREQUESTITEMSRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The four values go to FindByKey in PrimaryKey order; SAREAID comes first, although
			/// REQUESTID is the first column.
			/// </summary>
			public LOCALREQUESTITEMSRow FindBySAREAIDSYSTEMIDREQUESTIDREQUESTKEY(int SAREAID, int SYSTEMID, int REQUESTID, int REQUESTKEY)
			{
				return FindByKey(SAREAID, SYSTEMID, REQUESTID, REQUESTKEY);
			}

			protected override LOCALREQUESTITEMSRow CreateRow(DataRowBuilder builder)
			{
				return new LOCALREQUESTITEMSRow(builder);
			}
		}

		public partial class LOCALREQUESTITEMSRow : TypedDataRow
		{
			private LOCALREQUESTITEMSDataTable tableLOCALREQUESTITEMS;

			/// <summary>
			/// CreateRow of LOCALREQUESTITEMSDataTable calls this constructor, so the cast of Table
			/// holds.
			/// </summary>
			internal LOCALREQUESTITEMSRow(DataRowBuilder builder) : base(builder)
			{
				this.tableLOCALREQUESTITEMS = (LOCALREQUESTITEMSDataTable)Table;
			}

			public int REQUESTID
			{
				get { return GetValue<int>(this.tableLOCALREQUESTITEMS.REQUESTIDColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.REQUESTIDColumn, value); }
			}

			public bool IsREQUESTIDNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.REQUESTIDColumn);
			}

			public void SetREQUESTIDNull()
			{
				this[this.tableLOCALREQUESTITEMS.REQUESTIDColumn] = DBNull.Value;
			}

			public int REQUESTKEY
			{
				get { return GetValue<int>(this.tableLOCALREQUESTITEMS.REQUESTKEYColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.REQUESTKEYColumn, value); }
			}

			public bool IsREQUESTKEYNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.REQUESTKEYColumn);
			}

			public void SetREQUESTKEYNull()
			{
				// REQUESTKEY is the last key part, so clearing it fails on a row already in the
				// table.
				this[this.tableLOCALREQUESTITEMS.REQUESTKEYColumn] = DBNull.Value;
			}

			public string REQUESTVAL
			{
				// REQUESTVAL is returned as the stored string. IsREQUESTVALNull separates a null
				// from any text.
				get { return GetValue<string>(this.tableLOCALREQUESTITEMS.REQUESTVALColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.REQUESTVALColumn, value); }
			}

			public bool IsREQUESTVALNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.REQUESTVALColumn);
			}

			public void SetREQUESTVALNull()
			{
				this[this.tableLOCALREQUESTITEMS.REQUESTVALColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableLOCALREQUESTITEMS.SAREAIDColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableLOCALREQUESTITEMS.SAREAIDColumn] = DBNull.Value;
			}

			public int SYSTEMID
			{
				get { return GetValue<int>(this.tableLOCALREQUESTITEMS.SYSTEMIDColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.SYSTEMIDColumn, value); }
			}

			public bool IsSYSTEMIDNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.SYSTEMIDColumn);
			}

			public void SetSYSTEMIDNull()
			{
				this[this.tableLOCALREQUESTITEMS.SYSTEMIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableLOCALREQUESTITEMS.DELFLAGColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableLOCALREQUESTITEMS.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableLOCALREQUESTITEMS.UPDATENUMColumn); }
				set { SetValue(this.tableLOCALREQUESTITEMS.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableLOCALREQUESTITEMS.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableLOCALREQUESTITEMS.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class BACKREQUESTDataTable : TypedDataTable<BACKREQUESTRow>
		{
			/// <summary>
			/// Here the fields and columns start with the three key parts, in the same order as the
			/// key.
			/// </summary>
			private DataColumn columnSAREAID;
			private DataColumn columnSYSTEMID;
			private DataColumn columnREQUESTID;
			private DataColumn columnREQUESTTYPE;
			private DataColumn columnREQUESTTIME;
			private DataColumn columnITEMSCOUNT;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public BACKREQUESTDataTable() : base("BACKREQUEST")
			{
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnSYSTEMID = AddColumn("SYSTEMID", typeof(int), null);
				this.columnREQUESTID = AddColumn("REQUESTID", typeof(int), null);
				// REQUESTTYPE and ITEMSCOUNT pass 0 as AddColumn's third argument here, unlike the
				// null passed for them in LOCALREQUEST.
				this.columnREQUESTTYPE = AddColumn("REQUESTTYPE", typeof(int), (int)0);
				this.columnREQUESTTIME = AddColumn("REQUESTTIME", typeof(string), null);
				this.columnITEMSCOUNT = AddColumn("ITEMSCOUNT", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// This table has the same three-part key as LOCALREQUEST. Equal keys in the two
				// tables do not conflict, because a unique constraint covers its own table only.
				PrimaryKey = new DataColumn[] { this.columnSAREAID, this.columnSYSTEMID, this.columnREQUESTID };
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn SYSTEMIDColumn
			{
				get { return this.columnSYSTEMID; }
			}

			public DataColumn REQUESTIDColumn
			{
				get { return this.columnREQUESTID; }
			}

			public DataColumn REQUESTTYPEColumn
			{
				get { return this.columnREQUESTTYPE; }
			}

			public DataColumn REQUESTTIMEColumn
			{
				get { return this.columnREQUESTTIME; }
			}

			public DataColumn ITEMSCOUNTColumn
			{
				get { return this.columnITEMSCOUNT; }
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
			/// The row returned is detached. All three key parts need values before
			/// AddBACKREQUESTRow.
			/// </summary>
			public BACKREQUESTRow NewBACKREQUESTRow()
			{
				return (BACKREQUESTRow)NewRow();
			}

			public void AddBACKREQUESTRow(BACKREQUESTRow row)
			{
				Rows.Add(row);
			}

			public void RemoveBACKREQUESTRow(BACKREQUESTRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The argument order matches both the key and the column order in this table.
			/// </summary>
			public BACKREQUESTRow FindBySAREAIDSYSTEMIDREQUESTID(int SAREAID, int SYSTEMID, int REQUESTID)
			{
				return FindByKey(SAREAID, SYSTEMID, REQUESTID);
			}

			protected override BACKREQUESTRow CreateRow(DataRowBuilder builder)
			{
				return new BACKREQUESTRow(builder);
			}
		}

		public partial class BACKREQUESTRow : TypedDataRow
		{
			private BACKREQUESTDataTable tableBACKREQUEST;

			/// <summary>
			/// This caches Table as BACKREQUESTDataTable; CreateRow above is the caller.
			/// </summary>
			internal BACKREQUESTRow(DataRowBuilder builder) : base(builder)
			{
				this.tableBACKREQUEST = (BACKREQUESTDataTable)Table;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableBACKREQUEST.SAREAIDColumn); }
				set { SetValue(this.tableBACKREQUEST.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableBACKREQUEST.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableBACKREQUEST.SAREAIDColumn] = DBNull.Value;
			}

			public int SYSTEMID
			{
				get { return GetValue<int>(this.tableBACKREQUEST.SYSTEMIDColumn); }
				set { SetValue(this.tableBACKREQUEST.SYSTEMIDColumn, value); }
			}

			public bool IsSYSTEMIDNull()
			{
				return IsNull(this.tableBACKREQUEST.SYSTEMIDColumn);
			}

			public void SetSYSTEMIDNull()
			{
				this[this.tableBACKREQUEST.SYSTEMIDColumn] = DBNull.Value;
			}

			public int REQUESTID
			{
				get { return GetValue<int>(this.tableBACKREQUEST.REQUESTIDColumn); }
				set { SetValue(this.tableBACKREQUEST.REQUESTIDColumn, value); }
			}

			public bool IsREQUESTIDNull()
			{
				return IsNull(this.tableBACKREQUEST.REQUESTIDColumn);
			}

			public void SetREQUESTIDNull()
			{
				this[this.tableBACKREQUEST.REQUESTIDColumn] = DBNull.Value;
			}

			public int REQUESTTYPE
			{
				get { return GetValue<int>(this.tableBACKREQUEST.REQUESTTYPEColumn); }
				set { SetValue(this.tableBACKREQUEST.REQUESTTYPEColumn, value); }
			}

			public bool IsREQUESTTYPENull()
			{
				return IsNull(this.tableBACKREQUEST.REQUESTTYPEColumn);
			}

			public void SetREQUESTTYPENull()
			{
				this[this.tableBACKREQUEST.REQUESTTYPEColumn] = DBNull.Value;
			}

			public string REQUESTTIME
			{
				// REQUESTTIME is stored as text, so ordering by it compares strings, not times.
				get { return GetValue<string>(this.tableBACKREQUEST.REQUESTTIMEColumn); }
				set { SetValue(this.tableBACKREQUEST.REQUESTTIMEColumn, value); }
			}

			public bool IsREQUESTTIMENull()
			{
				return IsNull(this.tableBACKREQUEST.REQUESTTIMEColumn);
			}

			public void SetREQUESTTIMENull()
			{
				this[this.tableBACKREQUEST.REQUESTTIMEColumn] = DBNull.Value;
			}

			public int ITEMSCOUNT
			{
				// ITEMSCOUNT is stored, not derived from BACKREQUESTITEMS. This class does not
				// keep it in step with the item rows.
				get { return GetValue<int>(this.tableBACKREQUEST.ITEMSCOUNTColumn); }
				set { SetValue(this.tableBACKREQUEST.ITEMSCOUNTColumn, value); }
			}

			public bool IsITEMSCOUNTNull()
			{
				return IsNull(this.tableBACKREQUEST.ITEMSCOUNTColumn);
			}

			public void SetITEMSCOUNTNull()
			{
				this[this.tableBACKREQUEST.ITEMSCOUNTColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableBACKREQUEST.DELFLAGColumn); }
				set { SetValue(this.tableBACKREQUEST.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableBACKREQUEST.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableBACKREQUEST.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableBACKREQUEST.UPDATENUMColumn); }
				set { SetValue(this.tableBACKREQUEST.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableBACKREQUEST.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableBACKREQUEST.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class BACKREQUESTITEMSDataTable : TypedDataTable<BACKREQUESTITEMSRow>
		{
			/// <summary>
			/// The column order puts the three request key parts first, then REQUESTKEY, the same
			/// order as the key.
			/// </summary>
			private DataColumn columnSAREAID;
			private DataColumn columnSYSTEMID;
			private DataColumn columnREQUESTID;
			private DataColumn columnREQUESTKEY;
			private DataColumn columnREQUESTVAL;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public BACKREQUESTITEMSDataTable() : base("BACKREQUESTITEMS")
			{
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnSYSTEMID = AddColumn("SYSTEMID", typeof(int), null);
				this.columnREQUESTID = AddColumn("REQUESTID", typeof(int), null);
				// REQUESTKEY is a string. As a key part it is compared under the table's
				// CaseSensitive setting, and when that is false, "A" and "a" collide.
				this.columnREQUESTKEY = AddColumn("REQUESTKEY", typeof(string), null);
				this.columnREQUESTVAL = AddColumn("REQUESTVAL", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The four-part key ends in the string REQUESTKEY, so one request may hold one row
				// per distinct key text.
				PrimaryKey = new DataColumn[] { this.columnSAREAID, this.columnSYSTEMID, this.columnREQUESTID, this.columnREQUESTKEY };
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn SYSTEMIDColumn
			{
				get { return this.columnSYSTEMID; }
			}

			public DataColumn REQUESTIDColumn
			{
				get { return this.columnREQUESTID; }
			}

			public DataColumn REQUESTKEYColumn
			{
				get { return this.columnREQUESTKEY; }
			}

			public DataColumn REQUESTVALColumn
			{
				get { return this.columnREQUESTVAL; }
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
			/// The row returned is detached. Every part of the four-part key needs a value before
			/// AddBACKREQUESTITEMSRow.
			/// </summary>
			public BACKREQUESTITEMSRow NewBACKREQUESTITEMSRow()
			{
				return (BACKREQUESTITEMSRow)NewRow();
			}

			public void AddBACKREQUESTITEMSRow(BACKREQUESTITEMSRow row)
			{
				Rows.Add(row);
			}

			public void RemoveBACKREQUESTITEMSRow(BACKREQUESTITEMSRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// REQUESTKEY is passed as a string, matching the column. The LOCALREQUESTITEMS version
			/// of this method takes an int.
			/// </summary>
			public BACKREQUESTITEMSRow FindBySAREAIDSYSTEMIDREQUESTIDREQUESTKEY(int SAREAID, int SYSTEMID, int REQUESTID, string REQUESTKEY)
			{
				return FindByKey(SAREAID, SYSTEMID, REQUESTID, REQUESTKEY);
			}

			protected override BACKREQUESTITEMSRow CreateRow(DataRowBuilder builder)
			{
				return new BACKREQUESTITEMSRow(builder);
			}
		}

		public partial class BACKREQUESTITEMSRow : TypedDataRow
		{
			private BACKREQUESTITEMSDataTable tableBACKREQUESTITEMS;

			/// <summary>
			/// CreateRow of BACKREQUESTITEMSDataTable calls this constructor, so the cast of Table
			/// holds.
			/// </summary>
			internal BACKREQUESTITEMSRow(DataRowBuilder builder) : base(builder)
			{
				this.tableBACKREQUESTITEMS = (BACKREQUESTITEMSDataTable)Table;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableBACKREQUESTITEMS.SAREAIDColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableBACKREQUESTITEMS.SAREAIDColumn] = DBNull.Value;
			}

			public int SYSTEMID
			{
				get { return GetValue<int>(this.tableBACKREQUESTITEMS.SYSTEMIDColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.SYSTEMIDColumn, value); }
			}

			public bool IsSYSTEMIDNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.SYSTEMIDColumn);
			}

			public void SetSYSTEMIDNull()
			{
				this[this.tableBACKREQUESTITEMS.SYSTEMIDColumn] = DBNull.Value;
			}

			public int REQUESTID
			{
				get { return GetValue<int>(this.tableBACKREQUESTITEMS.REQUESTIDColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.REQUESTIDColumn, value); }
			}

			public bool IsREQUESTIDNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.REQUESTIDColumn);
			}

			public void SetREQUESTIDNull()
			{
				this[this.tableBACKREQUESTITEMS.REQUESTIDColumn] = DBNull.Value;
			}

			public string REQUESTKEY
			{
				// This reads REQUESTKEY through GetValue<string>, unlike the int REQUESTKEY of
				// LOCALREQUESTITEMSRow.
				get { return GetValue<string>(this.tableBACKREQUESTITEMS.REQUESTKEYColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.REQUESTKEYColumn, value); }
			}

			public bool IsREQUESTKEYNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.REQUESTKEYColumn);
			}

			public void SetREQUESTKEYNull()
			{
				// REQUESTKEY is a key part, so writing DBNull raises NoNullAllowedException on a
				// row already in the table.
				this[this.tableBACKREQUESTITEMS.REQUESTKEYColumn] = DBNull.Value;
			}

			public string REQUESTVAL
			{
				get { return GetValue<string>(this.tableBACKREQUESTITEMS.REQUESTVALColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.REQUESTVALColumn, value); }
			}

			public bool IsREQUESTVALNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.REQUESTVALColumn);
			}

			public void SetREQUESTVALNull()
			{
				this[this.tableBACKREQUESTITEMS.REQUESTVALColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableBACKREQUESTITEMS.DELFLAGColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableBACKREQUESTITEMS.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableBACKREQUESTITEMS.UPDATENUMColumn); }
				set { SetValue(this.tableBACKREQUESTITEMS.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableBACKREQUESTITEMS.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				// Clearing UPDATENUM stores DBNull, not the 0 passed as its third argument when
				// the column was added.
				this[this.tableBACKREQUESTITEMS.UPDATENUMColumn] = DBNull.Value;
			}
		}
	}
}

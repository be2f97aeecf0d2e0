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
	public partial class OfferDataSet : DataSet
	{
		/// <summary>
		/// The nine table fields are assigned once, in the constructor, and never reassigned, so
		/// each typed property returns the same instance that sits in Tables for the whole life of
		/// the DataSet.
		/// </summary>
		private ACCOUNTTYPEDataTable tableACCOUNTTYPE;
		private BONUSDataTable tableBONUS;
		private CLNTDataTable tableCLNT;
		private CLNTGRPDataTable tableCLNTGRP;
		private CLNTSUMDataTable tableCLNTSUM;
		private CURRENCYDataTable tableCURRENCY;
		private DCARDDataTable tableDCARD;
		private DISCDataTable tableDISC;
		private LOYALTYCLUBDataTable tableLOYALTYCLUB;

		/// <summary>
		/// Passing "OfferDataSet" to the base constructor sets DataSetName. Each table is built and
		/// then added to Tables. Tables.Add raises DuplicateNameException when two tables share a
		/// name, so any table added later needs a name not already used here.
		/// </summary>
		public OfferDataSet() : base("OfferDataSet")
		{
			// Tables are added in this order: ACCOUNTTYPE, BONUS, CLNT, CLNTGRP, CLNTSUM,
			// CURRENCY, DCARD, DISC, LOYALTYCLUB. Tables[0] is therefore ACCOUNTTYPE and Tables[8]
			// is LOYALTYCLUB, and code that walks Tables by index meets them in this sequence.
			this.tableACCOUNTTYPE = new ACCOUNTTYPEDataTable();
			Tables.Add(this.tableACCOUNTTYPE);
			this.tableBONUS = new BONUSDataTable();
			Tables.Add(this.tableBONUS);
			this.tableCLNT = new CLNTDataTable();
			Tables.Add(this.tableCLNT);
			this.tableCLNTGRP = new CLNTGRPDataTable();
			Tables.Add(this.tableCLNTGRP);
			this.tableCLNTSUM = new CLNTSUMDataTable();
			Tables.Add(this.tableCLNTSUM);
			this.tableCURRENCY = new CURRENCYDataTable();
			Tables.Add(this.tableCURRENCY);
			this.tableDCARD = new DCARDDataTable();
			Tables.Add(this.tableDCARD);
			this.tableDISC = new DISCDataTable();
			Tables.Add(this.tableDISC);
			this.tableLOYALTYCLUB = new LOYALTYCLUBDataTable();
			Tables.Add(this.tableLOYALTYCLUB);
		}

		/// <summary>
		/// There is no setter, so callers cannot swap the table. They always get the instance
		/// created in the constructor, with its typed columns and its Find method.
		/// </summary>
		public ACCOUNTTYPEDataTable ACCOUNTTYPE
		{
			get { return this.tableACCOUNTTYPE; }
		}

		public BONUSDataTable BONUS
		{
			get { return this.tableBONUS; }
		}

		public CLNTDataTable CLNT
		{
			get { return this.tableCLNT; }
		}

		public CLNTGRPDataTable CLNTGRP
		{
			get { return this.tableCLNTGRP; }
		}

		public CLNTSUMDataTable CLNTSUM
		{
			get { return this.tableCLNTSUM; }
		}

		public CURRENCYDataTable CURRENCY
		{
			get { return this.tableCURRENCY; }
		}

		public DCARDDataTable DCARD
		{
			get { return this.tableDCARD; }
		}

		public DISCDataTable DISC
		{
			get { return this.tableDISC; }
		}

		public LOYALTYCLUBDataTable LOYALTYCLUB
		{
			get { return this.tableLOYALTYCLUB; }
		}

		[Serializable]
		public partial class ACCOUNTTYPEDataTable : TypedDataTable<ACCOUNTTYPERow>
		{
			/// <summary>
			/// Each field holds the DataColumn returned by AddColumn. Row accessors index cells by
			/// these column objects rather than by name or ordinal, so reordering the AddColumn
			/// calls does not break them.
			/// </summary>
			private DataColumn columnACCOUNTKINDVALUE;
			private DataColumn columnACCOUNTTYPEID;
			private DataColumn columnACCOUNTTYPENAME;
			private DataColumn columnACCOUNTTYPEVALUE;
			private DataColumn columnMAXCREDIT;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Ordinals run from 0 (ACCOUNTKINDVALUE) to 6 (UPDATENUM) in the order of these calls.
			/// Only DELFLAG and UPDATENUM receive (int)0 as the third AddColumn argument; every
			/// other column receives null.
			/// </summary>
			public ACCOUNTTYPEDataTable() : base("ACCOUNTTYPE")
			{
				this.columnACCOUNTKINDVALUE = AddColumn("ACCOUNTKINDVALUE", typeof(int), null);
				this.columnACCOUNTTYPEID = AddColumn("ACCOUNTTYPEID", typeof(int), null);
				this.columnACCOUNTTYPENAME = AddColumn("ACCOUNTTYPENAME", typeof(string), null);
				this.columnACCOUNTTYPEVALUE = AddColumn("ACCOUNTTYPEVALUE", typeof(int), null);
				this.columnMAXCREDIT = AddColumn("MAXCREDIT", typeof(decimal), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Setting PrimaryKey makes ACCOUNTTYPEID unique and disallows DBNull in it. Adding
				// a second row with ACCOUNTTYPEID 3 throws ConstraintException, and a row whose
				// ACCOUNTTYPEID is DBNull cannot be added at all.
				PrimaryKey = new DataColumn[] { this.columnACCOUNTTYPEID };
			}

			/// <summary>
			/// The column accessors expose the same DataColumn objects the row properties use. They
			/// are the objects to pass to row[column], DataView sorting or expression-based
			/// selects.
			/// </summary>
			public DataColumn ACCOUNTKINDVALUEColumn
			{
				get { return this.columnACCOUNTKINDVALUE; }
			}

			public DataColumn ACCOUNTTYPEIDColumn
			{
				get { return this.columnACCOUNTTYPEID; }
			}

			public DataColumn ACCOUNTTYPENAMEColumn
			{
				get { return this.columnACCOUNTTYPENAME; }
			}

			public DataColumn ACCOUNTTYPEVALUEColumn
			{
				get { return this.columnACCOUNTTYPEVALUE; }
			}

			public DataColumn MAXCREDITColumn
			{
				get { return this.columnMAXCREDIT; }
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
			/// NewRow builds a detached row with this table's schema. It is not in Rows, and
			/// FindByACCOUNTTYPEID will not see it until AddACCOUNTTYPERow is called. The cast
			/// relies on rows being produced by CreateRow below.
			/// </summary>
			public ACCOUNTTYPERow NewACCOUNTTYPERow()
			{
				return (ACCOUNTTYPERow)NewRow();
			}

			/// <summary>
			/// Rows.Add enforces the key and ownership. The row must be detached and created by
			/// this table, and its ACCOUNTTYPEID must be set and not yet used. Otherwise Add throws
			/// and the table keeps its previous rows.
			/// </summary>
			public void AddACCOUNTTYPERow(ACCOUNTTYPERow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove takes the row out of the collection outright, rather than marking it
			/// Deleted the way DataRow.Delete does. The table keeps no deleted-state copy, and
			/// RejectChanges cannot bring it back.
			/// </summary>
			public void RemoveACCOUNTTYPERow(ACCOUNTTYPERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup uses the single key column set in the constructor, so it matches on
			/// ACCOUNTTYPEID alone. Rows added through AddACCOUNTTYPERow are found; rows from
			/// NewACCOUNTTYPERow that were never added are not.
			/// </summary>
			public ACCOUNTTYPERow FindByACCOUNTTYPEID(int ACCOUNTTYPEID)
			{
				return FindByKey(ACCOUNTTYPEID);
			}

			/// <summary>
			/// This override makes every row of this table an ACCOUNTTYPERow. The cast in
			/// NewACCOUNTTYPERow and the cast of Table in the row constructor both depend on this
			/// pairing.
			/// </summary>
			protected override ACCOUNTTYPERow CreateRow(DataRowBuilder builder)
			{
				return new ACCOUNTTYPERow(builder);
			}
		}

		public partial class ACCOUNTTYPERow : TypedDataRow
		{
			/// <summary>
			/// The owning table is cached here with its typed class, so each property reaches its
			/// DataColumn without casting Table on every access.
			/// </summary>
			private ACCOUNTTYPEDataTable tableACCOUNTTYPE;

			/// <summary>
			/// The constructor is internal, so only the table creates these rows, through a
			/// DataRowBuilder. The cast throws InvalidCastException if the builder belongs to a
			/// table of any other class.
			/// </summary>
			internal ACCOUNTTYPERow(DataRowBuilder builder) : base(builder)
			{
				this.tableACCOUNTTYPE = (ACCOUNTTYPEDataTable)Table;
			}

			/// <summary>
			/// An int cannot carry DBNull. When a loaded row may have this cell empty, test
			/// IsACCOUNTKINDVALUENull before reading it.
			/// </summary>
			public int ACCOUNTKINDVALUE
			{
				get { return GetValue<int>(this.tableACCOUNTTYPE.ACCOUNTKINDVALUEColumn); }
				set { SetValue(this.tableACCOUNTTYPE.ACCOUNTKINDVALUEColumn, value); }
			}

			public bool IsACCOUNTKINDVALUENull()
			{
				return IsNull(this.tableACCOUNTTYPE.ACCOUNTKINDVALUEColumn);
			}

			/// <summary>
			/// DBNull.Value is written through the DataRow indexer because the typed setter accepts
			/// only an int. Storing 0 instead would leave IsACCOUNTKINDVALUENull returning false.
			/// </summary>
			public void SetACCOUNTKINDVALUENull()
			{
				this[this.tableACCOUNTTYPE.ACCOUNTKINDVALUEColumn] = DBNull.Value;
			}

			public int ACCOUNTTYPEID
			{
				get { return GetValue<int>(this.tableACCOUNTTYPE.ACCOUNTTYPEIDColumn); }
				set { SetValue(this.tableACCOUNTTYPE.ACCOUNTTYPEIDColumn, value); }
			}

			public bool IsACCOUNTTYPEIDNull()
			{
				return IsNull(this.tableACCOUNTTYPE.ACCOUNTTYPEIDColumn);
			}

			/// <summary>
			/// ACCOUNTTYPEID is the key, and the table disallows DBNull in it. This call is
			/// rejected on a row already in the table; on a detached row it makes the later
			/// AddACCOUNTTYPERow fail instead.
			/// </summary>
			public void SetACCOUNTTYPEIDNull()
			{
				this[this.tableACCOUNTTYPE.ACCOUNTTYPEIDColumn] = DBNull.Value;
			}

			public string ACCOUNTTYPENAME
			{
				get { return GetValue<string>(this.tableACCOUNTTYPE.ACCOUNTTYPENAMEColumn); }
				set { SetValue(this.tableACCOUNTTYPE.ACCOUNTTYPENAMEColumn, value); }
			}

			public bool IsACCOUNTTYPENAMENull()
			{
				return IsNull(this.tableACCOUNTTYPE.ACCOUNTTYPENAMEColumn);
			}

			public void SetACCOUNTTYPENAMENull()
			{
				this[this.tableACCOUNTTYPE.ACCOUNTTYPENAMEColumn] = DBNull.Value;
			}

			public int ACCOUNTTYPEVALUE
			{
				get { return GetValue<int>(this.tableACCOUNTTYPE.ACCOUNTTYPEVALUEColumn); }
				set { SetValue(this.tableACCOUNTTYPE.ACCOUNTTYPEVALUEColumn, value); }
			}

			public bool IsACCOUNTTYPEVALUENull()
			{
				return IsNull(this.tableACCOUNTTYPE.ACCOUNTTYPEVALUEColumn);
			}

			public void SetACCOUNTTYPEVALUENull()
			{
				this[this.tableACCOUNTTYPE.ACCOUNTTYPEVALUEColumn] = DBNull.Value;
			}

			/// <summary>
			/// MAXCREDIT and CURRENCY.CURRENCYRATE are the only decimal columns in the DataSet, so
			/// a value such as 1500.75 keeps its fraction here. Int columns such as CLNTSUM.SUM
			/// hold whole numbers only.
			/// </summary>
			public decimal MAXCREDIT
			{
				get { return GetValue<decimal>(this.tableACCOUNTTYPE.MAXCREDITColumn); }
				set { SetValue(this.tableACCOUNTTYPE.MAXCREDITColumn, value); }
			}

			public bool IsMAXCREDITNull()
			{
				return IsNull(this.tableACCOUNTTYPE.MAXCREDITColumn);
			}

			public void SetMAXCREDITNull()
			{
				this[this.tableACCOUNTTYPE.MAXCREDITColumn] = DBNull.Value;
			}

			/// <summary>
			/// Every table in this DataSet ends with DELFLAG and UPDATENUM. In every table these
			/// are among the columns given (int)0 as the third AddColumn argument.
			/// </summary>
			public int DELFLAG
			{
				get { return GetValue<int>(this.tableACCOUNTTYPE.DELFLAGColumn); }
				set { SetValue(this.tableACCOUNTTYPE.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableACCOUNTTYPE.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableACCOUNTTYPE.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableACCOUNTTYPE.UPDATENUMColumn); }
				set { SetValue(this.tableACCOUNTTYPE.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableACCOUNTTYPE.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableACCOUNTTYPE.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class BONUSDataTable : TypedDataTable<BONUSRow>
		{
			/// <summary>
			/// Six of the eight BONUS columns are strings, BONUSDATE, BONUSTIME and BONUSVAL among
			/// them. Any date, time or numeric meaning in those cells is left to the code that
			/// reads the row.
			/// </summary>
			private DataColumn columnBONUSCOND;
			private DataColumn columnBONUSDATE;
			private DataColumn columnBONUSID;
			private DataColumn columnBONUSNAME;
			private DataColumn columnBONUSTIME;
			private DataColumn columnBONUSVAL;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Ordinals run BONUSCOND 0, BONUSDATE 1, BONUSID 2, BONUSNAME 3, BONUSTIME 4, BONUSVAL
			/// 5, DELFLAG 6, UPDATENUM 7. Positional access to the key therefore uses index 2, not
			/// 0.
			/// </summary>
			public BONUSDataTable() : base("BONUS")
			{
				this.columnBONUSCOND = AddColumn("BONUSCOND", typeof(string), null);
				this.columnBONUSDATE = AddColumn("BONUSDATE", typeof(string), null);
				this.columnBONUSID = AddColumn("BONUSID", typeof(int), null);
				this.columnBONUSNAME = AddColumn("BONUSNAME", typeof(string), null);
				this.columnBONUSTIME = AddColumn("BONUSTIME", typeof(string), null);
				this.columnBONUSVAL = AddColumn("BONUSVAL", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// BONUSID is the only key column. A duplicate BONUSID throws ConstraintException
				// on Add, and DBNull is not allowed in it.
				PrimaryKey = new DataColumn[] { this.columnBONUSID };
			}

			public DataColumn BONUSCONDColumn
			{
				get { return this.columnBONUSCOND; }
			}

			public DataColumn BONUSDATEColumn
			{
				get { return this.columnBONUSDATE; }
			}

			public DataColumn BONUSIDColumn
			{
				get { return this.columnBONUSID; }
			}

			public DataColumn BONUSNAMEColumn
			{
				get { return this.columnBONUSNAME; }
			}

			public DataColumn BONUSTIMEColumn
			{
				get { return this.columnBONUSTIME; }
			}

			public DataColumn BONUSVALColumn
			{
				get { return this.columnBONUSVAL; }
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
			/// The returned row is detached. Its key must be set before AddBONUSRow, or the Add
			/// fails on the non-null key.
			/// </summary>
			public BONUSRow NewBONUSRow()
			{
				return (BONUSRow)NewRow();
			}

			public void AddBONUSRow(BONUSRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// As with the other Remove methods, the row leaves the collection without a Deleted
			/// state, so nothing in the table records that it was there.
			/// </summary>
			public void RemoveBONUSRow(BONUSRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup matches on BONUSID only. CLNTGRP rows that carry the same BONUSID value
			/// are not reached through it.
			/// </summary>
			public BONUSRow FindByBONUSID(int BONUSID)
			{
				return FindByKey(BONUSID);
			}

			protected override BONUSRow CreateRow(DataRowBuilder builder)
			{
				return new BONUSRow(builder);
			}
		}

		public partial class BONUSRow : TypedDataRow
		{
			private BONUSDataTable tableBONUS;

			/// <summary>
			/// As in every row class here, Table is cast to the typed table once, and all later
			/// accessors use that cached reference.
			/// </summary>
			internal BONUSRow(DataRowBuilder builder) : base(builder)
			{
				this.tableBONUS = (BONUSDataTable)Table;
			}

			public string BONUSCOND
			{
				get { return GetValue<string>(this.tableBONUS.BONUSCONDColumn); }
				set { SetValue(this.tableBONUS.BONUSCONDColumn, value); }
			}

			public bool IsBONUSCONDNull()
			{
				return IsNull(this.tableBONUS.BONUSCONDColumn);
			}

			public void SetBONUSCONDNull()
			{
				this[this.tableBONUS.BONUSCONDColumn] = DBNull.Value;
			}

			/// <summary>
			/// BONUSDATE is read and written as raw text, with no parsing. "01.02.2024" and
			/// "2024-02-01" are simply unequal strings, and sorting on this column is alphabetical.
			/// </summary>
			public string BONUSDATE
			{
				get { return GetValue<string>(this.tableBONUS.BONUSDATEColumn); }
				set { SetValue(this.tableBONUS.BONUSDATEColumn, value); }
			}

			public bool IsBONUSDATENull()
			{
				return IsNull(this.tableBONUS.BONUSDATEColumn);
			}

			public void SetBONUSDATENull()
			{
				this[this.tableBONUS.BONUSDATEColumn] = DBNull.Value;
			}

			/// <summary>
			/// CLNTGRP has its own BONUSID column. The constructor adds no DataRelation between
			/// BONUS and CLNTGRP, so a CLNTGRP row may hold a BONUSID that no BONUS row has.
			/// </summary>
			public int BONUSID
			{
				get { return GetValue<int>(this.tableBONUS.BONUSIDColumn); }
				set { SetValue(this.tableBONUS.BONUSIDColumn, value); }
			}

			public bool IsBONUSIDNull()
			{
				return IsNull(this.tableBONUS.BONUSIDColumn);
			}

			public void SetBONUSIDNull()
			{
				this[this.tableBONUS.BONUSIDColumn] = DBNull.Value;
			}

			public string BONUSNAME
			{
				get { return GetValue<string>(this.tableBONUS.BONUSNAMEColumn); }
				set { SetValue(this.tableBONUS.BONUSNAMEColumn, value); }
			}

			public bool IsBONUSNAMENull()
			{
				return IsNull(this.tableBONUS.BONUSNAMEColumn);
			}

			public void SetBONUSNAMENull()
			{
				this[this.tableBONUS.BONUSNAMEColumn] = DBNull.Value;
			}

			public string BONUSTIME
			{
				get { return GetValue<string>(this.tableBONUS.BONUSTIMEColumn); }
				set { SetValue(this.tableBONUS.BONUSTIMEColumn, value); }
			}

			public bool IsBONUSTIMENull()
			{
				return IsNull(this.tableBONUS.BONUSTIMEColumn);
			}

			public void SetBONUSTIMENull()
			{
				this[this.tableBONUS.BONUSTIMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// BONUSVAL is a string, so no numeric range or format is checked when it is set.
			/// </summary>
			public string BONUSVAL
			{
				get { return GetValue<string>(this.tableBONUS.BONUSVALColumn); }
				set { SetValue(this.tableBONUS.BONUSVALColumn, value); }
			}

			public bool IsBONUSVALNull()
			{
				return IsNull(this.tableBONUS.BONUSVALColumn);
			}

			public void SetBONUSVALNull()
			{
				this[this.tableBONUS.BONUSVALColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableBONUS.DELFLAGColumn); }
				set { SetValue(this.tableBONUS.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableBONUS.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableBONUS.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableBONUS.UPDATENUMColumn); }
				set { SetValue(this.tableBONUS.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableBONUS.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableBONUS.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class CLNTDataTable : TypedDataTable<CLNTRow>
		{
			/// <summary>
			/// In CLNT, the name, birthday, email and phone columns are strings. CLNTGRPID,
			/// COMPANYID, ISLOCKED and PROPERTYGRPID are plain int cells with no constraint beyond
			/// their type.
			/// </summary>
			private DataColumn columnCLNTBIRTHDAY;
			private DataColumn columnCLNTGRPID;
			private DataColumn columnCLNTID;
			private DataColumn columnCLNTNAME;
			private DataColumn columnCOMPANYID;
			private DataColumn columnISLOCKED;
			private DataColumn columnPRIMARYEMAIL;
			private DataColumn columnPRIMARYPHONE;
			private DataColumn columnPROPERTYGRPID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// CLNTID is the third column (ordinal 2) and the key. Only DELFLAG and UPDATENUM get
			/// (int)0 as the third AddColumn argument.
			/// </summary>
			public CLNTDataTable() : base("CLNT")
			{
				this.columnCLNTBIRTHDAY = AddColumn("CLNTBIRTHDAY", typeof(string), null);
				this.columnCLNTGRPID = AddColumn("CLNTGRPID", typeof(int), null);
				this.columnCLNTID = AddColumn("CLNTID", typeof(int), null);
				this.columnCLNTNAME = AddColumn("CLNTNAME", typeof(string), null);
				this.columnCOMPANYID = AddColumn("COMPANYID", typeof(int), null);
				this.columnISLOCKED = AddColumn("ISLOCKED", typeof(int), null);
				this.columnPRIMARYEMAIL = AddColumn("PRIMARYEMAIL", typeof(string), null);
				this.columnPRIMARYPHONE = AddColumn("PRIMARYPHONE", typeof(string), null);
				this.columnPROPERTYGRPID = AddColumn("PROPERTYGRPID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// CLNTID is unique and non-null within this table. Two clients with the same
				// CLNTNAME are allowed as long as their ids differ.
				PrimaryKey = new DataColumn[] { this.columnCLNTID };
			}

			public DataColumn CLNTBIRTHDAYColumn
			{
				get { return this.columnCLNTBIRTHDAY; }
			}

			public DataColumn CLNTGRPIDColumn
			{
				get { return this.columnCLNTGRPID; }
			}

			public DataColumn CLNTIDColumn
			{
				get { return this.columnCLNTID; }
			}

			public DataColumn CLNTNAMEColumn
			{
				get { return this.columnCLNTNAME; }
			}

			public DataColumn COMPANYIDColumn
			{
				get { return this.columnCOMPANYID; }
			}

			public DataColumn ISLOCKEDColumn
			{
				get { return this.columnISLOCKED; }
			}

			public DataColumn PRIMARYEMAILColumn
			{
				get { return this.columnPRIMARYEMAIL; }
			}

			public DataColumn PRIMARYPHONEColumn
			{
				get { return this.columnPRIMARYPHONE; }
			}

			public DataColumn PROPERTYGRPIDColumn
			{
				get { return this.columnPROPERTYGRPID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public CLNTRow NewCLNTRow()
			{
				return (CLNTRow)NewRow();
			}

			public void AddCLNTRow(CLNTRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCLNTRow(CLNTRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup matches on CLNTID alone. A client's CLNTSUM rows need the separate
			/// three-part lookup on that table, and its DCARD rows can only be found by scanning,
			/// since CLNTID is not DCARD's key.
			/// </summary>
			public CLNTRow FindByCLNTID(int CLNTID)
			{
				return FindByKey(CLNTID);
			}

			protected override CLNTRow CreateRow(DataRowBuilder builder)
			{
				return new CLNTRow(builder);
			}
		}

		public partial class CLNTRow : TypedDataRow
		{
			private CLNTDataTable tableCLNT;

			internal CLNTRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCLNT = (CLNTDataTable)Table;
			}

			/// <summary>
			/// The birthday is kept as text, so nothing here checks that it is a valid date or
			/// computes ages from it.
			/// </summary>
			public string CLNTBIRTHDAY
			{
				get { return GetValue<string>(this.tableCLNT.CLNTBIRTHDAYColumn); }
				set { SetValue(this.tableCLNT.CLNTBIRTHDAYColumn, value); }
			}

			public bool IsCLNTBIRTHDAYNull()
			{
				return IsNull(this.tableCLNT.CLNTBIRTHDAYColumn);
			}

			public void SetCLNTBIRTHDAYNull()
			{
				this[this.tableCLNT.CLNTBIRTHDAYColumn] = DBNull.Value;
			}

			/// <summary>
			/// CLNTGRPID names CLNTGRP's key column, but the constructor adds no DataRelation. A
			/// value with no matching CLNTGRP row is accepted.
			/// </summary>
			public int CLNTGRPID
			{
				get { return GetValue<int>(this.tableCLNT.CLNTGRPIDColumn); }
				set { SetValue(this.tableCLNT.CLNTGRPIDColumn, value); }
			}

			public bool IsCLNTGRPIDNull()
			{
				return IsNull(this.tableCLNT.CLNTGRPIDColumn);
			}

			public void SetCLNTGRPIDNull()
			{
				this[this.tableCLNT.CLNTGRPIDColumn] = DBNull.Value;
			}

			public int CLNTID
			{
				get { return GetValue<int>(this.tableCLNT.CLNTIDColumn); }
				set { SetValue(this.tableCLNT.CLNTIDColumn, value); }
			}

			public bool IsCLNTIDNull()
			{
				return IsNull(this.tableCLNT.CLNTIDColumn);
			}

			public void SetCLNTIDNull()
			{
				this[this.tableCLNT.CLNTIDColumn] = DBNull.Value;
			}

			public string CLNTNAME
			{
				get { return GetValue<string>(this.tableCLNT.CLNTNAMEColumn); }
				set { SetValue(this.tableCLNT.CLNTNAMEColumn, value); }
			}

			public bool IsCLNTNAMENull()
			{
				return IsNull(this.tableCLNT.CLNTNAMEColumn);
			}

			public void SetCLNTNAMENull()
			{
				this[this.tableCLNT.CLNTNAMEColumn] = DBNull.Value;
			}

			public int COMPANYID
			{
				get { return GetValue<int>(this.tableCLNT.COMPANYIDColumn); }
				set { SetValue(this.tableCLNT.COMPANYIDColumn, value); }
			}

			public bool IsCOMPANYIDNull()
			{
				return IsNull(this.tableCLNT.COMPANYIDColumn);
			}

			public void SetCOMPANYIDNull()
			{
				this[this.tableCLNT.COMPANYIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// ISLOCKED is an int, not a bool, so any integer is accepted. Callers testing it must
			/// compare numbers, and must check IsISLOCKEDNull when the cell may be empty.
			/// </summary>
			public int ISLOCKED
			{
				get { return GetValue<int>(this.tableCLNT.ISLOCKEDColumn); }
				set { SetValue(this.tableCLNT.ISLOCKEDColumn, value); }
			}

			public bool IsISLOCKEDNull()
			{
				return IsNull(this.tableCLNT.ISLOCKEDColumn);
			}

			public void SetISLOCKEDNull()
			{
				this[this.tableCLNT.ISLOCKEDColumn] = DBNull.Value;
			}

			/// <summary>
			/// PRIMARYEMAIL and PRIMARYPHONE are stored exactly as given. No format check happens
			/// on set.
			/// </summary>
			public string PRIMARYEMAIL
			{
				get { return GetValue<string>(this.tableCLNT.PRIMARYEMAILColumn); }
				set { SetValue(this.tableCLNT.PRIMARYEMAILColumn, value); }
			}

			public bool IsPRIMARYEMAILNull()
			{
				return IsNull(this.tableCLNT.PRIMARYEMAILColumn);
			}

			public void SetPRIMARYEMAILNull()
			{
				this[this.tableCLNT.PRIMARYEMAILColumn] = DBNull.Value;
			}

			public string PRIMARYPHONE
			{
				get { return GetValue<string>(this.tableCLNT.PRIMARYPHONEColumn); }
				set { SetValue(this.tableCLNT.PRIMARYPHONEColumn, value); }
			}

			public bool IsPRIMARYPHONENull()
			{
				return IsNull(this.tableCLNT.PRIMARYPHONEColumn);
			}

			public void SetPRIMARYPHONENull()
			{
				this[this.tableCLNT.PRIMARYPHONEColumn] = DBNull.Value;
			}

			public int PROPERTYGRPID
			{
				get { return GetValue<int>(this.tableCLNT.PROPERTYGRPIDColumn); }
				set { SetValue(this.tableCLNT.PROPERTYGRPIDColumn, value); }
			}

			public bool IsPROPERTYGRPIDNull()
			{
				return IsNull(this.tableCLNT.PROPERTYGRPIDColumn);
			}

			public void SetPROPERTYGRPIDNull()
			{
				this[this.tableCLNT.PROPERTYGRPIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCLNT.DELFLAGColumn); }
				set { SetValue(this.tableCLNT.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCLNT.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCLNT.DELFLAGColumn] = DBNull.Value;
			}

			/// <summary>
			/// UPDATENUM is an int like in every other table. Nothing in this class changes it when
			/// other cells are set.
			/// </summary>
			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCLNT.UPDATENUMColumn); }
				set { SetValue(this.tableCLNT.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCLNT.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCLNT.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class CLNTGRPDataTable : TypedDataTable<CLNTGRPRow>
		{
			/// <summary>
			/// CLNTGRP's BONUSID and DISCID use the key column names of BONUS and DISC, but both
			/// are plain int cells with no DataRelation behind them.
			/// </summary>
			private DataColumn columnBONUSID;
			private DataColumn columnCLNTGRPID;
			private DataColumn columnCLNTGRPMANUAL;
			private DataColumn columnCLNTGRPNAME;
			private DataColumn columnCLNTGRPTYPE;
			private DataColumn columnDISCID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The key, CLNTGRPID, is the second column (ordinal 1). BONUSID comes first because
			/// the columns follow the database order, not key-first order.
			/// </summary>
			public CLNTGRPDataTable() : base("CLNTGRP")
			{
				this.columnBONUSID = AddColumn("BONUSID", typeof(int), null);
				this.columnCLNTGRPID = AddColumn("CLNTGRPID", typeof(int), null);
				this.columnCLNTGRPMANUAL = AddColumn("CLNTGRPMANUAL", typeof(int), null);
				this.columnCLNTGRPNAME = AddColumn("CLNTGRPNAME", typeof(string), null);
				this.columnCLNTGRPTYPE = AddColumn("CLNTGRPTYPE", typeof(int), null);
				this.columnDISCID = AddColumn("DISCID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// CLNTGRPID is unique and non-null. The same BONUSID or DISCID may appear in any
				// number of groups.
				PrimaryKey = new DataColumn[] { this.columnCLNTGRPID };
			}

			public DataColumn BONUSIDColumn
			{
				get { return this.columnBONUSID; }
			}

			public DataColumn CLNTGRPIDColumn
			{
				get { return this.columnCLNTGRPID; }
			}

			public DataColumn CLNTGRPMANUALColumn
			{
				get { return this.columnCLNTGRPMANUAL; }
			}

			public DataColumn CLNTGRPNAMEColumn
			{
				get { return this.columnCLNTGRPNAME; }
			}

			public DataColumn CLNTGRPTYPEColumn
			{
				get { return this.columnCLNTGRPTYPE; }
			}

			public DataColumn DISCIDColumn
			{
				get { return this.columnDISCID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public CLNTGRPRow NewCLNTGRPRow()
			{
				return (CLNTGRPRow)NewRow();
			}

			public void AddCLNTGRPRow(CLNTGRPRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCLNTGRPRow(CLNTGRPRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup matches on CLNTGRPID only. Clients in a group are found by scanning
			/// CLNT.CLNTGRPID, since no relation links the tables.
			/// </summary>
			public CLNTGRPRow FindByCLNTGRPID(int CLNTGRPID)
			{
				return FindByKey(CLNTGRPID);
			}

			protected override CLNTGRPRow CreateRow(DataRowBuilder builder)
			{
				return new CLNTGRPRow(builder);
			}
		}

		public partial class CLNTGRPRow : TypedDataRow
		{
			private CLNTGRPDataTable tableCLNTGRP;

			internal CLNTGRPRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCLNTGRP = (CLNTGRPDataTable)Table;
			}

			public int BONUSID
			{
				get { return GetValue<int>(this.tableCLNTGRP.BONUSIDColumn); }
				set { SetValue(this.tableCLNTGRP.BONUSIDColumn, value); }
			}

			public bool IsBONUSIDNull()
			{
				return IsNull(this.tableCLNTGRP.BONUSIDColumn);
			}

			public void SetBONUSIDNull()
			{
				this[this.tableCLNTGRP.BONUSIDColumn] = DBNull.Value;
			}

			public int CLNTGRPID
			{
				get { return GetValue<int>(this.tableCLNTGRP.CLNTGRPIDColumn); }
				set { SetValue(this.tableCLNTGRP.CLNTGRPIDColumn, value); }
			}

			public bool IsCLNTGRPIDNull()
			{
				return IsNull(this.tableCLNTGRP.CLNTGRPIDColumn);
			}

			public void SetCLNTGRPIDNull()
			{
				this[this.tableCLNTGRP.CLNTGRPIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// CLNTGRPMANUAL and CLNTGRPTYPE are ints with no fixed range here, so any integer
			/// value is stored.
			/// </summary>
			public int CLNTGRPMANUAL
			{
				get { return GetValue<int>(this.tableCLNTGRP.CLNTGRPMANUALColumn); }
				set { SetValue(this.tableCLNTGRP.CLNTGRPMANUALColumn, value); }
			}

			public bool IsCLNTGRPMANUALNull()
			{
				return IsNull(this.tableCLNTGRP.CLNTGRPMANUALColumn);
			}

			public void SetCLNTGRPMANUALNull()
			{
				this[this.tableCLNTGRP.CLNTGRPMANUALColumn] = DBNull.Value;
			}

			public string CLNTGRPNAME
			{
				get { return GetValue<string>(this.tableCLNTGRP.CLNTGRPNAMEColumn); }
				set { SetValue(this.tableCLNTGRP.CLNTGRPNAMEColumn, value); }
			}

			public bool IsCLNTGRPNAMENull()
			{
				return IsNull(this.tableCLNTGRP.CLNTGRPNAMEColumn);
			}

			public void SetCLNTGRPNAMENull()
			{
				this[this.tableCLNTGRP.CLNTGRPNAMEColumn] = DBNull.Value;
			}

			public int CLNTGRPTYPE
			{
				get { return GetValue<int>(this.tableCLNTGRP.CLNTGRPTYPEColumn); }
				set { SetValue(this.tableCLNTGRP.CLNTGRPTYPEColumn, value); }
			}

			public bool IsCLNTGRPTYPENull()
			{
				return IsNull(this.tableCLNTGRP.CLNTGRPTYPEColumn);
			}

			public void SetCLNTGRPTYPENull()
			{
				this[this.tableCLNTGRP.CLNTGRPTYPEColumn] = DBNull.Value;
			}

			/// <summary>
			/// DISCID may be DBNull, since only CLNTGRPID is constrained. Check IsDISCIDNull before
			/// reading it on groups loaded without a discount.
			/// </summary>
			public int DISCID
			{
				get { return GetValue<int>(this.tableCLNTGRP.DISCIDColumn); }
				set { SetValue(this.tableCLNTGRP.DISCIDColumn, value); }
			}

			public bool IsDISCIDNull()
			{
				return IsNull(this.tableCLNTGRP.DISCIDColumn);
			}

			public void SetDISCIDNull()
			{
				this[this.tableCLNTGRP.DISCIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCLNTGRP.DELFLAGColumn); }
				set { SetValue(this.tableCLNTGRP.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCLNTGRP.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCLNTGRP.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCLNTGRP.UPDATENUMColumn); }
				set { SetValue(this.tableCLNTGRP.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCLNTGRP.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCLNTGRP.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class CLNTSUMDataTable : TypedDataTable<CLNTSUMRow>
		{
			/// <summary>
			/// CLNTSUM is the only table with a three-column key, made of the first three fields:
			/// CLNTID, LOYALTYCLUBID and CURRENCYID.
			/// </summary>
			private DataColumn columnCLNTID;
			private DataColumn columnLOYALTYCLUBID;
			private DataColumn columnCURRENCYID;
			private DataColumn columnSUM;
			private DataColumn columnCLNTBONUS;
			private DataColumn columnUPDATETIME;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// SUM and CLNTBONUS join DELFLAG and UPDATENUM as the columns given (int)0 as the
			/// third AddColumn argument. All other columns here get null.
			/// </summary>
			public CLNTSUMDataTable() : base("CLNTSUM")
			{
				this.columnCLNTID = AddColumn("CLNTID", typeof(int), null);
				this.columnLOYALTYCLUBID = AddColumn("LOYALTYCLUBID", typeof(int), null);
				this.columnCURRENCYID = AddColumn("CURRENCYID", typeof(int), null);
				this.columnSUM = AddColumn("SUM", typeof(int), (int)0);
				this.columnCLNTBONUS = AddColumn("CLNTBONUS", typeof(int), (int)0);
				this.columnUPDATETIME = AddColumn("UPDATETIME", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Uniqueness applies to the combination of the three columns. Rows (5, 2, 1) and
				// (5, 2, 3) can coexist, but a second (5, 2, 1) throws ConstraintException. None
				// of the three may be DBNull.
				PrimaryKey = new DataColumn[] { this.columnCLNTID, this.columnLOYALTYCLUBID, this.columnCURRENCYID };
			}

			public DataColumn CLNTIDColumn
			{
				get { return this.columnCLNTID; }
			}

			public DataColumn LOYALTYCLUBIDColumn
			{
				get { return this.columnLOYALTYCLUBID; }
			}

			public DataColumn CURRENCYIDColumn
			{
				get { return this.columnCURRENCYID; }
			}

			public DataColumn SUMColumn
			{
				get { return this.columnSUM; }
			}

			public DataColumn CLNTBONUSColumn
			{
				get { return this.columnCLNTBONUS; }
			}

			public DataColumn UPDATETIMEColumn
			{
				get { return this.columnUPDATETIME; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public CLNTSUMRow NewCLNTSUMRow()
			{
				return (CLNTSUMRow)NewRow();
			}

			public void AddCLNTSUMRow(CLNTSUMRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCLNTSUMRow(CLNTSUMRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Arguments must follow the PrimaryKey order CLNTID, LOYALTYCLUBID, CURRENCYID.
			/// Calling with (5, 1, 2) looks for client 5 in club 1 with currency 2, a different row
			/// from (5, 2, 1).
			/// </summary>
			public CLNTSUMRow FindByCLNTIDLOYALTYCLUBIDCURRENCYID(int CLNTID, int LOYALTYCLUBID, int CURRENCYID)
			{
				return FindByKey(CLNTID, LOYALTYCLUBID, CURRENCYID);
			}

			/// <summary>
			/// This override makes every row of the table a CLNTSUMRow. NewCLNTSUMRow and the row
			/// constructor both cast on that basis.
			/// </summary>
			protected override CLNTSUMRow CreateRow(DataRowBuilder builder)
			{
				return new CLNTSUMRow(builder);
			}
		}

		public partial class CLNTSUMRow : TypedDataRow
		{
			private CLNTSUMDataTable tableCLNTSUM;

			internal CLNTSUMRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCLNTSUM = (CLNTSUMDataTable)Table;
			}

			/// <summary>
			/// CLNTID here is one part of the composite key. SetCLNTIDNull is rejected on an
			/// attached row, as for any key column, and on a detached row it makes AddCLNTSUMRow
			/// fail.
			/// </summary>
			public int CLNTID
			{
				get { return GetValue<int>(this.tableCLNTSUM.CLNTIDColumn); }
				set { SetValue(this.tableCLNTSUM.CLNTIDColumn, value); }
			}

			public bool IsCLNTIDNull()
			{
				return IsNull(this.tableCLNTSUM.CLNTIDColumn);
			}

			public void SetCLNTIDNull()
			{
				this[this.tableCLNTSUM.CLNTIDColumn] = DBNull.Value;
			}

			public int LOYALTYCLUBID
			{
				get { return GetValue<int>(this.tableCLNTSUM.LOYALTYCLUBIDColumn); }
				set { SetValue(this.tableCLNTSUM.LOYALTYCLUBIDColumn, value); }
			}

			public bool IsLOYALTYCLUBIDNull()
			{
				return IsNull(this.tableCLNTSUM.LOYALTYCLUBIDColumn);
			}

			public void SetLOYALTYCLUBIDNull()
			{
				this[this.tableCLNTSUM.LOYALTYCLUBIDColumn] = DBNull.Value;
			}

			public int CURRENCYID
			{
				get { return GetValue<int>(this.tableCLNTSUM.CURRENCYIDColumn); }
				set { SetValue(this.tableCLNTSUM.CURRENCYIDColumn, value); }
			}

			public bool IsCURRENCYIDNull()
			{
				return IsNull(this.tableCLNTSUM.CURRENCYIDColumn);
			}

			public void SetCURRENCYIDNull()
			{
				this[this.tableCLNTSUM.CURRENCYIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// SUM is an int, so an amount of 10.50 cannot be held; the typed setter only takes
			/// whole numbers. The decimal columns in this DataSet are CURRENCYRATE and MAXCREDIT.
			/// </summary>
			public int SUM
			{
				get { return GetValue<int>(this.tableCLNTSUM.SUMColumn); }
				set { SetValue(this.tableCLNTSUM.SUMColumn, value); }
			}

			public bool IsSUMNull()
			{
				return IsNull(this.tableCLNTSUM.SUMColumn);
			}

			public void SetSUMNull()
			{
				this[this.tableCLNTSUM.SUMColumn] = DBNull.Value;
			}

			/// <summary>
			/// CLNTBONUS is an int as well, so fractional bonus amounts are truncated by whoever
			/// converts them before the set.
			/// </summary>
			public int CLNTBONUS
			{
				get { return GetValue<int>(this.tableCLNTSUM.CLNTBONUSColumn); }
				set { SetValue(this.tableCLNTSUM.CLNTBONUSColumn, value); }
			}

			public bool IsCLNTBONUSNull()
			{
				return IsNull(this.tableCLNTSUM.CLNTBONUSColumn);
			}

			public void SetCLNTBONUSNull()
			{
				this[this.tableCLNTSUM.CLNTBONUSColumn] = DBNull.Value;
			}

			/// <summary>
			/// UPDATETIME is text, not a DateTime, so comparing two rows' times here compares
			/// strings character by character.
			/// </summary>
			public string UPDATETIME
			{
				get { return GetValue<string>(this.tableCLNTSUM.UPDATETIMEColumn); }
				set { SetValue(this.tableCLNTSUM.UPDATETIMEColumn, value); }
			}

			public bool IsUPDATETIMENull()
			{
				return IsNull(this.tableCLNTSUM.UPDATETIMEColumn);
			}

			public void SetUPDATETIMENull()
			{
				this[this.tableCLNTSUM.UPDATETIMEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCLNTSUM.DELFLAGColumn); }
				set { SetValue(this.tableCLNTSUM.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCLNTSUM.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCLNTSUM.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCLNTSUM.UPDATENUMColumn); }
				set { SetValue(this.tableCLNTSUM.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCLNTSUM.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCLNTSUM.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class CURRENCYDataTable : TypedDataTable<CURRENCYRow>
		{
			/// <summary>
			/// CURRENCY holds an int key, a string name and a decimal rate, followed by the common
			/// DELFLAG and UPDATENUM columns.
			/// </summary>
			private DataColumn columnCURRENCYID;
			private DataColumn columnCURRENCYNAME;
			private DataColumn columnCURRENCYRATE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public CURRENCYDataTable() : base("CURRENCY")
			{
				this.columnCURRENCYID = AddColumn("CURRENCYID", typeof(int), null);
				this.columnCURRENCYNAME = AddColumn("CURRENCYNAME", typeof(string), null);
				this.columnCURRENCYRATE = AddColumn("CURRENCYRATE", typeof(decimal), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// CURRENCYID is unique and non-null here. CLNTSUM and LOYALTYCLUB hold CURRENCYID
				// values too, with no DataRelation tying them to this table.
				PrimaryKey = new DataColumn[] { this.columnCURRENCYID };
			}

			public DataColumn CURRENCYIDColumn
			{
				get { return this.columnCURRENCYID; }
			}

			public DataColumn CURRENCYNAMEColumn
			{
				get { return this.columnCURRENCYNAME; }
			}

			public DataColumn CURRENCYRATEColumn
			{
				get { return this.columnCURRENCYRATE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public CURRENCYRow NewCURRENCYRow()
			{
				return (CURRENCYRow)NewRow();
			}

			public void AddCURRENCYRow(CURRENCYRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCURRENCYRow(CURRENCYRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup matches on CURRENCYID alone, so the currency of a CLNTSUM or LOYALTYCLUB
			/// row is resolved by passing its CURRENCYID here.
			/// </summary>
			public CURRENCYRow FindByCURRENCYID(int CURRENCYID)
			{
				return FindByKey(CURRENCYID);
			}

			protected override CURRENCYRow CreateRow(DataRowBuilder builder)
			{
				return new CURRENCYRow(builder);
			}
		}

		public partial class CURRENCYRow : TypedDataRow
		{
			private CURRENCYDataTable tableCURRENCY;

			internal CURRENCYRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCURRENCY = (CURRENCYDataTable)Table;
			}

			public int CURRENCYID
			{
				get { return GetValue<int>(this.tableCURRENCY.CURRENCYIDColumn); }
				set { SetValue(this.tableCURRENCY.CURRENCYIDColumn, value); }
			}

			public bool IsCURRENCYIDNull()
			{
				return IsNull(this.tableCURRENCY.CURRENCYIDColumn);
			}

			public void SetCURRENCYIDNull()
			{
				this[this.tableCURRENCY.CURRENCYIDColumn] = DBNull.Value;
			}

			public string CURRENCYNAME
			{
				get { return GetValue<string>(this.tableCURRENCY.CURRENCYNAMEColumn); }
				set { SetValue(this.tableCURRENCY.CURRENCYNAMEColumn, value); }
			}

			public bool IsCURRENCYNAMENull()
			{
				return IsNull(this.tableCURRENCY.CURRENCYNAMEColumn);
			}

			public void SetCURRENCYNAMENull()
			{
				this[this.tableCURRENCY.CURRENCYNAMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// CURRENCYRATE is decimal, so a rate such as 0.0125 keeps all its digits. Check
			/// IsCURRENCYRATENull before reading, since a decimal cannot carry DBNull.
			/// </summary>
			public decimal CURRENCYRATE
			{
				get { return GetValue<decimal>(this.tableCURRENCY.CURRENCYRATEColumn); }
				set { SetValue(this.tableCURRENCY.CURRENCYRATEColumn, value); }
			}

			public bool IsCURRENCYRATENull()
			{
				return IsNull(this.tableCURRENCY.CURRENCYRATEColumn);
			}

			public void SetCURRENCYRATENull()
			{
				this[this.tableCURRENCY.CURRENCYRATEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCURRENCY.DELFLAGColumn); }
				set { SetValue(this.tableCURRENCY.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCURRENCY.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCURRENCY.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCURRENCY.UPDATENUMColumn); }
				set { SetValue(this.tableCURRENCY.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCURRENCY.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCURRENCY.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DCARDDataTable : TypedDataTable<DCARDRow>
		{
			/// <summary>
			/// In DCARD the key, DCARDID, is a string, while CLNTID is an int. The key type differs
			/// from every other table here, so the Find method takes a string.
			/// </summary>
			private DataColumn columnCLNTID;
			private DataColumn columnDCARDCODE;
			private DataColumn columnDCARDID;
			private DataColumn columnDCARDNAME;
			private DataColumn columnISPAYMENT;
			private DataColumn columnLOCKED;
			private DataColumn columnPINCODE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// DCARDID is the third column (ordinal 2). CLNTID, the first column, is not part of
			/// the key.
			/// </summary>
			public DCARDDataTable() : base("DCARD")
			{
				this.columnCLNTID = AddColumn("CLNTID", typeof(int), null);
				this.columnDCARDCODE = AddColumn("DCARDCODE", typeof(string), null);
				this.columnDCARDID = AddColumn("DCARDID", typeof(string), null);
				this.columnDCARDNAME = AddColumn("DCARDNAME", typeof(string), null);
				this.columnISPAYMENT = AddColumn("ISPAYMENT", typeof(int), null);
				this.columnLOCKED = AddColumn("LOCKED", typeof(int), null);
				this.columnPINCODE = AddColumn("PINCODE", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// String keys are compared under the table's CaseSensitive setting. When it is
				// false, "ab" and "AB" count as the same DCARDID, and adding both throws
				// ConstraintException.
				PrimaryKey = new DataColumn[] { this.columnDCARDID };
			}

			public DataColumn CLNTIDColumn
			{
				get { return this.columnCLNTID; }
			}

			public DataColumn DCARDCODEColumn
			{
				get { return this.columnDCARDCODE; }
			}

			public DataColumn DCARDIDColumn
			{
				get { return this.columnDCARDID; }
			}

			public DataColumn DCARDNAMEColumn
			{
				get { return this.columnDCARDNAME; }
			}

			public DataColumn ISPAYMENTColumn
			{
				get { return this.columnISPAYMENT; }
			}

			public DataColumn LOCKEDColumn
			{
				get { return this.columnLOCKED; }
			}

			public DataColumn PINCODEColumn
			{
				get { return this.columnPINCODE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public DCARDRow NewDCARDRow()
			{
				return (DCARDRow)NewRow();
			}

			public void AddDCARDRow(DCARDRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDCARDRow(DCARDRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// FindByDCARDID compares the given string with stored keys under the same
			/// CaseSensitive rule as the unique constraint, so a lookup with different letter case
			/// can still match.
			/// </summary>
			public DCARDRow FindByDCARDID(string DCARDID)
			{
				return FindByKey(DCARDID);
			}

			protected override DCARDRow CreateRow(DataRowBuilder builder)
			{
				return new DCARDRow(builder);
			}
		}

		public partial class DCARDRow : TypedDataRow
		{
			private DCARDDataTable tableDCARD;

			internal DCARDRow(DataRowBuilder builder) : base(builder)
			{
				this.tableDCARD = (DCARDDataTable)Table;
			}

			/// <summary>
			/// Only DCARDID is constrained, so many cards may carry the same CLNTID. One client can
			/// own several cards in this table.
			/// </summary>
			public int CLNTID
			{
				get { return GetValue<int>(this.tableDCARD.CLNTIDColumn); }
				set { SetValue(this.tableDCARD.CLNTIDColumn, value); }
			}

			public bool IsCLNTIDNull()
			{
				return IsNull(this.tableDCARD.CLNTIDColumn);
			}

			public void SetCLNTIDNull()
			{
				this[this.tableDCARD.CLNTIDColumn] = DBNull.Value;
			}

			public string DCARDCODE
			{
				get { return GetValue<string>(this.tableDCARD.DCARDCODEColumn); }
				set { SetValue(this.tableDCARD.DCARDCODEColumn, value); }
			}

			public bool IsDCARDCODENull()
			{
				return IsNull(this.tableDCARD.DCARDCODEColumn);
			}

			public void SetDCARDCODENull()
			{
				this[this.tableDCARD.DCARDCODEColumn] = DBNull.Value;
			}

			/// <summary>
			/// DCARDID is the key but a string. A value like "007" stays distinct from "7", since
			/// no numeric conversion takes place.
			/// </summary>
			public string DCARDID
			{
				get { return GetValue<string>(this.tableDCARD.DCARDIDColumn); }
				set { SetValue(this.tableDCARD.DCARDIDColumn, value); }
			}

			public bool IsDCARDIDNull()
			{
				return IsNull(this.tableDCARD.DCARDIDColumn);
			}

			public void SetDCARDIDNull()
			{
				this[this.tableDCARD.DCARDIDColumn] = DBNull.Value;
			}

			public string DCARDNAME
			{
				get { return GetValue<string>(this.tableDCARD.DCARDNAMEColumn); }
				set { SetValue(this.tableDCARD.DCARDNAMEColumn, value); }
			}

			public bool IsDCARDNAMENull()
			{
				return IsNull(this.tableDCARD.DCARDNAMEColumn);
			}

			public void SetDCARDNAMENull()
			{
				this[this.tableDCARD.DCARDNAMEColumn] = DBNull.Value;
			}

			public int ISPAYMENT
			{
				get { return GetValue<int>(this.tableDCARD.ISPAYMENTColumn); }
				set { SetValue(this.tableDCARD.ISPAYMENTColumn, value); }
			}

			public bool IsISPAYMENTNull()
			{
				return IsNull(this.tableDCARD.ISPAYMENTColumn);
			}

			public void SetISPAYMENTNull()
			{
				this[this.tableDCARD.ISPAYMENTColumn] = DBNull.Value;
			}

			/// <summary>
			/// LOCKED and ISPAYMENT are ints, so any integer is stored. Callers must compare them
			/// numerically and check for DBNull.
			/// </summary>
			public int LOCKED
			{
				get { return GetValue<int>(this.tableDCARD.LOCKEDColumn); }
				set { SetValue(this.tableDCARD.LOCKEDColumn, value); }
			}

			public bool IsLOCKEDNull()
			{
				return IsNull(this.tableDCARD.LOCKEDColumn);
			}

			public void SetLOCKEDNull()
			{
				this[this.tableDCARD.LOCKEDColumn] = DBNull.Value;
			}

			/// <summary>
			/// PINCODE is kept as a string, so a code such as "0042" keeps its leading zeros, which
			/// an int column would drop.
			/// </summary>
			public string PINCODE
			{
				get { return GetValue<string>(this.tableDCARD.PINCODEColumn); }
				set { SetValue(this.tableDCARD.PINCODEColumn, value); }
			}

			public bool IsPINCODENull()
			{
				return IsNull(this.tableDCARD.PINCODEColumn);
			}

			public void SetPINCODENull()
			{
				this[this.tableDCARD.PINCODEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableDCARD.DELFLAGColumn); }
				set { SetValue(this.tableDCARD.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableDCARD.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableDCARD.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableDCARD.UPDATENUMColumn); }
				set { SetValue(this.tableDCARD.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableDCARD.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableDCARD.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DISCDataTable : TypedDataTable<DISCRow>
		{
			/// <summary>
			/// DISC mirrors BONUS in shape. Condition, date, time and value are strings, the key
			/// DISCID is an int, and DISCMANUALINP is an int.
			/// </summary>
			private DataColumn columnDISCCOND;
			private DataColumn columnDISCDATE;
			private DataColumn columnDISCID;
			private DataColumn columnDISCMANUALINP;
			private DataColumn columnDISCNAME;
			private DataColumn columnDISCTIME;
			private DataColumn columnDISCVAL;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Ordinals run DISCCOND 0, DISCDATE 1, DISCID 2, DISCMANUALINP 3, DISCNAME 4, DISCTIME
			/// 5, DISCVAL 6, DELFLAG 7, UPDATENUM 8.
			/// </summary>
			public DISCDataTable() : base("DISC")
			{
				this.columnDISCCOND = AddColumn("DISCCOND", typeof(string), null);
				this.columnDISCDATE = AddColumn("DISCDATE", typeof(string), null);
				this.columnDISCID = AddColumn("DISCID", typeof(int), null);
				this.columnDISCMANUALINP = AddColumn("DISCMANUALINP", typeof(int), null);
				this.columnDISCNAME = AddColumn("DISCNAME", typeof(string), null);
				this.columnDISCTIME = AddColumn("DISCTIME", typeof(string), null);
				this.columnDISCVAL = AddColumn("DISCVAL", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// DISCID is unique and non-null. CLNTGRP.DISCID values are not checked against it,
				// since the constructor adds no relation.
				PrimaryKey = new DataColumn[] { this.columnDISCID };
			}

			public DataColumn DISCCONDColumn
			{
				get { return this.columnDISCCOND; }
			}

			public DataColumn DISCDATEColumn
			{
				get { return this.columnDISCDATE; }
			}

			public DataColumn DISCIDColumn
			{
				get { return this.columnDISCID; }
			}

			public DataColumn DISCMANUALINPColumn
			{
				get { return this.columnDISCMANUALINP; }
			}

			public DataColumn DISCNAMEColumn
			{
				get { return this.columnDISCNAME; }
			}

			public DataColumn DISCTIMEColumn
			{
				get { return this.columnDISCTIME; }
			}

			public DataColumn DISCVALColumn
			{
				get { return this.columnDISCVAL; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public DISCRow NewDISCRow()
			{
				return (DISCRow)NewRow();
			}

			public void AddDISCRow(DISCRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDISCRow(DISCRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup matches on DISCID only. It is the way to resolve the DISCID held by a
			/// CLNTGRP row.
			/// </summary>
			public DISCRow FindByDISCID(int DISCID)
			{
				return FindByKey(DISCID);
			}

			protected override DISCRow CreateRow(DataRowBuilder builder)
			{
				return new DISCRow(builder);
			}
		}

		public partial class DISCRow : TypedDataRow
		{
			private DISCDataTable tableDISC;

			internal DISCRow(DataRowBuilder builder) : base(builder)
			{
				this.tableDISC = (DISCDataTable)Table;
			}

			public string DISCCOND
			{
				get { return GetValue<string>(this.tableDISC.DISCCONDColumn); }
				set { SetValue(this.tableDISC.DISCCONDColumn, value); }
			}

			public bool IsDISCCONDNull()
			{
				return IsNull(this.tableDISC.DISCCONDColumn);
			}

			public void SetDISCCONDNull()
			{
				this[this.tableDISC.DISCCONDColumn] = DBNull.Value;
			}

			public string DISCDATE
			{
				get { return GetValue<string>(this.tableDISC.DISCDATEColumn); }
				set { SetValue(this.tableDISC.DISCDATEColumn, value); }
			}

			public bool IsDISCDATENull()
			{
				return IsNull(this.tableDISC.DISCDATEColumn);
			}

			public void SetDISCDATENull()
			{
				this[this.tableDISC.DISCDATEColumn] = DBNull.Value;
			}

			public int DISCID
			{
				get { return GetValue<int>(this.tableDISC.DISCIDColumn); }
				set { SetValue(this.tableDISC.DISCIDColumn, value); }
			}

			public bool IsDISCIDNull()
			{
				return IsNull(this.tableDISC.DISCIDColumn);
			}

			public void SetDISCIDNull()
			{
				this[this.tableDISC.DISCIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// DISCMANUALINP is an int with no fixed range here. Any integer, not just 0 or 1, is
			/// accepted by the setter.
			/// </summary>
			public int DISCMANUALINP
			{
				get { return GetValue<int>(this.tableDISC.DISCMANUALINPColumn); }
				set { SetValue(this.tableDISC.DISCMANUALINPColumn, value); }
			}

			public bool IsDISCMANUALINPNull()
			{
				return IsNull(this.tableDISC.DISCMANUALINPColumn);
			}

			public void SetDISCMANUALINPNull()
			{
				this[this.tableDISC.DISCMANUALINPColumn] = DBNull.Value;
			}

			public string DISCNAME
			{
				get { return GetValue<string>(this.tableDISC.DISCNAMEColumn); }
				set { SetValue(this.tableDISC.DISCNAMEColumn, value); }
			}

			public bool IsDISCNAMENull()
			{
				return IsNull(this.tableDISC.DISCNAMEColumn);
			}

			public void SetDISCNAMENull()
			{
				this[this.tableDISC.DISCNAMEColumn] = DBNull.Value;
			}

			public string DISCTIME
			{
				get { return GetValue<string>(this.tableDISC.DISCTIMEColumn); }
				set { SetValue(this.tableDISC.DISCTIMEColumn, value); }
			}

			public bool IsDISCTIMENull()
			{
				return IsNull(this.tableDISC.DISCTIMEColumn);
			}

			public void SetDISCTIMENull()
			{
				this[this.tableDISC.DISCTIMEColumn] = DBNull.Value;
			}

			/// <summary>
			/// DISCVAL is a string, so a value like "5" or "5%" is stored as typed. Turning it into
			/// a number is up to the reader.
			/// </summary>
			public string DISCVAL
			{
				get { return GetValue<string>(this.tableDISC.DISCVALColumn); }
				set { SetValue(this.tableDISC.DISCVALColumn, value); }
			}

			public bool IsDISCVALNull()
			{
				return IsNull(this.tableDISC.DISCVALColumn);
			}

			public void SetDISCVALNull()
			{
				this[this.tableDISC.DISCVALColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableDISC.DELFLAGColumn); }
				set { SetValue(this.tableDISC.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableDISC.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableDISC.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableDISC.UPDATENUMColumn); }
				set { SetValue(this.tableDISC.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableDISC.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableDISC.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class LOYALTYCLUBDataTable : TypedDataTable<LOYALTYCLUBRow>
		{
			/// <summary>
			/// The int columns ACCUMACCOUNTTYPEID and BONUSACCOUNTTYPEID hold ACCOUNTTYPE ids, and
			/// CURRENCYID holds a CURRENCY id. None of them is constrained in this table.
			/// </summary>
			private DataColumn columnACCUMACCOUNTTYPEID;
			private DataColumn columnASKPINCODE;
			private DataColumn columnBONUSACCOUNTTYPEID;
			private DataColumn columnCURRENCYID;
			private DataColumn columnLOYALTYCLUBID;
			private DataColumn columnLOYALTYCLUBNAME;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// LOYALTYCLUBID, the key, is the fifth column (ordinal 4). The constructor follows the
			/// same pattern as the other tables, with DELFLAG and UPDATENUM last and given (int)0.
			/// </summary>
			public LOYALTYCLUBDataTable() : base("LOYALTYCLUB")
			{
				this.columnACCUMACCOUNTTYPEID = AddColumn("ACCUMACCOUNTTYPEID", typeof(int), null);
				this.columnASKPINCODE = AddColumn("ASKPINCODE", typeof(int), null);
				this.columnBONUSACCOUNTTYPEID = AddColumn("BONUSACCOUNTTYPEID", typeof(int), null);
				this.columnCURRENCYID = AddColumn("CURRENCYID", typeof(int), null);
				this.columnLOYALTYCLUBID = AddColumn("LOYALTYCLUBID", typeof(int), null);
				this.columnLOYALTYCLUBNAME = AddColumn("LOYALTYCLUBNAME", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// LOYALTYCLUBID is unique and non-null. CLNTSUM rows use the same id as the second
				// part of their composite key.
				PrimaryKey = new DataColumn[] { this.columnLOYALTYCLUBID };
			}

			public DataColumn ACCUMACCOUNTTYPEIDColumn
			{
				get { return this.columnACCUMACCOUNTTYPEID; }
			}

			public DataColumn ASKPINCODEColumn
			{
				get { return this.columnASKPINCODE; }
			}

			public DataColumn BONUSACCOUNTTYPEIDColumn
			{
				get { return this.columnBONUSACCOUNTTYPEID; }
			}

			public DataColumn CURRENCYIDColumn
			{
				get { return this.columnCURRENCYID; }
			}

			public DataColumn LOYALTYCLUBIDColumn
			{
				get { return this.columnLOYALTYCLUBID; }
			}

			public DataColumn LOYALTYCLUBNAMEColumn
			{
				get { return this.columnLOYALTYCLUBNAME; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public LOYALTYCLUBRow NewLOYALTYCLUBRow()
			{
				return (LOYALTYCLUBRow)NewRow();
			}

			public void AddLOYALTYCLUBRow(LOYALTYCLUBRow row)
			{
				Rows.Add(row);
			}

			public void RemoveLOYALTYCLUBRow(LOYALTYCLUBRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// The lookup matches on LOYALTYCLUBID alone. Passing CLNTSUM.LOYALTYCLUBID here
			/// resolves a balance row's club.
			/// </summary>
			public LOYALTYCLUBRow FindByLOYALTYCLUBID(int LOYALTYCLUBID)
			{
				return FindByKey(LOYALTYCLUBID);
			}

			protected override LOYALTYCLUBRow CreateRow(DataRowBuilder builder)
			{
				return new LOYALTYCLUBRow(builder);
			}
		}

		public partial class LOYALTYCLUBRow : TypedDataRow
		{
			private LOYALTYCLUBDataTable tableLOYALTYCLUB;

			internal LOYALTYCLUBRow(DataRowBuilder builder) : base(builder)
			{
				this.tableLOYALTYCLUB = (LOYALTYCLUBDataTable)Table;
			}

			/// <summary>
			/// The value is an ACCOUNTTYPE id only by name. Resolve it with
			/// ACCOUNTTYPE.FindByACCOUNTTYPEID, and check IsACCUMACCOUNTTYPEIDNull first on loaded
			/// rows.
			/// </summary>
			public int ACCUMACCOUNTTYPEID
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.ACCUMACCOUNTTYPEIDColumn); }
				set { SetValue(this.tableLOYALTYCLUB.ACCUMACCOUNTTYPEIDColumn, value); }
			}

			public bool IsACCUMACCOUNTTYPEIDNull()
			{
				return IsNull(this.tableLOYALTYCLUB.ACCUMACCOUNTTYPEIDColumn);
			}

			public void SetACCUMACCOUNTTYPEIDNull()
			{
				this[this.tableLOYALTYCLUB.ACCUMACCOUNTTYPEIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// ASKPINCODE is an int, not a bool, so any integer is stored. It carries no default,
			/// unlike DELFLAG and UPDATENUM.
			/// </summary>
			public int ASKPINCODE
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.ASKPINCODEColumn); }
				set { SetValue(this.tableLOYALTYCLUB.ASKPINCODEColumn, value); }
			}

			public bool IsASKPINCODENull()
			{
				return IsNull(this.tableLOYALTYCLUB.ASKPINCODEColumn);
			}

			public void SetASKPINCODENull()
			{
				this[this.tableLOYALTYCLUB.ASKPINCODEColumn] = DBNull.Value;
			}

			public int BONUSACCOUNTTYPEID
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.BONUSACCOUNTTYPEIDColumn); }
				set { SetValue(this.tableLOYALTYCLUB.BONUSACCOUNTTYPEIDColumn, value); }
			}

			public bool IsBONUSACCOUNTTYPEIDNull()
			{
				return IsNull(this.tableLOYALTYCLUB.BONUSACCOUNTTYPEIDColumn);
			}

			public void SetBONUSACCOUNTTYPEIDNull()
			{
				this[this.tableLOYALTYCLUB.BONUSACCOUNTTYPEIDColumn] = DBNull.Value;
			}

			public int CURRENCYID
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.CURRENCYIDColumn); }
				set { SetValue(this.tableLOYALTYCLUB.CURRENCYIDColumn, value); }
			}

			public bool IsCURRENCYIDNull()
			{
				return IsNull(this.tableLOYALTYCLUB.CURRENCYIDColumn);
			}

			public void SetCURRENCYIDNull()
			{
				this[this.tableLOYALTYCLUB.CURRENCYIDColumn] = DBNull.Value;
			}

			/// <summary>
			/// LOYALTYCLUBID is the key, so SetLOYALTYCLUBIDNull is rejected on a row in the table,
			/// and on a detached row it makes AddLOYALTYCLUBRow fail.
			/// </summary>
			public int LOYALTYCLUBID
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.LOYALTYCLUBIDColumn); }
				set { SetValue(this.tableLOYALTYCLUB.LOYALTYCLUBIDColumn, value); }
			}

			public bool IsLOYALTYCLUBIDNull()
			{
				return IsNull(this.tableLOYALTYCLUB.LOYALTYCLUBIDColumn);
			}

			public void SetLOYALTYCLUBIDNull()
			{
				this[this.tableLOYALTYCLUB.LOYALTYCLUBIDColumn] = DBNull.Value;
			}

			public string LOYALTYCLUBNAME
			{
				get { return GetValue<string>(this.tableLOYALTYCLUB.LOYALTYCLUBNAMEColumn); }
				set { SetValue(this.tableLOYALTYCLUB.LOYALTYCLUBNAMEColumn, value); }
			}

			public bool IsLOYALTYCLUBNAMENull()
			{
				return IsNull(this.tableLOYALTYCLUB.LOYALTYCLUBNAMEColumn);
			}

			public void SetLOYALTYCLUBNAMENull()
			{
				this[this.tableLOYALTYCLUB.LOYALTYCLUBNAMEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.DELFLAGColumn); }
				set { SetValue(this.tableLOYALTYCLUB.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableLOYALTYCLUB.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableLOYALTYCLUB.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableLOYALTYCLUB.UPDATENUMColumn); }
				set { SetValue(this.tableLOYALTYCLUB.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableLOYALTYCLUB.UPDATENUMColumn);
			}

			/// <summary>
			/// DBNull.Value is written through the indexer, as in every SetXNull here. UPDATENUM is
			/// not a key column, so the table accepts the empty value.
			/// </summary>
			public void SetUPDATENUMNull()
			{
				this[this.tableLOYALTYCLUB.UPDATENUMColumn] = DBNull.Value;
			}
		}
	}
}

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
	public partial class ArticleDataSet : DataSet
	{
		/// <summary>
		/// Each field holds one table created in the constructor; the public properties with the
		/// same names return them.
		/// </summary>
		private ARTDataTable tableART;
		private ARTEXTGRPDataTable tableARTEXTGRP;
		private BARCDataTable tableBARC;
		private COMPOSCARDDataTable tableCOMPOSCARD;
		private COMPOSINGRDataTable tableCOMPOSINGR;
		private EXBARCDataTable tableEXBARC;
		private EXTGRPDataTable tableEXTGRP;
		private GRPDataTable tableGRP;
		private PACKDataTable tablePACK;
		private PACKPRCDataTable tablePACKPRC;
		private RESTDataTable tableREST;
		private TAXDataTable tableTAX;
		private TAXGRPDataTable tableTAXGRP;
		private UNITDataTable tableUNIT;

		/// <summary>
		/// The base constructor sets DataSetName to ArticleDataSet. No DataRelation or
		/// ForeignKeyConstraint is created, so links such as ART.GRPID to GRP, PACK.ARTID to ART or
		/// REST.PACKID to PACK are plain equal values. Nothing here checks those links or cascades
		/// a removal along them.
		/// </summary>
		public ArticleDataSet() : base("ArticleDataSet")
		{
			this.tableART = new ARTDataTable();
			// Each table builds its columns and primary key in its own constructor, so it is
			// complete before Tables.Add. The tables are added in alphabetical order of their
			// names, which is their order in the Tables collection, and Tables.Add would throw
			// DuplicateNameException for a repeated name.
			Tables.Add(this.tableART);
			this.tableARTEXTGRP = new ARTEXTGRPDataTable();
			Tables.Add(this.tableARTEXTGRP);
			this.tableBARC = new BARCDataTable();
			Tables.Add(this.tableBARC);
			this.tableCOMPOSCARD = new COMPOSCARDDataTable();
			Tables.Add(this.tableCOMPOSCARD);
			this.tableCOMPOSINGR = new COMPOSINGRDataTable();
			Tables.Add(this.tableCOMPOSINGR);
			this.tableEXBARC = new EXBARCDataTable();
			Tables.Add(this.tableEXBARC);
			this.tableEXTGRP = new EXTGRPDataTable();
			Tables.Add(this.tableEXTGRP);
			this.tableGRP = new GRPDataTable();
			Tables.Add(this.tableGRP);
			this.tablePACK = new PACKDataTable();
			Tables.Add(this.tablePACK);
			this.tablePACKPRC = new PACKPRCDataTable();
			Tables.Add(this.tablePACKPRC);
			this.tableREST = new RESTDataTable();
			Tables.Add(this.tableREST);
			this.tableTAX = new TAXDataTable();
			Tables.Add(this.tableTAX);
			this.tableTAXGRP = new TAXGRPDataTable();
			Tables.Add(this.tableTAXGRP);
			this.tableUNIT = new UNITDataTable();
			Tables.Add(this.tableUNIT);
		}

		/// <summary>
		/// ART is the table whose ARTID values PACK.ARTID and ARTEXTGRP.ARTID refer to.
		/// </summary>
		public ARTDataTable ART
		{
			get { return this.tableART; }
		}

		public ARTEXTGRPDataTable ARTEXTGRP
		{
			get { return this.tableARTEXTGRP; }
		}

		public BARCDataTable BARC
		{
			get { return this.tableBARC; }
		}

		public COMPOSCARDDataTable COMPOSCARD
		{
			get { return this.tableCOMPOSCARD; }
		}

		public COMPOSINGRDataTable COMPOSINGR
		{
			get { return this.tableCOMPOSINGR; }
		}

		public EXBARCDataTable EXBARC
		{
			get { return this.tableEXBARC; }
		}

		public EXTGRPDataTable EXTGRP
		{
			get { return this.tableEXTGRP; }
		}

		/// <summary>
		/// GRP holds the groups that ART.GRPID and GRP.PARENTGRPID refer to by value.
		/// </summary>
		public GRPDataTable GRP
		{
			get { return this.tableGRP; }
		}

		/// <summary>
		/// PACK is keyed by the PACKID that EXBARC, PACKPRC and REST carry as a column.
		/// </summary>
		public PACKDataTable PACK
		{
			get { return this.tablePACK; }
		}

		public PACKPRCDataTable PACKPRC
		{
			get { return this.tablePACKPRC; }
		}

		public RESTDataTable REST
		{
			get { return this.tableREST; }
		}

		public TAXDataTable TAX
		{
			get { return this.tableTAX; }
		}

		public TAXGRPDataTable TAXGRP
		{
			get { return this.tableTAXGRP; }
		}

		public UNITDataTable UNIT
		{
			get { return this.tableUNIT; }
		}

		[Serializable]
		public partial class ARTDataTable : TypedDataTable<ARTRow>
		{
			/// <summary>
			/// Fields are in column order; ARTCODE comes before the key column ARTID, so the key is
			/// not the table's first column.
			/// </summary>
			private DataColumn columnARTCODE;
			private DataColumn columnARTID;
			private DataColumn columnARTNAME;
			private DataColumn columnARTSNAME;
			private DataColumn columnGRPID;
			private DataColumn columnOFFERID;
			private DataColumn columnTAXGRPID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Builds the nine ART columns. Key and data columns get null as AddColumn's third
			/// argument, while DELFLAG and UPDATENUM get (int)0, and every table in this set splits
			/// the arguments the same way. ARTCODE has no constraint, so two articles may share an
			/// ARTCODE.
			/// </summary>
			public ARTDataTable() : base("ART")
			{
				this.columnARTCODE = AddColumn("ARTCODE", typeof(int), null);
				this.columnARTID = AddColumn("ARTID", typeof(int), null);
				this.columnARTNAME = AddColumn("ARTNAME", typeof(string), null);
				this.columnARTSNAME = AddColumn("ARTSNAME", typeof(string), null);
				this.columnGRPID = AddColumn("GRPID", typeof(int), null);
				this.columnOFFERID = AddColumn("OFFERID", typeof(int), null);
				this.columnTAXGRPID = AddColumn("TAXGRPID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// ARTID alone is the primary key, which makes it unique and non-null; changing a
				// row's ARTID to one already present throws ConstraintException.
				PrimaryKey = new DataColumn[] { this.columnARTID };
			}

			/// <summary>
			/// The column properties expose the DataColumn objects that ARTRow indexes by, and they
			/// can also be used for Select or DataView expressions and for column lookups.
			/// </summary>
			public DataColumn ARTCODEColumn
			{
				get { return this.columnARTCODE; }
			}

			public DataColumn ARTIDColumn
			{
				get { return this.columnARTID; }
			}

			public DataColumn ARTNAMEColumn
			{
				get { return this.columnARTNAME; }
			}

			public DataColumn ARTSNAMEColumn
			{
				get { return this.columnARTSNAME; }
			}

			public DataColumn GRPIDColumn
			{
				get { return this.columnGRPID; }
			}

			public DataColumn OFFERIDColumn
			{
				get { return this.columnOFFERID; }
			}

			public DataColumn TAXGRPIDColumn
			{
				get { return this.columnTAXGRPID; }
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
			/// The new row is detached. Set ARTID before AddARTRow, since a key that is still
			/// DBNull is refused with NoNullAllowedException when the row is added.
			/// </summary>
			public ARTRow NewARTRow()
			{
				return (ARTRow)NewRow();
			}

			/// <summary>
			/// Rows.Add checks the unique key, so a duplicate ARTID throws ConstraintException and
			/// the row stays detached.
			/// </summary>
			public void AddARTRow(ARTRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Rows.Remove is Delete plus AcceptChanges: the row is gone at once and leaves no
			/// Deleted state behind for a later write-back of changes.
			/// </summary>
			public void RemoveARTRow(ARTRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// ARTID is the whole key, so at most one row can match.
			/// </summary>
			public ARTRow FindByARTID(int ARTID)
			{
				return FindByKey(ARTID);
			}

			/// <summary>
			/// Rows of this table are created as ARTRow here; the cast in NewARTRow and the row
			/// constructor's cast of Table both depend on this pairing.
			/// </summary>
			protected override ARTRow CreateRow(DataRowBuilder builder)
			{
				return new ARTRow(builder);
			}
		}

		public partial class ARTRow : TypedDataRow
		{
			private ARTDataTable tableART;

			/// <summary>
			/// A DataRow stays with the table that built it, so the typed table reference cached
			/// here never goes stale.
			/// </summary>
			internal ARTRow(DataRowBuilder builder) : base(builder)
			{
				this.tableART = (ARTDataTable)Table;
			}

			public int ARTCODE
			{
				// IsARTCODENull tells a DBNull field apart from a stored number and should be
				// checked before this getter when the code may be empty.
				get { return GetValue<int>(this.tableART.ARTCODEColumn); }
				set { SetValue(this.tableART.ARTCODEColumn, value); }
			}

			public bool IsARTCODENull()
			{
				return IsNull(this.tableART.ARTCODEColumn);
			}

			public void SetARTCODENull()
			{
				this[this.tableART.ARTCODEColumn] = DBNull.Value;
			}

			public int ARTID
			{
				get { return GetValue<int>(this.tableART.ARTIDColumn); }
				set { SetValue(this.tableART.ARTIDColumn, value); }
			}

			public bool IsARTIDNull()
			{
				return IsNull(this.tableART.ARTIDColumn);
			}

			public void SetARTIDNull()
			{
				// ARTID is the primary key and does not accept DBNull, so on a row already in the
				// table this throws NoNullAllowedException.
				this[this.tableART.ARTIDColumn] = DBNull.Value;
			}

			public string ARTNAME
			{
				// ARTNAME and ARTSNAME are separate text columns; setting one does not fill the
				// other.
				get { return GetValue<string>(this.tableART.ARTNAMEColumn); }
				set { SetValue(this.tableART.ARTNAMEColumn, value); }
			}

			public bool IsARTNAMENull()
			{
				return IsNull(this.tableART.ARTNAMEColumn);
			}

			public void SetARTNAMENull()
			{
				this[this.tableART.ARTNAMEColumn] = DBNull.Value;
			}

			public string ARTSNAME
			{
				get { return GetValue<string>(this.tableART.ARTSNAMEColumn); }
				set { SetValue(this.tableART.ARTSNAMEColumn, value); }
			}

			public bool IsARTSNAMENull()
			{
				return IsNull(this.tableART.ARTSNAMEColumn);
			}

			public void SetARTSNAMENull()
			{
				this[this.tableART.ARTSNAMEColumn] = DBNull.Value;
			}

			public int GRPID
			{
				// GRPID points to a GRP row by value only; nothing here checks that the group
				// exists.
				get { return GetValue<int>(this.tableART.GRPIDColumn); }
				set { SetValue(this.tableART.GRPIDColumn, value); }
			}

			public bool IsGRPIDNull()
			{
				return IsNull(this.tableART.GRPIDColumn);
			}

			public void SetGRPIDNull()
			{
				this[this.tableART.GRPIDColumn] = DBNull.Value;
			}

			public int OFFERID
			{
				// OFFERID is a plain int with no key or relation; GRP has an OFFERID column of its
				// own, and nothing keeps the two equal.
				get { return GetValue<int>(this.tableART.OFFERIDColumn); }
				set { SetValue(this.tableART.OFFERIDColumn, value); }
			}

			public bool IsOFFERIDNull()
			{
				return IsNull(this.tableART.OFFERIDColumn);
			}

			public void SetOFFERIDNull()
			{
				this[this.tableART.OFFERIDColumn] = DBNull.Value;
			}

			public int TAXGRPID
			{
				// TAXGRPID points to a TAXGRP row by value only; an article may name a group that
				// is not loaded.
				get { return GetValue<int>(this.tableART.TAXGRPIDColumn); }
				set { SetValue(this.tableART.TAXGRPIDColumn, value); }
			}

			public bool IsTAXGRPIDNull()
			{
				return IsNull(this.tableART.TAXGRPIDColumn);
			}

			public void SetTAXGRPIDNull()
			{
				this[this.tableART.TAXGRPIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				// DELFLAG is an int, not a bool, and this class gives no meaning to any particular
				// value.
				get { return GetValue<int>(this.tableART.DELFLAGColumn); }
				set { SetValue(this.tableART.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableART.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableART.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				// Setting other fields never touches UPDATENUM; it changes only when it is
				// assigned.
				get { return GetValue<int>(this.tableART.UPDATENUMColumn); }
				set { SetValue(this.tableART.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableART.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableART.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class ARTEXTGRPDataTable : TypedDataTable<ARTEXTGRPRow>
		{
			/// <summary>
			/// Besides the two ids, this link table has only DELFLAG and UPDATENUM.
			/// </summary>
			private DataColumn columnARTID;
			private DataColumn columnEXTGRPID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public ARTEXTGRPDataTable() : base("ARTEXTGRP")
			{
				this.columnARTID = AddColumn("ARTID", typeof(int), null);
				this.columnEXTGRPID = AddColumn("EXTGRPID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key is the pair (ARTID, EXTGRPID), so an article can belong to many EXTGRP
				// groups but to each one only once. Rows (10, 1) and (10, 2) coexist, while a
				// second (10, 1) throws ConstraintException.
				PrimaryKey = new DataColumn[] { this.columnARTID, this.columnEXTGRPID };
			}

			public DataColumn ARTIDColumn
			{
				get { return this.columnARTID; }
			}

			public DataColumn EXTGRPIDColumn
			{
				get { return this.columnEXTGRPID; }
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
			/// Both key columns must be set before AddARTEXTGRPRow, or the add fails with
			/// NoNullAllowedException.
			/// </summary>
			public ARTEXTGRPRow NewARTEXTGRPRow()
			{
				return (ARTEXTGRPRow)NewRow();
			}

			public void AddARTEXTGRPRow(ARTEXTGRPRow row)
			{
				Rows.Add(row);
			}

			public void RemoveARTEXTGRPRow(ARTEXTGRPRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Arguments follow the PrimaryKey order, ARTID and then EXTGRPID; passing them swapped
			/// looks up a different pair.
			/// </summary>
			public ARTEXTGRPRow FindByARTIDEXTGRPID(int ARTID, int EXTGRPID)
			{
				return FindByKey(ARTID, EXTGRPID);
			}

			protected override ARTEXTGRPRow CreateRow(DataRowBuilder builder)
			{
				return new ARTEXTGRPRow(builder);
			}
		}

		public partial class ARTEXTGRPRow : TypedDataRow
		{
			private ARTEXTGRPDataTable tableARTEXTGRP;

			internal ARTEXTGRPRow(DataRowBuilder builder) : base(builder)
			{
				this.tableARTEXTGRP = (ARTEXTGRPDataTable)Table;
			}

			public int ARTID
			{
				get { return GetValue<int>(this.tableARTEXTGRP.ARTIDColumn); }
				set { SetValue(this.tableARTEXTGRP.ARTIDColumn, value); }
			}

			public bool IsARTIDNull()
			{
				return IsNull(this.tableARTEXTGRP.ARTIDColumn);
			}

			public void SetARTIDNull()
			{
				// ARTID is part of the key, so it cannot be DBNull while the row is in the table;
				// the same holds for EXTGRPID below.
				this[this.tableARTEXTGRP.ARTIDColumn] = DBNull.Value;
			}

			public int EXTGRPID
			{
				get { return GetValue<int>(this.tableARTEXTGRP.EXTGRPIDColumn); }
				set { SetValue(this.tableARTEXTGRP.EXTGRPIDColumn, value); }
			}

			public bool IsEXTGRPIDNull()
			{
				return IsNull(this.tableARTEXTGRP.EXTGRPIDColumn);
			}

			public void SetEXTGRPIDNull()
			{
				this[this.tableARTEXTGRP.EXTGRPIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableARTEXTGRP.DELFLAGColumn); }
				set { SetValue(this.tableARTEXTGRP.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableARTEXTGRP.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableARTEXTGRP.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableARTEXTGRP.UPDATENUMColumn); }
				set { SetValue(this.tableARTEXTGRP.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableARTEXTGRP.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableARTEXTGRP.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class BARCDataTable : TypedDataTable<BARCRow>
		{
			/// <summary>
			/// BARCID is the key, and the name and mask columns are free text.
			/// </summary>
			private DataColumn columnBARCID;
			private DataColumn columnBARCNAME;
			private DataColumn columnBARCMASK;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public BARCDataTable() : base("BARC")
			{
				this.columnBARCID = AddColumn("BARCID", typeof(int), null);
				this.columnBARCNAME = AddColumn("BARCNAME", typeof(string), null);
				this.columnBARCMASK = AddColumn("BARCMASK", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Only BARCID is unique; two BARC rows may have the same BARCNAME or BARCMASK.
				PrimaryKey = new DataColumn[] { this.columnBARCID };
			}

			public DataColumn BARCIDColumn
			{
				get { return this.columnBARCID; }
			}

			public DataColumn BARCNAMEColumn
			{
				get { return this.columnBARCNAME; }
			}

			public DataColumn BARCMASKColumn
			{
				get { return this.columnBARCMASK; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public BARCRow NewBARCRow()
			{
				return (BARCRow)NewRow();
			}

			public void AddBARCRow(BARCRow row)
			{
				Rows.Add(row);
			}

			public void RemoveBARCRow(BARCRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// BARCID is the whole key, so at most one row matches; PACK.BARCID refers to it by
			/// value.
			/// </summary>
			public BARCRow FindByBARCID(int BARCID)
			{
				return FindByKey(BARCID);
			}

			protected override BARCRow CreateRow(DataRowBuilder builder)
			{
				return new BARCRow(builder);
			}
		}

		public partial class BARCRow : TypedDataRow
		{
			private BARCDataTable tableBARC;

			internal BARCRow(DataRowBuilder builder) : base(builder)
			{
				this.tableBARC = (BARCDataTable)Table;
			}

			public int BARCID
			{
				get { return GetValue<int>(this.tableBARC.BARCIDColumn); }
				set { SetValue(this.tableBARC.BARCIDColumn, value); }
			}

			public bool IsBARCIDNull()
			{
				return IsNull(this.tableBARC.BARCIDColumn);
			}

			public void SetBARCIDNull()
			{
				this[this.tableBARC.BARCIDColumn] = DBNull.Value;
			}

			public string BARCNAME
			{
				get { return GetValue<string>(this.tableBARC.BARCNAMEColumn); }
				set { SetValue(this.tableBARC.BARCNAMEColumn, value); }
			}

			public bool IsBARCNAMENull()
			{
				return IsNull(this.tableBARC.BARCNAMEColumn);
			}

			public void SetBARCNAMENull()
			{
				this[this.tableBARC.BARCNAMEColumn] = DBNull.Value;
			}

			public string BARCMASK
			{
				// The mask comes back as stored text; nothing in this class checks its form or
				// compares it with EXBARC values.
				get { return GetValue<string>(this.tableBARC.BARCMASKColumn); }
				set { SetValue(this.tableBARC.BARCMASKColumn, value); }
			}

			public bool IsBARCMASKNull()
			{
				return IsNull(this.tableBARC.BARCMASKColumn);
			}

			public void SetBARCMASKNull()
			{
				this[this.tableBARC.BARCMASKColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableBARC.DELFLAGColumn); }
				set { SetValue(this.tableBARC.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableBARC.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableBARC.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableBARC.UPDATENUMColumn); }
				set { SetValue(this.tableBARC.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableBARC.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableBARC.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class COMPOSCARDDataTable : TypedDataTable<COMPOSCARDRow>
		{
			/// <summary>
			/// Eleven data columns follow the key COMPOSCARDID, ending with DELFLAG and UPDATENUM.
			/// </summary>
			private DataColumn columnCOMPOSCARDID;
			private DataColumn columnCOMPOSCARDNUM;
			private DataColumn columnCOMPOSCARDDATE;
			private DataColumn columnMENUWEIGHT;
			private DataColumn columnAPPEARENCE;
			private DataColumn columnTASTE;
			private DataColumn columnFEATURE;
			private DataColumn columnPRODUCTION;
			private DataColumn columnNORMFX;
			private DataColumn columnNORMMB;
			private DataColumn columnCARDCOMMENT;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// All columns other than COMPOSCARDID, DELFLAG and UPDATENUM are strings,
			/// COMPOSCARDDATE and MENUWEIGHT included. Dates and weights are therefore stored and
			/// compared as text, not as numbers: when sorted by such a column, "9" comes after
			/// "10".
			/// </summary>
			public COMPOSCARDDataTable() : base("COMPOSCARD")
			{
				this.columnCOMPOSCARDID = AddColumn("COMPOSCARDID", typeof(int), null);
				this.columnCOMPOSCARDNUM = AddColumn("COMPOSCARDNUM", typeof(string), null);
				this.columnCOMPOSCARDDATE = AddColumn("COMPOSCARDDATE", typeof(string), null);
				this.columnMENUWEIGHT = AddColumn("MENUWEIGHT", typeof(string), null);
				this.columnAPPEARENCE = AddColumn("APPEARENCE", typeof(string), null);
				this.columnTASTE = AddColumn("TASTE", typeof(string), null);
				this.columnFEATURE = AddColumn("FEATURE", typeof(string), null);
				this.columnPRODUCTION = AddColumn("PRODUCTION", typeof(string), null);
				this.columnNORMFX = AddColumn("NORMFX", typeof(string), null);
				this.columnNORMMB = AddColumn("NORMMB", typeof(string), null);
				this.columnCARDCOMMENT = AddColumn("CARDCOMMENT", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// COMPOSCARDID alone is the key; COMPOSCARDNUM has no uniqueness rule, so two
				// cards may carry the same number.
				PrimaryKey = new DataColumn[] { this.columnCOMPOSCARDID };
			}

			public DataColumn COMPOSCARDIDColumn
			{
				get { return this.columnCOMPOSCARDID; }
			}

			public DataColumn COMPOSCARDNUMColumn
			{
				get { return this.columnCOMPOSCARDNUM; }
			}

			public DataColumn COMPOSCARDDATEColumn
			{
				get { return this.columnCOMPOSCARDDATE; }
			}

			public DataColumn MENUWEIGHTColumn
			{
				get { return this.columnMENUWEIGHT; }
			}

			public DataColumn APPEARENCEColumn
			{
				get { return this.columnAPPEARENCE; }
			}

			public DataColumn TASTEColumn
			{
				get { return this.columnTASTE; }
			}

			public DataColumn FEATUREColumn
			{
				get { return this.columnFEATURE; }
			}

			public DataColumn PRODUCTIONColumn
			{
				get { return this.columnPRODUCTION; }
			}

			public DataColumn NORMFXColumn
			{
				get { return this.columnNORMFX; }
			}

			public DataColumn NORMMBColumn
			{
				get { return this.columnNORMMB; }
			}

			public DataColumn CARDCOMMENTColumn
			{
				get { return this.columnCARDCOMMENT; }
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
			/// The row is detached until added and needs a COMPOSCARDID by then.
			/// </summary>
			public COMPOSCARDRow NewCOMPOSCARDRow()
			{
				return (COMPOSCARDRow)NewRow();
			}

			public void AddCOMPOSCARDRow(COMPOSCARDRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCOMPOSCARDRow(COMPOSCARDRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// COMPOSCARDID is the whole key; COMPOSINGR rows with the same COMPOSCARDID are not
			/// reached from here.
			/// </summary>
			public COMPOSCARDRow FindByCOMPOSCARDID(int COMPOSCARDID)
			{
				return FindByKey(COMPOSCARDID);
			}

			protected override COMPOSCARDRow CreateRow(DataRowBuilder builder)
			{
				return new COMPOSCARDRow(builder);
			}
		}

		public partial class COMPOSCARDRow : TypedDataRow
		{
			private COMPOSCARDDataTable tableCOMPOSCARD;

			internal COMPOSCARDRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCOMPOSCARD = (COMPOSCARDDataTable)Table;
			}

			public int COMPOSCARDID
			{
				get { return GetValue<int>(this.tableCOMPOSCARD.COMPOSCARDIDColumn); }
				set { SetValue(this.tableCOMPOSCARD.COMPOSCARDIDColumn, value); }
			}

			public bool IsCOMPOSCARDIDNull()
			{
				return IsNull(this.tableCOMPOSCARD.COMPOSCARDIDColumn);
			}

			public void SetCOMPOSCARDIDNull()
			{
				// COMPOSCARDID is the key and refuses DBNull for a row in the table.
				this[this.tableCOMPOSCARD.COMPOSCARDIDColumn] = DBNull.Value;
			}

			public string COMPOSCARDNUM
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.COMPOSCARDNUMColumn); }
				set { SetValue(this.tableCOMPOSCARD.COMPOSCARDNUMColumn, value); }
			}

			public bool IsCOMPOSCARDNUMNull()
			{
				return IsNull(this.tableCOMPOSCARD.COMPOSCARDNUMColumn);
			}

			public void SetCOMPOSCARDNUMNull()
			{
				this[this.tableCOMPOSCARD.COMPOSCARDNUMColumn] = DBNull.Value;
			}

			public string COMPOSCARDDATE
			{
				// Returns the stored text as is; any conversion to a date is left to the caller.
				get { return GetValue<string>(this.tableCOMPOSCARD.COMPOSCARDDATEColumn); }
				set { SetValue(this.tableCOMPOSCARD.COMPOSCARDDATEColumn, value); }
			}

			public bool IsCOMPOSCARDDATENull()
			{
				return IsNull(this.tableCOMPOSCARD.COMPOSCARDDATEColumn);
			}

			public void SetCOMPOSCARDDATENull()
			{
				this[this.tableCOMPOSCARD.COMPOSCARDDATEColumn] = DBNull.Value;
			}

			public string MENUWEIGHT
			{
				// MENUWEIGHT is text, unlike the decimal weight columns of COMPOSINGR.
				get { return GetValue<string>(this.tableCOMPOSCARD.MENUWEIGHTColumn); }
				set { SetValue(this.tableCOMPOSCARD.MENUWEIGHTColumn, value); }
			}

			public bool IsMENUWEIGHTNull()
			{
				return IsNull(this.tableCOMPOSCARD.MENUWEIGHTColumn);
			}

			public void SetMENUWEIGHTNull()
			{
				this[this.tableCOMPOSCARD.MENUWEIGHTColumn] = DBNull.Value;
			}

			public string APPEARENCE
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.APPEARENCEColumn); }
				set { SetValue(this.tableCOMPOSCARD.APPEARENCEColumn, value); }
			}

			public bool IsAPPEARENCENull()
			{
				return IsNull(this.tableCOMPOSCARD.APPEARENCEColumn);
			}

			public void SetAPPEARENCENull()
			{
				this[this.tableCOMPOSCARD.APPEARENCEColumn] = DBNull.Value;
			}

			public string TASTE
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.TASTEColumn); }
				set { SetValue(this.tableCOMPOSCARD.TASTEColumn, value); }
			}

			public bool IsTASTENull()
			{
				return IsNull(this.tableCOMPOSCARD.TASTEColumn);
			}

			public void SetTASTENull()
			{
				this[this.tableCOMPOSCARD.TASTEColumn] = DBNull.Value;
			}

			public string FEATURE
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.FEATUREColumn); }
				set { SetValue(this.tableCOMPOSCARD.FEATUREColumn, value); }
			}

			public bool IsFEATURENull()
			{
				return IsNull(this.tableCOMPOSCARD.FEATUREColumn);
			}

			public void SetFEATURENull()
			{
				this[this.tableCOMPOSCARD.FEATUREColumn] = DBNull.Value;
			}

			public string PRODUCTION
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.PRODUCTIONColumn); }
				set { SetValue(this.tableCOMPOSCARD.PRODUCTIONColumn, value); }
			}

			public bool IsPRODUCTIONNull()
			{
				return IsNull(this.tableCOMPOSCARD.PRODUCTIONColumn);
			}

			public void SetPRODUCTIONNull()
			{
				this[this.tableCOMPOSCARD.PRODUCTIONColumn] = DBNull.Value;
			}

			public string NORMFX
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.NORMFXColumn); }
				set { SetValue(this.tableCOMPOSCARD.NORMFXColumn, value); }
			}

			public bool IsNORMFXNull()
			{
				return IsNull(this.tableCOMPOSCARD.NORMFXColumn);
			}

			public void SetNORMFXNull()
			{
				this[this.tableCOMPOSCARD.NORMFXColumn] = DBNull.Value;
			}

			public string NORMMB
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.NORMMBColumn); }
				set { SetValue(this.tableCOMPOSCARD.NORMMBColumn, value); }
			}

			public bool IsNORMMBNull()
			{
				return IsNull(this.tableCOMPOSCARD.NORMMBColumn);
			}

			public void SetNORMMBNull()
			{
				this[this.tableCOMPOSCARD.NORMMBColumn] = DBNull.Value;
			}

			public string CARDCOMMENT
			{
				get { return GetValue<string>(this.tableCOMPOSCARD.CARDCOMMENTColumn); }
				set { SetValue(this.tableCOMPOSCARD.CARDCOMMENTColumn, value); }
			}

			public bool IsCARDCOMMENTNull()
			{
				return IsNull(this.tableCOMPOSCARD.CARDCOMMENTColumn);
			}

			public void SetCARDCOMMENTNull()
			{
				this[this.tableCOMPOSCARD.CARDCOMMENTColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCOMPOSCARD.DELFLAGColumn); }
				set { SetValue(this.tableCOMPOSCARD.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCOMPOSCARD.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCOMPOSCARD.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCOMPOSCARD.UPDATENUMColumn); }
				set { SetValue(this.tableCOMPOSCARD.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCOMPOSCARD.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCOMPOSCARD.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class COMPOSINGRDataTable : TypedDataTable<COMPOSINGRRow>
		{
			/// <summary>
			/// COMPOSCARDID comes first and links each row to a COMPOSCARD row by value only.
			/// </summary>
			private DataColumn columnCOMPOSCARDID;
			private DataColumn columnCOMPOSINGRID;
			private DataColumn columnUNITID;
			private DataColumn columnGROSSWEIGHT;
			private DataColumn columnNETWEIGHT;
			private DataColumn columnWEIGHT;
			private DataColumn columnPURCHPRICE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// The key (COMPOSCARDID, COMPOSINGRID) makes COMPOSINGRID unique only within one card,
			/// so (1, 5) and (2, 5) are different rows, while a second (1, 5) fails on Add. With no
			/// relation to COMPOSCARD, removing a card leaves its COMPOSINGR rows in place.
			/// </summary>
			public COMPOSINGRDataTable() : base("COMPOSINGR")
			{
				this.columnCOMPOSCARDID = AddColumn("COMPOSCARDID", typeof(int), null);
				this.columnCOMPOSINGRID = AddColumn("COMPOSINGRID", typeof(int), null);
				this.columnUNITID = AddColumn("UNITID", typeof(int), null);
				this.columnGROSSWEIGHT = AddColumn("GROSSWEIGHT", typeof(decimal), null);
				this.columnNETWEIGHT = AddColumn("NETWEIGHT", typeof(decimal), null);
				this.columnWEIGHT = AddColumn("WEIGHT", typeof(decimal), null);
				// GROSSWEIGHT, NETWEIGHT and WEIGHT are decimal, but PURCHPRICE is int, so the
				// PURCHPRICE property takes only whole numbers.
				this.columnPURCHPRICE = AddColumn("PURCHPRICE", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// Both key columns become non-null, and their pair must be unique.
				PrimaryKey = new DataColumn[] { this.columnCOMPOSCARDID, this.columnCOMPOSINGRID };
			}

			public DataColumn COMPOSCARDIDColumn
			{
				get { return this.columnCOMPOSCARDID; }
			}

			public DataColumn COMPOSINGRIDColumn
			{
				get { return this.columnCOMPOSINGRID; }
			}

			public DataColumn UNITIDColumn
			{
				get { return this.columnUNITID; }
			}

			public DataColumn GROSSWEIGHTColumn
			{
				get { return this.columnGROSSWEIGHT; }
			}

			public DataColumn NETWEIGHTColumn
			{
				get { return this.columnNETWEIGHT; }
			}

			public DataColumn WEIGHTColumn
			{
				get { return this.columnWEIGHT; }
			}

			public DataColumn PURCHPRICEColumn
			{
				get { return this.columnPURCHPRICE; }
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
			/// Set both COMPOSCARDID and COMPOSINGRID before adding the row.
			/// </summary>
			public COMPOSINGRRow NewCOMPOSINGRRow()
			{
				return (COMPOSINGRRow)NewRow();
			}

			public void AddCOMPOSINGRRow(COMPOSINGRRow row)
			{
				Rows.Add(row);
			}

			public void RemoveCOMPOSINGRRow(COMPOSINGRRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Arguments are in PrimaryKey order: the card id first, then COMPOSINGRID within that
			/// card.
			/// </summary>
			public COMPOSINGRRow FindByCOMPOSCARDIDCOMPOSINGRID(int COMPOSCARDID, int COMPOSINGRID)
			{
				return FindByKey(COMPOSCARDID, COMPOSINGRID);
			}

			protected override COMPOSINGRRow CreateRow(DataRowBuilder builder)
			{
				return new COMPOSINGRRow(builder);
			}
		}

		public partial class COMPOSINGRRow : TypedDataRow
		{
			private COMPOSINGRDataTable tableCOMPOSINGR;

			internal COMPOSINGRRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCOMPOSINGR = (COMPOSINGRDataTable)Table;
			}

			public int COMPOSCARDID
			{
				get { return GetValue<int>(this.tableCOMPOSINGR.COMPOSCARDIDColumn); }
				set { SetValue(this.tableCOMPOSINGR.COMPOSCARDIDColumn, value); }
			}

			public bool IsCOMPOSCARDIDNull()
			{
				return IsNull(this.tableCOMPOSINGR.COMPOSCARDIDColumn);
			}

			public void SetCOMPOSCARDIDNull()
			{
				// Part of the key, so DBNull is refused while the row is in the table.
				this[this.tableCOMPOSINGR.COMPOSCARDIDColumn] = DBNull.Value;
			}

			public int COMPOSINGRID
			{
				get { return GetValue<int>(this.tableCOMPOSINGR.COMPOSINGRIDColumn); }
				set { SetValue(this.tableCOMPOSINGR.COMPOSINGRIDColumn, value); }
			}

			public bool IsCOMPOSINGRIDNull()
			{
				return IsNull(this.tableCOMPOSINGR.COMPOSINGRIDColumn);
			}

			public void SetCOMPOSINGRIDNull()
			{
				this[this.tableCOMPOSINGR.COMPOSINGRIDColumn] = DBNull.Value;
			}

			public int UNITID
			{
				get { return GetValue<int>(this.tableCOMPOSINGR.UNITIDColumn); }
				set { SetValue(this.tableCOMPOSINGR.UNITIDColumn, value); }
			}

			public bool IsUNITIDNull()
			{
				return IsNull(this.tableCOMPOSINGR.UNITIDColumn);
			}

			public void SetUNITIDNull()
			{
				this[this.tableCOMPOSINGR.UNITIDColumn] = DBNull.Value;
			}

			public decimal GROSSWEIGHT
			{
				// The three weight columns are independent decimals; nothing here computes one
				// from another or checks that NETWEIGHT is at most GROSSWEIGHT.
				get { return GetValue<decimal>(this.tableCOMPOSINGR.GROSSWEIGHTColumn); }
				set { SetValue(this.tableCOMPOSINGR.GROSSWEIGHTColumn, value); }
			}

			public bool IsGROSSWEIGHTNull()
			{
				return IsNull(this.tableCOMPOSINGR.GROSSWEIGHTColumn);
			}

			public void SetGROSSWEIGHTNull()
			{
				this[this.tableCOMPOSINGR.GROSSWEIGHTColumn] = DBNull.Value;
			}

			public decimal NETWEIGHT
			{
				get { return GetValue<decimal>(this.tableCOMPOSINGR.NETWEIGHTColumn); }
				set { SetValue(this.tableCOMPOSINGR.NETWEIGHTColumn, value); }
			}

			public bool IsNETWEIGHTNull()
			{
				return IsNull(this.tableCOMPOSINGR.NETWEIGHTColumn);
			}

			public void SetNETWEIGHTNull()
			{
				this[this.tableCOMPOSINGR.NETWEIGHTColumn] = DBNull.Value;
			}

			public decimal WEIGHT
			{
				get { return GetValue<decimal>(this.tableCOMPOSINGR.WEIGHTColumn); }
				set { SetValue(this.tableCOMPOSINGR.WEIGHTColumn, value); }
			}

			public bool IsWEIGHTNull()
			{
				return IsNull(this.tableCOMPOSINGR.WEIGHTColumn);
			}

			public void SetWEIGHTNull()
			{
				this[this.tableCOMPOSINGR.WEIGHTColumn] = DBNull.Value;
			}

			public int PURCHPRICE
			{
				// An int column, so an amount with a fractional part has to be converted to int
				// before it is assigned.
				get { return GetValue<int>(this.tableCOMPOSINGR.PURCHPRICEColumn); }
				set { SetValue(this.tableCOMPOSINGR.PURCHPRICEColumn, value); }
			}

			public bool IsPURCHPRICENull()
			{
				return IsNull(this.tableCOMPOSINGR.PURCHPRICEColumn);
			}

			public void SetPURCHPRICENull()
			{
				this[this.tableCOMPOSINGR.PURCHPRICEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableCOMPOSINGR.DELFLAGColumn); }
				set { SetValue(this.tableCOMPOSINGR.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableCOMPOSINGR.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableCOMPOSINGR.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableCOMPOSINGR.UPDATENUMColumn); }
				set { SetValue(this.tableCOMPOSINGR.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableCOMPOSINGR.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableCOMPOSINGR.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class EXBARCDataTable : TypedDataTable<EXBARCRow>
		{
			/// <summary>
			/// EXBARCBODY is placed before the key EXBARCID in column order.
			/// </summary>
			private DataColumn columnEXBARCBODY;
			private DataColumn columnEXBARCID;
			private DataColumn columnEXBARCTYPE;
			private DataColumn columnPACKID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public EXBARCDataTable() : base("EXBARC")
			{
				this.columnEXBARCBODY = AddColumn("EXBARCBODY", typeof(string), null);
				this.columnEXBARCID = AddColumn("EXBARCID", typeof(int), null);
				this.columnEXBARCTYPE = AddColumn("EXBARCTYPE", typeof(string), null);
				this.columnPACKID = AddColumn("PACKID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// EXBARCID alone is the key. PACKID is an ordinary column, so any number of EXBARC
				// rows may point to the same PACK, and EXBARCBODY values need not be unique.
				PrimaryKey = new DataColumn[] { this.columnEXBARCID };
			}

			public DataColumn EXBARCBODYColumn
			{
				get { return this.columnEXBARCBODY; }
			}

			public DataColumn EXBARCIDColumn
			{
				get { return this.columnEXBARCID; }
			}

			public DataColumn EXBARCTYPEColumn
			{
				get { return this.columnEXBARCTYPE; }
			}

			public DataColumn PACKIDColumn
			{
				get { return this.columnPACKID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public EXBARCRow NewEXBARCRow()
			{
				return (EXBARCRow)NewRow();
			}

			public void AddEXBARCRow(EXBARCRow row)
			{
				Rows.Add(row);
			}

			public void RemoveEXBARCRow(EXBARCRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Searches by EXBARCID only; finding a row by EXBARCBODY or by PACKID needs Select or
			/// a loop over Rows.
			/// </summary>
			public EXBARCRow FindByEXBARCID(int EXBARCID)
			{
				return FindByKey(EXBARCID);
			}

			protected override EXBARCRow CreateRow(DataRowBuilder builder)
			{
				return new EXBARCRow(builder);
			}
		}

		public partial class EXBARCRow : TypedDataRow
		{
			private EXBARCDataTable tableEXBARC;

			internal EXBARCRow(DataRowBuilder builder) : base(builder)
			{
				this.tableEXBARC = (EXBARCDataTable)Table;
			}

			public string EXBARCBODY
			{
				// The body is text, and EXBARCTYPE beside it is text as well; this class does not
				// interpret either.
				get { return GetValue<string>(this.tableEXBARC.EXBARCBODYColumn); }
				set { SetValue(this.tableEXBARC.EXBARCBODYColumn, value); }
			}

			public bool IsEXBARCBODYNull()
			{
				return IsNull(this.tableEXBARC.EXBARCBODYColumn);
			}

			public void SetEXBARCBODYNull()
			{
				this[this.tableEXBARC.EXBARCBODYColumn] = DBNull.Value;
			}

			public int EXBARCID
			{
				get { return GetValue<int>(this.tableEXBARC.EXBARCIDColumn); }
				set { SetValue(this.tableEXBARC.EXBARCIDColumn, value); }
			}

			public bool IsEXBARCIDNull()
			{
				return IsNull(this.tableEXBARC.EXBARCIDColumn);
			}

			public void SetEXBARCIDNull()
			{
				this[this.tableEXBARC.EXBARCIDColumn] = DBNull.Value;
			}

			public string EXBARCTYPE
			{
				get { return GetValue<string>(this.tableEXBARC.EXBARCTYPEColumn); }
				set { SetValue(this.tableEXBARC.EXBARCTYPEColumn, value); }
			}

			public bool IsEXBARCTYPENull()
			{
				return IsNull(this.tableEXBARC.EXBARCTYPEColumn);
			}

			public void SetEXBARCTYPENull()
			{
				this[this.tableEXBARC.EXBARCTYPEColumn] = DBNull.Value;
			}

			public int PACKID
			{
				// PACKID refers to PACK by value only and may name a pack that is not loaded.
				get { return GetValue<int>(this.tableEXBARC.PACKIDColumn); }
				set { SetValue(this.tableEXBARC.PACKIDColumn, value); }
			}

			public bool IsPACKIDNull()
			{
				return IsNull(this.tableEXBARC.PACKIDColumn);
			}

			public void SetPACKIDNull()
			{
				this[this.tableEXBARC.PACKIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableEXBARC.DELFLAGColumn); }
				set { SetValue(this.tableEXBARC.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableEXBARC.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableEXBARC.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableEXBARC.UPDATENUMColumn); }
				set { SetValue(this.tableEXBARC.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableEXBARC.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableEXBARC.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class EXTGRPDataTable : TypedDataTable<EXTGRPRow>
		{
			/// <summary>
			/// The columns are the id, name, picture, parent id, SAREAID and the two trailing int
			/// columns.
			/// </summary>
			private DataColumn columnEXTGRPID;
			private DataColumn columnEXTGRPNAME;
			private DataColumn columnEXTGRPPICTURE;
			private DataColumn columnPARENTEXTGRPID;
			private DataColumn columnSAREAID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// EXTGRPPICTURE is a byte[] column. PARENTEXTGRPID refers to another EXTGRP row by
			/// value, forming a tree that nothing here checks: a missing parent or a loop such as 4
			/// → 7 → 4 is accepted.
			/// </summary>
			public EXTGRPDataTable() : base("EXTGRP")
			{
				this.columnEXTGRPID = AddColumn("EXTGRPID", typeof(int), null);
				this.columnEXTGRPNAME = AddColumn("EXTGRPNAME", typeof(string), null);
				this.columnEXTGRPPICTURE = AddColumn("EXTGRPPICTURE", typeof(byte[]), null);
				this.columnPARENTEXTGRPID = AddColumn("PARENTEXTGRPID", typeof(int), null);
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// EXTGRPID alone is the key, and ARTEXTGRP.EXTGRPID refers to it.
				PrimaryKey = new DataColumn[] { this.columnEXTGRPID };
			}

			public DataColumn EXTGRPIDColumn
			{
				get { return this.columnEXTGRPID; }
			}

			public DataColumn EXTGRPNAMEColumn
			{
				get { return this.columnEXTGRPNAME; }
			}

			public DataColumn EXTGRPPICTUREColumn
			{
				get { return this.columnEXTGRPPICTURE; }
			}

			public DataColumn PARENTEXTGRPIDColumn
			{
				get { return this.columnPARENTEXTGRPID; }
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public EXTGRPRow NewEXTGRPRow()
			{
				return (EXTGRPRow)NewRow();
			}

			public void AddEXTGRPRow(EXTGRPRow row)
			{
				Rows.Add(row);
			}

			public void RemoveEXTGRPRow(EXTGRPRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Finding a group's children means filtering Rows on PARENTEXTGRPID; this method only
			/// looks up by the group's own id.
			/// </summary>
			public EXTGRPRow FindByEXTGRPID(int EXTGRPID)
			{
				return FindByKey(EXTGRPID);
			}

			protected override EXTGRPRow CreateRow(DataRowBuilder builder)
			{
				return new EXTGRPRow(builder);
			}
		}

		public partial class EXTGRPRow : TypedDataRow
		{
			private EXTGRPDataTable tableEXTGRP;

			internal EXTGRPRow(DataRowBuilder builder) : base(builder)
			{
				this.tableEXTGRP = (EXTGRPDataTable)Table;
			}

			public int EXTGRPID
			{
				get { return GetValue<int>(this.tableEXTGRP.EXTGRPIDColumn); }
				set { SetValue(this.tableEXTGRP.EXTGRPIDColumn, value); }
			}

			public bool IsEXTGRPIDNull()
			{
				return IsNull(this.tableEXTGRP.EXTGRPIDColumn);
			}

			public void SetEXTGRPIDNull()
			{
				this[this.tableEXTGRP.EXTGRPIDColumn] = DBNull.Value;
			}

			public string EXTGRPNAME
			{
				get { return GetValue<string>(this.tableEXTGRP.EXTGRPNAMEColumn); }
				set { SetValue(this.tableEXTGRP.EXTGRPNAMEColumn, value); }
			}

			public bool IsEXTGRPNAMENull()
			{
				return IsNull(this.tableEXTGRP.EXTGRPNAMEColumn);
			}

			public void SetEXTGRPNAMENull()
			{
				this[this.tableEXTGRP.EXTGRPNAMEColumn] = DBNull.Value;
			}

			public byte[] EXTGRPPICTURE
			{
				// IsEXTGRPPICTURENull separates a missing picture (DBNull) from a zero-length
				// array.
				get { return GetValue<byte[]>(this.tableEXTGRP.EXTGRPPICTUREColumn); }
				set { SetValue(this.tableEXTGRP.EXTGRPPICTUREColumn, value); }
			}

			public bool IsEXTGRPPICTURENull()
			{
				return IsNull(this.tableEXTGRP.EXTGRPPICTUREColumn);
			}

			public void SetEXTGRPPICTURENull()
			{
				this[this.tableEXTGRP.EXTGRPPICTUREColumn] = DBNull.Value;
			}

			public int PARENTEXTGRPID
			{
				// The column allows DBNull, so check IsPARENTEXTGRPIDNull before reading the
				// parent of a group.
				get { return GetValue<int>(this.tableEXTGRP.PARENTEXTGRPIDColumn); }
				set { SetValue(this.tableEXTGRP.PARENTEXTGRPIDColumn, value); }
			}

			public bool IsPARENTEXTGRPIDNull()
			{
				return IsNull(this.tableEXTGRP.PARENTEXTGRPIDColumn);
			}

			public void SetPARENTEXTGRPIDNull()
			{
				this[this.tableEXTGRP.PARENTEXTGRPIDColumn] = DBNull.Value;
			}

			public int SAREAID
			{
				// SAREAID is a plain int here, whereas in REST it is part of the key.
				get { return GetValue<int>(this.tableEXTGRP.SAREAIDColumn); }
				set { SetValue(this.tableEXTGRP.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableEXTGRP.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				this[this.tableEXTGRP.SAREAIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableEXTGRP.DELFLAGColumn); }
				set { SetValue(this.tableEXTGRP.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableEXTGRP.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableEXTGRP.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableEXTGRP.UPDATENUMColumn); }
				set { SetValue(this.tableEXTGRP.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableEXTGRP.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableEXTGRP.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class GRPDataTable : TypedDataTable<GRPRow>
		{
			/// <summary>
			/// Same column layout as EXTGRP, with OFFERID in place of SAREAID.
			/// </summary>
			private DataColumn columnGRPID;
			private DataColumn columnGRPNAME;
			private DataColumn columnGRPPICTURE;
			private DataColumn columnOFFERID;
			private DataColumn columnPARENTGRPID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public GRPDataTable() : base("GRP")
			{
				this.columnGRPID = AddColumn("GRPID", typeof(int), null);
				this.columnGRPNAME = AddColumn("GRPNAME", typeof(string), null);
				this.columnGRPPICTURE = AddColumn("GRPPICTURE", typeof(byte[]), null);
				this.columnOFFERID = AddColumn("OFFERID", typeof(int), null);
				this.columnPARENTGRPID = AddColumn("PARENTGRPID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// GRPID is the key that ART.GRPID and PARENTGRPID refer to. There is no relation,
				// existence check or loop check on PARENTGRPID, so a group may name a parent that
				// is missing or one of its own descendants.
				PrimaryKey = new DataColumn[] { this.columnGRPID };
			}

			public DataColumn GRPIDColumn
			{
				get { return this.columnGRPID; }
			}

			public DataColumn GRPNAMEColumn
			{
				get { return this.columnGRPNAME; }
			}

			public DataColumn GRPPICTUREColumn
			{
				get { return this.columnGRPPICTURE; }
			}

			public DataColumn OFFERIDColumn
			{
				get { return this.columnOFFERID; }
			}

			public DataColumn PARENTGRPIDColumn
			{
				get { return this.columnPARENTGRPID; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public GRPRow NewGRPRow()
			{
				return (GRPRow)NewRow();
			}

			public void AddGRPRow(GRPRow row)
			{
				Rows.Add(row);
			}

			public void RemoveGRPRow(GRPRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// GRPID is the whole key; a group's articles live in ART and are found by their GRPID
			/// value.
			/// </summary>
			public GRPRow FindByGRPID(int GRPID)
			{
				return FindByKey(GRPID);
			}

			protected override GRPRow CreateRow(DataRowBuilder builder)
			{
				return new GRPRow(builder);
			}
		}

		public partial class GRPRow : TypedDataRow
		{
			private GRPDataTable tableGRP;

			internal GRPRow(DataRowBuilder builder) : base(builder)
			{
				this.tableGRP = (GRPDataTable)Table;
			}

			public int GRPID
			{
				get { return GetValue<int>(this.tableGRP.GRPIDColumn); }
				set { SetValue(this.tableGRP.GRPIDColumn, value); }
			}

			public bool IsGRPIDNull()
			{
				return IsNull(this.tableGRP.GRPIDColumn);
			}

			public void SetGRPIDNull()
			{
				this[this.tableGRP.GRPIDColumn] = DBNull.Value;
			}

			public string GRPNAME
			{
				get { return GetValue<string>(this.tableGRP.GRPNAMEColumn); }
				set { SetValue(this.tableGRP.GRPNAMEColumn, value); }
			}

			public bool IsGRPNAMENull()
			{
				return IsNull(this.tableGRP.GRPNAMEColumn);
			}

			public void SetGRPNAMENull()
			{
				this[this.tableGRP.GRPNAMEColumn] = DBNull.Value;
			}

			public byte[] GRPPICTURE
			{
				// IsGRPPICTURENull tells a group with no picture apart from one with an empty
				// array.
				get { return GetValue<byte[]>(this.tableGRP.GRPPICTUREColumn); }
				set { SetValue(this.tableGRP.GRPPICTUREColumn, value); }
			}

			public bool IsGRPPICTURENull()
			{
				return IsNull(this.tableGRP.GRPPICTUREColumn);
			}

			public void SetGRPPICTURENull()
			{
				this[this.tableGRP.GRPPICTUREColumn] = DBNull.Value;
			}

			public int OFFERID
			{
				get { return GetValue<int>(this.tableGRP.OFFERIDColumn); }
				set { SetValue(this.tableGRP.OFFERIDColumn, value); }
			}

			public bool IsOFFERIDNull()
			{
				return IsNull(this.tableGRP.OFFERIDColumn);
			}

			public void SetOFFERIDNull()
			{
				this[this.tableGRP.OFFERIDColumn] = DBNull.Value;
			}

			public int PARENTGRPID
			{
				// May be DBNull; IsPARENTGRPIDNull should be checked before this getter is used on
				// such rows.
				get { return GetValue<int>(this.tableGRP.PARENTGRPIDColumn); }
				set { SetValue(this.tableGRP.PARENTGRPIDColumn, value); }
			}

			public bool IsPARENTGRPIDNull()
			{
				return IsNull(this.tableGRP.PARENTGRPIDColumn);
			}

			public void SetPARENTGRPIDNull()
			{
				this[this.tableGRP.PARENTGRPIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableGRP.DELFLAGColumn); }
				set { SetValue(this.tableGRP.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableGRP.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableGRP.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableGRP.UPDATENUMColumn); }
				set { SetValue(this.tableGRP.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableGRP.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableGRP.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class PACKDataTable : TypedDataTable<PACKRow>
		{
			/// <summary>
			/// ARTID is the first column; PACKID, the key, is fifth.
			/// </summary>
			private DataColumn columnARTID;
			private DataColumn columnBARCID;
			private DataColumn columnISDEFAULT;
			private DataColumn columnPACKDTYPE;
			private DataColumn columnPACKID;
			private DataColumn columnPACKNAME;
			private DataColumn columnPACKQUANT;
			private DataColumn columnPACKSHELFLIFE;
			private DataColumn columnPROPERTYGRPID;
			private DataColumn columnQUANTMASK;
			private DataColumn columnTAREID;
			private DataColumn columnUNITID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			/// <summary>
			/// Fourteen columns, all int except PACKNAME. ARTID is not in the key, so one article
			/// may have many PACK rows. ISDEFAULT is a plain int, and no constraint limits an
			/// article to one row with any particular ISDEFAULT value.
			/// </summary>
			public PACKDataTable() : base("PACK")
			{
				this.columnARTID = AddColumn("ARTID", typeof(int), null);
				this.columnBARCID = AddColumn("BARCID", typeof(int), null);
				this.columnISDEFAULT = AddColumn("ISDEFAULT", typeof(int), null);
				this.columnPACKDTYPE = AddColumn("PACKDTYPE", typeof(int), null);
				this.columnPACKID = AddColumn("PACKID", typeof(int), null);
				this.columnPACKNAME = AddColumn("PACKNAME", typeof(string), null);
				this.columnPACKQUANT = AddColumn("PACKQUANT", typeof(int), null);
				this.columnPACKSHELFLIFE = AddColumn("PACKSHELFLIFE", typeof(int), null);
				this.columnPROPERTYGRPID = AddColumn("PROPERTYGRPID", typeof(int), null);
				this.columnQUANTMASK = AddColumn("QUANTMASK", typeof(int), null);
				this.columnTAREID = AddColumn("TAREID", typeof(int), null);
				this.columnUNITID = AddColumn("UNITID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// PACKID alone is unique; two packs of the same article may even have the same
				// PACKNAME.
				PrimaryKey = new DataColumn[] { this.columnPACKID };
			}

			public DataColumn ARTIDColumn
			{
				get { return this.columnARTID; }
			}

			public DataColumn BARCIDColumn
			{
				get { return this.columnBARCID; }
			}

			public DataColumn ISDEFAULTColumn
			{
				get { return this.columnISDEFAULT; }
			}

			public DataColumn PACKDTYPEColumn
			{
				get { return this.columnPACKDTYPE; }
			}

			public DataColumn PACKIDColumn
			{
				get { return this.columnPACKID; }
			}

			public DataColumn PACKNAMEColumn
			{
				get { return this.columnPACKNAME; }
			}

			public DataColumn PACKQUANTColumn
			{
				get { return this.columnPACKQUANT; }
			}

			public DataColumn PACKSHELFLIFEColumn
			{
				get { return this.columnPACKSHELFLIFE; }
			}

			public DataColumn PROPERTYGRPIDColumn
			{
				get { return this.columnPROPERTYGRPID; }
			}

			public DataColumn QUANTMASKColumn
			{
				get { return this.columnQUANTMASK; }
			}

			public DataColumn TAREIDColumn
			{
				get { return this.columnTAREID; }
			}

			public DataColumn UNITIDColumn
			{
				get { return this.columnUNITID; }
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
			/// The row must have a PACKID before AddPACKRow, or the add fails with
			/// NoNullAllowedException.
			/// </summary>
			public PACKRow NewPACKRow()
			{
				return (PACKRow)NewRow();
			}

			public void AddPACKRow(PACKRow row)
			{
				Rows.Add(row);
			}

			public void RemovePACKRow(PACKRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// PACKID is the whole key; the related EXBARC, PACKPRC and REST rows are found in
			/// their own tables by the same PACKID.
			/// </summary>
			public PACKRow FindByPACKID(int PACKID)
			{
				return FindByKey(PACKID);
			}

			protected override PACKRow CreateRow(DataRowBuilder builder)
			{
				return new PACKRow(builder);
			}
		}

		public partial class PACKRow : TypedDataRow
		{
			private PACKDataTable tablePACK;

			internal PACKRow(DataRowBuilder builder) : base(builder)
			{
				this.tablePACK = (PACKDataTable)Table;
			}

			public int ARTID
			{
				get { return GetValue<int>(this.tablePACK.ARTIDColumn); }
				set { SetValue(this.tablePACK.ARTIDColumn, value); }
			}

			public bool IsARTIDNull()
			{
				return IsNull(this.tablePACK.ARTIDColumn);
			}

			public void SetARTIDNull()
			{
				this[this.tablePACK.ARTIDColumn] = DBNull.Value;
			}

			public int BARCID
			{
				get { return GetValue<int>(this.tablePACK.BARCIDColumn); }
				set { SetValue(this.tablePACK.BARCIDColumn, value); }
			}

			public bool IsBARCIDNull()
			{
				return IsNull(this.tablePACK.BARCIDColumn);
			}

			public void SetBARCIDNull()
			{
				this[this.tablePACK.BARCIDColumn] = DBNull.Value;
			}

			public int ISDEFAULT
			{
				// ISDEFAULT is an int, not a bool, and its values carry no meaning within this
				// class.
				get { return GetValue<int>(this.tablePACK.ISDEFAULTColumn); }
				set { SetValue(this.tablePACK.ISDEFAULTColumn, value); }
			}

			public bool IsISDEFAULTNull()
			{
				return IsNull(this.tablePACK.ISDEFAULTColumn);
			}

			public void SetISDEFAULTNull()
			{
				this[this.tablePACK.ISDEFAULTColumn] = DBNull.Value;
			}

			public int PACKDTYPE
			{
				get { return GetValue<int>(this.tablePACK.PACKDTYPEColumn); }
				set { SetValue(this.tablePACK.PACKDTYPEColumn, value); }
			}

			public bool IsPACKDTYPENull()
			{
				return IsNull(this.tablePACK.PACKDTYPEColumn);
			}

			public void SetPACKDTYPENull()
			{
				this[this.tablePACK.PACKDTYPEColumn] = DBNull.Value;
			}

			public int PACKID
			{
				get { return GetValue<int>(this.tablePACK.PACKIDColumn); }
				set { SetValue(this.tablePACK.PACKIDColumn, value); }
			}

			public bool IsPACKIDNull()
			{
				return IsNull(this.tablePACK.PACKIDColumn);
			}

			public void SetPACKIDNull()
			{
				// PACKID is the key and refuses DBNull for a row in the table.
				this[this.tablePACK.PACKIDColumn] = DBNull.Value;
			}

			public string PACKNAME
			{
				get { return GetValue<string>(this.tablePACK.PACKNAMEColumn); }
				set { SetValue(this.tablePACK.PACKNAMEColumn, value); }
			}

			public bool IsPACKNAMENull()
			{
				return IsNull(this.tablePACK.PACKNAMEColumn);
			}

			public void SetPACKNAMENull()
			{
				this[this.tablePACK.PACKNAMEColumn] = DBNull.Value;
			}

			public int PACKQUANT
			{
				get { return GetValue<int>(this.tablePACK.PACKQUANTColumn); }
				set { SetValue(this.tablePACK.PACKQUANTColumn, value); }
			}

			public bool IsPACKQUANTNull()
			{
				return IsNull(this.tablePACK.PACKQUANTColumn);
			}

			public void SetPACKQUANTNull()
			{
				this[this.tablePACK.PACKQUANTColumn] = DBNull.Value;
			}

			public int PACKSHELFLIFE
			{
				get { return GetValue<int>(this.tablePACK.PACKSHELFLIFEColumn); }
				set { SetValue(this.tablePACK.PACKSHELFLIFEColumn, value); }
			}

			public bool IsPACKSHELFLIFENull()
			{
				return IsNull(this.tablePACK.PACKSHELFLIFEColumn);
			}

			public void SetPACKSHELFLIFENull()
			{
				this[this.tablePACK.PACKSHELFLIFEColumn] = DBNull.Value;
			}

			public int PROPERTYGRPID
			{
				get { return GetValue<int>(this.tablePACK.PROPERTYGRPIDColumn); }
				set { SetValue(this.tablePACK.PROPERTYGRPIDColumn, value); }
			}

			public bool IsPROPERTYGRPIDNull()
			{
				return IsNull(this.tablePACK.PROPERTYGRPIDColumn);
			}

			public void SetPROPERTYGRPIDNull()
			{
				this[this.tablePACK.PROPERTYGRPIDColumn] = DBNull.Value;
			}

			public int QUANTMASK
			{
				get { return GetValue<int>(this.tablePACK.QUANTMASKColumn); }
				set { SetValue(this.tablePACK.QUANTMASKColumn, value); }
			}

			public bool IsQUANTMASKNull()
			{
				return IsNull(this.tablePACK.QUANTMASKColumn);
			}

			public void SetQUANTMASKNull()
			{
				this[this.tablePACK.QUANTMASKColumn] = DBNull.Value;
			}

			public int TAREID
			{
				get { return GetValue<int>(this.tablePACK.TAREIDColumn); }
				set { SetValue(this.tablePACK.TAREIDColumn, value); }
			}

			public bool IsTAREIDNull()
			{
				return IsNull(this.tablePACK.TAREIDColumn);
			}

			public void SetTAREIDNull()
			{
				this[this.tablePACK.TAREIDColumn] = DBNull.Value;
			}

			public int UNITID
			{
				// UNITID refers to a UNIT row by value only.
				get { return GetValue<int>(this.tablePACK.UNITIDColumn); }
				set { SetValue(this.tablePACK.UNITIDColumn, value); }
			}

			public bool IsUNITIDNull()
			{
				return IsNull(this.tablePACK.UNITIDColumn);
			}

			public void SetUNITIDNull()
			{
				this[this.tablePACK.UNITIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tablePACK.DELFLAGColumn); }
				set { SetValue(this.tablePACK.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tablePACK.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tablePACK.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tablePACK.UPDATENUMColumn); }
				set { SetValue(this.tablePACK.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tablePACK.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tablePACK.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class PACKPRCDataTable : TypedDataTable<PACKPRCRow>
		{
			/// <summary>
			/// Four decimal price columns, followed by the ids PACKID, PRCLEVELID and TRFSCHEMEID.
			/// </summary>
			private DataColumn columnPACKBONUSMINPRICE;
			private DataColumn columnPACKEXTMINPRICE;
			private DataColumn columnPACKID;
			private DataColumn columnPACKMINPRICE;
			private DataColumn columnPACKPRICE;
			private DataColumn columnPRCLEVELID;
			private DataColumn columnTRFSCHEMEID;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public PACKPRCDataTable() : base("PACKPRC")
			{
				this.columnPACKBONUSMINPRICE = AddColumn("PACKBONUSMINPRICE", typeof(decimal), null);
				this.columnPACKEXTMINPRICE = AddColumn("PACKEXTMINPRICE", typeof(decimal), null);
				this.columnPACKID = AddColumn("PACKID", typeof(int), null);
				this.columnPACKMINPRICE = AddColumn("PACKMINPRICE", typeof(decimal), null);
				this.columnPACKPRICE = AddColumn("PACKPRICE", typeof(decimal), null);
				this.columnPRCLEVELID = AddColumn("PRCLEVELID", typeof(int), null);
				this.columnTRFSCHEMEID = AddColumn("TRFSCHEMEID", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key is (PACKID, PRCLEVELID) only, so TRFSCHEMEID does not tell rows apart.
				// (7, 1, scheme 2) and (7, 1, scheme 3) collide and the second Add throws
				// ConstraintException, while (7, 2, scheme 2) is a separate row.
				PrimaryKey = new DataColumn[] { this.columnPACKID, this.columnPRCLEVELID };
			}

			public DataColumn PACKBONUSMINPRICEColumn
			{
				get { return this.columnPACKBONUSMINPRICE; }
			}

			public DataColumn PACKEXTMINPRICEColumn
			{
				get { return this.columnPACKEXTMINPRICE; }
			}

			public DataColumn PACKIDColumn
			{
				get { return this.columnPACKID; }
			}

			public DataColumn PACKMINPRICEColumn
			{
				get { return this.columnPACKMINPRICE; }
			}

			public DataColumn PACKPRICEColumn
			{
				get { return this.columnPACKPRICE; }
			}

			public DataColumn PRCLEVELIDColumn
			{
				get { return this.columnPRCLEVELID; }
			}

			public DataColumn TRFSCHEMEIDColumn
			{
				get { return this.columnTRFSCHEMEID; }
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
			/// Both PACKID and PRCLEVELID must be set before the row is added.
			/// </summary>
			public PACKPRCRow NewPACKPRCRow()
			{
				return (PACKPRCRow)NewRow();
			}

			public void AddPACKPRCRow(PACKPRCRow row)
			{
				Rows.Add(row);
			}

			public void RemovePACKPRCRow(PACKPRCRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Argument order matches the PrimaryKey: PACKID, then PRCLEVELID.
			/// </summary>
			public PACKPRCRow FindByPACKIDPRCLEVELID(int PACKID, int PRCLEVELID)
			{
				return FindByKey(PACKID, PRCLEVELID);
			}

			protected override PACKPRCRow CreateRow(DataRowBuilder builder)
			{
				return new PACKPRCRow(builder);
			}
		}

		public partial class PACKPRCRow : TypedDataRow
		{
			private PACKPRCDataTable tablePACKPRC;

			internal PACKPRCRow(DataRowBuilder builder) : base(builder)
			{
				this.tablePACKPRC = (PACKPRCDataTable)Table;
			}

			public decimal PACKBONUSMINPRICE
			{
				// The four price columns are decimal, so amounts such as 19.99 are held exactly;
				// nothing here checks that PACKMINPRICE, PACKEXTMINPRICE or PACKBONUSMINPRICE stay
				// at or below PACKPRICE.
				get { return GetValue<decimal>(this.tablePACKPRC.PACKBONUSMINPRICEColumn); }
				set { SetValue(this.tablePACKPRC.PACKBONUSMINPRICEColumn, value); }
			}

			public bool IsPACKBONUSMINPRICENull()
			{
				return IsNull(this.tablePACKPRC.PACKBONUSMINPRICEColumn);
			}

			public void SetPACKBONUSMINPRICENull()
			{
				this[this.tablePACKPRC.PACKBONUSMINPRICEColumn] = DBNull.Value;
			}

			public decimal PACKEXTMINPRICE
			{
				get { return GetValue<decimal>(this.tablePACKPRC.PACKEXTMINPRICEColumn); }
				set { SetValue(this.tablePACKPRC.PACKEXTMINPRICEColumn, value); }
			}

			public bool IsPACKEXTMINPRICENull()
			{
				return IsNull(this.tablePACKPRC.PACKEXTMINPRICEColumn);
			}

			public void SetPACKEXTMINPRICENull()
			{
				this[this.tablePACKPRC.PACKEXTMINPRICEColumn] = DBNull.Value;
			}

			public int PACKID
			{
				get { return GetValue<int>(this.tablePACKPRC.PACKIDColumn); }
				set { SetValue(this.tablePACKPRC.PACKIDColumn, value); }
			}

			public bool IsPACKIDNull()
			{
				return IsNull(this.tablePACKPRC.PACKIDColumn);
			}

			public void SetPACKIDNull()
			{
				// PACKID is part of the key, so it cannot be DBNull while the row is in the table.
				this[this.tablePACKPRC.PACKIDColumn] = DBNull.Value;
			}

			public decimal PACKMINPRICE
			{
				get { return GetValue<decimal>(this.tablePACKPRC.PACKMINPRICEColumn); }
				set { SetValue(this.tablePACKPRC.PACKMINPRICEColumn, value); }
			}

			public bool IsPACKMINPRICENull()
			{
				return IsNull(this.tablePACKPRC.PACKMINPRICEColumn);
			}

			public void SetPACKMINPRICENull()
			{
				this[this.tablePACKPRC.PACKMINPRICEColumn] = DBNull.Value;
			}

			public decimal PACKPRICE
			{
				get { return GetValue<decimal>(this.tablePACKPRC.PACKPRICEColumn); }
				set { SetValue(this.tablePACKPRC.PACKPRICEColumn, value); }
			}

			public bool IsPACKPRICENull()
			{
				return IsNull(this.tablePACKPRC.PACKPRICEColumn);
			}

			public void SetPACKPRICENull()
			{
				this[this.tablePACKPRC.PACKPRICEColumn] = DBNull.Value;
			}

			public int PRCLEVELID
			{
				get { return GetValue<int>(this.tablePACKPRC.PRCLEVELIDColumn); }
				set { SetValue(this.tablePACKPRC.PRCLEVELIDColumn, value); }
			}

			public bool IsPRCLEVELIDNull()
			{
				return IsNull(this.tablePACKPRC.PRCLEVELIDColumn);
			}

			public void SetPRCLEVELIDNull()
			{
				// PRCLEVELID is part of the key, like PACKID, and refuses DBNull for a row in the
				// table.
				this[this.tablePACKPRC.PRCLEVELIDColumn] = DBNull.Value;
			}

			public int TRFSCHEMEID
			{
				// TRFSCHEMEID is not in the key, so changing it never causes a key clash.
				get { return GetValue<int>(this.tablePACKPRC.TRFSCHEMEIDColumn); }
				set { SetValue(this.tablePACKPRC.TRFSCHEMEIDColumn, value); }
			}

			public bool IsTRFSCHEMEIDNull()
			{
				return IsNull(this.tablePACKPRC.TRFSCHEMEIDColumn);
			}

			public void SetTRFSCHEMEIDNull()
			{
				this[this.tablePACKPRC.TRFSCHEMEIDColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tablePACKPRC.DELFLAGColumn); }
				set { SetValue(this.tablePACKPRC.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tablePACKPRC.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tablePACKPRC.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tablePACKPRC.UPDATENUMColumn); }
				set { SetValue(this.tablePACKPRC.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tablePACKPRC.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tablePACKPRC.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class RESTDataTable : TypedDataTable<RESTRow>
		{
			/// <summary>
			/// The three key columns come first, followed by the quantity and the two trailing int
			/// columns.
			/// </summary>
			private DataColumn columnSAREAID;
			private DataColumn columnWAREHOUSEID;
			private DataColumn columnPACKID;
			private DataColumn columnRESTQUANT;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public RESTDataTable() : base("REST")
			{
				this.columnSAREAID = AddColumn("SAREAID", typeof(int), null);
				this.columnWAREHOUSEID = AddColumn("WAREHOUSEID", typeof(int), null);
				this.columnPACKID = AddColumn("PACKID", typeof(int), null);
				// RESTQUANT gets (int)0 as AddColumn's third argument, like DELFLAG and UPDATENUM
				// and unlike every other data column in this set.
				this.columnRESTQUANT = AddColumn("RESTQUANT", typeof(int), (int)0);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// The key is the triple (SAREAID, WAREHOUSEID, PACKID), one RESTQUANT per
				// combination. (1, 2, 30) and (1, 3, 30) are distinct rows, and a second (1, 2,
				// 30) fails on Add.
				PrimaryKey = new DataColumn[] { this.columnSAREAID, this.columnWAREHOUSEID, this.columnPACKID };
			}

			public DataColumn SAREAIDColumn
			{
				get { return this.columnSAREAID; }
			}

			public DataColumn WAREHOUSEIDColumn
			{
				get { return this.columnWAREHOUSEID; }
			}

			public DataColumn PACKIDColumn
			{
				get { return this.columnPACKID; }
			}

			public DataColumn RESTQUANTColumn
			{
				get { return this.columnRESTQUANT; }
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
			/// All three key columns must be set before AddRESTRow.
			/// </summary>
			public RESTRow NewRESTRow()
			{
				return (RESTRow)NewRow();
			}

			public void AddRESTRow(RESTRow row)
			{
				Rows.Add(row);
			}

			public void RemoveRESTRow(RESTRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Argument order is SAREAID, WAREHOUSEID, PACKID, matching the PrimaryKey array;
			/// passing PACKID first looks up another row.
			/// </summary>
			public RESTRow FindBySAREAIDWAREHOUSEIDPACKID(int SAREAID, int WAREHOUSEID, int PACKID)
			{
				return FindByKey(SAREAID, WAREHOUSEID, PACKID);
			}

			protected override RESTRow CreateRow(DataRowBuilder builder)
			{
				return new RESTRow(builder);
			}
		}

		public partial class RESTRow : TypedDataRow
		{
			private RESTDataTable tableREST;

			internal RESTRow(DataRowBuilder builder) : base(builder)
			{
				this.tableREST = (RESTDataTable)Table;
			}

			public int SAREAID
			{
				get { return GetValue<int>(this.tableREST.SAREAIDColumn); }
				set { SetValue(this.tableREST.SAREAIDColumn, value); }
			}

			public bool IsSAREAIDNull()
			{
				return IsNull(this.tableREST.SAREAIDColumn);
			}

			public void SetSAREAIDNull()
			{
				// SAREAID, WAREHOUSEID and PACKID are all key columns, so each of their SetNull
				// methods throws NoNullAllowedException for a row in the table.
				this[this.tableREST.SAREAIDColumn] = DBNull.Value;
			}

			public int WAREHOUSEID
			{
				get { return GetValue<int>(this.tableREST.WAREHOUSEIDColumn); }
				set { SetValue(this.tableREST.WAREHOUSEIDColumn, value); }
			}

			public bool IsWAREHOUSEIDNull()
			{
				return IsNull(this.tableREST.WAREHOUSEIDColumn);
			}

			public void SetWAREHOUSEIDNull()
			{
				this[this.tableREST.WAREHOUSEIDColumn] = DBNull.Value;
			}

			public int PACKID
			{
				get { return GetValue<int>(this.tableREST.PACKIDColumn); }
				set { SetValue(this.tableREST.PACKIDColumn, value); }
			}

			public bool IsPACKIDNull()
			{
				return IsNull(this.tableREST.PACKIDColumn);
			}

			public void SetPACKIDNull()
			{
				this[this.tableREST.PACKIDColumn] = DBNull.Value;
			}

			public int RESTQUANT
			{
				// RESTQUANT is an int, so only whole quantities are stored; it is not in the key,
				// so updating it never causes a key clash.
				get { return GetValue<int>(this.tableREST.RESTQUANTColumn); }
				set { SetValue(this.tableREST.RESTQUANTColumn, value); }
			}

			public bool IsRESTQUANTNull()
			{
				return IsNull(this.tableREST.RESTQUANTColumn);
			}

			public void SetRESTQUANTNull()
			{
				this[this.tableREST.RESTQUANTColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableREST.DELFLAGColumn); }
				set { SetValue(this.tableREST.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableREST.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableREST.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableREST.UPDATENUMColumn); }
				set { SetValue(this.tableREST.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableREST.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableREST.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class TAXDataTable : TypedDataTable<TAXRow>
		{
			/// <summary>
			/// TAXGRPID comes first, but TAXID is the key.
			/// </summary>
			private DataColumn columnTAXGRPID;
			private DataColumn columnTAXID;
			private DataColumn columnTAXNAME;
			private DataColumn columnTAXRATE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public TAXDataTable() : base("TAX")
			{
				this.columnTAXGRPID = AddColumn("TAXGRPID", typeof(int), null);
				this.columnTAXID = AddColumn("TAXID", typeof(int), null);
				this.columnTAXNAME = AddColumn("TAXNAME", typeof(string), null);
				this.columnTAXRATE = AddColumn("TAXRATE", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// TAXID alone is unique. TAXGRPID is a plain column, so several TAX rows may
				// belong to one TAXGRP.
				PrimaryKey = new DataColumn[] { this.columnTAXID };
			}

			public DataColumn TAXGRPIDColumn
			{
				get { return this.columnTAXGRPID; }
			}

			public DataColumn TAXIDColumn
			{
				get { return this.columnTAXID; }
			}

			public DataColumn TAXNAMEColumn
			{
				get { return this.columnTAXNAME; }
			}

			public DataColumn TAXRATEColumn
			{
				get { return this.columnTAXRATE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public TAXRow NewTAXRow()
			{
				return (TAXRow)NewRow();
			}

			public void AddTAXRow(TAXRow row)
			{
				Rows.Add(row);
			}

			public void RemoveTAXRow(TAXRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// TAXID is the whole key; the taxes of one group have to be found by filtering on
			/// TAXGRPID.
			/// </summary>
			public TAXRow FindByTAXID(int TAXID)
			{
				return FindByKey(TAXID);
			}

			protected override TAXRow CreateRow(DataRowBuilder builder)
			{
				return new TAXRow(builder);
			}
		}

		public partial class TAXRow : TypedDataRow
		{
			private TAXDataTable tableTAX;

			internal TAXRow(DataRowBuilder builder) : base(builder)
			{
				this.tableTAX = (TAXDataTable)Table;
			}

			public int TAXGRPID
			{
				// Refers to TAXGRP by value only.
				get { return GetValue<int>(this.tableTAX.TAXGRPIDColumn); }
				set { SetValue(this.tableTAX.TAXGRPIDColumn, value); }
			}

			public bool IsTAXGRPIDNull()
			{
				return IsNull(this.tableTAX.TAXGRPIDColumn);
			}

			public void SetTAXGRPIDNull()
			{
				this[this.tableTAX.TAXGRPIDColumn] = DBNull.Value;
			}

			public int TAXID
			{
				get { return GetValue<int>(this.tableTAX.TAXIDColumn); }
				set { SetValue(this.tableTAX.TAXIDColumn, value); }
			}

			public bool IsTAXIDNull()
			{
				return IsNull(this.tableTAX.TAXIDColumn);
			}

			public void SetTAXIDNull()
			{
				this[this.tableTAX.TAXIDColumn] = DBNull.Value;
			}

			public string TAXNAME
			{
				get { return GetValue<string>(this.tableTAX.TAXNAMEColumn); }
				set { SetValue(this.tableTAX.TAXNAMEColumn, value); }
			}

			public bool IsTAXNAMENull()
			{
				return IsNull(this.tableTAX.TAXNAMEColumn);
			}

			public void SetTAXNAMENull()
			{
				this[this.tableTAX.TAXNAMEColumn] = DBNull.Value;
			}

			public int TAXRATE
			{
				// TAXRATE is an int that stands on its own; nothing here relates it to
				// TAXGRP.TAXGRPRATE.
				get { return GetValue<int>(this.tableTAX.TAXRATEColumn); }
				set { SetValue(this.tableTAX.TAXRATEColumn, value); }
			}

			public bool IsTAXRATENull()
			{
				return IsNull(this.tableTAX.TAXRATEColumn);
			}

			public void SetTAXRATENull()
			{
				this[this.tableTAX.TAXRATEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableTAX.DELFLAGColumn); }
				set { SetValue(this.tableTAX.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableTAX.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableTAX.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableTAX.UPDATENUMColumn); }
				set { SetValue(this.tableTAX.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableTAX.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableTAX.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class TAXGRPDataTable : TypedDataTable<TAXGRPRow>
		{
			/// <summary>
			/// The id and name are followed by two int columns and the two trailing int columns.
			/// </summary>
			private DataColumn columnTAXGRPID;
			private DataColumn columnTAXGRPNAME;
			private DataColumn columnTAXGRPRATE;
			private DataColumn columnTAXGRPTYPE;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public TAXGRPDataTable() : base("TAXGRP")
			{
				this.columnTAXGRPID = AddColumn("TAXGRPID", typeof(int), null);
				this.columnTAXGRPNAME = AddColumn("TAXGRPNAME", typeof(string), null);
				this.columnTAXGRPRATE = AddColumn("TAXGRPRATE", typeof(int), null);
				this.columnTAXGRPTYPE = AddColumn("TAXGRPTYPE", typeof(int), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// TAXGRPID is the key that ART.TAXGRPID and TAX.TAXGRPID refer to by value;
				// TAXGRPRATE and TAXGRPTYPE have no constraint.
				PrimaryKey = new DataColumn[] { this.columnTAXGRPID };
			}

			public DataColumn TAXGRPIDColumn
			{
				get { return this.columnTAXGRPID; }
			}

			public DataColumn TAXGRPNAMEColumn
			{
				get { return this.columnTAXGRPNAME; }
			}

			public DataColumn TAXGRPRATEColumn
			{
				get { return this.columnTAXGRPRATE; }
			}

			public DataColumn TAXGRPTYPEColumn
			{
				get { return this.columnTAXGRPTYPE; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public TAXGRPRow NewTAXGRPRow()
			{
				return (TAXGRPRow)NewRow();
			}

			public void AddTAXGRPRow(TAXGRPRow row)
			{
				Rows.Add(row);
			}

			public void RemoveTAXGRPRow(TAXGRPRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// At most one row matches, since TAXGRPID is the whole key.
			/// </summary>
			public TAXGRPRow FindByTAXGRPID(int TAXGRPID)
			{
				return FindByKey(TAXGRPID);
			}

			protected override TAXGRPRow CreateRow(DataRowBuilder builder)
			{
				return new TAXGRPRow(builder);
			}
		}

		public partial class TAXGRPRow : TypedDataRow
		{
			private TAXGRPDataTable tableTAXGRP;

			internal TAXGRPRow(DataRowBuilder builder) : base(builder)
			{
				this.tableTAXGRP = (TAXGRPDataTable)Table;
			}

			public int TAXGRPID
			{
				get { return GetValue<int>(this.tableTAXGRP.TAXGRPIDColumn); }
				set { SetValue(this.tableTAXGRP.TAXGRPIDColumn, value); }
			}

			public bool IsTAXGRPIDNull()
			{
				return IsNull(this.tableTAXGRP.TAXGRPIDColumn);
			}

			public void SetTAXGRPIDNull()
			{
				this[this.tableTAXGRP.TAXGRPIDColumn] = DBNull.Value;
			}

			public string TAXGRPNAME
			{
				get { return GetValue<string>(this.tableTAXGRP.TAXGRPNAMEColumn); }
				set { SetValue(this.tableTAXGRP.TAXGRPNAMEColumn, value); }
			}

			public bool IsTAXGRPNAMENull()
			{
				return IsNull(this.tableTAXGRP.TAXGRPNAMEColumn);
			}

			public void SetTAXGRPNAMENull()
			{
				this[this.tableTAXGRP.TAXGRPNAMEColumn] = DBNull.Value;
			}

			public int TAXGRPRATE
			{
				// An int column, so the property accepts only whole numbers.
				get { return GetValue<int>(this.tableTAXGRP.TAXGRPRATEColumn); }
				set { SetValue(this.tableTAXGRP.TAXGRPRATEColumn, value); }
			}

			public bool IsTAXGRPRATENull()
			{
				return IsNull(this.tableTAXGRP.TAXGRPRATEColumn);
			}

			public void SetTAXGRPRATENull()
			{
				this[this.tableTAXGRP.TAXGRPRATEColumn] = DBNull.Value;
			}

			public int TAXGRPTYPE
			{
				// TAXGRPTYPE is a plain int, and this class attaches no meaning to its values.
				get { return GetValue<int>(this.tableTAXGRP.TAXGRPTYPEColumn); }
				set { SetValue(this.tableTAXGRP.TAXGRPTYPEColumn, value); }
			}

			public bool IsTAXGRPTYPENull()
			{
				return IsNull(this.tableTAXGRP.TAXGRPTYPEColumn);
			}

			public void SetTAXGRPTYPENull()
			{
				this[this.tableTAXGRP.TAXGRPTYPEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableTAXGRP.DELFLAGColumn); }
				set { SetValue(this.tableTAXGRP.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableTAXGRP.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableTAXGRP.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableTAXGRP.UPDATENUMColumn); }
				set { SetValue(this.tableTAXGRP.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableTAXGRP.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableTAXGRP.UPDATENUMColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class UNITDataTable : TypedDataTable<UNITRow>
		{
			/// <summary>
			/// UNITID is the key, followed by the two name columns.
			/// </summary>
			private DataColumn columnUNITID;
			private DataColumn columnUNITNAME;
			private DataColumn columnUNITFULLNAME;
			private DataColumn columnDELFLAG;
			private DataColumn columnUPDATENUM;

			public UNITDataTable() : base("UNIT")
			{
				this.columnUNITID = AddColumn("UNITID", typeof(int), null);
				this.columnUNITNAME = AddColumn("UNITNAME", typeof(string), null);
				this.columnUNITFULLNAME = AddColumn("UNITFULLNAME", typeof(string), null);
				this.columnDELFLAG = AddColumn("DELFLAG", typeof(int), (int)0);
				this.columnUPDATENUM = AddColumn("UPDATENUM", typeof(int), (int)0);
				// UNITID is the key that PACK.UNITID and COMPOSINGR.UNITID refer to. UNITNAME and
				// UNITFULLNAME have no uniqueness rule, so two units may share a name.
				PrimaryKey = new DataColumn[] { this.columnUNITID };
			}

			public DataColumn UNITIDColumn
			{
				get { return this.columnUNITID; }
			}

			public DataColumn UNITNAMEColumn
			{
				get { return this.columnUNITNAME; }
			}

			public DataColumn UNITFULLNAMEColumn
			{
				get { return this.columnUNITFULLNAME; }
			}

			public DataColumn DELFLAGColumn
			{
				get { return this.columnDELFLAG; }
			}

			public DataColumn UPDATENUMColumn
			{
				get { return this.columnUPDATENUM; }
			}

			public UNITRow NewUNITRow()
			{
				return (UNITRow)NewRow();
			}

			public void AddUNITRow(UNITRow row)
			{
				Rows.Add(row);
			}

			public void RemoveUNITRow(UNITRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// UNITID is the whole key, so at most one unit matches.
			/// </summary>
			public UNITRow FindByUNITID(int UNITID)
			{
				return FindByKey(UNITID);
			}

			protected override UNITRow CreateRow(DataRowBuilder builder)
			{
				return new UNITRow(builder);
			}
		}

		public partial class UNITRow : TypedDataRow
		{
			private UNITDataTable tableUNIT;

			internal UNITRow(DataRowBuilder builder) : base(builder)
			{
				this.tableUNIT = (UNITDataTable)Table;
			}

			public int UNITID
			{
				get { return GetValue<int>(this.tableUNIT.UNITIDColumn); }
				set { SetValue(this.tableUNIT.UNITIDColumn, value); }
			}

			public bool IsUNITIDNull()
			{
				return IsNull(this.tableUNIT.UNITIDColumn);
			}

			public void SetUNITIDNull()
			{
				// UNITID is the key and refuses DBNull for a row in the table.
				this[this.tableUNIT.UNITIDColumn] = DBNull.Value;
			}

			public string UNITNAME
			{
				// UNITNAME and UNITFULLNAME are independent; setting one leaves the other
				// unchanged.
				get { return GetValue<string>(this.tableUNIT.UNITNAMEColumn); }
				set { SetValue(this.tableUNIT.UNITNAMEColumn, value); }
			}

			public bool IsUNITNAMENull()
			{
				return IsNull(this.tableUNIT.UNITNAMEColumn);
			}

			public void SetUNITNAMENull()
			{
				this[this.tableUNIT.UNITNAMEColumn] = DBNull.Value;
			}

			public string UNITFULLNAME
			{
				get { return GetValue<string>(this.tableUNIT.UNITFULLNAMEColumn); }
				set { SetValue(this.tableUNIT.UNITFULLNAMEColumn, value); }
			}

			public bool IsUNITFULLNAMENull()
			{
				return IsNull(this.tableUNIT.UNITFULLNAMEColumn);
			}

			public void SetUNITFULLNAMENull()
			{
				this[this.tableUNIT.UNITFULLNAMEColumn] = DBNull.Value;
			}

			public int DELFLAG
			{
				get { return GetValue<int>(this.tableUNIT.DELFLAGColumn); }
				set { SetValue(this.tableUNIT.DELFLAGColumn, value); }
			}

			public bool IsDELFLAGNull()
			{
				return IsNull(this.tableUNIT.DELFLAGColumn);
			}

			public void SetDELFLAGNull()
			{
				this[this.tableUNIT.DELFLAGColumn] = DBNull.Value;
			}

			public int UPDATENUM
			{
				get { return GetValue<int>(this.tableUNIT.UPDATENUMColumn); }
				set { SetValue(this.tableUNIT.UPDATENUMColumn, value); }
			}

			public bool IsUPDATENUMNull()
			{
				return IsNull(this.tableUNIT.UPDATENUMColumn);
			}

			public void SetUPDATENUMNull()
			{
				this[this.tableUNIT.UPDATENUMColumn] = DBNull.Value;
			}
		}
	}
}

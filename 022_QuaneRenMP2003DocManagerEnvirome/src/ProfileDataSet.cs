// The workstation profile (DocManagerProfile.xml, read and written by ProfileSettings with its schema):
// settings (CFG), devices (DEVICE) with their parameters (DEVICEPARAM), and the subsystems each device serves (SYSTYPE).
using System;
using System.Data;
using QuaneRen.MP2003.Documents.DataSets;

namespace QuaneRen.MP2003.DocManager.Enviroment
{
	[Serializable]
	public partial class ProfileDataSet : DataSet
	{
		/// <summary>
		/// Assigned in the constructor; the CFG, DEVICE, DEVICEPARAM and SYSTYPE properties return
		/// these fields.
		/// </summary>
		private CFGDataTable tableCFG;
		private DEVICEDataTable tableDEVICE;
		private DEVICEPARAMDataTable tableDEVICEPARAM;
		private SYSTYPEDataTable tableSYSTYPE;

		/// <summary>
		/// The base constructor sets DataSetName to ProfileDataSet. No DataRelation or foreign-key
		/// constraint is created, so DEVICEPARAM and SYSTYPE rows point to a DEVICE only through an
		/// equal DEVICEID value. Removing a DEVICE row therefore leaves its parameter and SYSTYPE
		/// rows in place.
		/// </summary>
		public ProfileDataSet() : base("ProfileDataSet")
		{
			this.tableCFG = new CFGDataTable();
			Tables.Add(this.tableCFG);
			this.tableDEVICE = new DEVICEDataTable();
			Tables.Add(this.tableDEVICE);
			this.tableDEVICEPARAM = new DEVICEPARAMDataTable();
			Tables.Add(this.tableDEVICEPARAM);
			this.tableSYSTYPE = new SYSTYPEDataTable();
			Tables.Add(this.tableSYSTYPE);
		}

		public CFGDataTable CFG
		{
			get { return this.tableCFG; }
		}

		public DEVICEDataTable DEVICE
		{
			get { return this.tableDEVICE; }
		}

		public DEVICEPARAMDataTable DEVICEPARAM
		{
			get { return this.tableDEVICEPARAM; }
		}

		public SYSTYPEDataTable SYSTYPE
		{
			get { return this.tableSYSTYPE; }
		}

		[Serializable]
		public partial class CFGDataTable : TypedDataTable<CFGRow>
		{
			/// <summary>
			/// Key and value of one setting: the key is an int and the value is free text.
			/// </summary>
			private DataColumn columnCFGKEY;
			private DataColumn columnCFGVALUE;

			public CFGDataTable() : base("CFG")
			{
				this.columnCFGKEY = AddColumn("CFGKEY", typeof(int), null);
				this.columnCFGVALUE = AddColumn("CFGVALUE", typeof(string), null);
				// As PrimaryKey, CFGKEY becomes unique and non-null. Each setting key appears
				// once, and adding a second row with CFGKEY 5 throws ConstraintException.
				PrimaryKey = new DataColumn[] { this.columnCFGKEY };
			}

			public DataColumn CFGKEYColumn
			{
				get { return this.columnCFGKEY; }
			}

			public DataColumn CFGVALUEColumn
			{
				get { return this.columnCFGVALUE; }
			}

			/// <summary>
			/// The new row is detached. Set CFGKEY before AddCFGRow, because a row whose key is
			/// DBNull is refused with NoNullAllowedException.
			/// </summary>
			public CFGRow NewCFGRow()
			{
				return (CFGRow)NewRow();
			}

			public void AddCFGRow(CFGRow row)
			{
				// Rows.Add checks the key, so a duplicate CFGKEY throws ConstraintException and
				// the row is not added.
				Rows.Add(row);
			}

			public void RemoveCFGRow(CFGRow row)
			{
				// Rows.Remove deletes and accepts in one step, so no Deleted row remains to be
				// written back as a deletion.
				Rows.Remove(row);
			}

			/// <summary>
			/// CFGKEY is the whole key, so at most one row can match.
			/// </summary>
			public CFGRow FindByCFGKEY(int CFGKEY)
			{
				return FindByKey(CFGKEY);
			}

			protected override CFGRow CreateRow(DataRowBuilder builder)
			{
				return new CFGRow(builder);
			}
		}

		public partial class CFGRow : TypedDataRow
		{
			private CFGDataTable tableCFG;

			/// <summary>
			/// A row keeps its table for life, so the typed CFGDataTable cached here stays valid.
			/// </summary>
			internal CFGRow(DataRowBuilder builder) : base(builder)
			{
				this.tableCFG = (CFGDataTable)Table;
			}

			public int CFGKEY
			{
				// IsCFGKEYNull tells a DBNull field apart from a stored key before this getter is
				// used.
				get { return GetValue<int>(this.tableCFG.CFGKEYColumn); }
				set { SetValue(this.tableCFG.CFGKEYColumn, value); }
			}

			public bool IsCFGKEYNull()
			{
				return IsNull(this.tableCFG.CFGKEYColumn);
			}

			public void SetCFGKEYNull()
			{
				// CFGKEY is the primary key and does not allow DBNull, so on a row already in the
				// table this assignment throws NoNullAllowedException.
				this[this.tableCFG.CFGKEYColumn] = DBNull.Value;
			}

			public string CFGVALUE
			{
				// CFGVALUE is not part of the key and may hold DBNull; check IsCFGVALUENull when a
				// setting may have no value.
				get { return GetValue<string>(this.tableCFG.CFGVALUEColumn); }
				set { SetValue(this.tableCFG.CFGVALUEColumn, value); }
			}

			public bool IsCFGVALUENull()
			{
				return IsNull(this.tableCFG.CFGVALUEColumn);
			}

			public void SetCFGVALUENull()
			{
				this[this.tableCFG.CFGVALUEColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DEVICEDataTable : TypedDataTable<DEVICERow>
		{
			private DataColumn columnDEVICEID;
			private DataColumn columnDEVICENAME;
			private DataColumn columnDEVICETYPE;
			private DataColumn columnPORTTYPE;
			private DataColumn columnPORTNUMBER;
			private DataColumn columnPORTADDRESS;

			/// <summary>
			/// Six columns, with DEVICEID as the only key. PORTNUMBER is an int while PORTTYPE and
			/// PORTADDRESS are text, and none of the port columns has a constraint, so a device may
			/// carry any mix of port fields or none.
			/// </summary>
			public DEVICEDataTable() : base("DEVICE")
			{
				this.columnDEVICEID = AddColumn("DEVICEID", typeof(int), null);
				this.columnDEVICENAME = AddColumn("DEVICENAME", typeof(string), null);
				this.columnDEVICETYPE = AddColumn("DEVICETYPE", typeof(string), null);
				this.columnPORTTYPE = AddColumn("PORTTYPE", typeof(string), null);
				this.columnPORTNUMBER = AddColumn("PORTNUMBER", typeof(int), null);
				this.columnPORTADDRESS = AddColumn("PORTADDRESS", typeof(string), null);
				// DEVICEID becomes unique and non-null; changing a device's id to one already in
				// the table throws ConstraintException.
				PrimaryKey = new DataColumn[] { this.columnDEVICEID };
			}

			public DataColumn DEVICEIDColumn
			{
				get { return this.columnDEVICEID; }
			}

			public DataColumn DEVICENAMEColumn
			{
				get { return this.columnDEVICENAME; }
			}

			public DataColumn DEVICETYPEColumn
			{
				get { return this.columnDEVICETYPE; }
			}

			public DataColumn PORTTYPEColumn
			{
				get { return this.columnPORTTYPE; }
			}

			public DataColumn PORTNUMBERColumn
			{
				get { return this.columnPORTNUMBER; }
			}

			public DataColumn PORTADDRESSColumn
			{
				get { return this.columnPORTADDRESS; }
			}

			/// <summary>
			/// The row is detached until AddDEVICERow, and it must have a DEVICEID by then.
			/// </summary>
			public DEVICERow NewDEVICERow()
			{
				return (DEVICERow)NewRow();
			}

			public void AddDEVICERow(DEVICERow row)
			{
				Rows.Add(row);
			}

			public void RemoveDEVICERow(DEVICERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Only DEVICE is searched; the device's DEVICEPARAM and SYSTYPE rows are found in
			/// their own tables by the same DEVICEID.
			/// </summary>
			public DEVICERow FindByDEVICEID(int DEVICEID)
			{
				return FindByKey(DEVICEID);
			}

			protected override DEVICERow CreateRow(DataRowBuilder builder)
			{
				return new DEVICERow(builder);
			}
		}

		public partial class DEVICERow : TypedDataRow
		{
			private DEVICEDataTable tableDEVICE;

			internal DEVICERow(DataRowBuilder builder) : base(builder)
			{
				this.tableDEVICE = (DEVICEDataTable)Table;
			}

			public int DEVICEID
			{
				get { return GetValue<int>(this.tableDEVICE.DEVICEIDColumn); }
				set { SetValue(this.tableDEVICE.DEVICEIDColumn, value); }
			}

			public bool IsDEVICEIDNull()
			{
				return IsNull(this.tableDEVICE.DEVICEIDColumn);
			}

			public void SetDEVICEIDNull()
			{
				// DEVICEID is the key and refuses DBNull while the row is in the table.
				this[this.tableDEVICE.DEVICEIDColumn] = DBNull.Value;
			}

			public string DEVICENAME
			{
				get { return GetValue<string>(this.tableDEVICE.DEVICENAMEColumn); }
				set { SetValue(this.tableDEVICE.DEVICENAMEColumn, value); }
			}

			public bool IsDEVICENAMENull()
			{
				return IsNull(this.tableDEVICE.DEVICENAMEColumn);
			}

			public void SetDEVICENAMENull()
			{
				this[this.tableDEVICE.DEVICENAMEColumn] = DBNull.Value;
			}

			public string DEVICETYPE
			{
				get { return GetValue<string>(this.tableDEVICE.DEVICETYPEColumn); }
				set { SetValue(this.tableDEVICE.DEVICETYPEColumn, value); }
			}

			public bool IsDEVICETYPENull()
			{
				return IsNull(this.tableDEVICE.DEVICETYPEColumn);
			}

			public void SetDEVICETYPENull()
			{
				this[this.tableDEVICE.DEVICETYPEColumn] = DBNull.Value;
			}

			public string PORTTYPE
			{
				get { return GetValue<string>(this.tableDEVICE.PORTTYPEColumn); }
				set { SetValue(this.tableDEVICE.PORTTYPEColumn, value); }
			}

			public bool IsPORTTYPENull()
			{
				return IsNull(this.tableDEVICE.PORTTYPEColumn);
			}

			public void SetPORTTYPENull()
			{
				this[this.tableDEVICE.PORTTYPEColumn] = DBNull.Value;
			}

			public int PORTNUMBER
			{
				// PORTNUMBER is an int; IsPORTNUMBERNull tells a device with no number stored
				// apart from one whose number is 0.
				get { return GetValue<int>(this.tableDEVICE.PORTNUMBERColumn); }
				set { SetValue(this.tableDEVICE.PORTNUMBERColumn, value); }
			}

			public bool IsPORTNUMBERNull()
			{
				return IsNull(this.tableDEVICE.PORTNUMBERColumn);
			}

			public void SetPORTNUMBERNull()
			{
				this[this.tableDEVICE.PORTNUMBERColumn] = DBNull.Value;
			}

			public string PORTADDRESS
			{
				get { return GetValue<string>(this.tableDEVICE.PORTADDRESSColumn); }
				set { SetValue(this.tableDEVICE.PORTADDRESSColumn, value); }
			}

			public bool IsPORTADDRESSNull()
			{
				return IsNull(this.tableDEVICE.PORTADDRESSColumn);
			}

			public void SetPORTADDRESSNull()
			{
				this[this.tableDEVICE.PORTADDRESSColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class DEVICEPARAMDataTable : TypedDataTable<DEVICEPARAMRow>
		{
			private DataColumn columnDEVICEID;
			private DataColumn columnDEVICEPARAMKEY;
			private DataColumn columnDEVICEPARAMVALUE;

			/// <summary>
			/// The key is the pair (DEVICEID, DEVICEPARAMKEY), so a device holds one value per
			/// parameter key. Rows (3, 1) and (3, 2) can coexist, a second (3, 1) fails with
			/// ConstraintException, and (4, 1) belongs to another device.
			/// </summary>
			public DEVICEPARAMDataTable() : base("DEVICEPARAM")
			{
				this.columnDEVICEID = AddColumn("DEVICEID", typeof(int), null);
				this.columnDEVICEPARAMKEY = AddColumn("DEVICEPARAMKEY", typeof(int), null);
				this.columnDEVICEPARAMVALUE = AddColumn("DEVICEPARAMVALUE", typeof(string), null);
				PrimaryKey = new DataColumn[] { this.columnDEVICEID, this.columnDEVICEPARAMKEY };
			}

			public DataColumn DEVICEIDColumn
			{
				get { return this.columnDEVICEID; }
			}

			public DataColumn DEVICEPARAMKEYColumn
			{
				get { return this.columnDEVICEPARAMKEY; }
			}

			public DataColumn DEVICEPARAMVALUEColumn
			{
				get { return this.columnDEVICEPARAMVALUE; }
			}

			public DEVICEPARAMRow NewDEVICEPARAMRow()
			{
				return (DEVICEPARAMRow)NewRow();
			}

			public void AddDEVICEPARAMRow(DEVICEPARAMRow row)
			{
				Rows.Add(row);
			}

			public void RemoveDEVICEPARAMRow(DEVICEPARAMRow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// Values are passed in the order of the PrimaryKey array, DEVICEID first and then
			/// DEVICEPARAMKEY; swapping them looks up a different pair.
			/// </summary>
			public DEVICEPARAMRow FindByDEVICEIDDEVICEPARAMKEY(int DEVICEID, int DEVICEPARAMKEY)
			{
				return FindByKey(DEVICEID, DEVICEPARAMKEY);
			}

			protected override DEVICEPARAMRow CreateRow(DataRowBuilder builder)
			{
				return new DEVICEPARAMRow(builder);
			}
		}

		public partial class DEVICEPARAMRow : TypedDataRow
		{
			private DEVICEPARAMDataTable tableDEVICEPARAM;

			internal DEVICEPARAMRow(DataRowBuilder builder) : base(builder)
			{
				this.tableDEVICEPARAM = (DEVICEPARAMDataTable)Table;
			}

			public int DEVICEID
			{
				get { return GetValue<int>(this.tableDEVICEPARAM.DEVICEIDColumn); }
				set { SetValue(this.tableDEVICEPARAM.DEVICEIDColumn, value); }
			}

			public bool IsDEVICEIDNull()
			{
				return IsNull(this.tableDEVICEPARAM.DEVICEIDColumn);
			}

			public void SetDEVICEIDNull()
			{
				// Both key columns reject DBNull once the row is in the table, so this assignment
				// throws NoNullAllowedException there.
				this[this.tableDEVICEPARAM.DEVICEIDColumn] = DBNull.Value;
			}

			public int DEVICEPARAMKEY
			{
				get { return GetValue<int>(this.tableDEVICEPARAM.DEVICEPARAMKEYColumn); }
				set { SetValue(this.tableDEVICEPARAM.DEVICEPARAMKEYColumn, value); }
			}

			public bool IsDEVICEPARAMKEYNull()
			{
				return IsNull(this.tableDEVICEPARAM.DEVICEPARAMKEYColumn);
			}

			public void SetDEVICEPARAMKEYNull()
			{
				this[this.tableDEVICEPARAM.DEVICEPARAMKEYColumn] = DBNull.Value;
			}

			public string DEVICEPARAMVALUE
			{
				// Only the value column may stay DBNull; a parameter row can exist with no value.
				get { return GetValue<string>(this.tableDEVICEPARAM.DEVICEPARAMVALUEColumn); }
				set { SetValue(this.tableDEVICEPARAM.DEVICEPARAMVALUEColumn, value); }
			}

			public bool IsDEVICEPARAMVALUENull()
			{
				return IsNull(this.tableDEVICEPARAM.DEVICEPARAMVALUEColumn);
			}

			public void SetDEVICEPARAMVALUENull()
			{
				this[this.tableDEVICEPARAM.DEVICEPARAMVALUEColumn] = DBNull.Value;
			}
		}

		[Serializable]
		public partial class SYSTYPEDataTable : TypedDataTable<SYSTYPERow>
		{
			private DataColumn columnSYSTYPEID;
			private DataColumn columnDEVICEID;

			/// <summary>
			/// SYSTYPEID (text) and DEVICEID (int) together form the key, so a device may serve
			/// several subsystems and a subsystem may have several devices, but each pairing is
			/// stored once. The table's CaseSensitive setting defaults to false, so ("a", 1) and
			/// ("A", 1) count as the same key and the second Add throws ConstraintException.
			/// </summary>
			public SYSTYPEDataTable() : base("SYSTYPE")
			{
				this.columnSYSTYPEID = AddColumn("SYSTYPEID", typeof(string), null);
				this.columnDEVICEID = AddColumn("DEVICEID", typeof(int), null);
				PrimaryKey = new DataColumn[] { this.columnSYSTYPEID, this.columnDEVICEID };
			}

			public DataColumn SYSTYPEIDColumn
			{
				get { return this.columnSYSTYPEID; }
			}

			public DataColumn DEVICEIDColumn
			{
				get { return this.columnDEVICEID; }
			}

			public SYSTYPERow NewSYSTYPERow()
			{
				return (SYSTYPERow)NewRow();
			}

			public void AddSYSTYPERow(SYSTYPERow row)
			{
				Rows.Add(row);
			}

			public void RemoveSYSTYPERow(SYSTYPERow row)
			{
				Rows.Remove(row);
			}

			/// <summary>
			/// SYSTYPEID comes first, following the PrimaryKey order, even though DEVICEID is the
			/// value shared with DEVICE.
			/// </summary>
			public SYSTYPERow FindBySYSTYPEIDDEVICEID(string SYSTYPEID, int DEVICEID)
			{
				return FindByKey(SYSTYPEID, DEVICEID);
			}

			protected override SYSTYPERow CreateRow(DataRowBuilder builder)
			{
				return new SYSTYPERow(builder);
			}
		}

		public partial class SYSTYPERow : TypedDataRow
		{
			private SYSTYPEDataTable tableSYSTYPE;

			internal SYSTYPERow(DataRowBuilder builder) : base(builder)
			{
				this.tableSYSTYPE = (SYSTYPEDataTable)Table;
			}

			public string SYSTYPEID
			{
				get { return GetValue<string>(this.tableSYSTYPE.SYSTYPEIDColumn); }
				// Key comparisons on this string follow the table's CaseSensitive setting.
				set { SetValue(this.tableSYSTYPE.SYSTYPEIDColumn, value); }
			}

			public bool IsSYSTYPEIDNull()
			{
				return IsNull(this.tableSYSTYPE.SYSTYPEIDColumn);
			}

			public void SetSYSTYPEIDNull()
			{
				this[this.tableSYSTYPE.SYSTYPEIDColumn] = DBNull.Value;
			}

			public int DEVICEID
			{
				get { return GetValue<int>(this.tableSYSTYPE.DEVICEIDColumn); }
				set { SetValue(this.tableSYSTYPE.DEVICEIDColumn, value); }
			}

			public bool IsDEVICEIDNull()
			{
				return IsNull(this.tableSYSTYPE.DEVICEIDColumn);
			}

			public void SetDEVICEIDNull()
			{
				this[this.tableSYSTYPE.DEVICEIDColumn] = DBNull.Value;
			}
		}
	}
}

/*
 * Builds a typed, in-memory DataSet for one cash desk profile: four tables, each a nested
 * DataTable subclass that declares its columns in its constructor and overrides GetRowType and
 * NewRowFromBuilder so that every row it makes is the matching typed row class. A caller creates a
 * row with NewXRow, sets its properties and then passes it to AddXRow. Until then the row is
 * detached and not part of the table. The tables point to each other only through the
 * LOCALCASHPROFILEID and LOCALCASHDEVICEID column values. No DataRelation, key or constraint is
 * declared, so those links hold only as far as whoever fills the tables keeps them. Row getters
 * turn DBNull into 0 or an empty string.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Локальный профиль кассы, собранный в памяти (без локальной БД): профиль (LOCALCASHPROFILE), его устройства
	/// (LOCALCASHDEVICE: вид и порт - именами), роли устройств (LOCALCASHSYSTYPE: PrimaryPrinter, SecondaryPrinter,
	/// ReportPrinter) и параметры устройств (LOCALCASHDEVICEPARAM). Его читает CashProfile.LoadSettings.
	/// </summary>
	[Serializable]
	public class CashProfileDataSet : DataSet
	{
		/// <summary>
		/// The tables are created together with the DataSet and are readonly, so the typed
		/// properties always return the same instances that the constructor puts into Tables.
		/// </summary>
		private readonly LOCALCASHPROFILEDataTable localcashprofile = new LOCALCASHPROFILEDataTable();
		private readonly LOCALCASHDEVICEDataTable localcashdevice = new LOCALCASHDEVICEDataTable();
		private readonly LOCALCASHSYSTYPEDataTable localcashsystype = new LOCALCASHSYSTYPEDataTable();
		private readonly LOCALCASHDEVICEPARAMDataTable localcashdeviceparam = new LOCALCASHDEVICEPARAMDataTable();

		public CashProfileDataSet()
		{
			// The DataSet uses DataSetName as the root element name when it is written to or read
			// from XML.
			DataSetName = "CashProfileDataSet";
			// The order of Tables.Add sets the indexes: profile 0, device 1, role 2, parameter 3.
			// Any lookup by Tables[index] depends on this order.
			Tables.Add(localcashprofile);
			Tables.Add(localcashdevice);
			Tables.Add(localcashsystype);
			Tables.Add(localcashdeviceparam);
		}

		public LOCALCASHPROFILEDataTable LOCALCASHPROFILE
		{
			get { return localcashprofile; }
		}

		public LOCALCASHDEVICEDataTable LOCALCASHDEVICE
		{
			get { return localcashdevice; }
		}

		public LOCALCASHSYSTYPEDataTable LOCALCASHSYSTYPE
		{
			get { return localcashsystype; }
		}

		public LOCALCASHDEVICEPARAMDataTable LOCALCASHDEVICEPARAM
		{
			get { return localcashdeviceparam; }
		}

		public class LOCALCASHPROFILEDataTable : DataTable
		{
			public LOCALCASHPROFILEDataTable() : base("LOCALCASHPROFILE")
			{
				// Each column name here is also the string the row properties index by. Renaming a
				// column without changing its property makes both the getter and the setter throw
				// ArgumentException.
				Columns.Add("LOCALCASHPROFILEID", typeof(int));
				Columns.Add("LOCALCASHPROFILENAME", typeof(string));
				Columns.Add("ISACTIVE", typeof(int));
				Columns.Add("CASHDESKID", typeof(int));
				Columns.Add("CASHDESKNAME", typeof(string));
				Columns.Add("GUINAME", typeof(string));
				Columns.Add("SAREAID", typeof(int));
				Columns.Add("DATASERVERNAME", typeof(string));
				Columns.Add("TRAININGMODE", typeof(int));
				Columns.Add("ASEXPLORER", typeof(int));
				Columns.Add("SHOTDOWNCOMP", typeof(int));
				Columns.Add("CASHDESKEXTID", typeof(int));
			}

			/// <summary>
			/// NewRow goes through the NewRowFromBuilder override, so this cast succeeds. The
			/// returned row is detached until AddLOCALCASHPROFILERow is called.
			/// </summary>
			public LOCALCASHPROFILERow NewLOCALCASHPROFILERow()
			{
				return (LOCALCASHPROFILERow)NewRow();
			}

			public void AddLOCALCASHPROFILERow(LOCALCASHPROFILERow row)
			{
				// DataRowCollection.Add throws if the row already belongs to this table or to
				// another one, so each row instance can be added only once.
				Rows.Add(row);
			}

			/// <summary>
			/// The DataTable uses GetRowType when it needs the row type itself, for example to
			/// create typed row arrays.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(LOCALCASHPROFILERow);
			}

			/// <summary>
			/// Every row that NewRow creates for this table is built here, so all of them are
			/// LOCALCASHPROFILERow instances.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new LOCALCASHPROFILERow(builder);
			}
		}

		public class LOCALCASHPROFILERow : DataRow
		{
			/// <summary>
			/// The constructor is internal, so outside this assembly rows can be created only
			/// through the table's NewLOCALCASHPROFILERow.
			/// </summary>
			internal LOCALCASHPROFILERow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// Columns have no DefaultValue, so a new row holds DBNull until a value is set. Each
			/// getter maps DBNull to 0 or string.Empty: a row whose CASHDESKID was never set reads
			/// 0, exactly like one set to 0 explicitly.
			/// </summary>
			public int LOCALCASHPROFILEID { get { return IsNull("LOCALCASHPROFILEID") ? 0 : (int)this["LOCALCASHPROFILEID"]; } set { this["LOCALCASHPROFILEID"] = value; } }
			public string LOCALCASHPROFILENAME { get { return IsNull("LOCALCASHPROFILENAME") ? string.Empty : (string)this["LOCALCASHPROFILENAME"]; } set { this["LOCALCASHPROFILENAME"] = value; } }
			public int ISACTIVE { get { return IsNull("ISACTIVE") ? 0 : (int)this["ISACTIVE"]; } set { this["ISACTIVE"] = value; } }
			public int CASHDESKID { get { return IsNull("CASHDESKID") ? 0 : (int)this["CASHDESKID"]; } set { this["CASHDESKID"] = value; } }
			public string CASHDESKNAME { get { return IsNull("CASHDESKNAME") ? string.Empty : (string)this["CASHDESKNAME"]; } set { this["CASHDESKNAME"] = value; } }
			public string GUINAME { get { return IsNull("GUINAME") ? string.Empty : (string)this["GUINAME"]; } set { this["GUINAME"] = value; } }
			public int SAREAID { get { return IsNull("SAREAID") ? 0 : (int)this["SAREAID"]; } set { this["SAREAID"] = value; } }
			public string DATASERVERNAME { get { return IsNull("DATASERVERNAME") ? string.Empty : (string)this["DATASERVERNAME"]; } set { this["DATASERVERNAME"] = value; } }
			public int TRAININGMODE { get { return IsNull("TRAININGMODE") ? 0 : (int)this["TRAININGMODE"]; } set { this["TRAININGMODE"] = value; } }
			public int ASEXPLORER { get { return IsNull("ASEXPLORER") ? 0 : (int)this["ASEXPLORER"]; } set { this["ASEXPLORER"] = value; } }
			public int SHOTDOWNCOMP { get { return IsNull("SHOTDOWNCOMP") ? 0 : (int)this["SHOTDOWNCOMP"]; } set { this["SHOTDOWNCOMP"] = value; } }
			public int CASHDESKEXTID { get { return IsNull("CASHDESKEXTID") ? 0 : (int)this["CASHDESKEXTID"]; } set { this["CASHDESKEXTID"] = value; } }
		}

		public class LOCALCASHDEVICEDataTable : DataTable
		{
			public LOCALCASHDEVICEDataTable() : base("LOCALCASHDEVICE")
			{
				// LOCALCASHPROFILEID holds the id of the owning LOCALCASHPROFILE row. Nothing
				// enforces that such a row exists.
				Columns.Add("LOCALCASHDEVICEID", typeof(int));
				Columns.Add("LOCALCASHPROFILEID", typeof(int));
				Columns.Add("DEVICENAME", typeof(string));
				Columns.Add("DEVICETYPE", typeof(string));
				Columns.Add("PORTTYPE", typeof(string));
				Columns.Add("PORTADDRESS", typeof(string));
				Columns.Add("PORTNUMBER", typeof(int));
			}

			public LOCALCASHDEVICERow NewLOCALCASHDEVICERow()
			{
				return (LOCALCASHDEVICERow)NewRow();
			}

			public void AddLOCALCASHDEVICERow(LOCALCASHDEVICERow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(LOCALCASHDEVICERow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new LOCALCASHDEVICERow(builder);
			}
		}

		public class LOCALCASHDEVICERow : DataRow
		{
			internal LOCALCASHDEVICERow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// The getters use the same DBNull mapping as the profile row: an unset PORTNUMBER
			/// reads 0 and an unset PORTADDRESS reads as an empty string.
			/// </summary>
			public int LOCALCASHDEVICEID { get { return IsNull("LOCALCASHDEVICEID") ? 0 : (int)this["LOCALCASHDEVICEID"]; } set { this["LOCALCASHDEVICEID"] = value; } }
			public int LOCALCASHPROFILEID { get { return IsNull("LOCALCASHPROFILEID") ? 0 : (int)this["LOCALCASHPROFILEID"]; } set { this["LOCALCASHPROFILEID"] = value; } }
			public string DEVICENAME { get { return IsNull("DEVICENAME") ? string.Empty : (string)this["DEVICENAME"]; } set { this["DEVICENAME"] = value; } }
			public string DEVICETYPE { get { return IsNull("DEVICETYPE") ? string.Empty : (string)this["DEVICETYPE"]; } set { this["DEVICETYPE"] = value; } }
			public string PORTTYPE { get { return IsNull("PORTTYPE") ? string.Empty : (string)this["PORTTYPE"]; } set { this["PORTTYPE"] = value; } }
			public string PORTADDRESS { get { return IsNull("PORTADDRESS") ? string.Empty : (string)this["PORTADDRESS"]; } set { this["PORTADDRESS"] = value; } }
			public int PORTNUMBER { get { return IsNull("PORTNUMBER") ? 0 : (int)this["PORTNUMBER"]; } set { this["PORTNUMBER"] = value; } }
		}

		public class LOCALCASHSYSTYPEDataTable : DataTable
		{
			public LOCALCASHSYSTYPEDataTable() : base("LOCALCASHSYSTYPE")
			{
				// No key is set, so one device can have several role rows. A repeated device and
				// role pair is accepted as another row.
				Columns.Add("LOCALCASHDEVICEID", typeof(int));
				Columns.Add("LOCALCASHSYSTYPEID", typeof(string));
			}

			public LOCALCASHSYSTYPERow NewLOCALCASHSYSTYPERow()
			{
				return (LOCALCASHSYSTYPERow)NewRow();
			}

			public void AddLOCALCASHSYSTYPERow(LOCALCASHSYSTYPERow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(LOCALCASHSYSTYPERow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new LOCALCASHSYSTYPERow(builder);
			}
		}

		public class LOCALCASHSYSTYPERow : DataRow
		{
			internal LOCALCASHSYSTYPERow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// A role row with no device reads LOCALCASHDEVICEID 0, and a row with no role reads
			/// LOCALCASHSYSTYPEID as string.Empty.
			/// </summary>
			public int LOCALCASHDEVICEID { get { return IsNull("LOCALCASHDEVICEID") ? 0 : (int)this["LOCALCASHDEVICEID"]; } set { this["LOCALCASHDEVICEID"] = value; } }
			public string LOCALCASHSYSTYPEID { get { return IsNull("LOCALCASHSYSTYPEID") ? string.Empty : (string)this["LOCALCASHSYSTYPEID"]; } set { this["LOCALCASHSYSTYPEID"] = value; } }
		}

		public class LOCALCASHDEVICEPARAMDataTable : DataTable
		{
			public LOCALCASHDEVICEPARAMDataTable() : base("LOCALCASHDEVICEPARAM")
			{
				// The parameter value is stored as text whatever its meaning, so turning it into a
				// number or flag is left to the reader.
				Columns.Add("LOCALCASHDEVICEID", typeof(int));
				Columns.Add("LOCALCASHDEVICEPARAMKEY", typeof(int));
				Columns.Add("LOCALCASHDEVICEPARAMVALUE", typeof(string));
			}

			public LOCALCASHDEVICEPARAMRow NewLOCALCASHDEVICEPARAMRow()
			{
				return (LOCALCASHDEVICEPARAMRow)NewRow();
			}

			public void AddLOCALCASHDEVICEPARAMRow(LOCALCASHDEVICEPARAMRow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(LOCALCASHDEVICEPARAMRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new LOCALCASHDEVICEPARAMRow(builder);
			}
		}

		public class LOCALCASHDEVICEPARAMRow : DataRow
		{
			internal LOCALCASHDEVICEPARAMRow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// An unset key reads 0, the same as a parameter whose key really is 0.
			/// </summary>
			public int LOCALCASHDEVICEID { get { return IsNull("LOCALCASHDEVICEID") ? 0 : (int)this["LOCALCASHDEVICEID"]; } set { this["LOCALCASHDEVICEID"] = value; } }
			public int LOCALCASHDEVICEPARAMKEY { get { return IsNull("LOCALCASHDEVICEPARAMKEY") ? 0 : (int)this["LOCALCASHDEVICEPARAMKEY"]; } set { this["LOCALCASHDEVICEPARAMKEY"] = value; } }
			public string LOCALCASHDEVICEPARAMVALUE { get { return IsNull("LOCALCASHDEVICEPARAMVALUE") ? string.Empty : (string)this["LOCALCASHDEVICEPARAMVALUE"]; } set { this["LOCALCASHDEVICEPARAMVALUE"] = value; } }
		}
	}
}

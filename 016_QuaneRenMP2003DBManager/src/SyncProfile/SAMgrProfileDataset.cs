/*
 * Holds a sync profile in a DataSet whose three tables are created and added in the constructor.
 * Only the profile table has a typed row class. The other two hold plain DataRows filled from
 * arrays in column order. No keys or relations are defined, so action fields are tied to actions
 * only by matching ACTIONID values, and nothing checks them.
 */
using System;
using System.Data;
using System.Collections;

namespace QuaneRen.MP2003.DBManager.SyncProfile
{
	/// <summary>
	/// Файл профиля синхронизации (XML DataSet): параметры профиля SAMGRACTIONPROF (ключ - значение),
	/// действия SAMGRACTION и поля действий SAMGRACTIONFIELDS. Имена полей - как у таблиц БД.
	/// </summary>
	[Serializable]
	public class SAMgrProfileDataset : DataSet
	{
		/// <summary>
		/// These fields are the same instances that sit in Tables, so the properties and Tables by
		/// name return the same tables.
		/// </summary>
		private SAMGRACTIONPROFDataTable tableSAMGRACTIONPROF;
		private SAMGRACTIONDataTable tableSAMGRACTION;
		private SAMGRACTIONFIELDSDataTable tableSAMGRACTIONFIELDS;

		public SAMgrProfileDataset()
		{
			// When written as XML, the DataSet name becomes the root element.
			this.DataSetName = "SAMgrProfileDataset";
			tableSAMGRACTIONPROF = new SAMGRACTIONPROFDataTable();
			tableSAMGRACTION = new SAMGRACTIONDataTable();
			tableSAMGRACTIONFIELDS = new SAMGRACTIONFIELDSDataTable();
			this.Tables.Add(tableSAMGRACTIONPROF);
			this.Tables.Add(tableSAMGRACTION);
			this.Tables.Add(tableSAMGRACTIONFIELDS);
		}

		public SAMGRACTIONPROFDataTable SAMGRACTIONPROF
		{
			get { return tableSAMGRACTIONPROF; }
		}

		public SAMGRACTIONDataTable SAMGRACTION
		{
			get { return tableSAMGRACTION; }
		}

		public SAMGRACTIONFIELDSDataTable SAMGRACTIONFIELDS
		{
			get { return tableSAMGRACTIONFIELDS; }
		}

		#region SAMGRACTIONPROF
		public class SAMGRACTIONPROFDataTable : DataTable, IEnumerable
		{
			/// <summary>
			/// The columns are kept so that the row accessors need no lookup by name.
			/// </summary>
			internal DataColumn KEYColumn;
			internal DataColumn VALUEColumn;

			public SAMGRACTIONPROFDataTable() : base("SAMGRACTIONPROF")
			{
				// There is no primary key, so duplicate KEY values are accepted.
				KEYColumn = Columns.Add("KEY", typeof(string));
				VALUEColumn = Columns.Add("VALUE", typeof(string));
			}

			public SAMGRACTIONPROFRow AddSAMGRACTIONPROFRow(string KEY, string VALUE)
			{
				SAMGRACTIONPROFRow row = (SAMGRACTIONPROFRow)NewRow();
				row.KEY = KEY;
				row.VALUE = VALUE;
				Rows.Add(row);
				return row;
			}

			/// <summary>
			/// Enumerating the table yields its rows as objects, which callers cast to
			/// SAMGRACTIONPROFRow.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}

			/// <summary>
			/// This override and GetRowType make NewRow produce the typed row, so the cast in
			/// AddSAMGRACTIONPROFRow holds.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new SAMGRACTIONPROFRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(SAMGRACTIONPROFRow);
			}
		}

		public class SAMGRACTIONPROFRow : DataRow
		{
			private SAMGRACTIONPROFDataTable table;

			internal SAMGRACTIONPROFRow(DataRowBuilder builder) : base(builder)
			{
				table = (SAMGRACTIONPROFDataTable)this.Table;
			}

			public string KEY
			{
				// A DBNull value, for example from a file that lacks the column, makes the cast
				// throw InvalidCastException.
				get { return (string)this[table.KEYColumn]; }
				set { this[table.KEYColumn] = value; }
			}

			public string VALUE
			{
				get { return (string)this[table.VALUEColumn]; }
				set { this[table.VALUEColumn] = value; }
			}
		}
		#endregion

		#region SAMGRACTION
		public class SAMGRACTIONDataTable : DataTable
		{
			public SAMGRACTIONDataTable() : base("SAMGRACTION")
			{
				Columns.Add("ACTIONID", typeof(int));
				Columns.Add("ACTIONNAME", typeof(string));
				Columns.Add("ISACTIVE", typeof(short));
				Columns.Add("UPDATENUM", typeof(int));
				Columns.Add("DELFLAG", typeof(short));
			}

			public DataRow AddSAMGRACTIONRow(int ACTIONID, string ACTIONNAME, short ISACTIVE, int UPDATENUM, short DELFLAG)
			{
				// The values must follow the column order: ACTIONID, ACTIONNAME, ISACTIVE,
				// UPDATENUM, DELFLAG.
				return Rows.Add(new object[] {ACTIONID, ACTIONNAME, ISACTIVE, UPDATENUM, DELFLAG});
			}
		}
		#endregion

		#region SAMGRACTIONFIELDS
		public class SAMGRACTIONFIELDSDataTable : DataTable
		{
			public SAMGRACTIONFIELDSDataTable() : base("SAMGRACTIONFIELDS")
			{
				Columns.Add("ACTIONID", typeof(int));
				Columns.Add("DIRNAME", typeof(string));
				Columns.Add("FIELDNAME", typeof(string));
				Columns.Add("DELFLAG", typeof(short));
				Columns.Add("UPDATENUM", typeof(int));
			}

			public DataRow AddSAMGRACTIONFIELDSRow(int ACTIONID, string DIRNAME, string FIELDNAME, short DELFLAG, int UPDATENUM)
			{
				// Here DELFLAG comes before UPDATENUM, the reverse of SAMGRACTION's order.
				return Rows.Add(new object[] {ACTIONID, DIRNAME, FIELDNAME, DELFLAG, UPDATENUM});
			}
		}
		#endregion
	}
}

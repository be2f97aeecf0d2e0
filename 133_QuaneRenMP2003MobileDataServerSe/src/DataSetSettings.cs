// The receipt service's settings as one key/value table, MDSRECEIPTSETT (CFGKEY, CFGVALUE), of the mobile data server's
// database (098_QuaneRen/Data/PostgreSQL/MobileDataServer/CreateShema.sql). SettingsReceiptCalculation reads and writes it.
using System;
using System.Data;
using QuaneRen.MP2003.Documents.DataSets;

namespace QuaneRen.MP2003.MobileDataServer.Service.Receipt
{
	/// <summary>
	/// Holds the single MDSRECEIPTSETT table, which the constructor creates and adds and the
	/// property below returns.
	/// </summary>
	[Serializable]
	internal class DataSetSettings : DataSet
	{
		private MDSRECEIPTSETTDataTable tableMDSRECEIPTSETT;

		public DataSetSettings() : base("DataSetSettings")
		{
			this.tableMDSRECEIPTSETT = new MDSRECEIPTSETTDataTable();
			Tables.Add(this.tableMDSRECEIPTSETT);
		}

		public MDSRECEIPTSETTDataTable MDSRECEIPTSETT
		{
			get { return this.tableMDSRECEIPTSETT; }
		}

		[Serializable]
		public class MDSRECEIPTSETTDataTable : TypedDataTable<MDSRECEIPTSETTRow>
		{
			private DataColumn columnCFGKEY;
			private DataColumn columnCFGVALUE;

			public MDSRECEIPTSETTDataTable() : base("MDSRECEIPTSETT")
			{
				this.columnCFGKEY = AddColumn("CFGKEY", typeof(string), null);
				this.columnCFGVALUE = AddColumn("CFGVALUE", typeof(string), null);
				// CFGKEY is the primary key, so a key must be non-null and unique; adding a second
				// row with the same key throws ConstraintException.
				this.columnCFGKEY.AllowDBNull = false;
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
			/// The cast relies on this table's rows being built by CreateRow below.
			/// </summary>
			public MDSRECEIPTSETTRow NewMDSRECEIPTSETTRow()
			{
				return (MDSRECEIPTSETTRow)NewRow();
			}

			public void AddMDSRECEIPTSETTRow(MDSRECEIPTSETTRow row)
			{
				Rows.Add(row);
			}

			/// <summary>
			/// Looks the row up by its CFGKEY primary key through FindByKey.
			/// </summary>
			public MDSRECEIPTSETTRow FindByCFGKEY(string CFGKEY)
			{
				return FindByKey(CFGKEY);
			}

			protected override MDSRECEIPTSETTRow CreateRow(DataRowBuilder builder)
			{
				return new MDSRECEIPTSETTRow(builder);
			}
		}

		public class MDSRECEIPTSETTRow : TypedDataRow
		{
			private MDSRECEIPTSETTDataTable tableMDSRECEIPTSETT;

			internal MDSRECEIPTSETTRow(DataRowBuilder builder) : base(builder)
			{
				// Caches the owning table so the accessors reach its columns directly.
				this.tableMDSRECEIPTSETT = (MDSRECEIPTSETTDataTable)Table;
			}

			public string CFGKEY
			{
				get { return GetValue<string>(this.tableMDSRECEIPTSETT.CFGKEYColumn); }
				set { SetValue(this.tableMDSRECEIPTSETT.CFGKEYColumn, value); }
			}

			/// <summary>Значение; пустое в базе (null) - пустая строка.</summary>
			public string CFGVALUE
			{
				// A null value reads as an empty string, so callers of the getter never receive
				// null.
				get { return IsNull(this.tableMDSRECEIPTSETT.CFGVALUEColumn) ? "" : GetValue<string>(this.tableMDSRECEIPTSETT.CFGVALUEColumn); }
				set { SetValue(this.tableMDSRECEIPTSETT.CFGVALUEColumn, value); }
			}
		}
	}
}

// The documents service's settings as one key/value table, MDSDOCMANAGERCFG (CFGKEY, CFGVALUE), of the mobile data
// server's database (098_QuaneRen/Data/PostgreSQL/MobileDataServer/CreateShema.sql). SettingsMain reads and writes it.
using System;
using System.Data;
using QuaneRen.MP2003.Documents.DataSets;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents
{
	/// <summary>
	/// The constructor creates and registers the single table, so MDSDOCMANAGERCFG is usable right
	/// after construction.
	/// </summary>
	[Serializable]
	internal class SettingsDataSet : DataSet
	{
		private MDSDOCMANAGERCFGDataTable tableMDSDOCMANAGERCFG;

		public SettingsDataSet() : base("SettingsDataSet")
		{
			this.tableMDSDOCMANAGERCFG = new MDSDOCMANAGERCFGDataTable();
			Tables.Add(this.tableMDSDOCMANAGERCFG);
		}

		public MDSDOCMANAGERCFGDataTable MDSDOCMANAGERCFG
		{
			get { return this.tableMDSDOCMANAGERCFG; }
		}

		[Serializable]
		public class MDSDOCMANAGERCFGDataTable : TypedDataTable<MDSDOCMANAGERCFGRow>
		{
			private DataColumn columnCFGKEY;
			private DataColumn columnCFGVALUE;

			public MDSDOCMANAGERCFGDataTable() : base("MDSDOCMANAGERCFG")
			{
				// Both columns hold strings; only the value may be null.
				this.columnCFGKEY = AddColumn("CFGKEY", typeof(string), null);
				this.columnCFGVALUE = AddColumn("CFGVALUE", typeof(string), null);
				this.columnCFGKEY.AllowDBNull = false;
				// With CFGKEY as primary key, FindByCFGKEY can look rows up by key, and adding a
				// second row with the same key throws a ConstraintException.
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

			public MDSDOCMANAGERCFGRow NewMDSDOCMANAGERCFGRow()
			{
				// The cast holds because NewRow builds rows through the CreateRow override below.
				return (MDSDOCMANAGERCFGRow)NewRow();
			}

			public MDSDOCMANAGERCFGRow FindByCFGKEY(string CFGKEY)
			{
				return FindByKey(CFGKEY);
			}

			/// <summary>
			/// This override is what makes every row of this table an MDSDOCMANAGERCFGRow.
			/// </summary>
			protected override MDSDOCMANAGERCFGRow CreateRow(DataRowBuilder builder)
			{
				return new MDSDOCMANAGERCFGRow(builder);
			}
		}

		public class MDSDOCMANAGERCFGRow : TypedDataRow
		{
			private MDSDOCMANAGERCFGDataTable tableMDSDOCMANAGERCFG;

			internal MDSDOCMANAGERCFGRow(DataRowBuilder builder) : base(builder)
			{
				// The owning table is cached once so the property accessors can reach its columns.
				this.tableMDSDOCMANAGERCFG = (MDSDOCMANAGERCFGDataTable)Table;
			}

			public string CFGKEY
			{
				get { return GetValue<string>(this.tableMDSDOCMANAGERCFG.CFGKEYColumn); }
				set { SetValue(this.tableMDSDOCMANAGERCFG.CFGKEYColumn, value); }
			}

			public string CFGVALUE
			{
				get { return GetValue<string>(this.tableMDSDOCMANAGERCFG.CFGVALUEColumn); }
				set { SetValue(this.tableMDSDOCMANAGERCFG.CFGVALUEColumn, value); }
			}

			/// <summary>
			/// Only the value needs a null check, because CFGKEY disallows null.
			/// </summary>
			public bool IsCFGVALUENull()
			{
				return IsNull(this.tableMDSDOCMANAGERCFG.CFGVALUEColumn);
			}
		}
	}
}

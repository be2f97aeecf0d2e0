/*
 * A hand-written typed DataSet with three keyed tables. Each table class adds its columns and
 * primary key in its constructor and overrides GetRowType and NewRowFromBuilder, so NewRow yields
 * its own row class, whose properties cast the untyped cells. The data set creates one instance of
 * each table in its field initializers and adds them to Tables in its constructor, so the typed
 * properties and Tables[name] return the same objects. Callers take a detached row from New...Row,
 * set its columns, then pass it to Add...Row, where the primary key rejects a repeated key.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.WebGate.Plugin.WGMPState
{
	/// <summary>
	/// Settings of the plug-in as stored by the web gate (WGPLUGINSETTINGS): the database connections (CONNECTION),
	/// the queries with their connection, activity and access markers (QUERY), the plug-in's parameters (PLUGINPARAM:
	/// 1 the receipts' cash profile, 2 the data server's "location:port", 3 its timeout).
	/// </summary>
	[Serializable]
	public class MPStateDataSet : DataSet
	{
		/// <summary>
		/// Each data set creates these once; the constructor adds these exact instances to Tables,
		/// so the CONNECTION, QUERY and PLUGINPARAM properties always see the rows that Tables
		/// holds.
		/// </summary>
		private readonly CONNECTIONDataTable connection = new CONNECTIONDataTable();
		private readonly QUERYDataTable query = new QUERYDataTable();
		private readonly PLUGINPARAMDataTable pluginParam = new PLUGINPARAMDataTable();

		public MPStateDataSet()
		{
			DataSetName = "MPStateDataSet";
			Tables.Add(connection);
			Tables.Add(query);
			Tables.Add(pluginParam);
		}

		public CONNECTIONDataTable CONNECTION
		{
			get { return connection; }
		}

		public QUERYDataTable QUERY
		{
			get { return query; }
		}

		public PLUGINPARAMDataTable PLUGINPARAM
		{
			get { return pluginParam; }
		}

		public class CONNECTIONDataTable : DataTable
		{
			public CONNECTIONDataTable() : base("CONNECTION")
			{
				DataColumn id = Columns.Add("CONNECTIONID", typeof(int));
				Columns.Add("CONNECTIONNAME", typeof(string));
				Columns.Add("DBTYPE", typeof(int));
				Columns.Add("LOCATION", typeof(string));
				Columns.Add("DBNAME", typeof(string));
				Columns.Add("LOGIN", typeof(string));
				Columns.Add("PASSWORD", typeof(string));
				Columns.Add("USEPOOL", typeof(short));
				// With the key set, Rows.Add throws ConstraintException on a repeated
				// CONNECTIONID, and FindByCONNECTIONID can use Rows.Find.
				PrimaryKey = new DataColumn[] { id };
			}

			public CONNECTIONRow NewCONNECTIONRow()
			{
				// The cast holds because NewRowFromBuilder creates a CONNECTIONRow; the row stays
				// detached until AddCONNECTIONRow adds it.
				return (CONNECTIONRow)NewRow();
			}

			public void AddCONNECTIONRow(CONNECTIONRow row)
			{
				Rows.Add(row);
			}

			public CONNECTIONRow FindByCONNECTIONID(int connectionID)
			{
				// Returns null when no row has this key; Rows.Find works only because the
				// constructor set the primary key.
				return (CONNECTIONRow)Rows.Find(connectionID);
			}

			/// <summary>
			/// GetRowType and NewRowFromBuilder together make the table create CONNECTIONRow
			/// instances, which the casts in NewCONNECTIONRow and FindByCONNECTIONID rely on.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(CONNECTIONRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new CONNECTIONRow(builder);
			}
		}

		public class CONNECTIONRow : DataRow
		{
			internal CONNECTIONRow(DataRowBuilder builder) : base(builder) { }

			/// <summary>
			/// The getters cast the raw cell, so reading a column that holds DBNull, as every
			/// column not yet set on a new row does, throws InvalidCastException.
			/// </summary>
			public int CONNECTIONID { get { return (int)this["CONNECTIONID"]; } set { this["CONNECTIONID"] = value; } }
			public string CONNECTIONNAME { get { return (string)this["CONNECTIONNAME"]; } set { this["CONNECTIONNAME"] = value; } }
			public int DBTYPE { get { return (int)this["DBTYPE"]; } set { this["DBTYPE"] = value; } }
			public string LOCATION { get { return (string)this["LOCATION"]; } set { this["LOCATION"] = value; } }
			public string DBNAME { get { return (string)this["DBNAME"]; } set { this["DBNAME"] = value; } }
			public string LOGIN { get { return (string)this["LOGIN"]; } set { this["LOGIN"] = value; } }
			public string PASSWORD { get { return (string)this["PASSWORD"]; } set { this["PASSWORD"] = value; } }
			public short USEPOOL { get { return (short)this["USEPOOL"]; } set { this["USEPOOL"] = value; } }
		}

		public class QUERYDataTable : DataTable
		{
			public QUERYDataTable() : base("QUERY")
			{
				DataColumn id = Columns.Add("QUERYID", typeof(string));
				Columns.Add("QUERYNAME", typeof(string));
				Columns.Add("DESCRIPTION", typeof(string));
				Columns.Add("ISACTIVE", typeof(short));
				// CONNECTIONID refers to a CONNECTION row by value only; no DataRelation or
				// foreign key is declared, so the table does not check that the connection exists.
				Columns.Add("CONNECTIONID", typeof(int));
				Columns.Add("MARKERS", typeof(string));
				// QUERYID is a string key, so two queries cannot share an identifier that compares
				// equal under the table's settings.
				PrimaryKey = new DataColumn[] { id };
			}

			public QUERYRow NewQUERYRow()
			{
				return (QUERYRow)NewRow();
			}

			public void AddQUERYRow(QUERYRow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(QUERYRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new QUERYRow(builder);
			}
		}

		public class QUERYRow : DataRow
		{
			internal QUERYRow(DataRowBuilder builder) : base(builder) { }

			public string QUERYID { get { return (string)this["QUERYID"]; } set { this["QUERYID"] = value; } }
			public string QUERYNAME { get { return (string)this["QUERYNAME"]; } set { this["QUERYNAME"] = value; } }
			public string DESCRIPTION { get { return (string)this["DESCRIPTION"]; } set { this["DESCRIPTION"] = value; } }
			public short ISACTIVE { get { return (short)this["ISACTIVE"]; } set { this["ISACTIVE"] = value; } }
			public int CONNECTIONID { get { return (int)this["CONNECTIONID"]; } set { this["CONNECTIONID"] = value; } }
			public string MARKERS { get { return (string)this["MARKERS"]; } set { this["MARKERS"] = value; } }
		}

		public class PLUGINPARAMDataTable : DataTable
		{
			public PLUGINPARAMDataTable() : base("PLUGINPARAM")
			{
				DataColumn key = Columns.Add("PLUGINPARAMKEY", typeof(int));
				Columns.Add("PLUGINPARAMVALUE", typeof(string));
				// Each parameter key occurs once; adding a second row with the same PLUGINPARAMKEY
				// throws.
				PrimaryKey = new DataColumn[] { key };
			}

			public PLUGINPARAMRow NewPLUGINPARAMRow()
			{
				return (PLUGINPARAMRow)NewRow();
			}

			public void AddPLUGINPARAMRow(PLUGINPARAMRow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(PLUGINPARAMRow);
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new PLUGINPARAMRow(builder);
			}
		}

		public class PLUGINPARAMRow : DataRow
		{
			internal PLUGINPARAMRow(DataRowBuilder builder) : base(builder) { }

			public int PLUGINPARAMKEY { get { return (int)this["PLUGINPARAMKEY"]; } set { this["PLUGINPARAMKEY"] = value; } }

			/// <summary>The value as text (a number is stored as its text; null - none).</summary>
			public object PLUGINPARAMVALUE
			{
				// Unlike the other row properties this one returns the raw cell, so an unset value
				// reads back as DBNull.Value instead of throwing.
				get { return this["PLUGINPARAMVALUE"]; }
				// A null from the caller is stored as DBNull.Value, the value a DataTable uses for
				// an empty cell, so readers get DBNull.Value, never null.
				set { this["PLUGINPARAMVALUE"] = value ?? DBNull.Value; }
			}
		}
	}
}

/*
 * Typed DataSet with one typed table class and one row class per kind of settings entry. Each
 * typed table creates its columns and sets the primary key its Find method relies on. It also
 * overrides the row factory so NewRow yields its own row class. Each row class caches its typed
 * table to reach those columns. The fourth table is a plain DataTable with no typed access.
 */
using System;
using System.Data;

namespace QuaneRen.PrintService.Globals
{
	/// <summary>
	/// The print service's settings file (PrintServer.xml): service options (ApplicationParameters),
	/// the registered printers (Printer) and their driver parameters (PrinterParameters).
	/// The same file holds the &lt;Parameter Name Value/&gt; entries that FileSettings reads (the
	/// remoting port, the log limit); the Parameter table keeps them when the data set writes
	/// the file back.
	/// </summary>
	[Serializable]
	public class SettingsDataSet : DataSet
	{
		private ApplicationParametersDataTable tableApplicationParameters;
		private PrinterDataTable tablePrinter;
		private PrinterParametersDataTable tablePrinterParameters;
		private DataTable tableParameter;

		public SettingsDataSet()
		{
			// DataSetName becomes the root element name when the set is written or read as XML,
			// and each table name is its child element name.
			this.DataSetName = "Settings";
			this.tableApplicationParameters = new ApplicationParametersDataTable();
			this.tablePrinter = new PrinterDataTable();
			this.tablePrinterParameters = new PrinterParametersDataTable();
			// Parameter has no typed property and no primary key, so duplicate names are allowed
			// in it.
			this.tableParameter = CreateParameterTable();
			this.Tables.Add(this.tableApplicationParameters);
			this.Tables.Add(this.tablePrinter);
			this.Tables.Add(this.tablePrinterParameters);
			this.Tables.Add(this.tableParameter);
		}

		public ApplicationParametersDataTable ApplicationParameters
		{
			get { return this.tableApplicationParameters; }
		}

		public PrinterDataTable Printer
		{
			get { return this.tablePrinter; }
		}

		public PrinterParametersDataTable PrinterParameters
		{
			get { return this.tablePrinterParameters; }
		}

		/// <summary>
		/// FileSettings' entries: &lt;Parameter Name="..." Value="..." Crypted="..." Comment="..."/&gt;.
		/// </summary>
		private static DataTable CreateParameterTable()
		{
			DataTable table = new DataTable("Parameter");
			// All four columns are strings mapped as XML attributes, matching entries such as
			// <Parameter Name="a" Value="b"/>; an attribute absent from an entry reads as DBNull.
			foreach (string name in new string[] { "Name", "Value", "Crypted", "Comment" })
			{
				DataColumn column = new DataColumn(name, typeof(string), null, MappingType.Attribute);
				table.Columns.Add(column);
			}
			return table;
		}

		#region ApplicationParameters
		/// <summary>
		/// Service options as key/value pairs. ParamKey is the primary key, so adding a second row
		/// with the same key throws ConstraintException, and FindByParamKey returns at most one
		/// row.
		/// </summary>
		public class ApplicationParametersDataTable : DataTable
		{
			private DataColumn columnParamKey;
			private DataColumn columnParamValue;

			public ApplicationParametersDataTable() : base("ApplicationParameters")
			{
				this.columnParamKey = new DataColumn("ParamKey", typeof(string));
				this.columnParamValue = new DataColumn("ParamValue", typeof(string));
				this.Columns.Add(this.columnParamKey);
				this.Columns.Add(this.columnParamValue);
				this.columnParamKey.AllowDBNull = false;
				this.PrimaryKey = new DataColumn[] { this.columnParamKey };
			}

			internal DataColumn ParamKeyColumn
			{
				get { return this.columnParamKey; }
			}

			internal DataColumn ParamValueColumn
			{
				get { return this.columnParamValue; }
			}

			public ApplicationParametersRow NewApplicationParametersRow()
			{
				// The cast holds because NewRowFromBuilder creates ApplicationParametersRow
				// instances. The row stays detached until AddApplicationParametersRow adds it.
				return (ApplicationParametersRow)this.NewRow();
			}

			public void AddApplicationParametersRow(ApplicationParametersRow row)
			{
				this.Rows.Add(row);
			}

			public ApplicationParametersRow FindByParamKey(string paramKey)
			{
				// Rows.Find searches on the primary key set in the constructor and returns null
				// when no row has that key.
				return (ApplicationParametersRow)this.Rows.Find(new object[] { paramKey });
			}

			/// <summary>
			/// Overridden so that Clone and Copy produce this typed table rather than a plain
			/// DataTable.
			/// </summary>
			protected override DataTable CreateInstance()
			{
				return new ApplicationParametersDataTable();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ApplicationParametersRow(builder);
			}

			/// <summary>
			/// Tells DataTable which row class to use when it builds typed row arrays.
			/// </summary>
			protected override Type GetRowType()
			{
				return typeof(ApplicationParametersRow);
			}
		}

		public class ApplicationParametersRow : DataRow
		{
			private ApplicationParametersDataTable table;

			/// <summary>
			/// base(builder) attaches the row to its table first, so this cast yields the typed
			/// table whose column properties the accessors below use.
			/// </summary>
			internal ApplicationParametersRow(DataRowBuilder builder) : base(builder)
			{
				this.table = (ApplicationParametersDataTable)this.Table;
			}

			public string ParamKey
			{
				get { return (string)this[this.table.ParamKeyColumn]; }
				set { this[this.table.ParamKeyColumn] = value; }
			}

			public string ParamValue
			{
				// A missing value reads as null instead of failing a DBNull cast, and assigning
				// null stores DBNull, so null round-trips in both directions.
				get { return this.IsNull(this.table.ParamValueColumn) ? null : (string)this[this.table.ParamValueColumn]; }
				set { this[this.table.ParamValueColumn] = value == null ? (object)DBNull.Value : value; }
			}
		}
		#endregion

		#region Printer
		/// <summary>
		/// Registered printers, keyed by a Guid PrinterId; PrinterParameters rows point to a
		/// printer through the same PrinterId value.
		/// </summary>
		public class PrinterDataTable : DataTable
		{
			private DataColumn columnPrinterId;
			private DataColumn columnPrinterName;
			private DataColumn columnDeviceName;
			private DataColumn columnPortType;
			private DataColumn columnPortNumber;

			public PrinterDataTable() : base("Printer")
			{
				this.columnPrinterId = new DataColumn("PrinterId", typeof(Guid));
				this.columnPrinterName = new DataColumn("PrinterName", typeof(string));
				this.columnDeviceName = new DataColumn("DeviceName", typeof(string));
				this.columnPortType = new DataColumn("PortType", typeof(string));
				this.columnPortNumber = new DataColumn("PortNumber", typeof(int));
				this.Columns.Add(this.columnPrinterId);
				this.Columns.Add(this.columnPrinterName);
				this.Columns.Add(this.columnDeviceName);
				this.Columns.Add(this.columnPortType);
				this.Columns.Add(this.columnPortNumber);
				this.columnPrinterId.AllowDBNull = false;
				this.PrimaryKey = new DataColumn[] { this.columnPrinterId };
			}

			internal DataColumn PrinterIdColumn { get { return this.columnPrinterId; } }
			internal DataColumn PrinterNameColumn { get { return this.columnPrinterName; } }
			internal DataColumn DeviceNameColumn { get { return this.columnDeviceName; } }
			internal DataColumn PortTypeColumn { get { return this.columnPortType; } }
			internal DataColumn PortNumberColumn { get { return this.columnPortNumber; } }

			public PrinterRow NewPrinterRow()
			{
				return (PrinterRow)this.NewRow();
			}

			public void AddPrinterRow(PrinterRow row)
			{
				this.Rows.Add(row);
			}

			/// <summary>
			/// Returns null when no printer has the given id.
			/// </summary>
			public PrinterRow FindByPrinterId(Guid printerId)
			{
				return (PrinterRow)this.Rows.Find(new object[] { printerId });
			}

			protected override DataTable CreateInstance()
			{
				return new PrinterDataTable();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new PrinterRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(PrinterRow);
			}
		}

		public class PrinterRow : DataRow
		{
			private PrinterDataTable table;

			internal PrinterRow(DataRowBuilder builder) : base(builder)
			{
				this.table = (PrinterDataTable)this.Table;
			}

			public Guid PrinterId
			{
				get { return (Guid)this[this.table.PrinterIdColumn]; }
				set { this[this.table.PrinterIdColumn] = value; }
			}

			public string PrinterName
			{
				get { return (string)this[this.table.PrinterNameColumn]; }
				set { this[this.table.PrinterNameColumn] = value; }
			}

			public string DeviceName
			{
				get { return (string)this[this.table.DeviceNameColumn]; }
				set { this[this.table.DeviceNameColumn] = value; }
			}

			public string PortType
			{
				get { return (string)this[this.table.PortTypeColumn]; }
				set { this[this.table.PortTypeColumn] = value; }
			}

			public int PortNumber
			{
				get { return (int)this[this.table.PortNumberColumn]; }
				set { this[this.table.PortNumberColumn] = value; }
			}
		}
		#endregion

		#region PrinterParameters
		/// <summary>
		/// Driver parameters per printer, keyed by the pair (PrinterId, PrinterParametersKey). A
		/// printer holds each integer key at most once, while different printers may reuse the same
		/// key.
		/// </summary>
		public class PrinterParametersDataTable : DataTable
		{
			private DataColumn columnPrinterId;
			private DataColumn columnPrinterParametersKey;
			private DataColumn columnPrinterParametersValue;

			public PrinterParametersDataTable() : base("PrinterParameters")
			{
				this.columnPrinterId = new DataColumn("PrinterId", typeof(Guid));
				this.columnPrinterParametersKey = new DataColumn("PrinterParametersKey", typeof(int));
				this.columnPrinterParametersValue = new DataColumn("PrinterParametersValue", typeof(string));
				this.Columns.Add(this.columnPrinterId);
				this.Columns.Add(this.columnPrinterParametersKey);
				this.Columns.Add(this.columnPrinterParametersValue);
				this.columnPrinterId.AllowDBNull = false;
				this.columnPrinterParametersKey.AllowDBNull = false;
				this.PrimaryKey = new DataColumn[] { this.columnPrinterId, this.columnPrinterParametersKey };
			}

			internal DataColumn PrinterIdColumn { get { return this.columnPrinterId; } }
			internal DataColumn PrinterParametersKeyColumn { get { return this.columnPrinterParametersKey; } }
			internal DataColumn PrinterParametersValueColumn { get { return this.columnPrinterParametersValue; } }

			public PrinterParametersRow NewPrinterParametersRow()
			{
				return (PrinterParametersRow)this.NewRow();
			}

			public void AddPrinterParametersRow(PrinterParametersRow row)
			{
				this.Rows.Add(row);
			}

			public PrinterParametersRow FindByPrinterIdPrinterParametersKey(Guid printerId, int printerParametersKey)
			{
				// The values are passed in primary-key order; for example (id, 3) finds parameter
				// 3 of that printer, or null.
				return (PrinterParametersRow)this.Rows.Find(new object[] { printerId, printerParametersKey });
			}

			protected override DataTable CreateInstance()
			{
				return new PrinterParametersDataTable();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new PrinterParametersRow(builder);
			}

			protected override Type GetRowType()
			{
				return typeof(PrinterParametersRow);
			}
		}

		public class PrinterParametersRow : DataRow
		{
			private PrinterParametersDataTable table;

			internal PrinterParametersRow(DataRowBuilder builder) : base(builder)
			{
				this.table = (PrinterParametersDataTable)this.Table;
			}

			public Guid PrinterId
			{
				get { return (Guid)this[this.table.PrinterIdColumn]; }
				set { this[this.table.PrinterIdColumn] = value; }
			}

			public int PrinterParametersKey
			{
				get { return (int)this[this.table.PrinterParametersKeyColumn]; }
				set { this[this.table.PrinterParametersKeyColumn] = value; }
			}

			public string PrinterParametersValue
			{
				get { return (string)this[this.table.PrinterParametersValueColumn]; }
				set { this[this.table.PrinterParametersValueColumn] = value == null ? (object)DBNull.Value : value; }
			}

			/// <summary>
			/// Reports whether the value column holds DBNull; the setter above stores DBNull when
			/// given null.
			/// </summary>
			public bool IsPrinterParametersValueNull()
			{
				return this.IsNull(this.table.PrinterParametersValueColumn);
			}
		}
		#endregion
	}
}

/*
 * Declares a typed data set of three tables, RSHALL, RSPLACE and RSORDER. Each is built through
 * the generic RSTable base from a name, a list of column names and types, and key columns. Rows
 * come back as RSHALLRow, RSPLACERow or RSORDERRow, whose properties cast the column values. Merge
 * renames an incoming table and its columns to the set's own spelling before handing it to
 * DataSet.Merge. That way query results land in the right table whatever case or table name the
 * provider gave them.
 */
using System;
using System.Data;
using System.Xml.Serialization;

	/// <summary>
	/// The typed data set that RestaurantServiceImpl works with (dataSet.RSORDER, NewRSPLACERow ...): the tables of
	/// RSDataSet.xsd with the columns of the xsd classes in RSDataSet.Designer.cs.
	/// </summary>
	public partial class RSDataSet : DataSet
	{
		private readonly RSHALLDataTable tableRSHALL = new RSHALLDataTable();
		private readonly RSPLACEDataTable tableRSPLACE = new RSPLACEDataTable();
		private readonly RSORDERDataTable tableRSORDER = new RSORDERDataTable();

		public RSDataSet()
		{
			DataSetName = "RSDataSet";
			Tables.Add(tableRSHALL);
			Tables.Add(tableRSPLACE);
			Tables.Add(tableRSORDER);
		}

		/// <summary>
		/// Merges a query's result into the table of its name, or, when the provider left it unnamed, into the table
		/// whose columns it holds; names are matched as the database gives them (any case).
		/// </summary>
		public new void Merge(DataTable table, bool preserveChanges, MissingSchemaAction missingSchemaAction)
		{
			// Tables are tried in the order added (RSHALL, RSPLACE, RSORDER), and the first match
			// wins.
			foreach (DataTable own in Tables)
			{
				bool holds = true;
				// holds stays true only if every column of this table is in the result;
				// DataColumnCollection.Contains also finds a name that differs only in case.
				foreach (DataColumn column in own.Columns)
					holds &= table.Columns.Contains(column.ColumnName);
				// && binds tighter than ||, so a name match alone is enough, or else a full column
				// match when the result's name is not already a table of this set. Example: an
				// unnamed result with rsplaceid, rshallid, rsplaceblockdate and rsplaceblocknum
				// lacks RSHALLSTATUS, so it skips RSHALL and matches RSPLACE.
				if (string.Equals(own.TableName, table.TableName, StringComparison.OrdinalIgnoreCase) || holds && !Tables.Contains(table.TableName))
				{
					// With the table and its matching columns spelled as in this set, base.Merge
					// fills the existing table instead of adding a new one. Columns with no
					// counterpart keep their names and are left to missingSchemaAction.
					table.TableName = own.TableName;
					foreach (DataColumn column in table.Columns)
						if (own.Columns.Contains(column.ColumnName))
							column.ColumnName = own.Columns[column.ColumnName].ColumnName;
					break;
				}
			}
			// Merge hides rather than overrides, so a call through a DataSet reference goes
			// straight to this base method and skips the renaming.
			base.Merge(table, preserveChanges, missingSchemaAction);
		}

		/// <summary>
		/// XmlIgnore keeps XmlSerializer from serialising these table properties.
		/// </summary>
		[XmlIgnore]
		public RSHALLDataTable RSHALL { get { return tableRSHALL; } }

		[XmlIgnore]
		public RSPLACEDataTable RSPLACE { get { return tableRSPLACE; } }

		[XmlIgnore]
		public RSORDERDataTable RSORDER { get { return tableRSORDER; } }

		/// <summary>A table of rows of type TRow, its key the columns named.</summary>
		public class RSTable<TRow> : DataTable, System.Collections.Generic.IEnumerable<TRow> where TRow : DataRow
		{
			/// <summary>
			/// columns alternates names and types, so its length must be even and every second
			/// entry a Type. key lists column names, and several of them make a composite key.
			/// </summary>
			protected RSTable(string name, object[] columns, params string[] key) : base(name)
			{
				for (int i = 0; i < columns.Length; i += 2)
					Columns.Add((string)columns[i], (Type)columns[i + 1]);
				DataColumn[] keyColumns = new DataColumn[key.Length];
				for (int i = 0; i < key.Length; i++)
					keyColumns[i] = Columns[key[i]];
				PrimaryKey = keyColumns;
			}

			public int Count { get { return Rows.Count; } }

			public TRow this[int index] { get { return (TRow)Rows[index]; } }

			/// <summary>
			/// Gives DataTable the row type for its row arrays, while each concrete table's
			/// NewRowFromBuilder creates the instances.
			/// </summary>
			protected override Type GetRowType() { return typeof(TRow); }

			/// <summary>
			/// Values go in the order the columns were defined, and Rows.Add enforces the primary
			/// key, so a duplicate key throws ConstraintException.
			/// </summary>
			protected TRow AddRow(params object[] values) { return (TRow)Rows.Add(values); }

			public System.Collections.Generic.IEnumerator<TRow> GetEnumerator()
			{
				// Every row here was made by the concrete table's NewRowFromBuilder, which is why
				// the cast to TRow holds.
				foreach (DataRow row in Rows)
					yield return (TRow)row;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
		}

		public class RSHALLDataTable : RSTable<RSHALLRow>
		{
			public RSHALLDataTable() : base("RSHALL", new object[] { "RSHALLID", typeof(int), "RSHALLSTATUS", typeof(int) }, "RSHALLID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RSHALLRow(builder); }
			/// <summary>
			/// hallId and status fill RSHALLID and RSHALLSTATUS, in that order.
			/// </summary>
			public RSHALLRow AddRSHALLRow(int hallId, int status) { return AddRow(hallId, status); }
		}

		public class RSPLACEDataTable : RSTable<RSPLACERow>
		{
			/// <summary>
			/// The key is the pair (RSHALLID, RSPLACEID), so the same place id may repeat in
			/// different halls.
			/// </summary>
			public RSPLACEDataTable() : base("RSPLACE", new object[] { "RSPLACEID", typeof(int), "RSHALLID", typeof(int),
				"RSPLACEBLOCKDATE", typeof(string), "RSPLACEBLOCKNUM", typeof(int) }, "RSHALLID", "RSPLACEID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RSPLACERow(builder); }
			public RSPLACERow NewRSPLACERow() { return (RSPLACERow)NewRow(); }
			public void AddRSPLACERow(RSPLACERow row) { Rows.Add(row); }
		}

		public class RSORDERDataTable : RSTable<RSORDERRow>
		{
			/// <summary>
			/// Times are kept as strings and RSORDERDATA as a byte array, and RSORDERNUM alone is
			/// the key.
			/// </summary>
			public RSORDERDataTable() : base("RSORDER", new object[] { "RSORDERNUM", typeof(int), "RSHALLID", typeof(int),
				"RSPLACEID", typeof(int), "RSORDERDATA", typeof(byte[]), "RSORDERCASHIERID", typeof(int), "RSORDERSUM", typeof(decimal),
				"RSORDERDISCOUNT", typeof(decimal), "RSORDERGUESTCOUNT", typeof(int), "RSORDERSTATUS", typeof(int),
				"RSORDEROPENTIME", typeof(string), "RSORDERCHANGETIME", typeof(string) }, "RSORDERNUM") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RSORDERRow(builder); }
			public RSORDERRow AddRSORDERRow(int orderNum, int hallId, int placeId, byte[] data, int cashierId, decimal sum,
				decimal discount, int guestCount, int status, string openTime, string changeTime)
			{
				return AddRow(orderNum, hallId, placeId, data, cashierId, sum, discount, guestCount, status, openTime, changeTime);
			}
		}

		public class RSHALLRow : DataRow
		{
			internal RSHALLRow(DataRowBuilder builder) : base(builder) { }
			public int RSHALLID { get { return (int)this["RSHALLID"]; } set { this["RSHALLID"] = value; } }
		}

		public class RSPLACERow : DataRow
		{
			internal RSPLACERow(DataRowBuilder builder) : base(builder) { }
			public int RSPLACEID { get { return (int)this["RSPLACEID"]; } set { this["RSPLACEID"] = value; } }
			public int RSHALLID { get { return (int)this["RSHALLID"]; } set { this["RSHALLID"] = value; } }
			public string RSPLACEBLOCKDATE { get { return (string)this["RSPLACEBLOCKDATE"]; } set { this["RSPLACEBLOCKDATE"] = value; } }
			/// <summary>
			/// The getters cast directly, so a DBNull value throws InvalidCastException; check
			/// IsRSPLACEBLOCKNUMNull before reading the block number.
			/// </summary>
			public int RSPLACEBLOCKNUM { get { return (int)this["RSPLACEBLOCKNUM"]; } set { this["RSPLACEBLOCKNUM"] = value; } }
			public bool IsRSPLACEBLOCKNUMNull() { return IsNull("RSPLACEBLOCKNUM"); }
		}

		public class RSORDERRow : DataRow
		{
			internal RSORDERRow(DataRowBuilder builder) : base(builder) { }
			/// <summary>
			/// Read-only accessors whose casts throw InvalidCastException on a DBNull column;
			/// values get in through AddRSORDERRow.
			/// </summary>
			public int RSORDERNUM { get { return (int)this["RSORDERNUM"]; } }
			public int RSHALLID { get { return (int)this["RSHALLID"]; } }
			public int RSPLACEID { get { return (int)this["RSPLACEID"]; } }
			public byte[] RSORDERDATA { get { return (byte[])this["RSORDERDATA"]; } }
			public int RSORDERCASHIERID { get { return (int)this["RSORDERCASHIERID"]; } }
			public decimal RSORDERSUM { get { return (decimal)this["RSORDERSUM"]; } }
			public decimal RSORDERDISCOUNT { get { return (decimal)this["RSORDERDISCOUNT"]; } }
			public int RSORDERGUESTCOUNT { get { return (int)this["RSORDERGUESTCOUNT"]; } }
			public int RSORDERSTATUS { get { return (int)this["RSORDERSTATUS"]; } }
			public string RSORDEROPENTIME { get { return (string)this["RSORDEROPENTIME"]; } }
			public string RSORDERCHANGETIME { get { return (string)this["RSORDERCHANGETIME"]; } }
		}
	}

	/// <summary>The RSHALL element of RSDataSet.xsd, which RSDataSet.Designer.cs names beside RSORDER and RSPLACE.</summary>
	public partial class RSDataSetRSHALL
	{
		public int RSHALLID { get; set; }
		public int RSHALLSTATUS { get; set; }
	}

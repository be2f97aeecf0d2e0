/*
 * Holds billing data in memory as a typed DataSet: the area, hall and place tree, and the sessions
 * with their pauses. Each table is a TRTable subclass that declares its columns and primary key
 * and creates its own row class, so rows are read through typed properties and enumerated without
 * casts. Database query results come in through the Merge override, which maps their table and
 * column names onto these tables before the standard merge runs. The two relations let an area row
 * list its halls and a hall row list its places.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	/// <summary>
	/// Таблицы тарификации: дерево мест (SAREA - HALL - PLACE) и сессии с паузами (TRSESSION, TRPAUSE).
	/// </summary>
	public class TRDataSet : DataSet
	{
		private readonly SAREADataTable tableSAREA = new SAREADataTable();
		private readonly HALLDataTable tableHALL = new HALLDataTable();
		private readonly PLACEDataTable tablePLACE = new PLACEDataTable();
		private readonly TRSESSIONDataTable tableTRSESSION = new TRSESSIONDataTable();
		private readonly TRPAUSEDataTable tableTRPAUSE = new TRPAUSEDataTable();

		public TRDataSet()
		{
			DataSetName = "TRDataSet";
			Tables.Add(tableSAREA);
			Tables.Add(tableHALL);
			Tables.Add(tablePLACE);
			Tables.Add(tableTRSESSION);
			Tables.Add(tableTRPAUSE);
			// Связи без ограничений: зал или место, чей родитель удалён или не загружен, остаются в таблице.
			Relations.Add(new DataRelation("SAREA_HALL", tableSAREA.Columns["SAREAID"], tableHALL.Columns["SAREAID"], false));
			Relations.Add(new DataRelation("HALL_PLACE", tableHALL.Columns["HALLID"], tablePLACE.Columns["HALLID"], false));
		}

		public SAREADataTable SAREA { get { return tableSAREA; } }
		public HALLDataTable HALL { get { return tableHALL; } }
		public PLACEDataTable PLACE { get { return tablePLACE; } }
		public TRSESSIONDataTable TRSESSION { get { return tableTRSESSION; } }
		public TRPAUSEDataTable TRPAUSE { get { return tableTRPAUSE; } }

		/// <summary>
		/// Результат запроса сливается в таблицу с его именем в любом регистре (PostgreSQL отдаёт имена строчными),
		/// безымянный - в таблицу, все столбцы которой в нём есть.
		/// </summary>
		public new void Merge(DataTable table, bool preserveChanges, MissingSchemaAction missingSchemaAction)
		{
			// The target is the first own table whose name equals the incoming name ignoring case.
			// Failing that, it is the first own table whose every column appears in the incoming
			// table, provided the incoming name is not already a table here. Because && binds
			// before ||, the column test applies only to that second case.
			foreach (DataTable own in Tables)
			{
				bool holds = true;
				// DataColumnCollection finds a name regardless of case when it is unambiguous, so
				// an incoming "sareaid" counts for "SAREAID".
				foreach (DataColumn column in own.Columns)
					holds &= table.Columns.Contains(column.ColumnName);
				if (string.Equals(own.TableName, table.TableName, StringComparison.OrdinalIgnoreCase) || holds && !Tables.Contains(table.TableName))
				{
					// Giving the incoming table and columns the own spelling lets the base Merge
					// match them. For example, a result "hall" with "hallid", "sareaid",
					// "hallname" and "delflag" becomes "HALL" with upper-case columns. Extra
					// columns are dropped when the caller passes MissingSchemaAction.Ignore, as
					// TRProfile does.
					table.TableName = own.TableName;
					foreach (DataColumn column in table.Columns)
						if (own.Columns.Contains(column.ColumnName))
							column.ColumnName = own.Columns[column.ColumnName].ColumnName;
					break;
				}
			}
			// A table that matches nothing keeps its name, and the base Merge then adds it,
			// ignores it or throws according to missingSchemaAction.
			base.Merge(table, preserveChanges, missingSchemaAction);
		}

		/// <summary>Таблица строк типа TRow с ключом из названных столбцов.</summary>
		public class TRTable<TRow> : DataTable, IEnumerable<TRow> where TRow : DataRow
		{
			protected TRTable(string name, object[] columns, params string[] key) : base(name)
			{
				// columns is read as name/type pairs: each even slot holds a column name and the
				// next slot its Type.
				for (int i = 0; i < columns.Length; i += 2)
					Columns.Add((string)columns[i], (Type)columns[i + 1]);
				DataColumn[] keyColumns = new DataColumn[key.Length];
				for (int i = 0; i < key.Length; i++)
					keyColumns[i] = Columns[key[i]];
				// With a primary key, adding a row whose key already exists throws. Merge instead
				// updates the existing row with the same key rather than adding a second one.
				PrimaryKey = keyColumns;
			}

			public int Count { get { return Rows.Count; } }

			public TRow this[int index] { get { return (TRow)Rows[index]; } }

			/// <summary>
			/// Together with each subclass's NewRowFromBuilder, this makes every row the table
			/// creates a TRow, so the casts in the indexer, AddRow and the enumerator hold.
			/// </summary>
			protected override Type GetRowType() { return typeof(TRow); }

			/// <summary>
			/// Values must come in the column order declared in the constructor.
			/// </summary>
			protected TRow AddRow(params object[] values) { return (TRow)Rows.Add(values); }

			public IEnumerator<TRow> GetEnumerator()
			{
				foreach (DataRow row in Rows)
					yield return (TRow)row;
			}

			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() { return GetEnumerator(); }
		}

		public class SAREADataTable : TRTable<SAREARow>
		{
			public SAREADataTable() : base("SAREA", new object[] { "SAREAID", typeof(int), "SAREANAME", typeof(string),
				"DELFLAG", typeof(int) }, "SAREAID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SAREARow(builder); }
		}

		public class HALLDataTable : TRTable<HALLRow>
		{
			public HALLDataTable() : base("HALL", new object[] { "HALLID", typeof(int), "SAREAID", typeof(int),
				"HALLNAME", typeof(string), "DELFLAG", typeof(int) }, "HALLID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new HALLRow(builder); }
		}

		public class PLACEDataTable : TRTable<PLACERow>
		{
			/// <summary>
			/// Places are keyed by hall and place together, so the same place id can appear in
			/// different halls.
			/// </summary>
			public PLACEDataTable() : base("PLACE", new object[] { "HALLID", typeof(int), "PLACEID", typeof(int),
				"PLACENAME", typeof(string), "DELFLAG", typeof(int) }, "HALLID", "PLACEID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PLACERow(builder); }
		}

		public class TRSESSIONDataTable : TRTable<TRSESSIONRow>
		{
			public TRSESSIONDataTable() : base("TRSESSION", new object[] { "TRSESSIONID", typeof(string),
				"TRSESSIONSTATUS", typeof(short), "TRDEVICEID", typeof(int), "TRCHANNELNAME", typeof(string),
				"HALLID", typeof(int), "PLACEID", typeof(int), "TRSESSIONSTART", typeof(string), "TRSESSIONEND", typeof(string) },
				"TRSESSIONID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TRSESSIONRow(builder); }
			/// <summary>
			/// Arguments map to columns in declared order. A second row with an existing sessionId
			/// throws, because TRSESSIONID is the key.
			/// </summary>
			public TRSESSIONRow AddTRSESSIONRow(string sessionId, short status, int deviceId, string channelName,
				int hallId, int placeId, string start, string end)
			{
				return AddRow(sessionId, status, deviceId, channelName, hallId, placeId, start, end);
			}
		}

		public class TRPAUSEDataTable : TRTable<TRPAUSERow>
		{
			public TRPAUSEDataTable() : base("TRPAUSE", new object[] { "TRPAUSEID", typeof(string), "TRSESSIONID", typeof(string),
				"TRPAUSEACTIVE", typeof(short), "TRPAUSEBEGIN", typeof(string), "TRPAUSEEND", typeof(string) }, "TRPAUSEID") { }
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TRPAUSERow(builder); }
			/// <summary>
			/// A duplicate pauseId throws, because TRPAUSEID is the key. sessionId is not checked
			/// against TRSESSION.
			/// </summary>
			public TRPAUSERow AddTRPAUSERow(string pauseId, string sessionId, short active, string begin, string end)
			{
				return AddRow(pauseId, sessionId, active, begin, end);
			}
		}

		/// <summary>Целое поле строки; пустое значение читается как 0.</summary>
		private static int ToInt(DataRow row, string column)
		{
			// Convert.ToInt32 accepts whatever numeric type the stored value has, while DBNull
			// reads as 0. For example, an empty DELFLAG gives 0, the same as a row not marked
			// deleted.
			return row.IsNull(column) ? 0 : Convert.ToInt32(row[column]);
		}

		public class SAREARow : DataRow
		{
			internal SAREARow(DataRowBuilder builder) : base(builder) { }
			/// <summary>
			/// No null check is needed because primary key columns reject nulls.
			/// </summary>
			public int SAREAID { get { return (int)this["SAREAID"]; } }
			/// <summary>
			/// A missing name reads as an empty string rather than DBNull.
			/// </summary>
			public string SAREANAME { get { return IsNull("SAREANAME") ? String.Empty : (string)this["SAREANAME"]; } }
			/// <summary>
			/// Halls are found through SAREA_HALL by SAREAID. Because that relation has no
			/// constraints, a hall with an unknown SAREAID appears in no area's list.
			/// </summary>
			public HALLRow[] GetHALLRows() { return Array.ConvertAll(GetChildRows("SAREA_HALL"), r => (HALLRow)r); }
		}

		public class HALLRow : DataRow
		{
			internal HALLRow(DataRowBuilder builder) : base(builder) { }
			public int HALLID { get { return (int)this["HALLID"]; } }
			public string HALLNAME { get { return IsNull("HALLNAME") ? String.Empty : (string)this["HALLNAME"]; } }
			public int DELFLAG { get { return ToInt(this, "DELFLAG"); } }
			public PLACERow[] GetPLACERows() { return Array.ConvertAll(GetChildRows("HALL_PLACE"), r => (PLACERow)r); }
		}

		public class PLACERow : DataRow
		{
			internal PLACERow(DataRowBuilder builder) : base(builder) { }
			public int PLACEID { get { return (int)this["PLACEID"]; } }
			public string PLACENAME { get { return IsNull("PLACENAME") ? String.Empty : (string)this["PLACENAME"]; } }
			public int DELFLAG { get { return ToInt(this, "DELFLAG"); } }
		}

		public class TRSESSIONRow : DataRow
		{
			internal TRSESSIONRow(DataRowBuilder builder) : base(builder) { }
			/// <summary>
			/// Properties without a null check throw InvalidCastException when the column holds
			/// DBNull.
			/// </summary>
			public string TRSESSIONID { get { return (string)this["TRSESSIONID"]; } }
			public short TRSESSIONSTATUS { get { return (short)this["TRSESSIONSTATUS"]; } set { this["TRSESSIONSTATUS"] = value; } }
			public int TRDEVICEID { get { return (int)this["TRDEVICEID"]; } }
			public string TRCHANNELNAME { get { return (string)this["TRCHANNELNAME"]; } }
			public int HALLID { get { return (int)this["HALLID"]; } }
			public int PLACEID { get { return (int)this["PLACEID"]; } }
			public string TRSESSIONSTART { get { return (string)this["TRSESSIONSTART"]; } }
			public string TRSESSIONEND { get { return (string)this["TRSESSIONEND"]; } set { this["TRSESSIONEND"] = value; } }
		}

		public class TRPAUSERow : DataRow
		{
			internal TRPAUSERow(DataRowBuilder builder) : base(builder) { }
			public short TRPAUSEACTIVE { get { return (short)this["TRPAUSEACTIVE"]; } set { this["TRPAUSEACTIVE"] = value; } }
			public string TRPAUSEBEGIN { get { return (string)this["TRPAUSEBEGIN"]; } }
			public string TRPAUSEEND { get { return (string)this["TRPAUSEEND"]; } set { this["TRPAUSEEND"] = value; } }
		}
	}
}

/*
 * Defines the typed table classes of RefundServiceDataSet and retypes a deserialized set.
 * ReceiptDataTable<TRow> gives each table an indexer, Count and row enumeration. Each concrete
 * table overrides NewRowFromBuilder so every row it holds is the matching wrapper row class. When
 * a received set has plain tables, ToTypedTables merges them into a freshly built typed set, moves
 * those tables over and re-adds the three RecId relations.
 */
using System;
using System.Collections;
using System.Data;

namespace QuaneRen.MP2003.Globals.OnlineServices
{
	/// <summary>
	/// Типизированные таблицы набора: строки таблиц - строки-обёртки набора (ReceiptHeaderRow и др.),
	/// так что набор читается и как типизированный DataSet (Rows, Columns, NewReceiptHeaderRow), и перебором строк.
	/// </summary>
	public partial class RefundServiceDataSet
	{
		/// <summary>
		/// Набор, пришедший с сервера, восстанавливается с обычными таблицами: строки переносятся
		/// в типизированные таблицы со связями по RecId.
		/// </summary>
		private void ToTypedTables()
		{
			// The call does nothing when there are no tables or the header table is already typed,
			// so running it on a typed set changes nothing.
			if (Tables.Count == 0 || Tables["ReceiptHeader"] is ReceiptHeaderDataTable)
				return;

			RefundServiceDataSet typed = new RefundServiceDataSet();
			// Constraints are off during Merge, so a row whose RecId has no header, or a duplicate
			// header key, does not stop the copy.
			typed.EnforceConstraints = false;
			// Merge copies rows by table and column name into the typed tables, which create rows
			// through their builders, so every copied row becomes a wrapper row.
			typed.Merge(this);

			// A DataTable can belong to only one DataSet. The plain tables are dropped here, and
			// the typed tables are taken out of the temporary set before being added to this one.
			Detach(this);
			DataTable[] tables = Detach(typed);
			foreach (DataTable table in tables)
				Tables.Add(table);

			// Relations are recreated because Detach cleared them. They use the same name
			// constants the constructor uses and the header row passes to GetChildRows.
			Relations.Add(HeaderPayments, ReceiptHeader.Columns["RecId"], ReceiptPayment.Columns["RecId"]);
			Relations.Add(HeaderPositions, ReceiptHeader.Columns["RecId"], ReceiptPosition.Columns["RecId"]);
			Relations.Add(HeaderRefundPositions, ReceiptHeader.Columns["RecId"], ReceiptRefundPosition.Columns["RecId"]);
		}

		/// <summary>
		/// Clears relations, removes every foreign key constraint and then the tables themselves,
		/// returning the tables in their original order. Primary keys and unique constraints stay
		/// with their tables.
		/// </summary>
		private static DataTable[] Detach(DataSet dataSet)
		{
			dataSet.Relations.Clear();
			DataTable[] tables = new DataTable[dataSet.Tables.Count];
			// The table list is copied first because Tables is cleared below.
			dataSet.Tables.CopyTo(tables, 0);
			foreach (DataTable table in tables)
			{
				// The loop runs backwards so RemoveAt does not shift constraints not yet checked.
				for (int i = table.Constraints.Count - 1; i >= 0; i--)
				{
					if (table.Constraints[i] is ForeignKeyConstraint)
						table.Constraints.RemoveAt(i);
				}
			}
			dataSet.Tables.Clear();
			return tables;
		}

		public ReceiptPaymentDataTable ReceiptPayment
		{
			// The cast expects typed tables; on a set still holding plain tables it throws
			// InvalidCastException, and a missing table gives null.
			get { return (ReceiptPaymentDataTable)Tables["ReceiptPayment"]; }
		}

		public ReceiptPositionDataTable ReceiptPosition
		{
			get { return (ReceiptPositionDataTable)Tables["ReceiptPosition"]; }
		}

		public ReceiptRefundPositionDataTable ReceiptRefundPosition
		{
			get { return (ReceiptRefundPositionDataTable)Tables["ReceiptRefundPosition"]; }
		}

		/// <summary>
		/// Таблица набора со строками типа TRow.
		/// </summary>
		public abstract class ReceiptDataTable<TRow> : DataTable, IEnumerable where TRow : DataRow
		{
			protected ReceiptDataTable(string tableName)
				: base(tableName)
			{
			}

			/// <summary>
			/// Counts rows marked Deleted too, since Rows keeps them until changes are accepted.
			/// </summary>
			public int Count
			{
				get { return Rows.Count; }
			}

			public TRow this[int index]
			{
				// The cast holds only because the derived table's NewRowFromBuilder creates TRow.
				get { return (TRow)Rows[index]; }
			}

			protected override Type GetRowType()
			{
				return typeof(TRow);
			}

			/// <summary>
			/// Non-generic enumeration yields object items; a foreach with the row class as its
			/// loop variable casts each one.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return Rows.GetEnumerator();
			}
		}

		/// <summary>
		/// Заголовки чеков.
		/// </summary>
		public class ReceiptHeaderDataTable : ReceiptDataTable<ReceiptHeaderRow>
		{
			public ReceiptHeaderDataTable()
				: base("ReceiptHeader")
			{
			}

			public ReceiptHeaderRow NewReceiptHeaderRow()
			{
				return (ReceiptHeaderRow)NewRow();
			}

			/// <summary>
			/// Every header row, including rows made by Merge, is created here as a
			/// ReceiptHeaderRow.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new ReceiptHeaderRow(builder);
			}

			/// <summary>
			/// Clone and Copy create their new table through this, so copies stay typed.
			/// </summary>
			protected override DataTable CreateInstance()
			{
				return new ReceiptHeaderDataTable();
			}
		}

		/// <summary>
		/// Оплаты чеков.
		/// </summary>
		public class ReceiptPaymentDataTable : ReceiptDataTable<ReceiptPaymentRow>
		{
			public ReceiptPaymentDataTable()
				: base("ReceiptPayment")
			{
			}

			public ReceiptPaymentRow NewReceiptPaymentRow()
			{
				return (ReceiptPaymentRow)NewRow();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				// Every payment row is created here as a ReceiptPaymentRow, which makes the casts
				// in the header row's child lookups hold.
				return new ReceiptPaymentRow(builder);
			}

			protected override DataTable CreateInstance()
			{
				return new ReceiptPaymentDataTable();
			}
		}

		/// <summary>
		/// Позиции продажи чеков.
		/// </summary>
		public class ReceiptPositionDataTable : ReceiptDataTable<ReceiptPositionRow>
		{
			public ReceiptPositionDataTable()
				: base("ReceiptPosition")
			{
			}

			public ReceiptPositionRow NewReceiptPositionRow()
			{
				return (ReceiptPositionRow)NewRow();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				// Every sale position row is created here as a ReceiptPositionRow.
				return new ReceiptPositionRow(builder);
			}

			protected override DataTable CreateInstance()
			{
				return new ReceiptPositionDataTable();
			}
		}

		/// <summary>
		/// Позиции возврата чеков.
		/// </summary>
		public class ReceiptRefundPositionDataTable : ReceiptDataTable<ReceiptRefundPositionRow>
		{
			public ReceiptRefundPositionDataTable()
				: base("ReceiptRefundPosition")
			{
			}

			public ReceiptRefundPositionRow NewReceiptRefundPositionRow()
			{
				return (ReceiptRefundPositionRow)NewRow();
			}

			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				// Every refund position row is created here as a ReceiptRefundPositionRow.
				return new ReceiptRefundPositionRow(builder);
			}

			protected override DataTable CreateInstance()
			{
				return new ReceiptRefundPositionDataTable();
			}
		}
	}
}

/*
 * Builds the refund receipt DataSet in code. A ReceiptHeader table keyed by RecId is linked by
 * named relations to three child tables: payments, sale positions and refund positions. Each
 * table's rows are wrapper classes whose read-only properties cast column values directly, and
 * header rows fetch their children through the relation names. The serialization constructor calls
 * ToTypedTables to bring a received set back into this typed layout.
 */
using System;
using System.Data;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals.OnlineServices
{
	/// <summary>
	/// Чеки, прошедшие через документы счёта, как их отдаёт служба возвратов сервера данных: заголовки чеков,
	/// их оплаты, позиции продажи и позиции возврата (связаны по RecId).
	/// </summary>
	[Serializable]
	public partial class RefundServiceDataSet : DataSet
	{
		/// <summary>
		/// Relation names shared by the constructor, ToTypedTables and the header row's child
		/// lookups, so all three stay in step.
		/// </summary>
		public const string HeaderPayments = "ReceiptHeader_ReceiptPayment";
		public const string HeaderPositions = "ReceiptHeader_ReceiptPosition";
		public const string HeaderRefundPositions = "ReceiptHeader_ReceiptRefundPosition";

		public RefundServiceDataSet()
		{
			DataSetName = "RefundServiceDataSet";
			DataTable header = new ReceiptHeaderDataTable();
			Tables.Add(header);
			header.Columns.Add("RecId", typeof(int));
			header.Columns.Add("SRecNum", typeof(int));
			header.Columns.Add("ReceiptSum", typeof(decimal));
			// RecId is the header's primary key, so each RecId appears on one header only and the
			// relations below have a unique parent column.
			header.PrimaryKey = new DataColumn[] { header.Columns["RecId"] };

			DataTable payment = new ReceiptPaymentDataTable();
			Tables.Add(payment);
			payment.Columns.Add("RecId", typeof(int));
			payment.Columns.Add("PaymentSum", typeof(decimal));
			payment.Columns.Add("CardTransactionInfo", typeof(string));

			DataTable position = new ReceiptPositionDataTable();
			Tables.Add(position);
			// Sale and refund positions share the AddPositionColumns set. Sale positions add cost,
			// barcode, pack and print flags, matching ReceiptPositionRow extending
			// ReceiptRefundPositionRow.
			AddPositionColumns(position);
			position.Columns.Add("Cost", typeof(decimal));
			position.Columns.Add("Barcode", typeof(string));
			position.Columns.Add("PackId", typeof(int));
			position.Columns.Add("PrintedPrimary", typeof(bool));
			position.Columns.Add("PrintedSecondary", typeof(bool));

			DataTable refundPosition = new ReceiptRefundPositionDataTable();
			Tables.Add(refundPosition);
			AddPositionColumns(refundPosition);

			// Relations.Add with these arguments also creates foreign key constraints. While
			// constraints are enforced, a payment or position row needs an existing header with
			// its RecId.
			Relations.Add(HeaderPayments, header.Columns["RecId"], payment.Columns["RecId"]);
			Relations.Add(HeaderPositions, header.Columns["RecId"], position.Columns["RecId"]);
			Relations.Add(HeaderRefundPositions, header.Columns["RecId"], refundPosition.Columns["RecId"]);
		}

		/// <summary>
		/// Набор, пришедший с сервера (таблицы и связи восстанавливаются из потока).
		/// </summary>
		protected RefundServiceDataSet(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The base call may restore the tables as plain DataTable instances; ToTypedTables
			// converts them only in that case.
			ToTypedTables();
		}

		/// <summary>
		/// Columns common to both position tables; RecId links each position to its header.
		/// </summary>
		private static void AddPositionColumns(DataTable table)
		{
			table.Columns.Add("RecId", typeof(int));
			table.Columns.Add("ArtCode", typeof(int));
			table.Columns.Add("ArtName", typeof(string));
			table.Columns.Add("Price", typeof(decimal));
			table.Columns.Add("Quantity", typeof(decimal));
			table.Columns.Add("QuantityType", typeof(int));
			table.Columns.Add("QuantMask", typeof(int));
			table.Columns.Add("UnitName", typeof(string));
			table.Columns.Add("Discount", typeof(decimal));
			table.Columns.Add("TaxId", typeof(int));
		}

		public ReceiptHeaderDataTable ReceiptHeader
		{
			get { return (ReceiptHeaderDataTable)Tables["ReceiptHeader"]; }
		}

		private delegate T RowWrapper<T>(DataRow row);

		/// <summary>
		/// Applies wrap to each row in order and returns a same-length typed array; an empty input
		/// gives an empty array.
		/// </summary>
		private static T[] Wrap<T>(DataRow[] rows, RowWrapper<T> wrap)
		{
			T[] result = new T[rows.Length];
			for (int i = 0; i < rows.Length; i++)
			{
				result[i] = wrap(rows[i]);
			}
			return result;
		}

		/// <summary>
		/// Заголовок чека.
		/// </summary>
		public class ReceiptHeaderRow : DataRow
		{
			/// <summary>
			/// Refers to this same row; the getters read through it, and Row exposes it as a plain
			/// DataRow.
			/// </summary>
			private readonly DataRow row;

			internal ReceiptHeaderRow(DataRowBuilder builder)
				: base(builder)
			{
				row = this;
				this.row = row;
			}

			public DataRow Row
			{
				get { return row; }
			}

			public int RecId
			{
				// Getters cast straight from the column, so a DBNull value throws
				// InvalidCastException instead of returning a default.
				get { return (int)row["RecId"]; }
			}

			public int SRecNum
			{
				get { return (int)row["SRecNum"]; }
			}

			public decimal ReceiptSum
			{
				get { return (decimal)row["ReceiptSum"]; }
			}

			public ReceiptPaymentRow[] GetReceiptPaymentRows()
			{
				// GetChildRows follows the named relation to rows sharing this header's RecId. The
				// casts hold because each child table creates only its own wrapper rows.
				return Wrap<ReceiptPaymentRow>(row.GetChildRows(HeaderPayments), delegate(DataRow r) { return (ReceiptPaymentRow)r; });
			}

			public ReceiptPositionRow[] GetReceiptPositionRows()
			{
				return Wrap<ReceiptPositionRow>(row.GetChildRows(HeaderPositions), delegate(DataRow r) { return (ReceiptPositionRow)r; });
			}

			public ReceiptRefundPositionRow[] GetReceiptRefundPositionRows()
			{
				return Wrap<ReceiptRefundPositionRow>(row.GetChildRows(HeaderRefundPositions), delegate(DataRow r) { return (ReceiptRefundPositionRow)r; });
			}
		}

		/// <summary>
		/// Оплата чека.
		/// </summary>
		public class ReceiptPaymentRow : DataRow
		{
			private readonly DataRow row;

			internal ReceiptPaymentRow(DataRowBuilder builder)
				: base(builder)
			{
				row = this;
				this.row = row;
			}

			public decimal PaymentSum
			{
				get { return (decimal)row["PaymentSum"]; }
			}

			public string CardTransactionInfo
			{
				// Throws on DBNull; check IsCardTransactionInfoNull first.
				get { return (string)row["CardTransactionInfo"]; }
			}

			public bool IsCardTransactionInfoNull()
			{
				return row.IsNull("CardTransactionInfo");
			}
		}

		/// <summary>
		/// Позиция возврата чека.
		/// </summary>
		public class ReceiptRefundPositionRow : DataRow
		{
			/// <summary>
			/// Protected so ReceiptPositionRow reads its extra columns through the same field.
			/// </summary>
			protected readonly DataRow row;

			internal ReceiptRefundPositionRow(DataRowBuilder builder)
				: base(builder)
			{
				row = this;
				this.row = row;
			}

			public int ArtCode
			{
				get { return (int)row["ArtCode"]; }
			}

			public string ArtName
			{
				get { return (string)row["ArtName"]; }
			}

			public decimal Price
			{
				get { return (decimal)row["Price"]; }
			}

			public decimal Quantity
			{
				get { return (decimal)row["Quantity"]; }
			}

			public int QuantityType
			{
				get { return (int)row["QuantityType"]; }
			}

			public int QuantMask
			{
				get { return (int)row["QuantMask"]; }
			}

			public string UnitName
			{
				// UnitName is the only getter in this class that turns DBNull into a default, an
				// empty string.
				get { return row.IsNull("UnitName") ? string.Empty : (string)row["UnitName"]; }
			}

			public decimal Discount
			{
				get { return (decimal)row["Discount"]; }
			}

			public int TaxId
			{
				get { return (int)row["TaxId"]; }
			}
		}

		/// <summary>
		/// Позиция продажи чека.
		/// </summary>
		public class ReceiptPositionRow : ReceiptRefundPositionRow
		{
			/// <summary>
			/// Inherits the shared position columns from ReceiptRefundPositionRow; only the sale
			/// position table creates this class.
			/// </summary>
			internal ReceiptPositionRow(DataRowBuilder builder)
				: base(builder)
			{
			}

			public decimal Cost
			{
				get { return (decimal)row["Cost"]; }
			}

			public string Barcode
			{
				// Throws on DBNull; check IsBarcodeNull first.
				get { return (string)row["Barcode"]; }
			}

			public bool IsBarcodeNull()
			{
				return row.IsNull("Barcode");
			}

			public int PackId
			{
				// Throws on DBNull, like the other direct casts.
				get { return (int)row["PackId"]; }
			}

			public bool PrintedPrimary
			{
				// The print flags read DBNull as false, unlike the other getters, which throw.
				get { return !row.IsNull("PrintedPrimary") && (bool)row["PrintedPrimary"]; }
			}

			public bool PrintedSecondary
			{
				get { return !row.IsNull("PrintedSecondary") && (bool)row["PrintedSecondary"]; }
			}
		}
	}
}

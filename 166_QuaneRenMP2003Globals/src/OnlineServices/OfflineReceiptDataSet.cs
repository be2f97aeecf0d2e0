/*
 * A hand-built typed DataSet holding one SALES table of receipt lines for refunds. The public
 * constructor creates an empty table. The serialization constructor, used when the set arrives
 * from the server, builds the same table and loads rows from the XmlDiffGram string in the
 * serialized data. SALESDataTable defines the column schema and makes every row a SALESRow, whose
 * properties read columns by name and turn DBNull into 0, 0m or an empty string. SalesType and
 * EnSALESTAG give names to SALESTAG values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Xml;
using System.Runtime.Serialization;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Признак строки продажи (SALESTAG).
	/// </summary>
	public enum SalesType
	{
		/// <summary>Строка товара.</summary>
		Normal = 0
	}

	/// <summary>
	/// Признак строки продажи (SALESTAG) в именах замкнутой системы.
	/// </summary>
	public enum EnSALESTAG
	{
		/// <summary>Строка товара.</summary>
		sal_Goods = SalesType.Normal
	}

	/// <summary>
	/// Чеки для возврата, как их отдают служба возвратов сервера данных и продажи кассы: строки SALES
	/// (ключ чека - SAREAID, SYSTEMID, SESSID, SALESNUM), с названием товара строки.
	/// </summary>
	[Serializable]
	public class OfflineReceiptDataSet : DataSet
	{
		/// <summary>
		/// The same object as the SALES entry in Tables, kept so the SALES property needs no
		/// lookup.
		/// </summary>
		private SALESDataTable sales;

		public OfflineReceiptDataSet()
		{
			DataSetName = "OfflineReceiptDataSet";
			sales = new SALESDataTable();
			Tables.Add(sales);
		}

		/// <summary>
		/// Набор, пришедший с сервера: строки читаются из его XML (diffgram) в типизированную таблицу.
		/// </summary>
		protected OfflineReceiptDataSet(SerializationInfo info, StreamingContext context)
			: base(info, context, false)
		{
			// The base call passes constructSchema false, so no tables come from the stream. The
			// typed table has to be added before ReadXml so the diffgram rows land in it with its
			// column types.
			DataSetName = "OfflineReceiptDataSet";
			sales = new SALESDataTable();
			Tables.Add(sales);
			string diffGram = info.GetString("XmlDiffGram");
			// An empty or null diffgram string leaves the table with no rows.
			if (!string.IsNullOrEmpty(diffGram))
			{
				ReadXml(new XmlTextReader(new StringReader(diffGram)), XmlReadMode.DiffGram);
			}
		}

		public SALESDataTable SALES
		{
			get { return sales; }
		}

		/// <summary>
		/// Таблица SALES набора.
		/// </summary>
		[Serializable]
		public class SALESDataTable : DataTable, IEnumerable<SALESRow>
		{
			public SALESDataTable()
				: base(SyncConst.Sales.TableName)
			{
				// Column names come partly from SyncConst.Sales and partly from literals. Both
				// must match the element names in the incoming diffgram for its values to reach
				// these columns.
				Columns.Add(SyncConst.Sales.SAreaID, typeof(int));
				Columns.Add(SyncConst.Sales.SystemID, typeof(int));
				Columns.Add(SyncConst.Sales.SessID, typeof(int));
				Columns.Add(SyncConst.Sales.SalesNum, typeof(int));
				Columns.Add(SyncConst.Sales.SalesTag, typeof(int));
				Columns.Add("SALESPOS", typeof(int));
				Columns.Add(SyncConst.Sales.SalesCode, typeof(int));
				Columns.Add("PACKID", typeof(int));
				Columns.Add("SALESCOUNT", typeof(decimal));
				Columns.Add("SALESPRICE", typeof(decimal));
				Columns.Add("SALESSUM", typeof(decimal));
				Columns.Add(SyncConst.Sales.SalesTime, typeof(string));
				Columns.Add(SyncConst.Sales.SalesCanc, typeof(int));
				Columns.Add(SyncConst.Sales.SalesRefund, typeof(int));
				Columns.Add("SALESBARC", typeof(string));
				Columns.Add("SALESTYPE", typeof(int));
				Columns.Add("FRECNUM", typeof(string));
				Columns.Add("SRECNUM", typeof(int));
				Columns.Add("ARTNAME", typeof(string));
			}

			/// <summary>
			/// Used when the table is deserialized on its own; columns come from the stream rather
			/// than from the public constructor.
			/// </summary>
			protected SALESDataTable(SerializationInfo info, StreamingContext context)
				: base(info, context)
			{
			}

			public SALESRow this[int index]
			{
				// The cast holds because NewRowFromBuilder creates a SALESRow for every row of
				// this table.
				get { return (SALESRow)Rows[index]; }
			}

			public SALESRow NewSALESRow()
			{
				return (SALESRow)NewRow();
			}

			public void AddSALESRow(SALESRow row)
			{
				Rows.Add(row);
			}

			protected override Type GetRowType()
			{
				return typeof(SALESRow);
			}

			/// <summary>
			/// Every row the table creates goes through here, including rows made by ReadXml and
			/// Merge, which keeps all the SALESRow casts valid.
			/// </summary>
			protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
			{
				return new SALESRow(builder);
			}

			/// <summary>
			/// Clone and Copy create their new table through this, so copies stay typed.
			/// </summary>
			protected override DataTable CreateInstance()
			{
				return new SALESDataTable();
			}

			/// <summary>
			/// Enumerates Rows live, so adding or removing rows inside the loop makes the
			/// underlying enumerator throw.
			/// </summary>
			public IEnumerator<SALESRow> GetEnumerator()
			{
				foreach (DataRow row in Rows)
				{
					yield return (SALESRow)row;
				}
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return GetEnumerator();
			}
		}

		/// <summary>
		/// Строка продажи.
		/// </summary>
		public class SALESRow : DataRow
		{
			internal SALESRow(DataRowBuilder builder)
				: base(builder)
			{
			}

			/// <summary>
			/// Getters turn DBNull into defaults through Int, Dec and Str; setters write straight
			/// through the column indexer.
			/// </summary>
			public int SAREAID { get { return Int(SyncConst.Sales.SAreaID); } set { this[SyncConst.Sales.SAreaID] = value; } }
			public int SYSTEMID { get { return Int(SyncConst.Sales.SystemID); } set { this[SyncConst.Sales.SystemID] = value; } }
			public int SESSID { get { return Int(SyncConst.Sales.SessID); } set { this[SyncConst.Sales.SessID] = value; } }
			public int SALESNUM { get { return Int(SyncConst.Sales.SalesNum); } set { this[SyncConst.Sales.SalesNum] = value; } }
			public int SALESTAG { get { return Int(SyncConst.Sales.SalesTag); } set { this[SyncConst.Sales.SalesTag] = value; } }
			public int SALESPOS { get { return Int("SALESPOS"); } set { this["SALESPOS"] = value; } }
			public int SALESCODE { get { return Int(SyncConst.Sales.SalesCode); } set { this[SyncConst.Sales.SalesCode] = value; } }
			public int PACKID { get { return Int("PACKID"); } set { this["PACKID"] = value; } }
			public decimal SALESCOUNT { get { return Dec("SALESCOUNT"); } set { this["SALESCOUNT"] = value; } }
			/// <summary>Цена в рублях (единицах валюты).</summary>
			public decimal SALESPRICE { get { return Dec("SALESPRICE"); } set { this["SALESPRICE"] = value; } }
			public decimal SALESSUM { get { return Dec("SALESSUM"); } set { this["SALESSUM"] = value; } }
			public string SALESTIME { get { return Str(SyncConst.Sales.SalesTime); } set { this[SyncConst.Sales.SalesTime] = value; } }
			public int SALESCANC { get { return Int(SyncConst.Sales.SalesCanc); } set { this[SyncConst.Sales.SalesCanc] = value; } }
			public int SALESREFUND { get { return Int(SyncConst.Sales.SalesRefund); } set { this[SyncConst.Sales.SalesRefund] = value; } }
			public string SALESBARC { get { return Str("SALESBARC"); } set { this["SALESBARC"] = value; } }
			public int SALESTYPE { get { return Int("SALESTYPE"); } set { this["SALESTYPE"] = value; } }
			public string FRECNUM { get { return Str("FRECNUM"); } set { this["FRECNUM"] = value; } }
			public int SRECNUM { get { return Int("SRECNUM"); } set { this["SRECNUM"] = value; } }
			public string ARTNAME { get { return Str("ARTNAME"); } set { this["ARTNAME"] = value; } }

			/// <summary>
			/// A DBNull column reads as 0, so a missing value and a stored zero look the same;
			/// otherwise Convert.ToInt32 converts the stored value.
			/// </summary>
			private int Int(string column)
			{
				return IsNull(column) ? 0 : Convert.ToInt32(this[column]);
			}

			/// <summary>
			/// DBNull reads as 0m; otherwise the stored value goes through Convert.ToDecimal.
			/// </summary>
			private decimal Dec(string column)
			{
				return IsNull(column) ? 0m : Convert.ToDecimal(this[column]);
			}

			/// <summary>
			/// DBNull reads as an empty string, so callers never see null from these string
			/// properties.
			/// </summary>
			private string Str(string column)
			{
				return IsNull(column) ? string.Empty : Convert.ToString(this[column]);
			}
		}
	}
}

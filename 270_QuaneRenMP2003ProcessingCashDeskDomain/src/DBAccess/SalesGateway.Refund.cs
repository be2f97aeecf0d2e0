/*
 * Finds sale rows for refunds. Every public method adds one condition (work day, calendar day,
 * fiscal or system receipt number, or none) to a shared select of non-refund SALES rows, and
 * LoadPayment runs it and copies the rows into an OfflineReceiptDataSet. A work day is matched
 * through the session table and a calendar day through a sale time range.
 */
using System;
using System.Data;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCashDesk.DBAccess
{
	/// <summary>
	/// Чеки кассы для возврата: строки SALES продаж (SALESREFUND 0) с названием товара из ART, по условию.
	/// </summary>
	public partial class SalesGateway
	{
		/// <summary>
		/// The left join keeps sale rows whose article is missing from ART; their ARTNAME is then
		/// NULL and is not copied.
		/// </summary>
		private const string RefundSelect =
			"select S.SAREAID, S.SYSTEMID, S.SESSID, S.SALESNUM, S.SALESTAG, S.SALESCODE, S.PACKID, S.SALESCOUNT, S.SALESPRICE, " +
			"S.SALESSUM, S.SALESTIME, S.SALESCANC, S.SALESREFUND, S.SALESBARC, S.SALESTYPE, S.FRECNUM, S.SRECNUM, A.ARTNAME " +
			"from SALES S left join ART A on A.ARTCODE = S.SALESCODE " +
			"where S.SALESREFUND = 0";

		/// <summary>
		/// The work day is matched through the session row that has the same area, system and
		/// session id as the sale.
		/// </summary>
		private const string ByWorkDay =
			" and exists (select 1 from SESS E where E.SAREAID = S.SAREAID and E.SYSTEMID = S.SYSTEMID and E.SESSID = S.SESSID and E.WORKDAYID = :WORKDAYID)";

		/// <summary>
		/// Sale times are written as yyyyMMddHHmmss strings, whose text order matches time order,
		/// so between compares them directly.
		/// </summary>
		private const string ByDate = " and S.SALESTIME between :DAYSTART and :DAYEND";

		public OfflineReceiptDataSet LoadPaymentByWorkDayId(int workDayId)
		{
			return LoadPayment(ByWorkDay, Params(Table, "WORKDAYID", workDayId));
		}

		public OfflineReceiptDataSet LoadPaymentByWorkDayIdAndFRecNum(int workDayId, string fiscalNumber)
		{
			return LoadPayment(ByWorkDay + " and S.FRECNUM = :FRECNUM", Params(Table, "WORKDAYID", workDayId, "FRECNUM", fiscalNumber));
		}

		public OfflineReceiptDataSet LoadPaymentByWorkDayIdAndSRecNum(int workDayId, int systemNumber)
		{
			return LoadPayment(ByWorkDay + " and S.SRECNUM = :SRECNUM", Params(Table, "WORKDAYID", workDayId, "SRECNUM", systemNumber));
		}

		public OfflineReceiptDataSet LoadPaymentByDate(DateTime date)
		{
			return LoadPayment(ByDate, DayParams(date));
		}

		public OfflineReceiptDataSet LoadPaymentByFRecNumAndDate(string fiscalNumber, DateTime date)
		{
			QueryParamCollection parameters = DayParams(date);
			parameters.Add(new QueryParam(Table, "FRECNUM", "FRECNUM", fiscalNumber));
			return LoadPayment(ByDate + " and S.FRECNUM = :FRECNUM", parameters);
		}

		public OfflineReceiptDataSet LoadPaymentBySRecNumAndDate(int systemNumber, DateTime date)
		{
			QueryParamCollection parameters = DayParams(date);
			parameters.Add(new QueryParam(Table, "SRECNUM", "SRECNUM", systemNumber));
			return LoadPayment(ByDate + " and S.SRECNUM = :SRECNUM", parameters);
		}

		public OfflineReceiptDataSet LoadAllPayment()
		{
			// An empty parameter collection, not null, is passed when there is no condition.
			return LoadPayment(string.Empty, new QueryParamCollection());
		}

		public OfflineReceiptDataSet LoadPaymentByFRecNum(string fiscalNumber)
		{
			return LoadPayment(" and S.FRECNUM = :FRECNUM", Params(Table, "FRECNUM", fiscalNumber));
		}

		public OfflineReceiptDataSet LoadPaymentBySRecNum(int systemNumber)
		{
			return LoadPayment(" and S.SRECNUM = :SRECNUM", Params(Table, "SRECNUM", systemNumber));
		}

		private static QueryParamCollection DayParams(DateTime date)
		{
			// Covers the whole day from 00:00:00 to 23:59:59; between includes both ends.
			return Params(Table, "DAYSTART", ToDb(date.Date), "DAYEND", ToDb(date.Date.AddDays(1).AddSeconds(-1)));
		}

		/// <summary>
		/// Строки продаж по условию; нет ни одной - null (чек не найден).
		/// </summary>
		private OfflineReceiptDataSet LoadPayment(string condition, QueryParamCollection parameters)
		{
			// Rows are sorted by sale number and then position, so each receipt's lines stay
			// together and in order.
			DataTable rows = Select(RefundSelect + condition + " order by S.SALESNUM, S.SALESPOS", parameters);
			if (rows.Rows.Count == 0)
			{
				return null;
			}
			OfflineReceiptDataSet result = new OfflineReceiptDataSet();
			foreach (DataRow row in rows.Rows)
			{
				OfflineReceiptDataSet.SALESRow sales = result.SALES.NewSALESRow();
				foreach (DataColumn column in rows.Columns)
				{
					string name = column.ColumnName.ToUpperInvariant();
					// Only columns that the dataset table also has are copied, matched by
					// upper-case name; NULLs are skipped, so the dataset's own defaults remain.
					if (result.SALES.Columns.Contains(name) && row[column] != DBNull.Value)
					{
						// Convert.ChangeType turns the database value into the dataset column's
						// declared type and throws if the value cannot be converted.
						sales[name] = Convert.ChangeType(row[column], result.SALES.Columns[name].DataType);
					}
				}
				result.SALES.AddSALESRow(sales);
			}
			return result;
		}
	}
}

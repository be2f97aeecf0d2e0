/*
 * Answers refund lookups by reading receipts from the SALES table and reshaping them into one of
 * two data sets. Every public lookup passes its criteria to Load, LoadByBarcode or
 * LoadByAccountDocs. Each of these adds a parameterised where clause to the shared SalesSelect and
 * OrderBy text and hands the query to Select. Select runs it on the single shared database
 * mediator under a lock, and only while the online service is running. The resulting DataTable
 * then goes through ToOffline, which copies matching columns into SALES rows, or through ToExt,
 * which groups the rows into receipt headers, payments and positions.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.OnlineServices;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.OnlineServices
{
    /// <summary>
    /// Refund service of the data server (tcp://host:port/RefundService, published beside PostponedRec): the till
    /// receipts that reached the server's SALES (lines SALESTAG 0, payments 1, the receipt row 2, as 181 writes
    /// them), found by receipt barcode, cash desk, sales area, date, fiscal (FRECNUM) or system (SRECNUM) number, or
    /// by the processing center's account documents that paid them (the payment row's SALESBARC). Searches return
    /// the sold receipts (SALESREFUND 0); an OfflineReceiptDataSet search for a receipt that finds nothing returns
    /// null, one by account documents an empty set.
    /// </summary>
    public class RefundRec : MarshalByRefObject, RefundService
    {
        /// <summary>
        /// The left join keeps sales rows whose SALESCODE has no ART row; for those rows ARTNAME
        /// and TAXGRPID come back as DBNull, which ToExt turns into an empty name and tax group 0.
        /// Every query appends its own where clause to this text, so the text must not contain a
        /// where clause of its own.
        /// </summary>
        const string SalesSelect =
            "select S.SAREAID, S.SYSTEMID, S.SESSID, S.SALESNUM, S.SALESTAG, S.SALESPOS, S.SALESCODE, S.PACKID, S.SALESCOUNT, " +
            "S.SALESPRICE, S.SALESSUM, S.SALESDISC, S.SALESTIME, S.SALESCANC, S.SALESREFUND, S.SALESBARC, S.SALESTYPE, " +
            "S.FRECNUM, S.SRECNUM, A.ARTNAME, A.TAXGRPID from SALES S left join ART A on A.ARTCODE = S.SALESCODE";
        /// <summary>
        /// Sorting by the receipt key and then SALESTAG puts lines (tag 0) before payments (1) and
        /// the receipt row (2). ToExt numbers headers in the order their receipts first appear, so
        /// this order also decides the RecId values.
        /// </summary>
        const string OrderBy = " order by S.SAREAID, S.SYSTEMID, S.SESSID, S.SALESNUM, S.SALESTAG, S.SALESPOS";

        /// <summary>
        /// One mediator is shared by all remote calls on this instance; Select locks on it so that
        /// the Open, GetDir and Close of concurrent callers never interleave.
        /// </summary>
        readonly IMPDataBase dataBase = new MPBaseMediator();

        /// <summary>
        /// Select checks this flag before every query.
        /// </summary>
        public bool IsRunning()
        {
            return OnlineServiceManager.IsRunning;
        }

        #region OfflineReceiptDataSet

        /// <summary>
        /// Text that is not a receipt barcode makes LoadByBarcode return null, which ToOffline
        /// reports as null, the same result as a receipt that is not found.
        /// </summary>
        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, string barcode)
        {
            return ToOffline(LoadByBarcode(barcode));
        }

        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, int systemID)
        {
            return ToOffline(Load(null, null, systemID, null, null));
        }

        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, int sareaID, int systemID)
        {
            return ToOffline(Load(null, sareaID, systemID, null, null));
        }

        /// <summary>
        /// A sales area that does not parse as an integer is dropped from the search rather than
        /// rejected, so the search falls back to cash desk and fiscal number alone.
        /// </summary>
        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, string sareaID, int systemID, string frecNum)
        {
            return ToOffline(Load(null, ParseSarea(sareaID), systemID, frecNum, null));
        }

        /// <summary>
        /// Only the calendar day of recDate counts, because Load discards its time of day.
        /// </summary>
        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int systemID)
        {
            return ToOffline(Load(recDate, null, systemID, null, null));
        }

        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, int sareaID, int systemID)
        {
            return ToOffline(Load(recDate, sareaID, systemID, null, null));
        }

        public OfflineReceiptDataSet GetReceiptData(SystemType systemType, DateTime recDate, string sareaID, int systemID, string frecNum)
        {
            return ToOffline(Load(recDate, ParseSarea(sareaID), systemID, frecNum, null));
        }

        public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int systemID, string frecNum)
        {
            return ToOffline(Load(null, null, systemID, frecNum, null));
        }

        public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, int sareaID, int systemID, string frecNum)
        {
            return ToOffline(Load(null, sareaID, systemID, frecNum, null));
        }

        public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int systemID, string frecNum)
        {
            return ToOffline(Load(recDate, null, systemID, frecNum, null));
        }

        public OfflineReceiptDataSet GetReceiptFData(SystemType systemType, DateTime recDate, int sareaID, int systemID, string frecNum)
        {
            return ToOffline(Load(recDate, sareaID, systemID, frecNum, null));
        }

        public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int systemID, int srecNum)
        {
            return ToOffline(Load(null, null, systemID, null, srecNum));
        }

        public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, int sareaID, int systemID, int srecNum)
        {
            return ToOffline(Load(null, sareaID, systemID, null, srecNum));
        }

        public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int systemID, int srecNum)
        {
            return ToOffline(Load(recDate, null, systemID, null, srecNum));
        }

        public OfflineReceiptDataSet GetReceiptSData(SystemType systemType, DateTime recDate, int sareaID, int systemID, int srecNum)
        {
            return ToOffline(Load(recDate, sareaID, systemID, null, srecNum));
        }

        /// <summary>
        /// Unlike the other OfflineReceiptDataSet lookups this one never returns null: no ids, or
        /// no receipt paid by them, gives an empty set in the same XML remoting format as a filled
        /// one.
        /// </summary>
        public OfflineReceiptDataSet GetReceiptData(Guid[] accountDocIds)
        {
            OfflineReceiptDataSet result = ToOffline(LoadByAccountDocs(accountDocIds));
            if (result == null)
            {
                result = new OfflineReceiptDataSet();
                result.RemotingFormat = SerializationFormat.Xml;
            }
            return result;
        }

        #endregion

        #region RefundServiceDataSet

        /// <summary>
        /// ToExt turns a null table into an empty data set, so the Ext lookups return an empty set,
        /// not null, when nothing matches.
        /// </summary>
        public RefundServiceDataSet GetReceiptDataExt(string barcode)
        {
            return ToExt(LoadByBarcode(barcode));
        }

        public RefundServiceDataSet GetReceiptDataExt(int systemID)
        {
            return ToExt(Load(null, null, systemID, null, null));
        }

        public RefundServiceDataSet GetReceiptDataExt(int sareaID, int systemID)
        {
            return ToExt(Load(null, sareaID, systemID, null, null));
        }

        public RefundServiceDataSet GetReceiptDataExt(DateTime recDate, int systemID)
        {
            return ToExt(Load(recDate, null, systemID, null, null));
        }

        public RefundServiceDataSet GetReceiptDataExt(DateTime recDate, int sareaID, int systemID)
        {
            return ToExt(Load(recDate, sareaID, systemID, null, null));
        }

        public RefundServiceDataSet GetReceiptFDataExt(int systemID, string frecNum)
        {
            return ToExt(Load(null, null, systemID, frecNum, null));
        }

        public RefundServiceDataSet GetReceiptFDataExt(int sareaID, int systemID, string frecNum)
        {
            return ToExt(Load(null, sareaID, systemID, frecNum, null));
        }

        public RefundServiceDataSet GetReceiptFDataExt(DateTime recDate, int systemID, string frecNum)
        {
            return ToExt(Load(recDate, null, systemID, frecNum, null));
        }

        public RefundServiceDataSet GetReceiptFDataExt(DateTime recDate, int sareaID, int systemID, string frecNum)
        {
            return ToExt(Load(recDate, sareaID, systemID, frecNum, null));
        }

        public RefundServiceDataSet GetReceiptSDataExt(int systemID, int srecNum)
        {
            return ToExt(Load(null, null, systemID, null, srecNum));
        }

        public RefundServiceDataSet GetReceiptSDataExt(int sareaID, int systemID, int srecNum)
        {
            return ToExt(Load(null, sareaID, systemID, null, srecNum));
        }

        public RefundServiceDataSet GetReceiptSDataExt(DateTime recDate, int systemID, int srecNum)
        {
            return ToExt(Load(recDate, null, systemID, null, srecNum));
        }

        public RefundServiceDataSet GetReceiptSDataExt(DateTime recDate, int sareaID, int systemID, int srecNum)
        {
            return ToExt(Load(recDate, sareaID, systemID, null, srecNum));
        }

        /// <summary>
        /// Only this lookup also reads refund rows (Load and LoadByBarcode filter SALESREFUND = 0),
        /// so it is the only one that can fill ReceiptRefundPosition.
        /// </summary>
        public RefundServiceDataSet GetReceiptDataExt(Guid[] accountDocIds)
        {
            return ToExt(LoadByAccountDocs(accountDocIds));
        }

        #endregion

        #region Queries

        /// <summary>
        /// Parses with invariant culture. Null, empty, non-numeric or out-of-range text gives null,
        /// and Load then leaves the sales area out of the query.
        /// </summary>
        static int? ParseSarea(string sareaID)
        {
            int value;
            return int.TryParse(sareaID, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? (int?)value : null;
        }

        /// <summary>
        /// Rows of the sold receipts of a cash desk; the other values narrow the search when given (a date takes the
        /// whole day of SALESTIME).
        /// </summary>
        DataTable Load(DateTime? recDate, int? sareaID, int systemID, string frecNum, int? srecNum)
        {
            QueryParamCollection queryParams = new QueryParamCollection();
            // The cash desk is the one criterion that is always applied; every other criterion is
            // added only when it is given.
            string condition = " where S.SALESREFUND = 0 and S.SYSTEMID = :SYSTEMID";
            queryParams.Add(new QueryParam("SALES", "SYSTEMID", "SYSTEMID", systemID));
            if (sareaID.HasValue)
            {
                condition += " and S.SAREAID = :SAREAID";
                queryParams.Add(new QueryParam("SALES", "SAREAID", "SAREAID", sareaID.Value));
            }
            if (recDate.HasValue)
            {
                condition += " and S.SALESTIME between :DAYSTART and :DAYEND";
                // The day runs from midnight to one second before the next midnight; a recDate at
                // 14:30 searches 00:00:00 through 23:59:59 of that day. Both bounds pass through
                // DateTimeHelper.ToLogDate to match the stored SALESTIME form.
                queryParams.Add(new QueryParam("SALES", "SALESTIME", "DAYSTART", DateTimeHelper.ToLogDate(recDate.Value.Date)));
                queryParams.Add(new QueryParam("SALES", "SALESTIME", "DAYEND", DateTimeHelper.ToLogDate(recDate.Value.Date.AddDays(1).AddSeconds(-1))));
            }
            // Only a null frecNum skips this filter; any other string is compared as given.
            if (frecNum != null)
            {
                condition += " and S.FRECNUM = :FRECNUM";
                queryParams.Add(new QueryParam("SALES", "FRECNUM", "FRECNUM", frecNum));
            }
            if (srecNum.HasValue)
            {
                condition += " and S.SRECNUM = :SRECNUM";
                queryParams.Add(new QueryParam("SALES", "SRECNUM", "SRECNUM", srecNum.Value));
            }
            return Select(SalesSelect + condition + OrderBy, queryParams);
        }

        /// <summary>
        /// A receipt's barcode (CashDeskHelper: sales area, cash desk, [session,] system number); not a receipt
        /// barcode - no rows.
        /// </summary>
        DataTable LoadByBarcode(string barcode)
        {
            int sareaID, systemID, sessID, srecNum;
            // TryParseReceiptBarcode decides whether the text is a receipt barcode; on failure the
            // null table becomes null in ToOffline and an empty set in ToExt.
            if (!CashDeskHelper.TryParseReceiptBarcode(barcode, out sareaID, out systemID, out sessID, out srecNum))
            {
                return null;
            }
            QueryParamCollection queryParams = new QueryParamCollection();
            string condition = " where S.SALESREFUND = 0 and S.SAREAID = :SAREAID and S.SYSTEMID = :SYSTEMID and S.SRECNUM = :SRECNUM";
            queryParams.Add(new QueryParam("SALES", "SAREAID", "SAREAID", sareaID));
            queryParams.Add(new QueryParam("SALES", "SYSTEMID", "SYSTEMID", systemID));
            queryParams.Add(new QueryParam("SALES", "SRECNUM", "SRECNUM", srecNum));
            // Only a 20-character barcode narrows the search by session. For any other accepted
            // length sessID is ignored, so receipts with the same system number in different
            // sessions of that desk all match.
            if (barcode.Length == 20)
            {
                condition += " and S.SESSID = :SESSID";
                queryParams.Add(new QueryParam("SALES", "SESSID", "SESSID", sessID));
            }
            return Select(SalesSelect + condition + OrderBy, queryParams);
        }

        /// <summary>
        /// All rows (sales and refunds) of the receipts with a payment row (SALESTAG 1) whose SALESBARC holds one of
        /// the account documents (the document id of a processing payment, 053).
        /// </summary>
        DataTable LoadByAccountDocs(Guid[] accountDocIds)
        {
            // Null or empty input runs no query at all.
            if (accountDocIds == null || accountDocIds.Length == 0)
            {
                return null;
            }
            QueryParamCollection queryParams = new QueryParamCollection();
            string list = "";
            // Each id gets its own named parameter, so three ids build the list ":DOC0, :DOC1,
            // :DOC2" and the ids themselves never enter the SQL text.
            for (int i = 0; i < accountDocIds.Length; i++)
            {
                string name = "DOC" + i.ToString(CultureInfo.InvariantCulture);
                list += (i == 0 ? ":" : ", :") + name;
                // The ids are compared as text in Guid.ToString() form: lowercase hex with hyphens
                // and no braces.
                queryParams.Add(new QueryParam("SALES", "SALESBARC", name, accountDocIds[i].ToString()));
            }
            // The subquery correlates on sales area, cash desk, session and sales number. Every
            // row S of a receipt is returned as soon as any of that receipt's payment rows P
            // carries one of the ids.
            string condition = " where exists (select 1 from SALES P where P.SAREAID = S.SAREAID and P.SYSTEMID = S.SYSTEMID"
                + " and P.SESSID = S.SESSID and P.SALESNUM = S.SALESNUM and P.SALESTAG = 1 and P.SALESBARC in (" + list + "))";
            return Select(SalesSelect + condition + OrderBy, queryParams);
        }

        DataTable Select(string sql, QueryParamCollection queryParams)
        {
            // This check runs before the try, so a stopped service throws MPOnlineException
            // without it being logged or sent to NotifyService.
            if (!IsRunning())
            {
                throw new MPOnlineException(CultureStrings.OnlineServiceNotRunning);
            }
            try
            {
                // The connection is opened and closed inside the lock for each query, and the
                // finally closes it even when GetDir throws.
                lock (dataBase)
                {
                    try
                    {
                        dataBase.Open(null, false, false);
                        return dataBase.GetDir(new PrepQuery(sql, queryParams), true);
                    }
                    finally
                    {
                        dataBase.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and posted to NotifyService, then rethrown unchanged, so the
                // remote caller still gets the original exception.
                Log.Write(ex, this);
                NotifyService.AddMessage(ex);
                throw;
            }
        }

        #endregion

        #region Data sets

        /// <summary>
        /// A column missing from the query result reads as DBNull. This lets ToOffline walk every
        /// column of the data set's SALES table, although the select returns only some of them.
        /// </summary>
        static object Value(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) ? row[column] : DBNull.Value;
        }

        static int IntValue(DataRow row, string column)
        {
            object value = Value(row, column);
            // DBNull and missing columns read as 0 here, as 0m in DecimalValue and as null in
            // StringValue. ToExt relies on these defaults; for example, a line with no ART match
            // gets TaxId 0.
            return value == DBNull.Value ? 0 : Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }

        static decimal DecimalValue(DataRow row, string column)
        {
            object value = Value(row, column);
            return value == DBNull.Value ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }

        static string StringValue(DataRow row, string column)
        {
            object value = Value(row, column);
            return value == DBNull.Value ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The rows as SALES rows with the article's name; no rows - null (receipt not found).
        /// </summary>
        static OfflineReceiptDataSet ToOffline(DataTable rows)
        {
            // A null table, from an unparsed barcode or an empty id list, also gives null.
            if (rows == null || rows.Rows.Count == 0)
            {
                return null;
            }
            OfflineReceiptDataSet result = new OfflineReceiptDataSet();
            foreach (DataRow row in rows.Rows)
            {
                OfflineReceiptDataSet.SALESRow sales = result.SALES.NewSALESRow();
                // Only columns that the SALES table defines are copied, matched by name. Each
                // value is converted to the column's type with invariant culture, and a DBNull
                // leaves the new row's default in place.
                foreach (DataColumn column in result.SALES.Columns)
                {
                    object value = Value(row, column.ColumnName);
                    if (value != DBNull.Value)
                    {
                        sales[column] = Convert.ChangeType(value, column.DataType, CultureInfo.InvariantCulture);
                    }
                }
                result.SALES.AddSALESRow(sales);
            }
            // Every set returned by this service, here and in ToExt, is switched to XML remoting
            // format before it crosses the remoting boundary.
            result.RemotingFormat = SerializationFormat.Xml;
            return result;
        }

        /// <summary>
        /// One header per receipt (its SALESTAG 2 sum, else the sum of its lines), its payments (SALESTAG 1: sum,
        /// SALESBARC as the card transaction) and its lines (SALESTAG 0 not cancelled: sold, or refunded when
        /// SALESREFUND is set).
        /// </summary>
        static RefundServiceDataSet ToExt(DataTable rows)
        {
            RefundServiceDataSet result = new RefundServiceDataSet();
            result.RemotingFormat = SerializationFormat.Xml;
            // A null table gives an empty set rather than null.
            if (rows == null)
            {
                return result;
            }
            // All three dictionaries share one key per receipt: sales area, cash desk, session and
            // sales number joined by slashes, e.g. "3/12/45/1001".
            Dictionary<string, DataRow> headers = new Dictionary<string, DataRow>();
            Dictionary<string, decimal> lineSums = new Dictionary<string, decimal>();
            Dictionary<string, bool> hasTotal = new Dictionary<string, bool>();
            foreach (DataRow row in rows.Rows)
            {
                string key = string.Format(CultureInfo.InvariantCulture, "{0}/{1}/{2}/{3}", IntValue(row, "SAREAID"),
                    IntValue(row, "SYSTEMID"), IntValue(row, "SESSID"), IntValue(row, "SALESNUM"));
                DataRow header;
                if (!headers.TryGetValue(key, out header))
                {
                    header = result.ReceiptHeader.NewRow();
                    // RecId counts receipts from 1 in the order they are first met. Payments and
                    // positions refer to their header by this number, not by the SALES key.
                    header["RecId"] = headers.Count + 1;
                    // SRecNum is taken from whichever row of the receipt is read first.
                    header["SRecNum"] = IntValue(row, "SRECNUM");
                    header["ReceiptSum"] = 0m;
                    result.ReceiptHeader.Rows.Add(header);
                    headers.Add(key, header);
                    lineSums.Add(key, 0m);
                    hasTotal.Add(key, false);
                }
                int recId = (int)header["RecId"];
                int salesTag = IntValue(row, "SALESTAG");
                if (salesTag == 2)
                {
                    // Setting hasTotal keeps the line-sum fallback after the loop from overwriting
                    // this total.
                    header["ReceiptSum"] = DecimalValue(row, "SALESSUM");
                    hasTotal[key] = true;
                }
                else if (salesTag == 1)
                {
                    DataRow payment = result.ReceiptPayment.NewRow();
                    payment["RecId"] = recId;
                    payment["PaymentSum"] = DecimalValue(row, "SALESSUM");
                    string transaction = StringValue(row, "SALESBARC");
                    // A null or empty SALESBARC is stored as DBNull rather than as an empty
                    // string.
                    payment["CardTransactionInfo"] = string.IsNullOrEmpty(transaction) ? (object)DBNull.Value : transaction;
                    result.ReceiptPayment.Rows.Add(payment);
                }
                else if (salesTag == (int)SalesType.Normal && IntValue(row, "SALESCANC") == 0)
                {
                    // Refund lines get only the common fields below and do not count toward the
                    // line sum. Only sold lines get Cost, Barcode, PackId and the printed flags.
                    bool refund = IntValue(row, "SALESREFUND") != 0;
                    DataRow position = refund ? result.ReceiptRefundPosition.NewRow() : result.ReceiptPosition.NewRow();
                    position["RecId"] = recId;
                    position["ArtCode"] = IntValue(row, "SALESCODE");
                    position["ArtName"] = StringValue(row, "ARTNAME") ?? string.Empty;
                    position["Price"] = DecimalValue(row, "SALESPRICE");
                    position["Quantity"] = DecimalValue(row, "SALESCOUNT");
                    position["QuantityType"] = IntValue(row, "SALESTYPE");
                    position["QuantMask"] = 0;
                    position["Discount"] = DecimalValue(row, "SALESDISC");
                    position["TaxId"] = IntValue(row, "TAXGRPID");
                    if (refund)
                    {
                        result.ReceiptRefundPosition.Rows.Add(position);
                    }
                    else
                    {
                        position["Cost"] = DecimalValue(row, "SALESSUM");
                        string barcode = StringValue(row, "SALESBARC");
                        position["Barcode"] = string.IsNullOrEmpty(barcode) ? (object)DBNull.Value : barcode;
                        position["PackId"] = IntValue(row, "PACKID");
                        position["PrintedPrimary"] = false;
                        position["PrintedSecondary"] = false;
                        result.ReceiptPosition.Rows.Add(position);
                        // Example: two sold lines of 10.00 and 5.50 give a ReceiptSum of 15.50
                        // when the receipt has no tag-2 row.
                        lineSums[key] += DecimalValue(row, "SALESSUM");
                    }
                }
            }
            // This runs after all rows are read, so a tag-2 row takes precedence wherever it
            // stands in the order.
            foreach (KeyValuePair<string, DataRow> header in headers)
            {
                if (!hasTotal[header.Key])
                {
                    header.Value["ReceiptSum"] = lineSums[header.Key];
                }
            }
            return result;
        }

        #endregion
    }
}

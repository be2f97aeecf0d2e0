/*
 * Reads sales, cashier, session and cash-record figures for a reporting period from a SQL Server
 * database, and keeps one number per report in a REPORTINFO table that it creates or adjusts on
 * construction. Every public method follows the same pattern: open the one shared connection, run
 * one or two parameterized queries, map each row into a small result object or a running total,
 * then close the connection in a finally block. Period bounds are always sent as fixed-width
 * "yyyyMMddHHmmss" strings and compared in SQL against the time columns. Because a single
 * SqlConnection is opened and closed per call, calls on one instance must not overlap. Amount
 * columns are divided by 100 inside the queries, so callers get scaled values.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using QuaneRen.Globals;

namespace EvnoDor.ReportInfo
{
    /// <summary>
    /// Implements the report data interface with raw ADO.NET queries. Apart from the connection it
    /// keeps no state between calls, so each result depends only on the arguments and the database.
    /// </summary>
    public class MsSqlDbManager : IDbManagerReoprt
    {
        /// <summary>
        /// Shared by every method. Each method opens it on entry and closes it in finally, so it is
        /// closed between calls and no transaction spans two calls.
        /// </summary>
        readonly SqlConnection _db;

        /// <summary>
        /// Builds the connection string from four settings read through FileSettings, with a
        /// 600-second connect timeout. CreateTable then runs at once, so constructing this object
        /// already reaches the database and any SQL error comes out of the constructor.
        /// </summary>
        public MsSqlDbManager()
        {
            _db = new SqlConnection(
                string.Format("Data Source={0};Initial Catalog={1};User Id={2};Password={3};Connection Timeout=600",
                    FileSettings.GetString("srvLocation"), FileSettings.GetString("dbName"),
                    FileSettings.GetString("login"), FileSettings.GetString("psw")));
            CreateTable();
        }

        /// <summary>
        /// Brings REPORTINFO to the shape the other methods expect. If the table is absent it is
        /// created; if it exists with a REPORTNUMBER column, that column is renamed so later
        /// queries can use REPORTNUMBERFIX. Both branches check the schema first, so running this
        /// again on an already adjusted table changes nothing.
        /// </summary>
        void CreateTable()
        {
            try
            {
                // The read loop only records that some row came back, so an empty result leaves
                // this false.
                var isTable = false;

                // Open throws InvalidOperationException if the connection is already open, as it
                // would be while another call on this instance is still running.
                _db.Open();
                // information_schema lists the tables of every schema in the current catalog, so a
                // REPORTINFO in any schema counts as present.
                using (var cmd = new SqlCommand("SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'REPORTINFO'", _db))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            isTable = true;
                        }
                    }
                }

                if (!isTable)
                {
                    // A type named MP_ID must already exist in the database, or CREATE TABLE
                    // fails. The exception then leaves the constructor after the finally block
                    // closes the connection.
                    using (var cmd = new SqlCommand("CREATE TABLE REPORTINFO ( REPORTID MP_ID NOT NULL, REPORTNUMBERFIX MP_ID NOT NULL)", _db))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
                else
                {
                    var isReportNumber = false;
                    // Checked only when the table already existed, because a table created above
                    // has REPORTNUMBERFIX from the start.
                    using (var cmd = new SqlCommand("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_NAME = 'REPORTINFO' and COLUMN_NAME = 'REPORTNUMBER'", _db))
                    {
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                isReportNumber = true;
                            }
                        }
                    }

                    if (isReportNumber)
                    {
                        // The rename names no catalog, so it acts on the REPORTINFO of the
                        // catalog the connection string selects.
                        using (var cmd = new SqlCommand("EXEC sp_rename 'REPORTINFO.REPORTNUMBER', 'REPORTNUMBERFIX', 'COLUMN';", _db))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                // Runs whether the queries succeed or throw, so the shared connection is closed
                // before any later method calls Open again.
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Returns 1 when no row exists for reportId, 0 when the row holds NULL, and the stored
        /// value otherwise. If several rows share the id, the last one read wins, because the loop
        /// overwrites number on each row.
        /// </summary>
        public int GetReportNumber(int reportId)
        {
            var number = 1;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT REPORTNUMBERFIX  FROM REPORTINFO  WHERE REPORTID = @REPORTID", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", reportId);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt32 throws InvalidCastException unless the column's values
                            // arrive as int.
                            number = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return number;
        }

        /// <summary>
        /// Works as an upsert. The UPDATE runs first, and only if it touched no row does an INSERT
        /// add one. If duplicate rows exist for an id, the UPDATE changes all of them. The two
        /// statements run separately on the same open connection.
        /// </summary>
        public void SetReportNumber(int reportId, int reportNumber)
        {
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "UPDATE REPORTINFO  SET REPORTNUMBERFIX = @REPORTNUMBERFIX WHERE REPORTID = @REPORTID ", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", reportId);
                    cmd.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);

                    // ExecuteNonQuery returns the number of affected rows, so 0 means no row with
                    // this REPORTID exists yet.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        // A second command is built because the first one's text and parameters
                        // belong to the UPDATE. Both commands run on the connection opened above.
                        using (
                            var cmdIn =
                                new SqlCommand(
                                    "INSERT INTO REPORTINFO(REPORTID, REPORTNUMBERFIX) VALUES (@REPORTID, @REPORTNUMBERFIX)",
                                    _db))
                        {
                            cmdIn.Parameters.AddWithValue("@REPORTID", reportId);
                            cmdIn.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                            cmdIn.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Lists the period's goods rows whose SALESREFUND equals isReturn, limited to rows with
        /// SALESTAG 0 and SALESCANC 0. Rows are aggregated per code, barcode, name, price, pack
        /// count and sale type, so one item sold at two prices gives two entries. When isReturn is
        /// 1, summary rows built from CASHIO records are appended.
        /// </summary>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
        {
            var list = new List<SalesGoods>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC, SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE " +
                            "FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE " +
                            "where " +
                            "s.SALESREFUND = @SALESREFUND AND " +
                            "s.SALESTAG = 0 AND " +
                            "s.SALESCANC = 0 AND " +
                            "(s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                            "GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE",
                            _db))
                {
                    // The bounds are 14-digit text ordered year, month, day, hour, minute, second.
                    // Compared as text, they sort the same way as the times they encode.
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by ordinal, so the SELECT list must keep its order.
                            // A NULL barcode or name becomes an empty string, a NULL discount
                            // becomes 0, and a NULL pack count or sale type becomes 1. Price,
                            // count and sum have no NULL check and throw on NULL.
                            list.Add(new SalesGoods
                            {
                                SalesCode = reader.GetInt32(0),
                                SalesBarc = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                ArtName = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
                                SalesPrice = reader.GetDecimal(3),
                                SalesCount = reader.GetInt32(4),
                                SalesDisc = reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                                SalesSum = reader.GetDecimal(6),
                                PackCount = reader.IsDBNull(7) ? 1 : reader.GetInt32(7),
                                SaleType = reader.IsDBNull(8) ? 1 : reader.GetInt32(8)
                            });
                        }
                    }
                }

                // Only for returns: CASHIO records with CASHIOINP 2 or 3 in the period are added
                // as extra entries named "Отдел 1" with code 0.
                if (isReturn == 1)
                {
                    // Grouping by CASHIOSUM gives one row per distinct amount. For example, three
                    // records of 50 give SUM 150 and COUNT 3, so the entry gets price 50 and count
                    // 3.
                    using (
                        var cmd =
                            new SqlCommand(
                                "SELECT SUM(c.CASHIOSUM/100), COUNT(*) FROM   CASHIO c " +
                                "WHERE " +
                                "(c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                                "GROUP BY c.CASHIOSUM",
                                _db))
                    {
                        cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));

                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The count is turned into a decimal. Discount is set to zero, and
                                // pack count and sale type are set to 1, the same defaults used
                                // above for NULL columns.
                                list.Add(new SalesGoods
                                {
                                    SalesCode = 0,
                                    SalesBarc = string.Empty,
                                    ArtName = "Отдел 1",
                                    SalesPrice = reader.GetDecimal(0) / reader.GetInt32(1),
                                    SalesCount = decimal.One * reader.GetInt32(1),
                                    SalesDisc = decimal.Zero,
                                    SalesSum = reader.GetDecimal(0),
                                    PackCount = 1,
                                    SaleType = 1
                                });
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// Returns the cashiers who appear within the period in any of the seven tables in the
        /// subquery: SALES, SESS, SESSEND, CASHIO, ZREP, WORKDAY and WORKDAYEND. UNION removes
        /// duplicate ids, so each cashier appears at most once. Cashiers missing from CASHIER, or
        /// whose CASHIERKEY is '0', are left out.
        /// </summary>
        public List<Cashier> GetCashiers(DateTime startTime, DateTime endTime)
        {
            var list = new List<Cashier>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT c.CASHIERID, c.CASHIERNAME FROM CASHIER c " +
                            "INNER JOIN (" +
                                "SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE GROUP BY CASHIERID UNION " +
                                "SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE GROUP BY CASHIERID UNION " +
                                "SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE GROUP BY CASHIERID UNION " +
                                "SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE GROUP BY CASHIERID UNION " +
                                "SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE GROUP BY CASHIERID UNION " +
                                "SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE GROUP BY CASHIERID UNION " +
                                "SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE GROUP BY CASHIERID" +
                            ") ci ON c.CASHIERID = ci.CASHIERID " +
                            "WHERE c.CASHIERKEY != '0'",
                            _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // CASHIERNAME has no NULL check, so a NULL name throws.
                            list.Add(new Cashier
                            {
                                CashierId = reader.GetInt32(0),
                                CashierName = reader.GetString(1)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }


            return list;
        }

        /// <summary>
        /// Returns sessions tied to the period in any of three ways: the session started inside it,
        /// its workday has a ZREP row timed inside it, or it has no ZREP and started no later than
        /// the period end, however early. Rows come back ordered by SESSID.
        /// </summary>
        public List<Session> GetSession(DateTime startTime, DateTime endTime)
        {
            var list = new List<Session>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand("SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
                                        "FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
                                        "WHERE " +
                                        "(s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR " +
                                        "(z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) OR " +
                                        "(z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) " +
                                        "ORDER BY s.SESSID",
                            _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsEnd and ZrepFiscNum both depend on ZREPFISCNUM. NULL gives IsEnd
                            // false and the marker "-1"; any value gives IsEnd true and that value
                            // as text. A NULL SessCashIn becomes 0.
                            list.Add(new Session
                            {
                                SessId = reader.GetInt32(0),
                                CashierId = reader.GetInt32(1),
                                SessCashIn = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                                IsEnd = !reader.IsDBNull(3),
                                ZrepFiscNum = reader.IsDBNull(3) ? "-1" : reader.GetString(3)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// Looks up one session by id and cashier, but only if it started within the period. Unlike
        /// GetSession, the ZREP time does not affect the filter. Returns null when nothing matches;
        /// if the join yields several rows, the last one read is returned.
        /// </summary>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
        {
            Session session = null;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand("SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
                                        "FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
                                        "WHERE " +
                                        "s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND " +
                                        "s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID",
                            _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessionId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            session = new Session
                            {
                                SessId = reader.GetInt32(0),
                                CashierId = reader.GetInt32(1),
                                SessCashIn = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
                                IsEnd = !reader.IsDBNull(3),
                                ZrepFiscNum = reader.IsDBNull(3) ? "-1" : reader.GetString(3)
                            };
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return session;
        }

        /// <summary>
        /// Lists one session's and one cashier's CASHIO records in the period whose CASHIOINP is 0
        /// or 1, passing that raw value into IsIn. Records with CASHIOINP 2 or 3 are read by the
        /// return queries instead.
        /// </summary>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var list = new List<CashIo>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT c.CASHIOSUM/100, c.CASHIOINP FROM   CASHIO c " +
                            "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND " +
                            "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt16 requires CASHIOINP to arrive as smallint. Count is not set
                            // here, unlike in GetReturnDepartmentSales.
                            list.Add(new CashIo
                            {
                                Sum = reader.GetDecimal(0),
                                IsIn = reader.GetInt16(1)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// Lists one session's and one cashier's SALES rows in the period that have SALESCANC 1,
        /// SALESREFUND 0, SALESTAG 0 and FRECNUM other than '0'. Each row becomes its own entry,
        /// with no grouping.
        /// </summary>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var list = new List<CancelGoods>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT " +
                            "FROM SALES s " +
                            "WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1 AND s.FRECNUM != '0' " +
                            "AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Ordinals follow the SELECT list, not the initializer: SALESTYPE is
                            // ordinal 2 and PACKCOUNT is 3. A NULL price, count or type becomes 0,
                            // and a NULL pack count becomes 1.
                            list.Add(new CancelGoods
                            {
                                SalesPrice = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0),
                                SalesCount = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                                PackCount = reader.IsDBNull(3) ? 1 : reader.GetInt32(3),
                                SalesType = reader.IsDBNull(2) ? 0 : reader.GetInt32(2)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }


            return list;
        }

        /// <summary>
        /// Counts the SALES rows that match the session, cashier, period and the given refund, tag
        /// and cancel values, skipping rows whose FRECNUM equals fRecNum. It counts rows, not
        /// distinct FRECNUM values. For a return query that is not for cancellations, it adds the
        /// same session's and cashier's CASHIO records with CASHIOINP 2 or 3. For example, 4 SALES
        /// rows plus 2 CASHIO records give 6.
        /// </summary>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            var countCheck = 0;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT COUNT(*) FROM SALES s " +
                            "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                            "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESTAG", salesTag);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    // The bool becomes 1 or 0, the values the other queries here compare SALESCANC
                    // with.
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // COUNT(*) without GROUP BY returns exactly one non-NULL row, so this
                            // assignment runs once.
                            countCheck = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
                // The same condition guards the CASHIO addition in GetSumChecks, so the return
                // count and the return sum cover the same records.
                if (isReturn == 1 && !isCancel)
                {
                    using (
                        var cmd =
                            new SqlCommand(
                                "SELECT COUNT(*) FROM   CASHIO c " +
                                "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                    {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                countCheck += reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return countCheck;
        }

        /// <summary>
        /// Totals the quantity sold by one cashier in one session during the period, skipping
        /// refunded, tagged and cancelled rows. Quantities are summed per pack count and sale type.
        /// Each group with sale type 1 adds its sum as is; any other type adds its sum divided by
        /// the pack count.
        /// </summary>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            decimal countGoods = 0;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM SALES s WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 " +
                            "AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL quantity becomes 0, and a NULL pack count or sale type
                            // becomes 1. A group with an unknown type is therefore added as type
                            // 1.
                            var salesCount = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            var packCount = reader.IsDBNull(1) ? 1 : reader.GetInt32(1);
                            var saleType = reader.IsDBNull(2) ? 1 : reader.GetInt32(2);

                            // Example: a type 1 group with SUM 3 adds 3, and a type 2 group with
                            // pack count 10 and SUM 25 adds 2.5, for a total of 5.5. The decimal
                            // cast keeps the fraction. A pack count of 0 on any type other than 1
                            // throws DivideByZeroException.
                            countGoods += saleType == 1 ? salesCount : salesCount / (decimal)packCount;
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
            return countGoods;
        }

        /// <summary>
        /// Uses the same filters and the same CASHIO addition as GetCountCheck, but adds up
        /// SALESSUM/100 instead of counting rows. SUM over no rows returns NULL, which is read as
        /// 0. For example, matching sales totalling 120.50 plus CASHIO returns of 30 give 150.50.
        /// </summary>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            decimal sumCheck = 0;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT sum(s.SALESSUM/100) FROM SALES s " +
                            "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                            "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESTAG", salesTag);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Without GROUP BY the aggregate yields a single row, so this assigns
                            // once.
                            sumCheck = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
                if (isReturn == 1 && !isCancel)
                {
                    using (
                        var cmd =
                            new SqlCommand(
                                "SELECT SUM(c.CASHIOSUM/100) FROM   CASHIO c " +
                                "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                    {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // This adds to the SALES total rather than replacing it, so both
                                // sources end up in one figure.
                                sumCheck += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return sumCheck;
        }

        /// <summary>
        /// Sums the discounts of one session and cashier in the period for the given refund and
        /// cancel values. Unlike the check queries, the tag is fixed at 0 and the FRECNUM exclusion
        /// is fixed at '0' instead of being passed in, and no CASHIO amounts are added. Returns 0
        /// when nothing matches.
        /// </summary>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
        {
            decimal sumDiscount = 0;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT sum(s.SALESDISC/100) FROM SALES s " +
                            "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND " +
                            "(s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sumDiscount = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
            return sumDiscount;
        }

        /// <summary>
        /// Sums SALESSUM/100 over rows with SALESTAG 1 whose SALESTYPE equals paymentType, for one
        /// session, cashier and period with the given refund and cancel values. The goods queries
        /// skip these tag-1 rows. No FRECNUM filter applies here. Returns 0 when nothing matches.
        /// </summary>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
        {
            decimal sumPayment = 0;
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT sum(s.SALESSUM/100) FROM SALES s " +
                            "WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND " +
                            "(s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@SALESTYPE", paymentType);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sumPayment = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
            return sumPayment;
        }

        /// <summary>
        /// Groups the period's SALES rows with SALESTAG 0 and SALESCANC 0 by refund flag and
        /// department. The department is the SALESEXTVALUE of a SALESEXT row joined on sale number,
        /// area, system and session. Results are ordered by refund flag, then department value.
        /// </summary>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var list = new List<DepartmentSale>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                            "SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, " +
                            "SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT " +
                            "FROM SALES s LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID  " +
                            "AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) " +
                            "WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                            "GROUP BY se.SALESEXTVALUE, s.SALESREFUND " +
                            "ORDER BY s.SALESREFUND, se.SALESEXTVALUE",
                            _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL department becomes "Без отдела" with id 0. Otherwise the name
                            // is "Отдел " followed by the value, and the id is the value parsed
                            // with int.Parse, which throws FormatException on non-numeric text.
                            // SALESREFUND and the count are read with GetInt32 and must arrive as
                            // int.
                            list.Add(new DepartmentSale
                            {
                                SalesRefund = reader.GetInt32(0),
                                Department = reader.IsDBNull(1) ? "Без отдела" : string.Format("Отдел {0}", reader.GetString(1)),
                                DepartmentId = reader.IsDBNull(1) ? 0 : int.Parse(reader.GetString(1)),
                                SalesSum = reader.GetDecimal(2),
                                SalesDisc = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                                SalesCount = reader.GetInt32(4)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }

            return list;
        }

        /// <summary>
        /// Sums all CASHIO records in the period with CASHIOINP 2 or 3, across every session and
        /// cashier, giving one row per CASHIOINP value, so the list has at most two entries. Each
        /// entry holds the summed amount, the CASHIOINP value in IsIn and the number of records in
        /// Count.
        /// </summary>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var list = new List<CashIo>();
            try
            {
                _db.Open();
                using (
                    var cmd =
                        new SqlCommand(
                                "SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) FROM   CASHIO c " +
                                "WHERE " +
                                "(c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                                "GROUP BY c.CASHIOINP",
                            _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            list.Add(new CashIo
                            {
                                Sum = reader.GetDecimal(0),
                                IsIn = reader.GetInt16(1),
                                Count = reader.GetInt32(2)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
            return list;
        }
    }
}

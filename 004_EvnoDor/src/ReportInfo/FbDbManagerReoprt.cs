/*
 * Reads sales, refund, cashier, session and cash-movement figures from a Firebird database for
 * reports, and keeps a per-report counter in a REPORTINFO table that the constructor creates if it
 * is absent. Every method uses the one shared connection in the same way: it opens the connection,
 * runs one or two parameterised commands, copies the rows into model objects or a running total,
 * and closes the connection in a finally block. Time ranges are passed to SQL as 14-character text
 * in yyyyMMddHHmmss form, and both ends of the range are inclusive. Several totals combine SALES
 * rows with CASHIO rows whose CASHIOINP is 2 or 3, but only when refunds that are not
 * cancellations are requested. Stored amounts are divided by 100 in SQL before they reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FirebirdSql.Data.FirebirdClient;
using QuaneRen.Globals;

namespace EvnoDor.ReportInfo
{
    /// <summary>
    /// Implements IDbManagerReoprt over one Firebird connection. Each public method is
    /// self-contained, so callers need no particular call order once the constructor has run.
    /// </summary>
    public class FbDbManagerReoprt : IDbManagerReoprt
    {
        /// <summary>
        /// Shared by every method, and each method opens and closes it. With pooling=True, Close
        /// hands the physical link back to the provider's pool. Two calls running at once on the
        /// same instance would both use this one object.
        /// </summary>
        private readonly FbConnection _fb;

        /// <summary>
        /// Builds the connection from file settings and then touches the database at once through
        /// CreateTable. A bad setting or an unreachable server therefore throws out of the
        /// constructor, not out of the first report call.
        /// </summary>
        public FbDbManagerReoprt()
        {
            // The values are read from FileSettings under the keys srvLocation, dbName, login and
            // psw and placed into the string as they are. Dialect 3 and the UNICODE_FSS character
            // set apply to every command that runs on this connection.
            var connectionString = string.Format(
                "data source={0};" +
                "initial catalog={1};" +
                "user id={2};" +
                "password={3};" +
                "dialect=3;" +
                "pooling=True;" +
                "character set=UNICODE_FSS",
                FileSettings.GetString("srvLocation"),
                FileSettings.GetString("dbName"),
                FileSettings.GetString("login"),
                FileSettings.GetString("psw"));
            _fb = new FbConnection(connectionString);
            // This must come after _fb is assigned, because CreateTable opens that connection.
            CreateTable();
        }

        /// <summary>
        /// Ensures the REPORTINFO table used by GetReportNumber and SetReportNumber exists. The
        /// finally block closes the connection even when Open or either command throws, and the
        /// exception still reaches the caller.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                // Stays false unless the catalog query returns at least one row.
                bool isExist = false;
                _fb.Open();
                // Searches only user tables (RDB$SYSTEM_FLAG = 0) for the exact upper-case name
                // REPORTINFO. A table created with a quoted mixed-case name would not match.
                using (var command =
                    new FbCommand(
                        "select RDB$RELATION_NAME from RDB$RELATIONS where (RDB$SYSTEM_FLAG = 0) AND RDB$RELATION_NAME = 'REPORTINFO' order by RDB$RELATION_NAME",
                        _fb))
                {
                    using (var reader = command.ExecuteReader())
                    {
                        // The loop body only records that a row exists; the value read is never
                        // used.
                        while (reader.Read())
                        {
                            isExist = true;
                        }
                    }
                }
                if (!isExist)
                {
                    // Both columns use the MP_ID domain, so this statement fails if that domain is
                    // not defined in the database. The table gets no primary key, which is why
                    // SetReportNumber updates first and inserts only when nothing was updated.
                    using (var command =
                        new FbCommand("CREATE TABLE REPORTINFO ( " +
                                      "REPORTID MP_ID NOT NULL, " +
                                      "REPORTNUMBER MP_ID NOT NULL)", _fb))
                    {
                        command.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // The state is checked because Open may have thrown before the connection opened.
                // Only an open connection is closed here.
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
        }

        #region Implementation of IDbManagerReoprt

        /// <summary>
        /// Returns the stored counter for reportId. It returns 1 when no row exists and 0 when the
        /// stored value is NULL. If several rows share the id, the loop keeps the value from the
        /// last row read.
        /// </summary>
        public int GetReportNumber(int reportId)
        {
            // This default is what callers receive for a report that has never been saved by
            // SetReportNumber.
            int reportNumber = 1;
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("SELECT REPORTNUMBER " +
                                      " FROM REPORTINFO " +
                                      " WHERE REPORTID = @REPORTID", _fb))
                {
                    command.Parameters.AddWithValue("@REPORTID", reportId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            reportNumber = reader.IsDBNull(0)
                                ? 0
                                : reader.GetInt32(0);
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return reportNumber;
        }

        /// <summary>
        /// Works as an upsert. It first updates every row with this REPORTID, and only when the
        /// update touched no rows does it insert a new one. For example, the first call for id 5
        /// inserts (5, n), and later calls for id 5 overwrite n.
        /// </summary>
        public void SetReportNumber(int reportId, int reportNumber)
        {
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("UPDATE REPORTINFO " +
                                      " SET REPORTNUMBER = @REPORTNUMBER" +
                                      " WHERE REPORTID = @REPORTID ", _fb))
                {
                    command.Parameters.AddWithValue("@REPORTID", reportId);
                    command.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                    var rowsAffected = command.ExecuteNonQuery();
                    // ExecuteNonQuery returns the number of rows the UPDATE changed. A value of 0
                    // is the only case that leads to an INSERT.
                    if (rowsAffected == 0)
                    {
                        using (var commandInsert =
                               new FbCommand("INSERT INTO REPORTINFO(REPORTID, REPORTNUMBER) VALUES (@REPORTID, @REPORTNUMBER)", _fb))
                        {
                            commandInsert.Parameters.AddWithValue("@REPORTID", reportId);
                            commandInsert.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                            commandInsert.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
        }

        /// <summary>
        /// Builds per-item sales lines for the period. isReturn is compared with SALESREFUND, and
        /// rows with a non-zero SALESTAG or SALESCANC are excluded. Grouping on code, price, name,
        /// barcode, pack count and type means one item sold at two prices yields two lines. When
        /// isReturn is 1, entries from CASHIO are added as extra lines.
        /// </summary>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
        {
            List<SalesGoods> salesGood = new List<SalesGoods>();
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("SELECT s.SALESCODE" +
                                      ",s.SALESBARC" +
                                      ",a.ARTNAME" +
                                      ",s.SALESPRICE/100 as SALESPRICE" +
                                      ",SUM (s.SALESCOUNT) as SALESCOUNT" +
                                      ",SUM (s.SALESDISC/100) as SALESDISC" +
                                      ", SUM (s.SALESSUM/100) as SALESSUM" +
                                      ",  s.PACKCOUNT" +
                                      ", s.SALESTYPE" + 
                                      " FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE" +
                                      " where s.SALESREFUND = @SALESREFUND" +
                                      " AND s.SALESTAG = 0" +
                                      " AND s.SALESCANC = 0" +
                                      " AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)" +
                                      " GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE", _fb))
                {
                    // Dates are sent as text such as yyyyMMddHHmmss, so the SALESTIME comparison
                    // works on values in that form. The same formatting is used throughout this
                    // class.
                    command.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@SALESREFUND", isReturn);

                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Null barcode and name become empty strings, a null discount becomes
                            // 0, and a null pack count or type becomes 1. SalesCode, price, count
                            // and sum are read without a null check, so a NULL in any of these
                            // makes the Get call throw.
                            salesGood.Add(new SalesGoods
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

                // CASHIO rows with CASHIOINP 2 or 3 count towards refunds only, which is why this
                // second query runs only for isReturn == 1.
                if (isReturn == 1)
                {
                    // Groups by CASHIOSUM, so each result row covers CASHIO entries that share one
                    // stored amount. COUNT(*) is that group's size and is at least 1.
                    using (
                        var command =
                            new FbCommand("SELECT SUM(c.CASHIOSUM/100), COUNT(*) FROM " +
                                          "  CASHIO c " +
                                          "WHERE " +
                                          "(c.CASHIOINP = 2 OR c.CASHIOINP = 3) " +
                                          "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                                          "GROUP BY c.CASHIOSUM", _fb))
                    {
                        command.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        command.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each group becomes a line with code 0, the literal label "Отдел
                                // 1" and a pack count and type of 1. The price is the group total
                                // over the count. For example, three entries each stored as 5000
                                // give a sum of 150 after the division by 100, a count of 3 and a
                                // price of 50. Because the count is at least 1, the division never
                                // has a zero divisor.
                                salesGood.Add(new SalesGoods
                                              {
                                                  SalesCode = 0,
                                                  SalesBarc = string.Empty,
                                                  ArtName = "Отдел 1",
                                                  SalesPrice = reader.GetDecimal(0)/reader.GetInt32(1),
                                                  SalesCount = reader.GetInt32(1),
                                                  SalesDisc = 0,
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return salesGood;
        }

        /// <summary>
        /// Returns each cashier with any activity in the range, except cashiers whose CASHIERKEY is
        /// '0'.
        /// </summary>
        public List<Cashier> GetCashiers(DateTime startTime, DateTime endTime)
        {
            List<Cashier> cashiers = new List<Cashier>();
            try
            {
                _fb.Open();
                // The derived table ci collects CASHIERID values from seven activity tables, each
                // filtered on its own time column. UNION removes duplicates, so the inner join
                // yields each qualifying cashier at most once, even if that cashier appears in
                // several tables.
                using (
                    var command =
                        new FbCommand("SELECT c.CASHIERID, c.CASHIERNAME" +
                                      " FROM CASHIER c" +
                                      " INNER JOIN (" +
                                      "SELECT CASHIERID" +
                                      " FROM SALES" +
                                      " WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      " UNION " +
                                      "SELECT CASHIERID" +
                                      " FROM SESS" +
                                      " WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      " UNION " +
                                      "SELECT CASHIERID" +
                                      " FROM SESSEND" +
                                      " WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      " UNION " +
                                      "SELECT CASHIERID" +
                                      " FROM CASHIO" +
                                      " WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      " UNION " +
                                      "SELECT CASHIERID" +
                                      " FROM ZREP" +
                                      " WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      " UNION " +
                                      "SELECT CASHIERID" +
                                      " FROM WORKDAY" +
                                      " WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      " UNION " +
                                      "SELECT CASHIERID" +
                                      " FROM WORKDAYEND" +
                                      " WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE" +
                                      " GROUP BY CASHIERID" +
                                      ") ci ON c.CASHIERID = ci.CASHIERID" +
                                      " WHERE c.CASHIERKEY != '0'", _fb))
                {
                    // The same two named parameters fill every @STARTDATE and @ENDDATE in the
                    // seven branches of the union.
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // CashierName is read without a null check, so a NULL name throws
                            // here.
                            cashiers.Add(new Cashier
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return cashiers;
        }

        /// <summary>
        /// Returns sessions ordered by SESSID, together with the fiscal number of the Z report for
        /// each session's workday, if one exists.
        /// </summary>
        public List<Session> GetSession(DateTime startTime, DateTime endTime)
        {
            List<Session> sessions = new List<Session>();
            try
            {
                _fb.Open();
                // A session qualifies in any of three cases: it started in the range, its
                // workday's Z report falls in the range, or it has no Z report yet and started on
                // or before the end. The third case brings in sessions that began before the range
                // and are still open. The left join gives one row for each ZREP row matching the
                // workday.
                using (
                    var command =
                        new FbCommand("SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM" +
                                      " FROM SESS s" +
                                      " LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID" +
                                      " WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE)" +
                                      " OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE)" +
                                      " OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE)" +
                                      " ORDER BY s.SESSID", _fb))
                {
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsEnd and ZrepFiscNum both depend on column 3. A session with no Z
                            // report gets IsEnd = false and the text "-1". A null SESSCASHIN
                            // becomes 0.
                            sessions.Add(new Session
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return sessions;
        }

        /// <summary>
        /// Looks up one session by id and cashier, and only if it started within the range. It
        /// returns null when no row matches. If the Z report join yields several rows, the last row
        /// read wins.
        /// </summary>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
        {
            // Stays null when the query returns no rows, so callers must check for null.
            Session session = null;
            try
            {
                _fb.Open();
                using (var command =
                       new FbCommand("SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM" +
                                     " FROM SESS s" +
                                     " LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID" +
                                     " WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE" +
                                     " AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID", _fb))
                {
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@SESSID", sessionId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Uses the same mapping as GetSession, so IsEnd and ZrepFiscNum follow
                            // the same rules for a missing Z report.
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return session;
        }

        /// <summary>
        /// Lists the cash entries of one session and cashier that have CASHIOINP 0 or 1, that is,
        /// the codes that are not counted with refunds elsewhere in this class.
        /// </summary>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            List<CashIo> cashIo = new List<CashIo>();
            try
            {
                _fb.Open();
                // No null check is made on CASHIOSUM, so a NULL sum would make GetDecimal throw
                // while mapping.
                using (
                    var command =
                        new FbCommand("SELECT c.CASHIOSUM/100, c.CASHIOINP FROM " +
                                      "  CASHIO c " +
                                      "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID " +
                                      "AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) " +
                                      "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _fb))
                {
                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsIn receives the raw CASHIOINP code, 0 or 1, read as a 16-bit
                            // integer. The column must map to a type that GetInt16 accepts.
                            cashIo.Add(new CashIo
                                       {
                                           Sum =  reader.GetDecimal(0),
                                           IsIn = reader.GetInt16(1)
                                       });
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return cashIo;
        }

        /// <summary>
        /// Returns the cancelled lines of one session and cashier, meaning rows with SALESCANC = 1
        /// that are not refunds and have SALESTAG 0. Rows whose FRECNUM is '0' are left out.
        /// </summary>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            List<CancelGoods> cancelGoods = new List<CancelGoods>();
            try
            {
                _fb.Open();
                // Unlike GetSalesGoods, these rows are not grouped, so each cancelled SALES row
                // becomes its own entry.
                using (
                    var command =
                        new FbCommand("SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT FROM " +
                                      "SALES s " +
                                      "WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1 " +
                                      "AND s.FRECNUM != '0' " +
                                      "AND s.CASHIERID = @CASHIERID " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _fb))
                {
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Columns are read by position, so pack count comes from column 3 and
                            // type from column 2. A null type becomes 0 here, whereas
                            // GetSalesGoods and GetCountGoods default it to 1.
                            cancelGoods.Add(new CancelGoods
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return cancelGoods;
        }

        /// <summary>
        /// Counts SALES rows, not distinct receipts, that match the refund flag, tag, cancel flag,
        /// session, cashier and range, and whose FRECNUM differs from fRecNum. For refunds that are
        /// not cancellations, it adds the number of CASHIO entries with code 2 or 3 in the same
        /// session and range.
        /// </summary>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            int countCheck = 0;
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("SELECT COUNT(*) FROM " +
                                      "SALES s " +
                                      "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID " +
                                      "AND s.CASHIERID = @CASHIERID " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                      "AND FRECNUM != @FRECNUM", _fb))
                {
                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    command.Parameters.AddWithValue("@SALESTAG", salesTag);
                    command.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    // The bool is sent as 1 or 0 to match the numeric SALESCANC column.
                    command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    // The caller chooses which FRECNUM value to exclude. GetSumChecks takes the
                    // same argument, so the two methods select the same rows when given the same
                    // inputs.
                    command.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // COUNT(*) without GROUP BY returns exactly one row, even when nothing
                            // matches, in which case the value is 0.
                            countCheck = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }

                // This condition mirrors the one in GetSumChecks, so the added count and the added
                // sum come from the same CASHIO rows.
                if (isReturn == 1 && !isCancel)
                {
                    using (
                        var command =
                            new FbCommand("SELECT COUNT(*) FROM " +
                                          " CASHIO c " +
                                          "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID " +
                                          "AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) " +
                                          "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _fb))
                    {
                        command.Parameters.AddWithValue("@SESSID", sessId);
                        command.Parameters.AddWithValue("@CASHIERID", cashierId);
                        command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The result is added to the SALES count rather than replacing it.
                                // For example, 4 refund rows plus 2 CASHIO entries return 6.
                                countCheck = countCheck + (reader.IsDBNull(0) ? 0 : reader.GetInt32(0));
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return countCheck;
        }

        /// <summary>
        /// Totals the goods sold in one session for a cashier, counting only sales that are not
        /// refunds, not cancelled and have tag 0. Rows of SALESTYPE 1 add their count as it is, and
        /// all other types add the count divided by the pack count.
        /// </summary>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            decimal countGoods = 0;
            try
            {
                _fb.Open();
                // Grouping by pack count and type lets the division happen once per group rather
                // than once per row.
                using (
                    var command =
                        new FbCommand("SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM " +
                                      "SALES s " +
                                      "WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)" +
                                      " GROUP BY s.PACKCOUNT, s.SALESTYPE", _fb))
                {
                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SUM over a group of non-null counts is not null, but a group made up
                            // only of null counts gives NULL, which becomes 0 here.
                            var salesCount = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            var packCount = reader.IsDBNull(1) ? 1 : reader.GetInt32(1);
                            var salesType = reader.IsDBNull(2) ? 1 : reader.GetInt32(2);
                            if (salesType == 1)
                            {
                                countGoods += salesCount;
                            }
                            else
                            {
                                // The cast to decimal keeps the fraction. For example, 6 units
                                // with a pack count of 4 add 1.5, where integer division would add
                                // 1.
                                countGoods += ((decimal)salesCount)/packCount;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return countGoods;
        }

        /// <summary>
        /// Sums SALESSUM/100 over the same rows that GetCountCheck counts, and for refunds that are
        /// not cancellations it adds the CASHIO totals for codes 2 and 3. Despite its name, the
        /// countGoods variable holds a money total here.
        /// </summary>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            decimal countGoods = 0;
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("SELECT sum(s.SALESSUM/100) FROM " +
                                      "SALES s " +
                                      "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID " +
                                      "AND s.CASHIERID = @CASHIERID " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                      "AND FRECNUM != @FRECNUM", _fb))
                {
                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    command.Parameters.AddWithValue("@SALESTAG", salesTag);
                    command.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SUM returns one row, and its value is NULL when no rows match, which
                            // is mapped to 0.
                            countGoods = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }

                // This adds, rather than replaces, so the result is the SALES total plus the
                // CASHIO total for the session. Either part may be 0.
                if (isReturn == 1 && !isCancel)
                {
                    using (
                        var command =
                            new FbCommand("SELECT SUM(c.CASHIOSUM/100) FROM " +
                                          " CASHIO c " +
                                          "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID " +
                                          "AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) " +
                                          "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _fb))
                    {
                        command.Parameters.AddWithValue("@SESSID", sessId);
                        command.Parameters.AddWithValue("@CASHIERID", cashierId);
                        command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                countGoods = countGoods + (reader.IsDBNull(0) ? 0 : reader.GetDecimal(0));
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return countGoods;
        }

        /// <summary>
        /// Sums SALESDISC/100 for one session and cashier. SALESTAG is fixed at 0 and rows with
        /// FRECNUM '0' are always excluded, unlike the caller-supplied filter in GetSumChecks.
        /// </summary>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
        {
            decimal discount = 0;
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("SELECT sum(s.SALESDISC/100) FROM " +
                                      "SALES s " +
                                      "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID " +
                                      "AND s.CASHIERID = @CASHIERID " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                      "AND s.FRECNUM != '0'", _fb))
                {
                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    command.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // When no rows match, SUM yields NULL, which is returned as 0.
                            discount = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return discount;
        }

        /// <summary>
        /// Sums SALESSUM/100 over rows with SALESTAG = 1, matching SALESTYPE against paymentType.
        /// So in tag-1 rows the type column is what is compared with the payment type. Unlike the
        /// check totals, this method applies no FRECNUM filter.
        /// </summary>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
        {
            decimal payment = 0;
            try
            {
                _fb.Open();
                using (
                    var command =
                        new FbCommand("SELECT sum(s.SALESSUM/100) FROM " +
                                      "SALES s " +
                                      "WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID " +
                                      "AND s.CASHIERID = @CASHIERID " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _fb))
                {

                    command.Parameters.AddWithValue("@SESSID", sessId);
                    command.Parameters.AddWithValue("@CASHIERID", cashierId);
                    command.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    // paymentType is compared directly with SALESTYPE, so callers pass the value
                    // as it is stored in that column.
                    command.Parameters.AddWithValue("@SALESTYPE", paymentType);
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            payment = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return payment;
        }

        /// <summary>
        /// Totals sales per department and refund flag over the whole range, for all sessions and
        /// cashiers, excluding rows with a non-zero tag or that are cancelled. The rows come back
        /// ordered by refund flag and then department value.
        /// </summary>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
        {

            List<DepartmentSale> departmentSales = new List<DepartmentSale>();
            try
            {
                _fb.Open();
                // The department value comes from the SALESEXT row with key 37 that matches the
                // sale on all four key columns. Because that filter is in the ON clause, a sale
                // without such a row is still kept with a NULL department. The sums are divided by
                // 100 after summing. The count adds SALESCOUNT for type 1 and 1 per row otherwise,
                // so a type-1 row of 3 plus one other row gives 4.
                using (
                    var command =
                        new FbCommand("SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT FROM " +
                                      "SALES s " +
                                      "LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM " +
                                      "AND s.SAREAID = se.SAREAID " +
                                      "AND s.SYSTEMID = se.SYSTEMID " +
                                      "AND s.SESSID = se.SESSID  " +
                                      "AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) " +
                                      "WHERE s.SALESTAG = 0 " +
                                      "AND s.SALESCANC = 0 " +
                                      "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                      "GROUP BY se.SALESEXTVALUE, s.SALESREFUND " +
                                      "ORDER BY s.SALESREFUND, se.SALESEXTVALUE", _fb))
                {
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL department becomes the label "Без отдела" with id 0.
                            // Otherwise the label is "Отдел " followed by the stored text, and the
                            // id is that text parsed with int.Parse, which throws FormatException
                            // if the text is not a whole number.
                            departmentSales.Add(new DepartmentSale
                                                {
                                                    SalesRefund = reader.GetInt32(0),
                                                    Department = reader.IsDBNull(1) ? "Без отдела" : String.Format("Отдел {0}", reader.GetString(1)),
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return departmentSales;
        }

        /// <summary>
        /// Totals the CASHIO entries with code 2 or 3 in the range, one result per code, across all
        /// sessions and cashiers. The list therefore holds at most two items, and it is empty when
        /// no such entries exist.
        /// </summary>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
        {
            List<CashIo> cashIo = new List<CashIo>();
            try
            {
                _fb.Open();
                // Grouping by CASHIOINP gives, for each code, the total of its amounts, each
                // divided by 100, and the number of entries.
                using (
                    var command =
                        new FbCommand("SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) FROM " +
                                      "  CASHIO c " +
                                      "WHERE " +
                                      "(c.CASHIOINP = 2 OR c.CASHIOINP = 3) " +
                                      "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                                      "GROUP BY c.CASHIOINP", _fb))
                {
                    command.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    command.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsIn carries the code, 2 or 3, and Count the number of entries. The
                            // sum is read without a null check, so an all-NULL group would throw.
                            cashIo.Add(new CashIo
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return cashIo;
        }

        #endregion
    }
}

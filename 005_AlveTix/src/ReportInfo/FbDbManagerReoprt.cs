/*
 * Reads cash-register report data from a Firebird database and keeps two small tables of its own,
 * REPORTINFO and ORDERCANCELINFO. The constructor builds one connection from file settings and
 * makes sure both tables exist, so creating an instance already talks to the database. Every
 * public method uses that single shared connection the same way: open it, run one or two
 * parameterized commands, map reader rows into result objects, and close it in a finally block
 * even when a command throws. Time windows go to SQL as 14-character strings in yyyyMMddHHmmss
 * format and are compared inclusively at both ends. Amount columns are divided by 100 inside the
 * SQL.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;

namespace AlveTix.ReportInfo
{
    /// <summary>
    /// Firebird implementation of IDbManagerReoprt. Because every method opens and closes the same
    /// FbConnection, calls on one instance must not overlap; opening a connection that is already
    /// open throws.
    /// </summary>
    public class FbDbManagerReoprt : IDbManagerReoprt
    {
        /// <summary>
        /// The one connection shared by all methods. It stays closed between calls; each method
        /// opens it and closes it again in its finally block.
        /// </summary>
        private readonly FbConnection _fb;
        /// <summary>
        /// Building an instance connects to the database at once through CreateTable, so it throws
        /// if the server or credentials are wrong.
        /// </summary>
        public FbDbManagerReoprt()
        {
            // Reads the server, database, login and password from QuaneRen.Globals.FileSettings.
            // With pooling=True, the repeated Open/Close pairs in every method reuse a pooled
            // physical connection instead of reconnecting each time.
            var connectStr = string.Format(
                "data source={0};initial catalog={1};user id={2};password={3};dialect=3;pooling=True;character set=UNICODE_FSS",
                QuaneRen.Globals.FileSettings.GetString("srvLocation"),
                QuaneRen.Globals.FileSettings.GetString("dbName"),
                QuaneRen.Globals.FileSettings.GetString("login"),
                QuaneRen.Globals.FileSettings.GetString("psw"));
            // The connection is only configured here; nothing opens it until CreateTable runs on
            // the next line.
            _fb = new FbConnection(connectStr);
            // Must run after _fb is assigned, because it opens that field.
            CreateTable();
        }

        /// <summary>
        /// Creates REPORTINFO and ORDERCANCELINFO when they are missing and leaves existing tables
        /// untouched, so repeated construction is harmless. The checks and creates run in a fixed
        /// order on one open connection.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                // Becomes true only when the system catalog returns a row for the table name.
                var flagSystemTable = false;
                // If Open throws, the finally block still runs; it sees a closed state and skips
                // Close.
                _fb.Open();
                // RDB$RELATIONS is Firebird's catalog of tables. RDB$SYSTEM_FLAG = 0 limits the
                // lookup to user tables, and names are matched in the upper case Firebird stores
                // for unquoted identifiers.
                using (var cmdSystemTable =
                    new FbCommand(
                        "select RDB$RELATION_NAME from RDB$RELATIONS where (RDB$SYSTEM_FLAG = 0) AND RDB$RELATION_NAME = 'REPORTINFO' order by RDB$RELATION_NAME",
                        _fb))
                using (var systemTable = cmdSystemTable.ExecuteReader())
                {
                    // Any returned row means the table exists; the loop only drains the reader so
                    // the command finishes before the next one runs.
                    while (systemTable.Read())
                    {
                        flagSystemTable = true;
                    }
                }

                // The column types MP_ID and MP_NAME are domains, so they must already exist in
                // the database or this CREATE fails and the exception leaves the constructor.
                if (!flagSystemTable)
                {
                    using (var cmdCreate =
                        new FbCommand(
                            "CREATE TABLE REPORTINFO ( REPORTID MP_ID NOT NULL, REPORTNUMBER MP_ID NOT NULL)",
                            _fb))
                    {
                        cmdCreate.ExecuteNonQuery();
                    }
                }

                // Reset so the second check does not inherit the result of the REPORTINFO lookup;
                // without this, ORDERCANCELINFO would never be created once REPORTINFO existed.
                flagSystemTable = false;

                // Same catalog lookup as above, this time for ORDERCANCELINFO.
                using (var cmdSystemTable =
                    new FbCommand(
                        "select RDB$RELATION_NAME from RDB$RELATIONS where (RDB$SYSTEM_FLAG = 0) AND RDB$RELATION_NAME = 'ORDERCANCELINFO' order by RDB$RELATION_NAME",
                        _fb))
                using (var systemTable = cmdSystemTable.ExecuteReader())
                {
                    while (systemTable.Read())
                    {
                        flagSystemTable = true;
                    }
                }

                // Creates the table used by SetOrderCancel, GetCancelOrders and DeleteCancelOrder.
                if (!flagSystemTable)
                {
                    using (var cmdCreate =
                        new FbCommand(
                            "CREATE TABLE ORDERCANCELINFO (ID MP_ID NOT NULL, AMOUNT MP_ID NOT NULL, NUM MP_NAME NOT NULL, TAB MP_NAME NOT NULL, PLACE MP_NAME NOT NULL)",
                            _fb))
                    {
                        cmdCreate.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // Runs on success and on exception alike, so the shared connection is never left
                // open.
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
        }

        /// <summary>
        /// Returns the stored number for a report type, or a default when no row exists. The enum
        /// value is cast to int and used as REPORTID.
        /// </summary>
        public int GetReportNumber(ReportType report)
        {
            // Default when REPORTINFO has no row: 1 for enum values below 100 and 0 otherwise. For
            // example, a type with value 5 and no row returns 1, while one with value 150 returns
            // 0.
            var rep = (int)report < 100 ? 1 : 0;
            try
            {
                _fb.Open();
                using (var cmd =
                       new FbCommand("SELECT REPORTNUMBER " +
                                     " FROM REPORTINFO " +
                                     " WHERE REPORTID = @REPORTID", _fb))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", (int)report);
                    using (var reader = cmd.ExecuteReader())
                    {
                        // A row overwrites the default; a NULL REPORTNUMBER yields 0, not the
                        // default. If several rows share the id, the last one read wins.
                        while (reader.Read())
                        {
                            rep = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
            return rep;
        }

        /// <summary>
        /// Upsert for REPORTINFO: it tries an UPDATE first and inserts only when no row was
        /// updated. SetReportNumber followed by GetReportNumber for the same type returns the value
        /// just written.
        /// </summary>
        public void SetReportNumber(ReportType report, int reportNumber)
        {
            try
            {
                _fb.Open();
                using (var cmdUpdate = new FbCommand("UPDATE REPORTINFO " +
                                              " SET REPORTNUMBER = @REPORTNUMBER" +
                                              " WHERE REPORTID = @REPORTID ", _fb))
                {
                    cmdUpdate.Parameters.AddWithValue("@REPORTID", (int)report);
                    cmdUpdate.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                    // ExecuteNonQuery returns the affected row count; 0 means no row has this
                    // REPORTID yet.
                    if (cmdUpdate.ExecuteNonQuery() == 0)
                    {
                        // A separate command is needed because the update command's parameters
                        // belong to that command; both get the same two values.
                        using (var cmdInsert = new FbCommand("INSERT INTO REPORTINFO(REPORTID, REPORTNUMBER) " +
                            "VALUES (@REPORTID, @REPORTNUMBER)", _fb))
                        {
                            cmdInsert.Parameters.AddWithValue("@REPORTID", (int)report);
                            cmdInsert.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                            cmdInsert.ExecuteNonQuery();
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
        }

        /// <summary>
        /// Appends one cancelled-order record. The next ID is computed in code from the current
        /// maximum, not taken from a generator.
        /// </summary>
        public void SetOrderCancel(OrderCancel order)
        {
            try
            {
                _fb.Open();
                // Starting value used when the MAX query yields no row.
                var id = 1;
                using (var cmdGetMaxId = new FbCommand("SELECT MAX(ID) " +
                               " FROM ORDERCANCELINFO", _fb))
                using (var reader = cmdGetMaxId.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // MAX over an empty table returns NULL, which gives ID 1. Otherwise the ID
                        // is one above the largest, so a table whose highest ID is 7 gets 8.
                        id = reader.IsDBNull(0) ? 1 : reader.GetInt32(0) + 1;
                    }
                }
                // The order's Sum is written to AMOUNT, and Number, Tab and Place are written to
                // NUM, TAB and PLACE. These are the same columns GetCancelOrders reads back.
                using (var cmdInsert = new FbCommand("INSERT INTO ORDERCANCELINFO(ID, AMOUNT, NUM, TAB, PLACE) VALUES (@ID, @AMOUNT, @NUM, @TAB, @PLACE)", _fb))
                {
                    cmdInsert.Parameters.AddWithValue("@ID", id);
                    cmdInsert.Parameters.AddWithValue("@AMOUNT", order.Sum);
                    cmdInsert.Parameters.AddWithValue("@NUM", order.Number);
                    cmdInsert.Parameters.AddWithValue("@TAB", order.Tab);
                    cmdInsert.Parameters.AddWithValue("@PLACE", order.Place);
                    cmdInsert.ExecuteNonQuery();
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
        }

        /// <summary>
        /// Returns every row of ORDERCANCELINFO in whatever order the database yields, with no
        /// filter. An empty table gives an empty list.
        /// </summary>
        public List<OrderCancel> GetCancelOrders()
        {
            try
            {
                // Created inside try, so on an exception nothing is returned and the connection is
                // still closed by finally.
                var orders = new List<OrderCancel>();
                _fb.Open();

                using (var cmdGetMaxId = new FbCommand("SELECT ID, AMOUNT, NUM, TAB, PLACE " +
                               " FROM ORDERCANCELINFO", _fb))
                using (var reader = cmdGetMaxId.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var order = new OrderCancel();
                        // The columns are read by position in the order of the SELECT list. The
                        // table defines all five as NOT NULL, so there is no IsDBNull check here.
                        order.Id = reader.GetInt32(0);
                        order.Sum = reader.GetInt32(1);
                        order.Number = reader.GetString(2);
                        order.Tab = reader.GetString(3);
                        order.Place = reader.GetString(4);
                        orders.Add(order);
                    }
                }
                // Returning from inside try still runs the finally block before the caller gets
                // the list.
                return orders;
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
        }

        /// <summary>
        /// Removes the cancelled-order record with this ID. An ID that does not exist deletes
        /// nothing and raises no error.
        /// </summary>
        public void DeleteCancelOrder(int id)
        {
            try
            {
                _fb.Open();
                using (var cmdDelete = new FbCommand("DELETE FROM ORDERCANCELINFO WHERE ID = @ID", _fb))
                {
                    cmdDelete.Parameters.AddWithValue("@ID", id);
                    cmdDelete.ExecuteNonQuery();
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
        }

        /// <summary>
        /// Builds the goods report for a period. isReturn is compared to SALESREFUND to pick sales
        /// or refunds. When isReturn is 1, extra rows built from CASHIO entries are appended.
        /// </summary>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
        {
            var salesGoodses=new List<SalesGoods>();
            try
            {
                _fb.Open();
                // Sales rows with SALESTAG = 0 and SALESCANC = 0 are grouped by code, barcode,
                // name, unit price, pack count and type, so each distinct combination becomes one
                // line with summed count, discount and total. The LEFT OUTER JOIN keeps sales
                // whose code has no ART row, and gives those a NULL name.
                using (var cmdSales =
                    new FbCommand(
                        "SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC, SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE",
                        _fb))
                {
                    // Both bounds are formatted identically so that the string comparison against
                    // SALESTIME orders the same way as time.
                    cmdSales.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmdSales.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    cmdSales.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Nullable columns get fallbacks: an empty string for barcode and
                            // name, zero for discount, and 1 for pack count and sale type. Code,
                            // price, count and sum are read without a NULL check.
                            salesGoodses.Add(new SalesGoods
                            {
                                SalesCode = reader.GetInt32(0),
                                SalesBarc = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                ArtName = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
                                SalesPrice = reader.GetDecimal(3),
                                SalesCount = reader.GetInt32(4),
                                SalesDisc = reader.IsDBNull(5) ? decimal.Zero : reader.GetDecimal(5),
                                SalesSum = reader.GetDecimal(6),
                                PackCount = reader.IsDBNull(7) ? 1 : reader.GetInt32(7),
                                SaleType = reader.IsDBNull(8) ? 1 : reader.GetInt32(8)
                            });
                        }
                    }
                }

                // These CASHIO entries are counted as refunds only in the refund variant of the
                // report.
                if (isReturn == 1)
                {
                    // CASHIO rows whose CASHIOINP is 2 or 3 are grouped by their amount, so each
                    // distinct amount gives one row with the scaled total and how many entries had
                    // that amount.
                    using (var cmdReturnFree =
                        new FbCommand(
                            "SELECT SUM(c.CASHIOSUM/100), COUNT(*) FROM " +
                            "  CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOSUM",
                            _fb))
                    {
                        cmdReturnFree.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        cmdReturnFree.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));

                        using (var readerReturnFree = cmdReturnFree.ExecuteReader())
                        {
                            while (readerReturnFree.Read())
                            {
                                // Each group becomes a pseudo item with code 0 and the fixed name
                                // "Отдел 1". Its unit price is the group total divided by the
                                // group count; for example, three entries of 50 each give a sum of
                                // 150, a count of 3 and a price of 50.
                                salesGoodses.Add(new SalesGoods
                                {
                                    SalesCode = 0,
                                    SalesBarc = string.Empty,
                                    ArtName = "Отдел 1",
                                    SalesPrice = readerReturnFree.GetDecimal(0) / readerReturnFree.GetInt32(1),
                                    SalesCount = readerReturnFree.GetInt32(1),
                                    SalesDisc = decimal.Zero,
                                    SalesSum = readerReturnFree.GetDecimal(0),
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
                    _fb.Close();
            }
            return salesGoodses;
        }

        /// <summary>
        /// Lists cashiers who appear in any of seven activity tables within the period. Cashiers
        /// whose CASHIERKEY is '0' are excluded.
        /// </summary>
        public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate)
        {
            var cashiers=new List<Cashier>();
            try
            {
                _fb.Open();
                // UNION removes duplicates, so a cashier active in several tables appears once.
                // The INNER JOIN drops IDs that have no CASHIER row.
                using (var cmdSales =
                    new FbCommand(
                        "SELECT c.CASHIERID, c.CASHIERNAME " +
                        "FROM CASHIER c INNER JOIN " +
                        "(SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE GROUP BY CASHIERID " +
                        "UNION SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE GROUP BY CASHIERID " +
                        "UNION SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE GROUP BY CASHIERID " +
                        "UNION SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE GROUP BY CASHIERID " +
                        "UNION SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE GROUP BY CASHIERID " +
                        "UNION SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE GROUP BY CASHIERID " +
                        "UNION SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE GROUP BY CASHIERID) ci " +
                        "ON c.CASHIERID = ci.CASHIERID " +
                        "WHERE c.CASHIERKEY != '0'",
                        _fb))
                {
                    // The same two parameters are reused in every branch of the union; each table
                    // is filtered on its own time column.
                    cmdSales.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmdSales.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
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
                    _fb.Close();
            }
            return cashiers;
        }

        /// <summary>
        /// Returns sessions relevant to a period, ordered by SESSID. A session qualifies if it
        /// started in the window, if its workday's Z report falls in the window, or if its workday
        /// has no Z report and it started before the window ends.
        /// </summary>
        public List<Session> GetSession(DateTime startTime, DateTime endTime)
        {
            var sessions=new List<Session>();
            try
            {
                _fb.Open();

                // The join is on WORKDAYID, so a workday with several ZREP rows repeats the
                // session once per report. The third condition keeps still-open sessions that
                // began before the period.
                using (var selectSess =
                    new FbCommand(
                        "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s " +
                        "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE " +
                        "(s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR " +
                        "(z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) OR " +
                        "(z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) ORDER BY s.SESSID",
                        _fb))
                {
                    selectSess.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    selectSess.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = selectSess.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsEnd and ZrepFiscNum both come from column 3. A NULL fiscal number,
                            // whether from a missing Z report or a NULL value, gives IsEnd false
                            // and ZrepFiscNum "-1".
                            sessions.Add(new Session
                            {
                                SessId = reader.GetInt32(0),
                                CashierId = reader.GetInt32(1),
                                SessCashIn = reader.IsDBNull(2) ? decimal.Zero : reader.GetDecimal(2),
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
                    _fb.Close();
            }
                return sessions;
        }

        /// <summary>
        /// Looks up one session by ID and cashier whose start lies in the window. Returns null when
        /// nothing matches.
        /// </summary>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
        {
            Session session = null;
            try
            {
                _fb.Open();

                using (var selectSess =
                    new FbCommand(
                        "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s " +
                        "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID",
                        _fb))
                {
                    selectSess.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    selectSess.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    selectSess.Parameters.AddWithValue("@SESSID", sessionId);
                    selectSess.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = selectSess.ExecuteReader())
                    {
                        // Because of the ZREP join more than one row can come back; each row
                        // replaces the previous one, so the last row read is returned.
                        while (reader.Read())
                        {
                            session = new Session
                            {
                                SessId = reader.GetInt32(0),
                                CashierId = reader.GetInt32(1),
                                SessCashIn = reader.IsDBNull(2) ? decimal.Zero : reader.GetDecimal(2),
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
                    _fb.Close();
            }
            return session;
        }

        /// <summary>
        /// Returns the scaled amounts of CASHIO entries for one session and cashier in the window,
        /// limited to CASHIOINP 0 or 1. IsIn holds the raw CASHIOINP value.
        /// </summary>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            //КВИТАНЦИИ
            var cashIos=new List<CashIo>();
            try
            {
                _fb.Open();
                using (var commCashIo =
                    new FbCommand("SELECT c.CASHIOSUM/100, c.CASHIOINP FROM " +
                                    "  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
                        _fb))
                {
                    commCashIo.Parameters.AddWithValue("@SESSID", sessId);
                    commCashIo.Parameters.AddWithValue("@CASHIERID", cashierId);
                    commCashIo.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    commCashIo.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = commCashIo.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // GetInt16 assumes CASHIOINP is a small integer column; the same read
                            // is used in GetReturnDepartmentSales.
                            cashIos.Add(new CashIo {Sum = reader.GetDecimal(0), IsIn = reader.GetInt16(1)});
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
            return cashIos;
        }

        /// <summary>
        /// Returns the individual cancelled sale lines of one session and cashier. It selects
        /// non-refund rows with SALESTAG = 0 and SALESCANC = 1 whose FRECNUM is not '0'.
        /// </summary>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            //ОТМЕНЫ
            var cancelGoodses=new List<CancelGoods>();
            try
            {
                _fb.Open();
                using (var commCancel =
                    new FbCommand("SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT FROM SALES s" +
                                  " WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1" +
                                  " AND s.FRECNUM != '0' AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _fb))
                {
                    commCancel.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    commCancel.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    commCancel.Parameters.AddWithValue("@SESSID", sessId);
                    commCancel.Parameters.AddWithValue("@CASHIERID", cashierId);

                    using (var reader = commCancel.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // NULL fallbacks: price 0, count 0, pack count 1 and type 0. The type
                            // default differs from the 1 used for SaleType in GetSalesGoods.
                            cancelGoodses.Add(new CancelGoods
                            {
                                SalesPrice = reader.IsDBNull(0) ? decimal.Zero : reader.GetDecimal(0),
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
                    _fb.Close();
            }
            
            return cancelGoodses;
        }

        /// <summary>
        /// Counts SALES rows that match all the flags for one session and cashier in the window and
        /// whose FRECNUM differs from fRecNum. For non-cancelled refunds it also adds the matching
        /// CASHIO entries.
        /// </summary>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag,
            DateTime startTime, DateTime endTime, string fRecNum)
        {
            //КОЛИЧЕСТВО ЧЕКОВ
            int count=0;
            
            try
            {
                _fb.Open();

                // Under SQL rules a row with NULL FRECNUM fails the != test and is not counted.
                using (var selectCount =
                    new FbCommand(
                        "SELECT COUNT(*) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG" +
                        " AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM", _fb))
                {
                    selectCount.Parameters.AddWithValue("@SESSID", sessId);
                    selectCount.Parameters.AddWithValue("@CASHIERID", cashierId);
                    selectCount.Parameters.AddWithValue("@SALESTAG", salesTag);
                    selectCount.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    // The bool is mapped to the 0/1 stored in SALESCANC.
                    selectCount.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    selectCount.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    selectCount.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    selectCount.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (var reader = selectCount.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // COUNT(*) always returns exactly one row, so this assignment runs
                            // once.
                            count = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
                // The CASHIO entries with CASHIOINP 2 or 3 count as refund receipts only when
                // refunds are requested and cancellations are not. For example, 4 matching SALES
                // rows plus 2 such entries give 6.
                if (isReturn == 1 && !isCancel)
                {
                    using (var commReturnCheck =
                        new FbCommand(
                            "SELECT COUNT(*) FROM " +
                            " CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
                            _fb))
                    {
                        commReturnCheck.Parameters.AddWithValue("@SESSID", sessId);
                        commReturnCheck.Parameters.AddWithValue("@CASHIERID", cashierId);
                        commReturnCheck.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        commReturnCheck.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = commReturnCheck.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Added to the SALES count, not assigned, so both sources make up
                                // the total.
                                count += reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            }
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }

            return count;
        }

        /// <summary>
        /// Totals the item quantities sold in one session by one cashier, using non-refund,
        /// non-tagged, non-cancelled rows. Rows are grouped by pack count and sale type so each
        /// group's sum can be converted once.
        /// </summary>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            //КОЛИЧЕСТВО ТОВАРОВ
            decimal countCheck = 0;
            try
            {
                _fb.Open();

                using (var commGood =
                    new FbCommand(
                        "SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM SALES s WHERE" +
                        " s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND" +
                        " s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE",
                        _fb))
                {
                    commGood.Parameters.AddWithValue("@SESSID", sessId);
                    commGood.Parameters.AddWithValue("@CASHIERID", cashierId);
                    commGood.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    commGood.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = commGood.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Values are widened to decimal so the division below keeps fractions.
                            // A NULL pack count becomes 1, which leaves the count unchanged.
                            decimal salesCount = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            decimal packCount = reader.IsDBNull(1) ? 1 : reader.GetInt32(1);
                            var salesType = reader.IsDBNull(2) ? 1 : reader.GetInt32(2);
                            // A sale type of 1 adds the raw count. Any other type adds the count
                            // divided by the pack size, so 6 units with pack count 4 add 1.5. A
                            // stored pack count of 0 makes the decimal division throw.
                            countCheck += salesType == 1 ? salesCount : salesCount/packCount;
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }

            return countCheck;
        }

        /// <summary>
        /// Mirrors GetCountCheck but sums SALESSUM instead of counting rows. The filters, the
        /// fRecNum exclusion and the refund extra are the same.
        /// </summary>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag,
            DateTime startTime, DateTime endTime, string fRecNum)
        {
            //СУММА ПО ЧЕКАМ
            decimal sumCheck=0;
            try
            {
                _fb.Open();
                using (var commSum =
                    new FbCommand("SELECT sum(s.SALESSUM/100) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG" +
                                  " AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM",
                        _fb))
                {
                    commSum.Parameters.AddWithValue("@SESSID", sessId);
                    commSum.Parameters.AddWithValue("@CASHIERID", cashierId);
                    commSum.Parameters.AddWithValue("@SALESTAG", salesTag);
                    commSum.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    commSum.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    commSum.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    commSum.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    commSum.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (var reader = commSum.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SUM over no rows returns one row holding NULL, which becomes zero
                            // here.
                            sumCheck = reader.IsDBNull(0) ? decimal.Zero : reader.GetDecimal(0);
                        }
                    }
                }
                // For non-cancelled refunds, the CASHIO amounts with CASHIOINP 2 or 3 are added on
                // top of the SALES total.
                if (isReturn == 1 && !isCancel)
                {
                    using (var commReturnCheck =
                        new FbCommand(
                            "SELECT SUM(c.CASHIOSUM/100) FROM " +
                            " CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
                            _fb))
                    {
                        commReturnCheck.Parameters.AddWithValue("@SESSID", sessId);
                        commReturnCheck.Parameters.AddWithValue("@CASHIERID", cashierId);
                        commReturnCheck.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        commReturnCheck.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = commReturnCheck.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                sumCheck += reader.IsDBNull(0) ? decimal.Zero : reader.GetDecimal(0);
                            }
                        }
                    }
                }

            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }

            return sumCheck;
        }

        /// <summary>
        /// Sums the scaled discounts of one session and cashier. SALESTAG is fixed at 0 and rows
        /// with FRECNUM '0' are left out, unlike GetSumChecks where both are supplied by the
        /// caller.
        /// </summary>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, 
            DateTime startTime, DateTime endTime)
        {
            //ДИСКОНТ
            decimal discSum=0;

            try
            {
                _fb.Open();
                using (var discount =
                    new FbCommand(
                        "SELECT sum(s.SALESDISC/100) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC" +
                        " AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'", _fb))
                {
                    discount.Parameters.AddWithValue("@SESSID", sessId);
                    discount.Parameters.AddWithValue("@CASHIERID", cashierId);
                    discount.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    discount.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    discount.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    discount.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = discount.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            discSum = reader.IsDBNull(0) ? decimal.Zero : reader.GetDecimal(0);
                        }
                    }
                }

            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }

            return discSum;
        }

        /// <summary>
        /// Sums SALESSUM over rows with SALESTAG = 1 whose SALESTYPE equals paymentType. In this
        /// query SALESTYPE is matched against the payment type passed in.
        /// </summary>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime,
            DateTime endTime, int paymentType)
        {
            //СУММА ПО ОПЛАТАМ
            decimal sum=0;

            try
            {
                _fb.Open();
                using (var commSum =
                    new FbCommand(
                        "SELECT sum(s.SALESSUM/100) FROM SALES s WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND" +
                        " s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE" +
                        " AND s.SALESTIME <= @ENDDATE)", _fb))
                {
                    commSum.Parameters.AddWithValue("@SESSID", sessId);
                    commSum.Parameters.AddWithValue("@CASHIERID", cashierId);
                    commSum.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    commSum.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    commSum.Parameters.AddWithValue("@SALESTYPE", paymentType);
                    commSum.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    commSum.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = commSum.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Zero when no rows match, since the SUM then comes back as NULL.
                            sum = reader.IsDBNull(0) ? decimal.Zero : reader.GetDecimal(0);
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }

            return sum;
        }

        /// <summary>
        /// Totals sales and refunds per department for the period, taking the department from a
        /// SALESEXT value. Each row holds one refund flag and one department, ordered by refund
        /// flag and then department.
        /// </summary>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var list = new List<DepartmentSale>();
            try
            {
                _fb.Open();
                // The SALESEXTKEY test sits in the ON clause, so sales without a key-37 extension
                // row still appear, grouped under a NULL department. SALESCOUNT adds the quantity
                // when SALESTYPE is 1 and adds 1 per row otherwise.
                using (var cmdSales =
                    new FbCommand(
                        "SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT FROM " +
                        "SALES s LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID " +
                        "AND s.SESSID = se.SESSID " +
                        " AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) WHERE " +
                        "s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY se.SALESEXTVALUE, s.SALESREFUND ORDER BY s.SALESREFUND, se.SALESEXTVALUE",
                        _fb))
                {
                    cmdSales.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmdSales.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL department becomes "Без отдела" with ID 0. Otherwise the
                            // stored text is shown as "Отдел {value}" and parsed as an int, so a
                            // value that is not a number throws a FormatException.
                            list.Add(new DepartmentSale
                            {
                                SalesRefund = reader.GetInt32(0),
                                Department = reader.IsDBNull(1) ? "Без отдела" : string.Format("Отдел {0}", reader.GetString(1)),
                                DepartmentId = reader.IsDBNull(1) ? 0 : int.Parse(reader.GetString(1)),
                                SalesSum = reader.GetDecimal(2),
                                SalesDisc = reader.IsDBNull(3) ? decimal.Zero : reader.GetDecimal(3),
                                SalesCount = reader.GetInt32(4)
                            });
                        }
                    }
                }
            }
            finally
            {
                if (_fb.State != System.Data.ConnectionState.Closed)
                    _fb.Close();
            }
            return list;
        }

        /// <summary>
        /// Totals CASHIO entries with CASHIOINP 2 or 3 in the period, grouped by that value. The
        /// result has at most two items, each with its scaled sum, its CASHIOINP code in IsIn and
        /// its entry count.
        /// </summary>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var list = new List<CashIo>();
            try
            {
                _fb.Open();
                using (var cmdSales =
                    new FbCommand(
                        "SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) FROM " +
                        "  CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOINP",
                        _fb))
                {
                    cmdSales.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmdSales.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmdSales.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Reuses CashIo to carry the count as well; GetCashIo leaves Count
                            // unset.
                            list.Add(new CashIo()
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
                    _fb.Close();
            }
            return list;
        }
    }
}

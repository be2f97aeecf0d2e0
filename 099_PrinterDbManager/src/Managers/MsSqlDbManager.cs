/*
 * Reads cash-register sales, session, cash-in/out and receipt data from a SQL Server database for
 * reports, and keeps two tables of its own: per-report numbers in REPORTINFO and cancelled-order
 * records in ORDERCANCELINFO. The constructor builds one SqlConnection from FileSettings values
 * and immediately makes sure both tables exist, so later calls can rely on them. Each public
 * method opens that shared connection, runs one or two commands, maps reader rows into entity
 * objects or a single value, and closes the connection in a finally block. Time ranges are passed
 * as yyyyMMddHHmmss strings with both bounds inclusive, and money columns are divided by 100 in
 * SQL before being read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using PrinterDbManager.Entities;
using PrinterDbManager.Enums;
using PrinterDbManager.Interfaces;
using QuaneRen.Globals;

namespace PrinterDbManager.Managers {
    /// <summary>
    /// Implements IDbManagerReport on SQL Server. The only state is the connection below, and
    /// nothing is kept between calls except what is written to the database.
    /// </summary>
    public class MsSqlDbManager : IDbManagerReport {
        /// <summary>
        /// Single connection shared by every method. Each method opens it at its start and closes
        /// it in its finally block, so it is closed between calls. Opening an already open
        /// SqlConnection throws, so two calls cannot overlap on one instance.
        /// </summary>
        private readonly SqlConnection _db;

        /// <summary>
        /// Settings are read once, here. Changing srvLocation, dbName, login or psw afterwards has
        /// no effect on this instance.
        /// </summary>
        public MsSqlDbManager() {
            // Connection Timeout is in seconds, so opening waits up to 600 seconds before failing.
            // It limits only opening, not how long each command may run.
            _db = new SqlConnection(
                $"Data Source={FileSettings.GetString("srvLocation")};Initial Catalog={FileSettings.GetString("dbName")};User Id={FileSettings.GetString("login")};Password={FileSettings.GetString("psw")};Connection Timeout=600");
            // Runs the schema check before any other method can be called, so the read and write
            // methods find REPORTINFO and ORDERCANCELINFO. Any SqlException here propagates out of
            // the constructor and no instance is returned.
            CreateTable();
        }

        /// <summary>
        /// This creates REPORTINFO and ORDERCANCELINFO if they are missing, and renames the legacy
        /// REPORTNUMBER column to REPORTNUMBERFIX. The rename uses a dbo path in the connected
        /// database. The column types MP_ID and MP_NAME must
        /// already exist as types in the database.
        /// </summary>
        private void CreateTable() {
            // The connection is opened once for all checks below and closed in finally even if a
            // CREATE or the rename fails partway. Steps that already ran are not undone.
            try {
                bool isExist = false;
                _db.Open();
                // Only whether any row comes back matters. The filter is on table name alone, so a
                // REPORTINFO in any schema of the database counts as present.
                using (SqlCommand cmd = new SqlCommand(
                    "SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'REPORTINFO'",
                    _db)) {
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            isExist = true;
                        }
                    }
                }

                // A new table gets the REPORTNUMBERFIX name directly, so the rename branch is
                // needed only for tables that still have a REPORTNUMBER column.
                if (!isExist) {
                    using (
                        SqlCommand cmd = new SqlCommand(
                            "CREATE TABLE REPORTINFO ( REPORTID MP_ID NOT NULL, REPORTNUMBERFIX MP_ID NOT NULL)",
                            _db)) {
                        cmd.ExecuteNonQuery();
                    }
                } else {
                    bool isNeedUpdate = false;
                    // Checks for the column by name. When REPORTNUMBER is absent nothing changes,
                    // so this step can run on every start.
                    using (SqlCommand cmd = new SqlCommand("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_NAME = 'REPORTINFO' and COLUMN_NAME = 'REPORTNUMBER'", _db)) {
                        using (SqlDataReader dr = cmd.ExecuteReader()) {
                            while (dr.Read()) {
                                isNeedUpdate = true;
                            }
                        }
                    }
                    if (isNeedUpdate) {
                        // sp_rename with 'COLUMN' renames the column in place, keeping its data
                        // and type.
                        using (SqlCommand cmd = new SqlCommand("EXEC sp_rename 'dbo.REPORTINFO.REPORTNUMBER', 'REPORTNUMBERFIX', 'COLUMN';", _db)) {
                            cmd.ExecuteNonQuery();
                        }
                    }
                   
                }

                // Reset because the flag still holds the REPORTINFO result. Without this, an
                // existing REPORTINFO would stop ORDERCANCELINFO from ever being created.
                isExist = false;
                using (SqlCommand cmd = new SqlCommand("SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'ORDERCANCELINFO'", _db)) {
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            isExist = true;
                        }
                    }
                }
                if (!isExist) {
                    // ID has no identity or default. SetOrderCancel supplies each value.
                    using (SqlCommand cmd = new SqlCommand("CREATE TABLE ORDERCANCELINFO (ID MP_ID NOT NULL, AMOUNT MP_ID NOT NULL, NUM MP_NAME NOT NULL, TAB MP_NAME NOT NULL, PLACE MP_NAME NOT NULL)", _db)) {
                        cmd.ExecuteNonQuery();
                    }
                }
            } finally {
                // The guard skips Close when Open itself failed and left the connection closed.
                // Every method below ends with the same guard.
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
        }

        public int GetReportNumber(DbReportType report) {
            // Value used when REPORTINFO has no row for this report: 1 for enum values below 100,
            // 0 otherwise. For example, a value 5 yields 1 and a value 150 yields 0 until
            // SetReportNumber stores a number.
            int reportNumber = ((int) report) < 100 ? 1 : 0;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT REPORTNUMBERFIX " +
                                   " FROM REPORTINFO " +
                                   " WHERE REPORTID = @REPORTID", _db)) {
                    // The enum's numeric value is the REPORTID key, here and in SetReportNumber.
                    cmd.Parameters.AddWithValue("@REPORTID", (int) report);
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        // If several rows share the REPORTID, the last one read wins. A stored
                        // NULL returns 0, not the default above.
                        while (dr.Read()) {
                            reportNumber = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return reportNumber;
        }

        /// <summary>
        /// Update-or-insert. It tries an UPDATE first and inserts only when no row matched, so the
        /// first call for a report creates its row and later calls overwrite it. The two statements
        /// are separate commands with no transaction around them.
        /// </summary>
        public void SetReportNumber(DbReportType report, int reportNumber) {
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("UPDATE REPORTINFO " +
                                   " SET REPORTNUMBERFIX = @REPORTNUMBERFIX " +
                                   "WHERE REPORTID = @REPORTID ",
                        _db)) {
                    cmd.Parameters.AddWithValue("@REPORTID", (int) report);
                    cmd.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                    // ExecuteNonQuery returns the affected row count, and 0 means no row exists
                    // for this report yet. If duplicate rows exist, the UPDATE changes all of them
                    // and no insert happens.
                    if (cmd.ExecuteNonQuery() == 0) {
                        using (
                            SqlCommand cmdInsert =
                                new SqlCommand(
                                    "INSERT INTO REPORTINFO(REPORTID, REPORTNUMBERFIX) VALUES (@REPORTID, @REPORTNUMBERFIX)",
                                    _db)) {
                            cmdInsert.Parameters.AddWithValue("@REPORTID", (int) report);
                            cmdInsert.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
                            cmdInsert.ExecuteNonQuery();
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
        }

        public void SetOrderCancel(OrderCancel order) {
            try {
                _db.Open();

                // The new ID is one more than the current maximum. MAX over an empty table returns
                // a single NULL row, which maps to 1. With IDs 3 and 7 stored, the new ID is 8.
                // Deleted IDs below the maximum are not reused.
                int id = 1;
                using (SqlCommand cmdMax =
                                new SqlCommand(
                                    "SELECT MAX(ID) " +
                                    " FROM ORDERCANCELINFO", _db)) {
                    using (SqlDataReader dr = cmdMax.ExecuteReader()) {
                        while (dr.Read()) {
                            id = dr.IsDBNull(0) ? 1 : dr.GetInt32(0) + 1;
                        }
                    }
                }

                // Sum goes into AMOUNT and Number into NUM. GetCancelOrders reads them back in the
                // same column order.
                using (SqlCommand cmd =
                    new SqlCommand("INSERT INTO ORDERCANCELINFO(ID, AMOUNT, NUM, TAB, PLACE) VALUES (@ID, @AMOUNT, @NUM, @TAB, @PLACE)", _db)) {
                    cmd.Parameters.AddWithValue("@ID", id);
                    cmd.Parameters.AddWithValue("@AMOUNT", order.Sum);
                    cmd.Parameters.AddWithValue("@NUM", order.Number);
                    cmd.Parameters.AddWithValue("@TAB", order.Tab);
                    cmd.Parameters.AddWithValue("@PLACE", order.Place);
                    cmd.ExecuteNonQuery();
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }

        }

        /// <summary>
        /// Returns every row of ORDERCANCELINFO. The query has no ORDER BY, so the order is not
        /// guaranteed, and an empty table gives an empty list.
        /// </summary>
        public List<OrderCancel> GetCancelOrders() {
            try {
                List<OrderCancel> orders = new List<OrderCancel>();
                _db.Open();
                using (SqlCommand cmd =
                                new SqlCommand(
                                    "SELECT ID, AMOUNT, NUM, TAB, PLACE " +
                                    " FROM ORDERCANCELINFO", _db)) {
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // All five columns are read without null checks, relying on the NOT
                            // NULL constraints from CreateTable. GetInt32 on ID and AMOUNT needs
                            // MP_ID to be a 4-byte integer, otherwise it throws
                            // InvalidCastException.
                            OrderCancel order = new OrderCancel {
                                Id = dr.GetInt32(0),
                                Sum = dr.GetInt32(1),
                                Number = dr.GetString(2),
                                Tab = dr.GetString(3),
                                Place = dr.GetString(4)
                            };
                            orders.Add(order);
                        }
                    }
                }

                // Returning inside try still runs finally, so the connection is closed after the
                // list is built.
                return orders;
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Deletes by ID. An ID that does not exist deletes nothing and raises no error.
        /// </summary>
        public void DeleteCancelOrder(int id) {
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("DELETE FROM ORDERCANCELINFO WHERE ID = @ID", _db)) {
                    cmd.Parameters.AddWithValue("@ID", id);
                    cmd.ExecuteNonQuery();
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Builds one line per distinct combination of code, price, article name, barcode, pack
        /// count and sale type. It covers SALES rows in the range with SALESTAG 0 and SALESCANC 0
        /// whose SALESREFUND equals isReturn, adding up count, discount and sum within each line.
        /// When isReturn is 1, extra lines from CASHIO are appended after the sales lines.
        /// </summary>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn) {
            List<SalesGoods> listData = new List<SalesGoods>();
            try {
                _db.Open();
                using (
                    SqlCommand cmd =
                        new SqlCommand(
                            "SELECT s.SALESCODE," +
                            "       s.SALESBARC," +
                            "       a.ARTNAME," +
                            "       s.SALESPRICE/100 as SALESPRICE," +
                            "       SUM (s.SALESCOUNT) as SALESCOUNT," +
                            "       SUM (s.SALESDISC/100) as SALESDISC, " +
                            "       SUM (s.SALESSUM/100) as SALESSUM, " +
                            " s.PACKCOUNT, s.SALESTYPE " +
                            " FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE " +
                            " where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)" +
                            " GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE", _db)) {
                    // Both bounds are sent as yyyyMMddHHmmss strings and compared with >= and <=,
                    // so a row stamped exactly at endDate is included. The fixed-width,
                    // largest-unit-first format makes string order follow time order.
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    // isReturn is matched directly against SALESREFUND, so any value selects rows
                    // with exactly that stored value. The CASHIO lines below are added only when
                    // it is 1.
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // The left join keeps sales whose code has no ART row, and their NULL
                            // name becomes an empty string. Other fallbacks: no barcode gives
                            // empty, no discount 0, no pack count or sale type 1. SALESCOUNT's sum
                            // is read as Int32.
                            listData.Add(new SalesGoods {
                                SalesCode = dr.GetInt32(0),
                                SalesBarc = dr.IsDBNull(1) ? string.Empty : dr.GetString(1),
                                ArtName = dr.IsDBNull(2) ? string.Empty : dr.GetString(2),
                                SalesPrice = dr.GetDecimal(3),
                                SalesCount = dr.GetInt32(4),
                                SalesDisc = dr.IsDBNull(5) ? 0 : dr.GetDecimal(5),
                                SalesSum = dr.GetDecimal(6),
                                PackCount = dr.IsDBNull(7) ? 1 : dr.GetInt32(7),
                                SaleType = dr.IsDBNull(8) ? 1 : dr.GetInt32(8)
                            });
                        }
                    }
                }

                // CASHIO entries with CASHIOINP 2 or 3 in the same range are added only for the
                // return report. There is no session or cashier filter.
                if (isReturn == 1) {
                    using (
                        SqlCommand cmd =
                            new SqlCommand(
                                "SELECT SUM(c.CASHIOSUM/100), COUNT(*) " +
                                " FROM   CASHIO c " +
                                " WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)" +
                                " GROUP BY c.CASHIOSUM"
                                , _db)) {
                        cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                        using (SqlDataReader dr = cmd.ExecuteReader()) {
                            while (dr.Read()) {
                                // Rows are grouped by stored amount, so each distinct amount
                                // becomes one line. SalesCount is how many entries had it,
                                // SalesSum is their total, and total divided by count gives the
                                // amount back. Three entries of 50 give SUM 150, COUNT 3 and price
                                // 50. Each group has at least one entry, so the count is never
                                // zero.
                                listData.Add(new SalesGoods {
                                    SalesCode = 0,
                                    SalesBarc = string.Empty,
                                    ArtName = "Отдел 1",
                                    SalesPrice = dr.GetDecimal(0) / dr.GetInt32(1),
                                    SalesCount = dr.GetInt32(1),
                                    SalesDisc = 0,
                                    SalesSum = dr.GetDecimal(0),
                                    PackCount = 1,
                                    SaleType = 1
                                });
                            }
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return listData;
        }

        /// <summary>
        /// Returns each cashier active in the range in any of SALES, SESS, SESSEND, CASHIO, ZREP,
        /// WORKDAY or WORKDAYEND, with each table filtered on its own time column. UNION removes
        /// duplicate IDs across the seven subqueries, so a cashier active in several tables is not
        /// repeated. Cashiers whose CASHIERKEY is '0' are left out.
        /// </summary>
        public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate) {
            List<Cashier> listCashier = new List<Cashier>();

            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT c.CASHIERID, c.CASHIERNAME FROM CASHIER c " +
                                   "INNER JOIN (" +
                                   "SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE  GROUP BY CASHIERID UNION  " +
                                   "SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE  GROUP BY CASHIERID UNION  " +
                                   "SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE  GROUP BY CASHIERID UNION  " +
                                   "SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE  GROUP BY CASHIERID UNION  " +
                                   "SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE  GROUP BY CASHIERID UNION  " +
                                   "SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE  GROUP BY CASHIERID UNION  " +
                                   "SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE  GROUP BY CASHIERID) ci ON c.CASHIERID = ci.CASHIERID " +
                                   " WHERE c.CASHIERKEY != '0'", _db)) {
                    // The same two parameters serve all seven subqueries.
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            listCashier.Add(new Cashier {
                                CashierId = dr.GetInt32(0),
                                CashierName = dr.GetString(1)
                            });
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return listCashier;
        }

        /// <summary>
        /// Selects three kinds of sessions: those that started in the range, those whose workday
        /// has a Z report inside the range, and those with no matching Z report that started at or
        /// before the end. The last kind brings in a session still open when the range begins. Rows
        /// are sorted by SESSID.
        /// </summary>
        public List<Session> GetSession(DateTime startTime, DateTime endTime) {
            List<Session> sessions = new List<Session>();

            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand(
                        "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
                        " FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE)" +
                        " ORDER BY s.SESSID", _db)) {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // IsEnd and ZrepFiscNum both come from the Z report fiscal number. A
                            // NULL, whether from no Z report or one without a number, gives IsEnd
                            // false and "-1". A missing SESSCASHIN becomes 0.
                            sessions.Add(new Session {
                                SessId = dr.GetInt32(0),
                                CashierId = dr.GetInt32(1),
                                SessCashIn = dr.IsDBNull(2) ? 0 : dr.GetDecimal(2),
                                IsEnd = !dr.IsDBNull(3),
                                ZrepFiscNum = dr.IsDBNull(3) ? "-1" : dr.GetString(3)
                            });
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }

            return sessions;
        }

        /// <summary>
        /// Same row shape as GetSession, but for one session and cashier, and only if that session
        /// started inside the range. Returns null when nothing matches. If the join yields several
        /// rows, the last one read is returned.
        /// </summary>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime) {
            Session session = null;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand(
                        "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
                        " FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID", _db)) {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessionId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            session = new Session {
                                SessId = dr.GetInt32(0),
                                CashierId = dr.GetInt32(1),
                                SessCashIn = dr.IsDBNull(2) ? 0 : dr.GetDecimal(2),
                                IsEnd = !dr.IsDBNull(3),
                                ZrepFiscNum = dr.IsDBNull(3) ? "-1" : dr.GetString(3)
                            };
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return session;
        }

        /// <summary>
        /// Lists the CASHIO entries of one session and cashier in the range whose CASHIOINP is 0 or
        /// 1. Entries with 2 or 3 are the ones GetSalesGoods, GetCountCheck and GetSumChecks add to
        /// return totals instead.
        /// </summary>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime) {
            List<CashIo> cashIo = new List<CashIo>();

            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT c.CASHIOSUM/100, c.CASHIOINP FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db)) {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // CASHIOINP is read with GetInt16, so the column must be a smallint,
                            // and IsIn holds its raw value. Count is not set here.
                            cashIo.Add(new CashIo {
                                Sum = dr.GetDecimal(0),
                                IsIn = dr.GetInt16(1)
                            });
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }

            return cashIo;
        }

        /// <summary>
        /// Returns the cancelled lines (SALESCANC 1) of non-refund, SALESTAG 0 sales for one
        /// session and cashier in the range, skipping rows whose FRECNUM is '0'.
        /// </summary>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime) {
            List<CancelGoods> listCancelGoods = new List<CancelGoods>();

            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT FROM SALES s WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1 AND s.FRECNUM != '0' AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db)) {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // Reader indexes follow the SELECT order, where SALESTYPE is column 2
                            // and PACKCOUNT column 3. A missing pack count falls back to 1 but a
                            // missing type falls back to 0, while GetCountGoods uses 1 for a
                            // missing type.
                            listCancelGoods.Add(new CancelGoods {
                                SalesPrice = dr.IsDBNull(0) ? 0 : dr.GetDecimal(0),
                                SalesCount = dr.IsDBNull(1) ? 0 : dr.GetInt32(1),
                                PackCount = dr.IsDBNull(3) ? 1 : dr.GetInt32(3),
                                SalesType = dr.IsDBNull(2) ? 0 : dr.GetInt32(2)
                            });
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }

            return listCancelGoods;
        }

        /// <summary>
        /// Counts SALES rows matching every given flag for one session and cashier, excluding rows
        /// whose FRECNUM equals fRecNum. For a non-cancelled return count, CASHIO entries with
        /// CASHIOINP 2 or 3 from the same session and cashier are added, so 4 refund rows plus 2
        /// such entries give 6.
        /// </summary>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum) {
            int count = 0;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT COUNT(*) " +
                                   " FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM", _db)) {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESTAG", salesTag);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    // SALESCANC is compared as 1 or 0. isCancel true selects only cancelled rows,
                    // and false only non-cancelled rows.
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    // FRECNUM is compared with !=, so rows whose FRECNUM is NULL are excluded as
                    // well, because comparing NULL with a value is not true in SQL.
                    cmd.Parameters.AddWithValue("@FRECNUM", fRecNum);

                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // COUNT(*) without GROUP BY returns exactly one row, which is 0 when
                            // nothing matches.
                            count = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                        }
                    }
                }

                // The salesTag and fRecNum filters do not apply to the CASHIO entries added here.
                if (isReturn == 1 && !isCancel) {
                    using (SqlCommand cmd =
                        new SqlCommand("SELECT COUNT(*) " +
                                       " FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db)) {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                        using (SqlDataReader dr = cmd.ExecuteReader()) {
                            while (dr.Read()) {
                                count += dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                            }
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }

            return count;
        }

        /// <summary>
        /// Sums sold quantities over non-refund, SALESTAG 0, non-cancelled SALES rows for one
        /// session and cashier. Rows are grouped by pack count and sale type so each group can be
        /// weighted separately.
        /// </summary>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime) {
            decimal countGoods = 0;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand(
                        "SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE " +
                        " FROM SALES s WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE", _db)) {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            var count = dr.IsDBNull(0) ? 0 : dr.GetInt32(0);
                            // A missing pack count or type becomes 1, so such a group adds its
                            // count unchanged.
                            var pack = dr.IsDBNull(1) ? 1 : dr.GetInt32(1);
                            var type = dr.IsDBNull(2) ? 1 : dr.GetInt32(2);
                            // Type 1 adds the summed count as is, and any other type adds count
                            // divided by pack. A type 2 group with count 6 and pack 4 adds 1.5,
                            // and a type 1 group with count 3 adds 3, giving 4.5.
                            countGoods += type == 1 ? count : count/(decimal) pack;
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return countGoods;
        }

        /// <summary>
        /// Same filters as GetCountCheck, but sums SALESSUM/100 instead of counting rows. SUM over
        /// no rows gives NULL, which maps to 0. For a non-cancelled return sum, the CASHIO total
        /// for CASHIOINP 2 or 3 in the same session and cashier is added, so 120 from refund rows
        /// plus 30 from such entries gives 150.
        /// </summary>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum) {
            decimal sum = 0;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT sum(s.SALESSUM/100) " +
                                   " FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM", _db)) {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESTAG", salesTag);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@FRECNUM", fRecNum);

                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // Assigned, not added. The aggregate returns one row, so this sets the
                            // SALES total before any CASHIO amount is added.
                            sum = dr.IsDBNull(0) ? 0 : dr.GetDecimal(0);
                        }
                    }
                }

                if (isReturn == 1 && !isCancel) {
                    using (SqlCommand cmd =
                        new SqlCommand("SELECT SUM(c.CASHIOSUM/100) " +
                                       " FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db)) {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                        using (SqlDataReader dr = cmd.ExecuteReader()) {
                            while (dr.Read()) {
                                sum += dr.IsDBNull(0) ? 0 : dr.GetDecimal(0);
                            }
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return sum;
        }

        /// <summary>
        /// Sums discounts only over rows with SALESTAG 0 and FRECNUM not '0'. Unlike GetSumChecks
        /// it takes no tag or receipt-number parameter and adds nothing from CASHIO, even for
        /// returns.
        /// </summary>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime) {
            decimal disc = 0;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT sum(s.SALESDISC/100) " +
                                   " FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'", _db)) {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            disc = dr.IsDBNull(0) ? 0 : dr.GetDecimal(0);
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return disc;
        }

        /// <summary>
        /// Sums SALESSUM/100 over rows with SALESTAG 1 whose SALESTYPE equals paymentType. No
        /// FRECNUM filter applies, and the result is 0 when no row matches.
        /// </summary>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType) {
            decimal sum = 0;
            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT sum(s.SALESSUM/100) " +
                                   " FROM SALES s WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db)) {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@SALESTYPE", paymentType);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            sum = dr.IsDBNull(0) ? 0 : dr.GetDecimal(0);
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return sum;
        }

        /// <summary>
        /// Totals SALESTAG 0, non-cancelled sales in the range by department and refund flag. The
        /// department is the value of the SALESEXT row with key 37 joined on sale number, area,
        /// system and session. A sale without that row lands in the NULL group. Results are ordered
        /// by refund flag, then department value.
        /// </summary>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime) {
            List<DepartmentSale> listData = new List<DepartmentSale>();

            try {
                _db.Open();
                using (
                    SqlCommand cmd =
                        new SqlCommand(
                            "SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT " +
                            " FROM SALES s LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID  AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) " +
                            "WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY se.SALESEXTVALUE, s.SALESREFUND ORDER BY s.SALESREFUND, se.SALESEXTVALUE", _db)) {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // SalesCount adds SALESCOUNT for type-1 rows and 1 for every other
                            // row, so rows of 3 (type 1) and 500 (type 2) count as 4. A NULL
                            // department gets a fixed label and id 0. Otherwise the value goes
                            // through int.Parse, and a non-numeric value throws FormatException,
                            // ending the whole call.
                            listData.Add(new DepartmentSale {
                                SalesRefund = dr.GetInt32(0),
                                Department = dr.IsDBNull(1) ? "Без отдела" : string.Format("Отдел {0}", dr.GetString(1)),
                                DepartmentId = dr.IsDBNull(1) ? 0 : int.Parse(dr.GetString(1)),
                                SalesSum = dr.GetDecimal(2),
                                SalesDisc = dr.IsDBNull(3) ? 0 : dr.GetDecimal(3),
                                SalesCount =dr.GetInt32(4)
                            });
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return listData;
        }

        /// <summary>
        /// Totals CASHIO entries with CASHIOINP 2 or 3 in the range, one CashIo per CASHIOINP value
        /// present, so the list has at most two items. Count is how many entries each total covers.
        /// Unlike GetCashIo, there is no session or cashier filter.
        /// </summary>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime) {
            List<CashIo> listData = new List<CashIo>();
            try {
                _db.Open();

                using (
                       SqlCommand cmd =
                           new SqlCommand(
                               "SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) " +
                               " FROM   CASHIO c " +
                               " WHERE  (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOINP"
                               , _db)) {
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            // CASHIOINP is read as Int16 and the COUNT as Int32.
                            CashIo cashIo = new CashIo {
                                Sum = dr.GetDecimal(0),
                                IsIn = dr.GetInt16(1),
                                Count = dr.GetInt32(2)
                            };
                            listData.Add(cashIo);
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return listData;
        }

        /// <summary>
        /// Returns one Receipt per non-cancelled SALES row with SALESTAG 2 in the range. SalesType
        /// is filled from SALESREFUND, not from SALESTYPE. All four columns are read without null
        /// checks, so a NULL in any of them throws.
        /// </summary>
        public List<Receipt> GetReceipts(DateTime startTime, DateTime endTime) {
            List<Receipt> pays = new List<Receipt>();

            try {
                _db.Open();
                using (
                    SqlCommand cmd =
                        new SqlCommand("SELECT s.FRECNUM, s.SESSID, s.SRECNUM, s.SALESREFUND FROM SALES s where s.SALESTAG = 2 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db)) {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            pays.Add(new Receipt {
                                FRecNum = dr.GetString(0),
                                SessId = dr.GetInt32(1),
                                SRecNum = dr.GetInt32(2),
                                SalesType = dr.GetInt32(3)
                            });
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return pays;
        }

        /// <summary>
        /// Reads non-cancelled SALESTAG 1 rows in the range that have a SALESEXT row with key 40,
        /// one MultiPayment per row. BaseSum is the row's SALESSUM/100, and the extension value is
        /// split into per-id dictionaries.
        /// </summary>
        public List<MultiPayment> GetMultiPayments(DateTime startTime, DateTime endTime) {
            List<MultiPayment> multyPayments = new List<MultiPayment>();

            try {
                _db.Open();
                using (SqlCommand cmd =
                    new SqlCommand("SELECT s.SALESSUM/100, s.FRECNUM, s.SESSID, s.SRECNUM, s.SALESREFUND, s.SALESTYPE, se.SALESEXTVALUE FROM SALES s inner join SALESEXT se on s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID AND s.SALESNUM = se.SALESNUM WHERE se.SALESEXTKEY = 40 AND s.SALESTAG = 1 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db)) {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        while (dr.Read()) {
                            MultiPayment payment = new MultiPayment {
                                PaymentInfo = new Dictionary<int, decimal>(),
                                ChangeInfo = new Dictionary<int, decimal>(),
                                RateInfo = new Dictionary<int, decimal>()
                            };

                            // Column 4 (SALESREFUND) goes to SalesType and column 5 (SALESTYPE) to
                            // PaymentType.
                            payment.BaseSum = dr.GetDecimal(0);
                            payment.FRecNum = dr.GetString(1);
                            payment.SessId = dr.GetInt32(2);
                            payment.SRecNum = dr.GetInt32(3);
                            payment.SalesType = dr.GetInt32(4);
                            payment.PaymentType = dr.GetInt32(5);

                            // The value is a colon-separated list in groups of four: id, rate,
                            // paid amount, returned amount. Empty pieces from doubled or trailing
                            // colons are dropped before the length check. For example "2:1:500:20"
                            // gives PaymentInfo[2]=500, ChangeInfo[2]=20 and RateInfo[2]=1.
                            string[] data = dr.GetString(6).Split(new [] {':'}, StringSplitOptions.RemoveEmptyEntries);
                            // A piece count that is zero or not a multiple of four throws with the
                            // receipt number. The whole call then ends without returning rows
                            // already read, and finally still closes the connection.
                            if (data != null && data.Length > 0 && data.Length%4 == 0) {
                                int count = data.Length/4;
                                for (int i = 0; i < count; i++) {
                                    // int.Parse and decimal.Parse use the invariant culture, so
                                    // "75.5" parses whatever the machine's decimal separator is.
                                    int id = int.Parse(data[i*4], CultureInfo.InvariantCulture);
                                    decimal rate = decimal.Parse(data[i*4+1], CultureInfo.InvariantCulture);
                                    decimal pay = decimal.Parse(data[i*4+2], CultureInfo.InvariantCulture);
                                    decimal ret = decimal.Parse(data[i*4+3], CultureInfo.InvariantCulture);

                                    // Only positive amounts are stored, so an id paid 0 has no
                                    // PaymentInfo entry. Dictionary.Add throws ArgumentException
                                    // if the same id appears twice with a positive amount in one
                                    // value, and the same holds for ChangeInfo.
                                    if (pay > 0) {
                                        payment.PaymentInfo.Add(id, pay);
                                    }

                                    if (ret > 0) {
                                        payment.ChangeInfo.Add(id, ret);
                                    }

                                    // A rate is kept for every id, even one with no payment or
                                    // change. When an id repeats, the first rate stays and later
                                    // ones are ignored.
                                    if (!payment.RateInfo.ContainsKey(id)) {
                                        payment.RateInfo.Add(id, rate);
                                    }
                                }
                                // The payment is added only after every group has parsed. A
                                // non-numeric piece makes Parse throw FormatException, which also
                                // ends the whole call.
                                multyPayments.Add(payment);
                            } else {
                                throw new Exception("Отсутствуют данные по мультивалютной оплате для чека [" + payment.FRecNum + "]!");
                            }
                        }
                    }
                }
            } finally {
                if (_db.State != System.Data.ConnectionState.Closed) {
                    _db.Close();
                }
            }
            return multyPayments;
        }
    }
}

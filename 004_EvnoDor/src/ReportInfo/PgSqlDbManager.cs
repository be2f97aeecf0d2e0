/*
 * Reads report figures from a PostgreSQL database (sessions, cashiers, sales lines, cancelled
 * goods, cash in/out movements, department totals) and keeps a per-report number in a REPORTINFO
 * table. Every public method follows the same cycle on one shared connection: open it, run one or
 * two parameterized commands, map the reader rows into result objects or a scalar, and close it in
 * a finally block. Time bounds are sent as yyyyMMddHHmmss strings and both ends are inclusive. The
 * constructor builds the connection from file settings and ensures REPORTINFO exists before any
 * other call. Because the connection is shared, calls on one instance must not overlap.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using QuaneRen.Globals;

namespace EvnoDor.ReportInfo
{
    /// <summary>
    /// Implements IDbManagerReoprt over Npgsql; each method is self-contained, so callers need no
    /// setup beyond construction.
    /// </summary>
    public class PgSqlDbManager : IDbManagerReoprt
    {
        /// <summary>
        /// The single connection used by every method; it is opened at the start of each call and
        /// closed again in that call's finally block, so it is only open while a method is running.
        /// </summary>
        private readonly NpgsqlConnection _db;

        /// <summary>
        /// Builds the connection string from settings and then runs CreateTable, so constructing
        /// the object already opens and closes the connection once; a database that cannot be
        /// reached makes the constructor throw.
        /// </summary>
        public PgSqlDbManager()
        {
            // srvLocation is split on ':'; the first part is the host. For example "host:6000"
            // gives host "host" and port "6000", while "host" alone keeps the default port.
            string[] srvServr = (FileSettings.GetString("srvLocation").Split(':'));
            string host = srvServr[0];
            // PostgreSQL's standard port, used when srvLocation has no ':' part.
            var port = "5432";

            if (srvServr.Length > 1)
                port = srvServr[1];

            // COMMANDTIMEOUT=0 tells Npgsql not to time out commands, so long report queries run
            // until they finish. The dbName, login and psw settings are inserted as they are,
            // without escaping.
            _db =
                new NpgsqlConnection(string.Format(
                    "Database={0};Host = {1}; Port = {2};User ID={3};Password={4};COMMANDTIMEOUT=0",
                    FileSettings.GetString("dbName"), host, port, FileSettings.GetString("login"),
                    FileSettings.GetString("psw")));

            // Must run after _db is assigned, because CreateTable opens that connection.
            CreateTable();
        }

        /// <summary>
        /// Returns one CancelGoods per SALES row in the given session, cashier and time range that
        /// has SALESCANC = 1, SALESREFUND = 0, SALESTAG = 0 and an FRECNUM other than '0'. Rows are
        /// not grouped, so the same item can appear several times.
        /// </summary>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var result = new List<CancelGoods>();
            try
            {
                // Open sits inside the try, so if it throws, the finally still runs and its state
                // check leaves an already closed connection alone.
                _db.Open();

                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT " +
                            "s.SALESPRICE/100, " +
                            "s.SALESCOUNT, " +
                            "s.SALESTYPE, " +
                            "s.PACKCOUNT " +

                            "FROM SALES s " +
                            "WHERE s.SESSID = @SESSID " +
                            "AND s.SALESREFUND = 0 " +
                            "AND s.SALESTAG =0 " +
                            "AND s.SALESCANC = 1 " +
                            "AND s.FRECNUM != '0' " +
                            "AND s.CASHIERID = @CASHIERID " +
                            "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db))
                {
                    // Both bounds go in as 14-character strings (year down to second), and the
                    // query compares SALESTIME against them with >= and <=, so rows stamped
                    // exactly at either bound are included.
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // NULL columns get defaults: price, count and type become 0 and pack
                            // count becomes 1, so later division by PackCount does not meet a
                            // NULL-derived zero.
                            result.Add(new CancelGoods
                            {
                                SalesPrice = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0),
                                SalesCount = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                                PackCount = reader.IsDBNull(3) ? 1 : reader.GetInt32(3),
                                SalesType = reader.IsDBNull(2) ? 0 : reader.GetInt32(2),
                            });
                        }
                    }
                }
            }
            finally
            {
                // Closes only when the connection is not already closed, so the same instance can
                // serve the next call whether this one succeeded or threw.
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
            return result;
        }

        /// <summary>
        /// Returns cashiers that appear in any of seven activity tables (sales, session start,
        /// session end, cash in/out, Z reports, workday start, workday end) within the time range.
        /// </summary>
        public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate)
        {
            var result = new List<Cashier>();
            try
            {
                _db.Open();

                // UNION removes duplicate ids across the subqueries, so each cashier is listed at
                // most once. The inner join drops ids that have no CASHIER row, and cashiers whose
                // CASHIERKEY is '0' are excluded. The same two parameters are reused in every
                // subquery.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT c.CASHIERID, c.CASHIERNAME FROM CASHIER c INNER JOIN (SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE GROUP BY CASHIERID) ci ON c.CASHIERID = ci.CASHIERID WHERE c.CASHIERKEY != '0'",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // CashierId and CashierName are read without NULL checks, so a NULL
                            // CASHIERNAME makes GetString throw.
                            result.Add(new Cashier
                            {
                                CashierId = reader.GetInt32(0),
                                CashierName = reader.GetString(1),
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
            return result;
        }

        /// <summary>
        /// Lists cash movements for one session and cashier in the time range, limited to CASHIOINP
        /// values 0 and 1; the inclusive range check on CASHIOTIME works the same way as in the
        /// other queries.
        /// </summary>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var result = new List<CashIo>();
            try
            {
                _db.Open();

                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT c.CASHIOSUM/100, c.CASHIOINP FROM " +
                            "  CASHIO c " +
                            "WHERE c.SESSID = @SESSID " +
                            "AND c.CASHIERID = @CASHIERID " +
                            "AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) " +
                            "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                {
                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);

                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsIn receives the raw CASHIOINP value (0 or 1 here), read as a
                            // 16-bit integer; Sum is the CASHIOSUM value after the query divides
                            // it by 100.
                            result.Add(new CashIo
                            {
                                Sum = reader.GetDecimal(0),
                                IsIn = reader.GetInt16(1),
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
            return result;
        }

        /// <summary>
        /// Counts SALES rows that match the exact refund, cancel, tag and session/cashier filters,
        /// excluding rows whose FRECNUM equals fRecNum. For a non-cancelled return (isReturn == 1,
        /// isCancel false) it also adds the count of CASHIO rows with CASHIOINP 2 or 3 in the same
        /// range.
        /// </summary>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime,
            DateTime endTime, string fRecNum)
        {
            int result = 0;
            try
            {
                _db.Open();

                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT COUNT(*) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);
                    sqlCommand.Parameters.AddWithValue("@SALESTAG", salesTag);
                    sqlCommand.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    // The bool is turned into 1 or 0 to compare with the integer SALESCANC column.
                    sqlCommand.Parameters.AddWithValue("@SALESCANC", (isCancel ? 1 : 0));

                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@FRECNUM", fRecNum);

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // COUNT(*) always yields one row, so the loop runs once; the NULL
                            // check falls back to 0.
                            result = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
                // Example: 4 matching SALES rows plus 2 matching CASHIO rows return 6. In every
                // other combination of isReturn and isCancel only the SALES count is returned.
                if (isReturn == 1 && !isCancel)
                {
                    using (
                        var sqlCommand =
                            new NpgsqlCommand(
                                "SELECT COUNT(*) FROM  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
                                _db))
                    {
                        sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                        sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);

                        sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                        using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Adds to the SALES count instead of replacing it; this command
                                // reuses the still-open connection from the first query.
                                result += reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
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
            return result;
        }

        /// <summary>
        /// Returns the quantity of goods sold (refund 0, tag 0, not cancelled) for one session and
        /// cashier. Rows are summed per PACKCOUNT/SALESTYPE pair in SQL, and each group is then
        /// scaled in C#.
        /// </summary>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var result = new decimal();
            try
            {
                _db.Open();

                // Grouping by PACKCOUNT and SALESTYPE gives one row per distinct pair, so every
                // group can get its own divisor.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM SALES s WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);

                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // NULL defaults: count 0, pack count 1 and sales type 1, so a group
                            // with NULL type is added unscaled.
                            var count = (decimal) (reader.IsDBNull(0) ? 0 : reader.GetInt32(0));
                            var packCount = (decimal) (reader.IsDBNull(1) ? 1 : reader.GetInt32(1));
                            var salesType = (decimal) (reader.IsDBNull(2) ? 1 : reader.GetInt32(2));

                            // Type 1 adds the summed count as it is; any other type divides by the
                            // pack count. Example: SALESCOUNT sum 12 with PACKCOUNT 6 and
                            // SALESTYPE 0 adds 2; the same row with SALESTYPE 1 adds 12. A
                            // PACKCOUNT of 0 with a type other than 1 makes the decimal division
                            // throw DivideByZeroException.
                            result += (salesType == 1 ? count : count/packCount);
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
            return result;
        }

        /// <summary>
        /// Sums sales per department value and refund flag over the time range for all sessions and
        /// cashiers, leaving out tagged and cancelled rows.
        /// </summary>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var result = new List<DepartmentSale>();
            try
            {
                _db.Open();

                // The LEFT JOIN matches SALESEXT on all four key columns and only on rows where
                // SALESEXTKEY is 37 or NULL, so sales with no such extension row still appear with
                // a NULL department. The count adds SALESCOUNT for type 1 rows and 1 for each
                // other row. Results are ordered by refund flag, then by department.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT FROM SALES s LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID " +
                            " AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY se.SALESEXTVALUE, s.SALESREFUND ORDER BY s.SALESREFUND, se.SALESEXTVALUE",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL department becomes the no-department label with id 0;
                            // otherwise the label is built from the value, and int.Parse turns it
                            // into DepartmentId, which throws FormatException if the stored value
                            // is not numeric. SalesSum and SalesCount are read without NULL
                            // checks.
                            result.Add(new DepartmentSale
                            {
                                SalesRefund = reader.GetInt32(0),
                                Department = reader.IsDBNull(1) ? "Без отдела" : $"Отдел {reader.GetString(1)}",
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
            return result;
        }

        /// <summary>
        /// Reads the stored number for a report id from REPORTINFO.
        /// </summary>
        public int GetReportNumber(int reportId)
        {
            // Default used when REPORTINFO has no row: ids below 100 start at 1 and all others at
            // 0. Example: reportId 5 with no row returns 1, and 150 returns 0.
            int result = reportId < 100 ? 1 : 0;
            try
            {
                _db.Open();

                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT REPORTNUMBER " +
                            " FROM REPORTINFO " +
                            " WHERE REPORTID = @REPORTID", _db))
                {
                    sqlCommand.Parameters.AddWithValue("@REPORTID", reportId);

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // When several rows share a REPORTID, the last one read wins; a NULL
                            // value gives 0.
                            result = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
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
            return result;
        }

        /// <summary>
        /// Totals CASHIO rows with CASHIOINP 2 or 3 over the time range for all sessions, one
        /// CashIo per CASHIOINP value, so the list has at most two entries.
        /// </summary>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var result = new List<CashIo>();
            try
            {
                _db.Open();

                // Each row is divided by 100 before summing; COUNT(*) gives the number of
                // movements in the group.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) FROM " +
                            "  CASHIO c " +
                            "WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) " +
                            "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                            "GROUP BY c.CASHIOINP", _db))
                {
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsIn holds CASHIOINP (2 or 3 here), not an in/out flag; Count is
                            // read as a 32-bit integer.
                            result.Add(new CashIo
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
            return result;
        }

        /// <summary>
        /// Lists aggregated sales lines for the time range with the given refund flag, one entry
        /// per code, price, article name, barcode, pack count and type. For returns, extra
        /// synthetic entries built from CASHIO are appended.
        /// </summary>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
        {
            var result = new List<SalesGoods>();
            try
            {
                _db.Open();

                // ART is LEFT JOINed, so sales without an article row still appear with an empty
                // name. Quantity, discount and sum are totalled, and the price is part of the
                // grouping, so one code sold at two prices gives two entries.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC, SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@SALESREFUND", isReturn);

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(new SalesGoods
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
                // Only returns (isReturn == 1) get the CASHIO rows with CASHIOINP 2 or 3 appended
                // after the SALES entries; for any other value the list holds SALES data alone.
                if (isReturn == 1)
                {
                    using (
                        var sqlCommand =
                            new NpgsqlCommand(
                                "SELECT SUM(c.CASHIOSUM/100), COUNT(*) FROM " +
                                "  CASHIO c " +
                                "WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) " +
                                "AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                                "GROUP BY c.CASHIOSUM", _db))
                    {
                        sqlCommand.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        sqlCommand.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));

                        using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each CASHIO group becomes an item with code 0, empty barcode, a
                                // fixed department name, pack count 1 and type 1. Grouping by
                                // CASHIOSUM means every group holds entries of equal amount, so
                                // sum/count gives back that amount. Example: three entries of 50
                                // give sum 150, count 3 and price 50.
                                result.Add(new SalesGoods
                                {
                                    SalesCode = 0,
                                    SalesBarc = string.Empty, ArtName = "Отдел 1",
                                    SalesPrice = (reader.GetDecimal(0)/reader.GetInt32(1)),
                                    SalesCount = reader.GetInt32(1), 
                                    SalesDisc = 0,
                                    SalesSum = reader.GetDecimal(0), 
                                    PackCount = 1, SaleType = 1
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
            return result;
        }

        /// <summary>
        /// Lists sessions that started within the range, or whose workday has a Z report within the
        /// range, or that have no Z report and started before the range end.
        /// </summary>
        public List<Session> GetSession(DateTime startTime, DateTime endTime)
        {
            var result = new List<Session>();
            try
            {
                _db.Open();

                // The LEFT JOIN on WORKDAYID returns one row per matching ZREP, so a session
                // repeats when its workday has several Z reports. The third condition also takes
                // in sessions that started before the range and have no Z report yet. Results are
                // ordered by SESSID.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) ORDER BY s.SESSID",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsEnd is true exactly when a Z report fiscal number was joined;
                            // without one, ZrepFiscNum is set to the marker "-1".
                            result.Add(new Session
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
            return result;
        }

        /// <summary>
        /// Finds one session by id and cashier that started within the range, using the same join
        /// and mapping as GetSession.
        /// </summary>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
        {
            Session result = null;

            try
            {
                _db.Open();

                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                    sqlCommand.Parameters.AddWithValue("@SESSID", sessionId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row overwrites the previous one, so the last joined row is
                            // returned; null is returned when nothing matches.
                            result = new Session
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
            return result;
        }

        /// <summary>
        /// Sums SALESSUM / 100 with the same filters as GetCountCheck, including the FRECNUM
        /// exclusion; a sum over no rows is NULL in SQL and becomes 0.
        /// </summary>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime,
            DateTime endTime, string fRecNum)
        {
            var result = new decimal();
            try
            {
                _db.Open();

                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT sum(s.SALESSUM/100) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);
                    sqlCommand.Parameters.AddWithValue("@SALESTAG", salesTag);
                    sqlCommand.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    sqlCommand.Parameters.AddWithValue("@SALESCANC", (isCancel ? 1 : 0));

                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@FRECNUM", fRecNum);

                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
                // For a non-cancelled return, adds the CASHIO total for CASHIOINP 2 or 3, as
                // GetCountCheck adds their count. Example: SALES total 120 and CASHIO total 30
                // return 150.
                if (isReturn == 1 && !isCancel)
                {
                    using (
                        var sqlCommand =
                            new NpgsqlCommand(
                                "SELECT SUM(c.CASHIOSUM/100) FROM  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
                                _db))
                    {
                        sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                        sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);
                        sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

                        using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                result += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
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
            return result;
        }

        /// <summary>
        /// Sums SALESDISC / 100 for one session and cashier. SALESTAG is fixed at 0 and FRECNUM '0'
        /// rows are always left out; no CASHIO amounts are added, even for returns.
        /// </summary>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
        {
            var result = new decimal();
            try
            {
                _db.Open();

                // An empty match gives a NULL sum, which the reader maps to 0.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT sum(s.SALESDISC/100) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);
                    sqlCommand.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    sqlCommand.Parameters.AddWithValue("@SALESCANC", (isCancel ? 1 : 0));

                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));


                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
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
            return result;
        }

        /// <summary>
        /// Sums SALESSUM / 100 for rows whose SALESTYPE equals paymentType and whose SALESTAG is
        /// fixed at 1, unlike the tag-0 sales queries, and has no FRECNUM filter.
        /// </summary>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
        {
            var result = new decimal();
            try
            {
                _db.Open();

                // All filters are equality checks on the given values, so each payment type needs
                // its own call; no CASHIO rows are added.
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "SELECT sum(s.SALESSUM/100) FROM SALES s WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)",
                            _db))
                {
                    sqlCommand.Parameters.AddWithValue("@SESSID", sessId);
                    sqlCommand.Parameters.AddWithValue("@CASHIERID", cashierId);
                    sqlCommand.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    sqlCommand.Parameters.AddWithValue("@SALESCANC", (isCancel ? 1 : 0));
                    sqlCommand.Parameters.AddWithValue("@SALESTYPE", paymentType);

                    sqlCommand.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    sqlCommand.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));


                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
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
            return result;
        }

        /// <summary>
        /// Stores a report number as an update-or-insert: it tries UPDATE first and inserts only
        /// when no row was changed.
        /// </summary>
        public void SetReportNumber(int reportId, int reportNumber)
        {
            try
            {
                _db.Open();
                using (
                    var sqlCommand =
                        new NpgsqlCommand(
                            "UPDATE REPORTINFO " +
                            " SET REPORTNUMBER = @REPORTNUMBER " +
                            "WHERE REPORTID = @REPORTID ", _db))
                {
                    sqlCommand.Parameters.AddWithValue("@REPORTID", reportId);
                    sqlCommand.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);

                    // ExecuteNonQuery returns the number of updated rows; 0 means no row exists
                    // for this id, so one is inserted. The two statements run separately, without
                    // a transaction.
                    if (sqlCommand.ExecuteNonQuery() == 0)
                    {
                        using (
                            var sqlCommand2 =
                                new NpgsqlCommand(
                                    "INSERT INTO REPORTINFO(REPORTID, REPORTNUMBER) VALUES (@REPORTID, @REPORTNUMBER)",
                                    _db))
                        {
                            sqlCommand2.Parameters.AddWithValue("@REPORTID", reportId);
                            sqlCommand2.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                            sqlCommand2.ExecuteNonQuery();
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
        /// Makes sure REPORTINFO exists; it runs once, from the constructor, before any
        /// report-number call.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                bool isContains = false;
                _db.Open();
                // PostgreSQL folds the unquoted name REPORTINFO to lowercase, so the lookup uses
                // 'reportinfo'. The query is not limited to one schema, so a table of that name in
                // any schema counts as present.
                using (
                    var sqlCommand =
                        new NpgsqlCommand("SELECT tablename FROM pg_tables WHERE tablename = 'reportinfo'", _db))
                {
                    using (NpgsqlDataReader reader = sqlCommand.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            isContains = true;
                        }
                    }
                }

                // Creates the table only when the lookup returned no rows, so repeated
                // construction leaves an existing table and its data alone.
                if (!isContains)
                {
                    using (
                        var sqlCommand =
                            new NpgsqlCommand(
                                "CREATE TABLE REPORTINFO ( " +
                                "REPORTID integer NOT NULL, " +
                                "REPORTNUMBER integer NOT NULL)", _db))
                    {
                        sqlCommand.ExecuteNonQuery();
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
    }
}

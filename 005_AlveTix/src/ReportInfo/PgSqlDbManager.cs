/*
 * Reads sales, cashier, session and cash-movement figures for reports from a PostgreSQL database
 * through Npgsql. It also keeps two tables of its own: one holds the number stored for each report
 * type and one holds order-cancellation records. The constructor builds a single connection from
 * values read through FileSettings and then makes sure both tables exist. Every public method
 * opens that one connection, runs one or two parameterized commands, maps the rows into result
 * objects with defaults for NULL columns, and closes the connection in a finally block. Time
 * windows are sent as 14-digit year-to-second text, and both bounds are inclusive.
 */
using System;
using System.Collections.Generic;
using Npgsql;
using QuaneRen.Globals;


namespace AlveTix.ReportInfo
{

    /// <summary>
    /// Every method opens and closes the same connection object held in _db. Calls on one instance
    /// must therefore not overlap, for example from several threads at once.
    /// </summary>
    public class PgSqlDbManager : IDbManagerReoprt
    {
        /// <summary>
        /// The single connection shared by all methods. It stays closed between calls, is opened at
        /// the start of each method and is closed in that method's finally block, so no method
        /// leaves it open even when a command throws.
        /// </summary>
        private readonly NpgsqlConnection _db;

        public PgSqlDbManager()
        {
            // srvLocation is expected as either host or host:port. For "dbhost:6000" the split
            // gives host dbhost and port 6000; for "dbhost" the port stays at 5432. Any parts
            // after a second colon are ignored.
            string[] loc = FileSettings.GetString("srvLocation").Split(':');
            string host = loc[0];
            // 5432 is the standard PostgreSQL port, used when srvLocation has no port part.
            string port = "5432";
            if (loc.Length > 1)
            {
                port = loc[1];
            }

            // The database name, login and password also come from FileSettings. COMMANDTIMEOUT=0
            // turns off the Npgsql command timeout, so commands wait without a client-side limit.
            _db = new NpgsqlConnection
                (string.Format("Database={0};Host = {1}; Port = {2};User ID={3};Password={4};COMMANDTIMEOUT=0",
                 FileSettings.GetString("dbName"), host, port, FileSettings.GetString("login"),
                 FileSettings.GetString("psw")));
            // This runs during construction, so creating the manager already needs a reachable
            // database. The constructor throws if opening the connection or creating a table
            // fails.
            CreateTable();
        }

        #region Implementation of IDbManagerReoprt

        /// <summary>
        /// Lists the SALES lines of one session and cashier within the window that have SALESREFUND
        /// 0, SALESTAG 0 and SALESCANC 1 and a FRECNUM other than '0'; rows with a NULL FRECNUM
        /// also fail that test in SQL. The price is the stored value divided by 100. A NULL price,
        /// count or type becomes 0, and a NULL pack count becomes 1.
        /// </summary>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            List<CancelGoods> cancelGoodses = new List<CancelGoods>();
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT FROM SALES s " +
                                                "WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 " +
                                                "AND s.SALESTAG =0 AND s.SALESCANC = 1 AND s.FRECNUM != '0' " +
                                                "AND s.CASHIERID = @CASHIERID " +
                                                "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db))
                {
                    // Both bounds are sent as 14-digit text running from year down to seconds and
                    // are compared inclusively with >= and <=. Every method with a time window
                    // formats its bounds the same way.
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cancelGoodses.Add(new CancelGoods
                                                  {
                                                      SalesPrice = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0),
                                                      SalesCount = reader.IsDBNull(1) ? 0 : reader.GetInt32(1),
                                                      PackCount = reader.IsDBNull(3) ? 1 : reader.GetInt32(3),
                                                      SalesType = reader.IsDBNull(2) ? 0 : reader.GetInt32(2)
                                                  });
                        }
                    }
                }
                return cancelGoodses;
            }
            finally
            {
                // Close is called only when the connection is not already closed. If Open itself
                // failed, the state is still Closed and nothing happens; otherwise the connection
                // is closed even when the query or the mapping threw.
                if (_db.State != System.Data.ConnectionState.Closed)
                {
                    _db.Close();
                }
            }
        }

        /// <summary>
        /// Returns each cashier who appears with a time inside the window in at least one of SALES,
        /// SESS, SESSEND, CASHIO, ZREP, WORKDAY or WORKDAYEND. Cashiers whose CASHIERKEY is '0' are
        /// left out.
        /// </summary>
        public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate)
        {
            List<Cashier> cashiers = new List<Cashier>();
            try
            {
                _db.Open();
                // UNION (rather than UNION ALL) drops duplicate ids across the seven sources. The
                // derived table therefore holds each id once, and a cashier found in several
                // tables is not repeated by the join.
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT c.CASHIERID, c.CASHIERNAME " +
                                                "FROM CASHIER c INNER JOIN (SELECT CASHIERID FROM SALES " +
                                                "WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE " +
                                                "GROUP BY CASHIERID UNION SELECT CASHIERID FROM SESS " +
                                                "WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE " +
                                                "GROUP BY CASHIERID UNION SELECT CASHIERID FROM SESSEND " +
                                                "WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE " +
                                                "GROUP BY CASHIERID UNION SELECT CASHIERID FROM CASHIO " +
                                                "WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE " +
                                                "GROUP BY CASHIERID UNION SELECT CASHIERID FROM ZREP " +
                                                "WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE " +
                                                "GROUP BY CASHIERID UNION SELECT CASHIERID FROM WORKDAY " +
                                                "WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE " +
                                                "GROUP BY CASHIERID UNION SELECT CASHIERID FROM WORKDAYEND " +
                                                "WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE " +
                                                "GROUP BY CASHIERID) ci ON c.CASHIERID = ci.CASHIERID " +
                                                "WHERE c.CASHIERKEY != '0' ", _db))
                {
                    // The same two parameters serve all seven subqueries, so every source is
                    // filtered by the same inclusive window.
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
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
                return cashiers;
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
        /// Lists the CASHIO rows with CASHIOINP 0 or 1 for one session and cashier within the
        /// window. Sum is CASHIOSUM divided by 100. IsIn takes the CASHIOINP value itself, read as
        /// a 16-bit integer, so it is 0 or 1 here.
        /// </summary>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            List<CashIo> cashIoes = new List<CashIo>();
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT c.CASHIOSUM/100, c.CASHIOINP FROM " +
                                                "CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND " +
                                                "(c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND " +
                                                "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cashIoes.Add(new CashIo
                                             {
                                                 Sum = reader.GetDecimal(0),
                                                 IsIn = reader.GetInt16(1)
                                             });
                        }
                    }
                }
                return cashIoes;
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
        /// Counts the SALES rows of one session and cashier inside the window that match the given
        /// refund flag, SALESTAG and cancel flag, skipping rows whose FRECNUM equals fRecNum. When
        /// isReturn is 1 and isCancel is false, CASHIO rows with CASHIOINP 2 or 3 for the same
        /// session, cashier and window are added. For example, 5 matching sales rows and 2 such
        /// cash rows give 7.
        /// </summary>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            int count = 0;
            try
            {
                _db.Open();
                // FRECNUM != @FRECNUM is false for a NULL FRECNUM in SQL, so those rows are never
                // counted whatever fRecNum is.
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("SELECT COUNT(*) FROM SALES s " +
                                                "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG " +
                                                "AND s.SALESCANC = @SALESCANC " +
                                                "AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                                                "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                                "AND FRECNUM != @FRECNUM", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESTAG", salesTag);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    // isCancel is mapped to 1 or 0 to match the SALESCANC column, while isReturn
                    // is passed through as an int.
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // COUNT(*) without GROUP BY yields exactly one row, so this loop
                            // assigns once.
                            count = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
                //Подсчет выплат из денежного ящика
                if (isReturn == 1 && !isCancel)
                {
                    // This query does not filter on salesTag or fRecNum; only the session, the
                    // cashier, CASHIOINP and the window apply.
                    using (NpgsqlCommand cmd = new NpgsqlCommand
                                                   ("SELECT COUNT(*) FROM " +
                                                    " CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND " +
                                                    "(c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                                    "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                    {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // The value is added to the SALES count rather than assigned, so
                                // the result is the sum of both queries.
                                count += reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            }
                        }
                    }
                }
                return count;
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
        /// Totals the goods quantity for one session and cashier over lines with SALESREFUND 0,
        /// SALESTAG 0 and SALESCANC 0 in the window. Rows are grouped by pack count and sales type.
        /// A type 1 group adds its summed count as it is; a group of any other type adds its count
        /// divided by the pack count.
        /// </summary>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            decimal count = 0;
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE  FROM SALES s " +
                                                "WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 " +
                                                "AND s.SALESCANC = 0 " +
                                                "AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                                                "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                                "GROUP BY s.PACKCOUNT, s.SALESTYPE", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // The values are held as decimal so the division below keeps
                            // fractions. A type 2 group with pack count 10 and summed count 25
                            // adds 2.5, while a type 1 group with summed count 25 adds 25.
                            decimal salesCount = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                            decimal packCount = reader.IsDBNull(1) ? 1 : reader.GetInt32(1);
                            // A NULL sales type counts as 1, so such a group is added without
                            // division; GetCancelGoods maps a NULL type to 0 instead. A NULL pack
                            // count becomes 1.
                            decimal saleType = reader.IsDBNull(2) ? 1 : reader.GetInt32(2);
                            count += saleType == 1 ? salesCount : salesCount / packCount;
                        }
                    }
                }
                return count;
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
        /// Totals sales per department and refund flag over SALESTAG 0 and SALESCANC 0 rows inside
        /// the window, across all sessions and cashiers. The department is the SALESEXT value with
        /// key 37 linked to the same sale, session, area and system. Sales without such a value
        /// fall into a group with a NULL department.
        /// </summary>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
        {
            List<DepartmentSale> departmentSale = new List<DepartmentSale>();
            try
            {
                _db.Open();
                // The key test sits in the join rather than in WHERE. A sale whose SALESEXT rows
                // all carry other keys is therefore kept with NULL values instead of being
                // dropped. SALESCOUNT adds the quantity of SALESTYPE 1 rows and 1 for each other
                // row, and the results are ordered by refund flag and then department value.
                using (NpgsqlCommand cmd = new NpgsqlCommand
                        (@"SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, 
			            SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, 
			            SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT FROM SALES s 
			            LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID 
			            AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID 
			            AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL)
			            WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) 
			            GROUP BY se.SALESEXTVALUE, s.SALESREFUND ORDER BY s.SALESREFUND, se.SALESEXTVALUE", _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL department gets a fixed label and id 0. Otherwise the label
                            // embeds the value and int.Parse turns it into the id, so a value "3"
                            // gives id 3; a non-numeric value makes int.Parse throw
                            // FormatException. The sums arrive already divided by 100.
                            departmentSale.Add(new DepartmentSale
                                                   {
                                                       SalesRefund = reader.GetInt32(0),
                                                       Department = reader.IsDBNull(1)
                                                                        ? "Без отдела"
                                                                        : string.Format("Отдел {0}",
                                                                                        reader.GetString(1)),
                                                       DepartmentId =
                                                           reader.IsDBNull(1) ? 0 : int.Parse(reader.GetString(1)),
                                                       SalesSum = reader.GetDecimal(2),
                                                       SalesDisc =
                                                           reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
                                                       SalesCount = reader.GetInt32(4)
                                                   });
                        }
                    }
                }
                return departmentSale;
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
        /// Returns the number stored in REPORTINFO for a report type. With no row, types whose
        /// numeric value is below 100 default to 1 and all others default to 0: a type with value 5
        /// gives 1, and one with value 150 gives 0.
        /// </summary>
        public int GetReportNumber(ReportType report)
        {
            int reportNumber = (int)report < 100 ? 1 : 0;
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("SELECT REPORTNUMBER  FROM REPORTINFO " +
                                                " WHERE REPORTID = @REPORTID", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", (int)report);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL stored number reads as 0. If several rows share the REPORTID,
                            // the last row read wins.
                            reportNumber = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }
                return reportNumber;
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
        /// Totals the CASHIO rows with CASHIOINP 2 or 3 across all sessions and cashiers in the
        /// window, giving one CashIo per CASHIOINP value, so the list has at most two items. Sum is
        /// the total of the per-row amounts divided by 100, IsIn holds the CASHIOINP value, and
        /// Count is the number of rows.
        /// </summary>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
        {
            List<CashIo> cashIoes = new List<CashIo>();
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, count(*) FROM " +
                                                " CASHIO c WHERE " +
                                                "(c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                                "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) " +
                                                "GROUP BY c.CASHIOINP", _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cashIoes.Add(new CashIo
                                             {
                                                 Sum = reader.GetDecimal(0),
                                                 IsIn = reader.GetInt16(1),
                                                 Count = reader.GetInt32(2)
                                             });
                        }
                    }
                }
                return cashIoes;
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
        /// Lists the goods in the window with the given refund flag, SALESTAG 0 and SALESCANC 0,
        /// across all sessions and cashiers. Lines are grouped by code, unit price, article name,
        /// barcode, pack count and sales type, so one article sold at two prices yields two items.
        /// For isReturn 1 the list is extended with items built from CASHIO rows with CASHIOINP 2
        /// or 3.
        /// </summary>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
        {
            List<SalesGoods> salesGoods = new List<SalesGoods>();
            try
            {
                _db.Open();
                // ART is left-joined by code, so a line with no article record is still listed,
                // with an empty name. Price, discount and sum are divided by 100.
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,
                                                SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC,
                                                SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE
                                                FROM SALES s
                                                    LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE
                                                where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 
                                                AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) 
                                                GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC,
                                                s.PACKCOUNT, s.SALESTYPE", _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // A NULL barcode or name becomes an empty string, a NULL discount
                            // becomes 0, and a NULL pack count or type becomes 1.
                            salesGoods.Add(new SalesGoods
                                               {
                                                   SalesCode = reader.GetInt32(0),
                                                   SalesBarc = reader.IsDBNull(1) ? string.Empty : reader.GetString(1),
                                                   ArtName = reader.IsDBNull(2) ? string.Empty : reader.GetString(2),
                                                   SalesPrice = reader.GetDecimal(3),
                                                   SalesCount = reader.GetInt32(4),
                                                   SalesDisc =
                                                       reader.IsDBNull(5) ? 0 : reader.GetDecimal(5),
                                                   SalesSum = reader.GetDecimal(6),
                                                   PackCount = reader.IsDBNull(7) ? 1 : reader.GetInt32(7),
                                                   SaleType = reader.IsDBNull(8) ? 1 : reader.GetInt32(8)
                                               });
                        }
                    }
                }
                //Подсчет выплат из денежного ящика
                if (isReturn == 1)
                {
                    // Grouping by CASHIOSUM collects rows with the same amount, and each group
                    // then becomes one item.
                    using (NpgsqlCommand cmd = new NpgsqlCommand
                                                   (@"SELECT SUM(c.CASHIOSUM/100), count(*)
                                                    FROM CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) 
                                                    AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)
                                                    GROUP BY c.CASHIOSUM", _db))
                    {
                        cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                        using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // Each group becomes an item with code 0, a fixed name, type 1 and
                                // pack count 1. The price is the group total divided by its row
                                // count, which equals the shared amount: three rows totalling
                                // 15.00 give price 5.00 and count 3.
                                salesGoods.Add(new SalesGoods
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
                return salesGoods;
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
        /// Lists the sessions relevant to the window: those started inside it, those whose workday
        /// has a Z report timed inside it, and those with no matching Z report that started no
        /// later than the window end. ZREP is joined on WORKDAYID, so a session appears once per Z
        /// report of its workday, or once with NULL Z columns when there is none. The results are
        /// ordered by session id.
        /// </summary>
        public List<Session> GetSession(DateTime startTime, DateTime endTime)
        {
            List<Session> sessions = new List<Session>();
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s " +
                                                "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
                                                "WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) " +
                                                "OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) " +
                                                "OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) ORDER BY s.SESSID", _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsEnd is true exactly when a Z report fiscal number was found;
                            // otherwise the number is set to "-1". A NULL SESSCASHIN becomes 0.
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
                return sessions;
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
        /// Looks up one session by id and cashier that started inside the window, with the same
        /// fields and defaults as GetSession. It returns null when no row matches. When several
        /// rows match, for example through several Z reports of the same workday, the last row read
        /// is returned.
        /// </summary>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
        {
            Session session = null;
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               (@"SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s 
                                                LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID
                                                WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE 
                                                AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID", _db))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessionId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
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
                return session;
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
        /// Sums SALESSUM divided by 100 over the same SALES rows that GetCountCheck counts. When
        /// isReturn is 1 and isCancel is false, the summed CASHIO amounts with CASHIOINP 2 or 3 for
        /// the same session, cashier and window are added. For example, 120.50 from SALES plus
        /// 30.00 from CASHIO returns 150.50.
        /// </summary>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            decimal sumChecks = 0;
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("SELECT sum(s.SALESSUM/100) FROM SALES s " +
                                                "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG " +
                                                "AND s.SALESCANC = @SALESCANC " +
                                                "AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                                                "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                                "AND FRECNUM != @FRECNUM", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESTAG", salesTag);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@FRECNUM", fRecNum);
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SUM over no rows is NULL in SQL, so an empty match gives 0.
                            sumChecks = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
                //Подсчет выплат из денежного ящика
                if (isReturn == 1 && !isCancel)
                {
                    using (NpgsqlCommand cmd = new NpgsqlCommand
                                                   ("SELECT SUM(c.CASHIOSUM/100) FROM " +
                                                    " CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID " +
                                                    "AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND " +
                                                    "(CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
                    {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (NpgsqlDataReader reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // This value is added to the SALES total; when no CASHIO rows
                                // match it is NULL and adds 0. salesTag and fRecNum do not filter
                                // this part.
                                sumChecks += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                            }
                        }
                    }
                }
                return sumChecks;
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
        /// Sums SALESDISC divided by 100 for one session and cashier in the window with the given
        /// refund and cancel flags. Unlike GetSumChecks, SALESTAG is fixed at 0, rows whose FRECNUM
        /// is '0' or NULL are always excluded, and no CASHIO amounts are added. When no rows match,
        /// the result is 0.
        /// </summary>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
        {
            decimal sumDiscounts = 0;
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("SELECT sum(s.SALESDISC/100) FROM SALES s " +
                                                "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 " +
                                                "AND s.SALESCANC = @SALESCANC " +
                                                "AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                                                "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                                "AND s.FRECNUM != '0'", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sumDiscounts = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
                return sumDiscounts;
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
        /// Sums SALESSUM divided by 100 over the SALESTAG 1 rows of one session and cashier in the
        /// window whose SALESTYPE equals paymentType, with the given refund and cancel flags.
        /// FRECNUM is not filtered here. When no rows match, the result is 0.
        /// </summary>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
        {
            decimal sumPayments = 0;
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("SELECT sum(s.SALESSUM/100) FROM SALES s " +
                                                "WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 " +
                                                "AND s.SALESCANC = @SALESCANC " +
                                                "AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
                                                "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)", _db))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    cmd.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
                    cmd.Parameters.AddWithValue("@SALESTYPE", paymentType);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            sumPayments = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }
                return sumPayments;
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
        /// Stores the number for a report type. It updates the existing REPORTINFO row and inserts
        /// a new row only when the update touched none.
        /// </summary>
        public void SetReportNumber(ReportType report, int reportNumber)
        {
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("UPDATE REPORTINFO " +
                                                " SET REPORTNUMBER = @REPORTNUMBER WHERE REPORTID = @REPORTID ", _db))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", (int)report);
                    cmd.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                    // ExecuteNonQuery returns the number of affected rows, so 0 means no row
                    // exists for this REPORTID yet.
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        //Записей нету, добавляем
                        using (NpgsqlCommand cmd1 =
                            new NpgsqlCommand(
                                "INSERT INTO REPORTINFO(REPORTID, REPORTNUMBER) VALUES (@REPORTID, @REPORTNUMBER)", _db))
                        {
                            cmd1.Parameters.AddWithValue("@REPORTID", (int)report);
                            cmd1.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                            cmd1.ExecuteNonQuery();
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
        /// Appends an order-cancellation record to ORDERCANCELINFO, giving it an id one above the
        /// current maximum.
        /// </summary>
        public void SetOrderCancel(OrderCancel order)
        {
            try
            {
                _db.Open();
                int id = 1;
                using (NpgsqlCommand cmd = new NpgsqlCommand(
                "SELECT MAX(ID)  FROM ORDERCANCELINFO", _db))
                {
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // MAX over an empty table returns a single NULL row, which gives id 1.
                            // With a current maximum of 7, the new id is 8.
                            id = reader.IsDBNull(0) ? 1 : reader.GetInt32(0) + 1;
                        }
                    }
                }

                using (NpgsqlCommand cmd1 =
                            new NpgsqlCommand("INSERT INTO ORDERCANCELINFO(ID, AMOUNT, NUM, TAB, PLACE) "+
                            "VALUES (@ID, @AMOUNT, @NUM, @TAB, @PLACE)", _db))
                {
                    cmd1.Parameters.AddWithValue("@ID", id);
                    cmd1.Parameters.AddWithValue("@AMOUNT", order.Sum);
                    cmd1.Parameters.AddWithValue("@NUM", order.Number);
                    cmd1.Parameters.AddWithValue("@TAB", order.Tab);
                    cmd1.Parameters.AddWithValue("@PLACE", order.Place);
                    cmd1.ExecuteNonQuery();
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
        /// Reads every record in ORDERCANCELINFO. There is no ORDER BY, so the list comes in
        /// whatever order PostgreSQL returns. AMOUNT is read as a 32-bit integer, and the text
        /// columns are read without NULL checks, matching the NOT NULL definitions made in
        /// CreateTable.
        /// </summary>
        public List<OrderCancel> GetCancelOrders()
        {
            List<OrderCancel> orders = new List<OrderCancel>();
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd = new NpgsqlCommand
                                               ("SELECT ID, AMOUNT, NUM, TAB, PLACE  FROM ORDERCANCELINFO", _db))
                {
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            OrderCancel order = new OrderCancel
                                                    {
                                                        Id = reader.GetInt32(0),
                                                        Sum = reader.GetInt32(1),
                                                        Number = reader.GetString(2),
                                                        Tab = reader.GetString(3),
                                                        Place = reader.GetString(4)
                                                    };
                            orders.Add(order);
                        }
                    }
                }
                return orders;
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
        /// Deletes the cancellation record with the given id. An id with no record deletes nothing
        /// and raises no error, since the affected row count is not checked.
        /// </summary>
        public void DeleteCancelOrder(int id)
        {
            try
            {
                _db.Open();
                using (NpgsqlCommand cmd1 = new NpgsqlCommand
                        ("DELETE FROM ORDERCANCELINFO WHERE ID = @ID", _db))
                {
                    cmd1.Parameters.AddWithValue("@ID", id);
                    
                    cmd1.ExecuteNonQuery();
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

        #endregion

        /// <summary>
        /// Makes sure REPORTINFO and ORDERCANCELINFO exist, creating each one only when pg_tables
        /// has no table by that name. It runs from the constructor before any other method can be
        /// called, so the methods that use these tables find them in place.
        /// </summary>
        private void CreateTable()
        {
            try
            {
                bool exists = false;
                _db.Open();
                // The name is compared in lowercase because PostgreSQL folds unquoted identifiers
                // such as REPORTINFO to lowercase when creating them. pg_tables covers every
                // schema, so a table of that name in any schema counts as existing.
                using (NpgsqlCommand cmd = new NpgsqlCommand
                    ("SELECT tablename FROM pg_tables WHERE tablename = 'reportinfo'", _db))
                {
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        // Any returned row marks the table as present.
                        while (reader.Read())
                        {
                            exists = true;
                        }
                    }
                }
                if (!exists)
                {
                    using (NpgsqlCommand cmd1 = new NpgsqlCommand
                        ("CREATE TABLE REPORTINFO " +
                         "( REPORTID integer NOT NULL, REPORTNUMBER integer NOT NULL)", _db))
                    {
                        cmd1.ExecuteNonQuery();
                    }
                }

                // The flag is reset before the second check so the result for REPORTINFO does not
                // carry over.
                exists = false;
                using (NpgsqlCommand cmd = new NpgsqlCommand(
                    "SELECT tablename FROM pg_tables WHERE tablename = 'ordercancelinfo'", _db))
                {
                    using (NpgsqlDataReader reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            exists = true;
                        }
                    }
                }
                if (!exists)
                {
                    // ID has no default or sequence in this table; SetOrderCancel computes it from
                    // the current maximum.
                    using (NpgsqlCommand cmd1 = new NpgsqlCommand
                        ("CREATE TABLE ORDERCANCELINFO " +
                         "(ID integer NOT NULL, AMOUNT integer NOT NULL, NUM text NOT NULL, TAB text NOT NULL, PLACE text NOT NULL)", _db))
                    {
                        cmd1.ExecuteNonQuery();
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

/*
 * Reads and writes a Firebird database for report printing. It keeps per-report-type counters and
 * a list of cancelled orders in two tables it creates itself, and runs read-only aggregate queries
 * over sales, cash-movement, session, cashier and Z-report tables for a time window. The
 * constructor builds the connection string from settings and makes sure both tables exist before
 * any other call. Every public method opens the one shared connection, runs one or two
 * parameterised commands, maps the rows into entity objects or scalar totals, and closes the
 * connection in a finally block. Money columns are divided by 100 inside the SQL, and time bounds
 * are passed as fourteen-digit yyyyMMddHHmmss strings and compared inclusively.
 */
using System;
using System.Collections.Generic;
using FirebirdSql.Data.FirebirdClient;
using PrinterDbManager.Entities;
using PrinterDbManager.Enums;
using PrinterDbManager.Interfaces;
using QuaneRen;

namespace PrinterDbManager.Managers
{
	/// <summary>
	/// Implements IDbManagerReport on one FbConnection. The methods do not depend on each other;
	/// they share only that connection, and all of them assume the tables created in the
	/// constructor exist.
	/// </summary>
	public class FbDbManager : IDbManagerReport
	{
        /// <summary>
        /// Created once in the constructor and reused by every method. Each method opens it on
        /// entry and closes it in its own finally block, so the instance keeps no open session
        /// between calls.
        /// </summary>
        private readonly FbConnection _fb;
        
        /// <summary>
        /// Firebird DbManager
        /// </summary>
		public FbDbManager()
		{
            // The connection string takes four values from QuaneRen.Globals.FileSettings for data
            // source, initial catalog, user id and password. Dialect 3 and the UNICODE_FSS
            // character set are fixed here. pooling=True lets the provider reuse a physical
            // connection across the frequent Open/Close cycles the methods perform.
            var dsn = $"data source={QuaneRen.Globals.FileSettings.GetString("srvLocation")};initial catalog={QuaneRen.Globals.FileSettings.GetString("dbName")};user id={QuaneRen.Globals.FileSettings.GetString("login")};"
                      + $"password={QuaneRen.Globals.FileSettings.GetString("psw")};dialect=3;pooling=True;character set=UNICODE_FSS";


            // Constructing the FbConnection does not contact the server; the first round trip
            // happens in CreateTable.
            _fb = new FbConnection(dsn);

            // Runs inside the constructor, so an unreachable database or wrong credentials surface
            // here as an exception and no instance is created. Once it returns, REPORTINFO and
            // ORDERCANCELINFO exist for the other methods.
            CreateTable();
		}

        /// <summary>
        /// Создание таблицы в БД
        /// </summary>
        private void CreateTable()
        {
            try
            {
                // Existence is tested by querying Firebird's system table RDB$RELATIONS for a user
                // table (RDB$SYSTEM_FLAG = 0) with the exact upper-case name. Any returned row
                // sets the flag; no row leaves it false.
                var tableExist = false;
                _fb.Open();

                var cmdGetExistTable = "select RDB$RELATION_NAME from RDB$RELATIONS where (RDB$SYSTEM_FLAG = 0) AND RDB$RELATION_NAME = 'REPORTINFO' order by RDB$RELATION_NAME";
                using (var cmd = new FbCommand(cmdGetExistTable, _fb))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tableExist = true;
                        }
                    }
                }

                if (!tableExist)
                {
                    // MP_ID and MP_NAME are domains, not built-in types, so this statement only
                    // succeeds in a database where those domains are already defined. If it fails,
                    // the exception leaves the constructor after finally closes the connection.
                    var createCmd = @"CREATE TABLE REPORTINFO ( REPORTID MP_ID NOT NULL, REPORTNUMBER MP_ID NOT NULL)";
                    using (var cmd = new FbCommand(createCmd, _fb))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }

                // The reset is required: the flag still holds the result for REPORTINFO, and an
                // existing REPORTINFO would otherwise make the code skip creating ORDERCANCELINFO.
                tableExist = false;
                var cmdGetExistTableOrderCancel = "select RDB$RELATION_NAME from RDB$RELATIONS where (RDB$SYSTEM_FLAG = 0) AND RDB$RELATION_NAME = 'ORDERCANCELINFO' order by RDB$RELATION_NAME";
                using (var cmd = new FbCommand(cmdGetExistTableOrderCancel, _fb))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tableExist = true;
                        }
                    }
                }

                if (!tableExist)
                {
                    // ID is supplied by SetOrderCancel and is not generated by the database.
                    // AMOUNT receives the order sum, and NUM, TAB and PLACE receive the string
                    // fields of OrderCancel.
                    var createCmd = @"CREATE TABLE ORDERCANCELINFO (ID MP_ID NOT NULL, AMOUNT MP_ID NOT NULL, NUM MP_NAME NOT NULL, TAB MP_NAME NOT NULL, PLACE MP_NAME NOT NULL)";
                    using (var cmd = new FbCommand(createCmd, _fb))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            finally
            {
                // Closing is conditional because Open itself may have thrown, which leaves the
                // connection closed. The same guard ends every method in this class.
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
        }

        /// <summary>
        /// Получение информации по номеру отчета
        /// </summary>
        /// <param name="report">тип отчета</param>
        /// <returns>номер отчета</returns>
        public int GetReportNumber(DbReportType report)
        {
            // Default when no row exists: enum values below 100 start at 1, and values of 100 or
            // more start at 0. For example, report type 5 yields 1 and 150 yields 0 until
            // SetReportNumber stores a value. A stored NULL reads as 0, and if several rows share
            // the REPORTID the last one read wins.
            var reportNumber = (int)report < 100 ? 1 : 0;
            try
            {
                _fb.Open();
            
                var sqlCmd = "SELECT REPORTNUMBER " +
                             " FROM REPORTINFO " +
                             " WHERE REPORTID = @REPORTID";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    // The enum is stored by its integer value, so renumbering DbReportType members
                    // would detach them from counters already saved in REPORTINFO.
                    cmd.Parameters.AddWithValue("@REPORTID", (int)report);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            reportNumber = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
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
        /// Установление номера отчета
        /// </summary>
        /// <param name="report">Тип отчета</param>
        /// <param name="reportNumber">Номер отчета</param>
        public void SetReportNumber(DbReportType report, int reportNumber)
        {
            try
            {
                _fb.Open();
            
                // An upsert in two steps: UPDATE first, and INSERT a new row only when the update
                // touched zero rows. If several rows share the REPORTID, all of them are updated.
                var sqlCmd = "UPDATE REPORTINFO " +
                             " SET REPORTNUMBER = @REPORTNUMBER WHERE REPORTID = @REPORTID ";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@REPORTID", (int)report);
                    cmd.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                    if (cmd.ExecuteNonQuery() == 0)
                    {
                        sqlCmd = @"INSERT INTO REPORTINFO(REPORTID, REPORTNUMBER) VALUES (@REPORTID, @REPORTNUMBER)";

                        // The INSERT needs a new command, and its parameters are added again
                        // because parameters belong to the command they were added to.
                        using (var command = new FbCommand(sqlCmd, _fb))
                        {
                            command.Parameters.AddWithValue("@REPORTID", (int)report);
                            command.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
                            command.ExecuteNonQuery();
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
        /// Сохранение информации по отмена заказа
        /// </summary>
        /// <param name="order">Информация по отмена заказа</param>
        public void SetOrderCancel(OrderCancel order)
        {
            try
            {
                _fb.Open();

                // The start value 1 covers the empty table: MAX over no rows returns NULL, which
                // the reader check also maps to 1. Otherwise the next ID is the current maximum
                // plus one; for example, existing IDs 3 and 7 give 8.
                var id = 1;
                var sqlCmd = @"SELECT MAX(ID) " +
                             @" FROM ORDERCANCELINFO";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            id = reader.IsDBNull(0) ? 1 : reader.GetInt32(0) + 1;
                        }
                    }   
                }

                // The insert runs on the same open connection right after the MAX query.
                // OrderCancel.Sum goes to AMOUNT, and Number, Tab and Place go to NUM, TAB and
                // PLACE.
                sqlCmd = @"INSERT INTO ORDERCANCELINFO(ID, AMOUNT, NUM, TAB, PLACE) VALUES (@ID, @AMOUNT, @NUM, @TAB, @PLACE)";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@ID", id);
                    cmd.Parameters.AddWithValue("@AMOUNT", order.Sum);
                    cmd.Parameters.AddWithValue("@NUM", order.Number);
                    cmd.Parameters.AddWithValue("@TAB", order.Tab);
                    cmd.Parameters.AddWithValue("@PLACE", order.Place);
                    cmd.ExecuteNonQuery();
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
        /// Получение списка отмененных заказов
        /// </summary>
        /// <returns>Список отмененных заказов</returns>
        public List<OrderCancel> GetCancelOrders()
        {
            try
            {
                // The query has no ORDER BY, so rows come back in no defined order; an empty table
                // gives an empty list. Columns are read without NULL checks, which the NOT NULL
                // definition from CreateTable supports.
                List<OrderCancel> orders = new List<OrderCancel>();
                _fb.Open();

                const string sqlCmd = @"SELECT ID, AMOUNT, NUM, TAB, PLACE " +
                                      @" FROM ORDERCANCELINFO";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var order = new OrderCancel()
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
                // Returning from inside try still runs the finally block, so the connection is
                // closed before the caller receives the list.
                return orders;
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
        /// Удаление заказа по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор заказа</param>
        public void DeleteCancelOrder(Int32 id)
        {
            try
            {
                _fb.Open();

                // Deleting an ID that does not exist affects no rows and raises no error. Because
                // SetOrderCancel uses MAX plus one, deleting the highest ID lets the next insert
                // reuse it.
                const string sqlCmd = @"DELETE FROM ORDERCANCELINFO WHERE ID = @ID";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@ID", id);
                    cmd.ExecuteNonQuery();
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
        /// Получение списка товаров для xReport
        /// </summary>
        /// <param name="startDate">Начало периода</param>
        /// <param name="endDate">Конец периода</param>
        /// <returns>Список товаров</returns>
        public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
        {
            // Builds the goods list in two parts: first the grouped SALES rows for the window,
            // then, only when isReturn equals 1, extra lines built from CASHIO. isReturn is
            // compared directly with SALESREFUND, so it carries that column's stored values such
            // as 0 or 1.
            var salesGoods = new List<SalesGoods>();
            try
            {
                _fb.Open();

                // Rows with SALESTAG = 0 and SALESCANC = 0 are grouped by code, price, article
                // name, barcode, pack count and sale type, so one article sold at two prices
                // yields two lines. Money columns are divided by 100 per row before SUM. The LEFT
                // OUTER JOIN keeps sales whose code has no ART row; their name comes back NULL and
                // becomes an empty string below.
                var sqlCmd = @"SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC, SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    // Both bounds are inclusive and passed as yyyyMMddHHmmss strings. The same
                    // formatting is repeated in every query of this class, so any change to how
                    // timestamps are stored must be made in all of them.
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SALESREFUND", isReturn);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // NULLs become empty strings for barcode and name, 0 for the discount,
                            // and 1 for pack count and sale type. Price, count and sum are read
                            // without checks.
                            salesGoods.Add(new SalesGoods()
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

                // This second query has no session or cashier filter; it covers every CASHIO
                // record with CASHIOINP 2 or 3 in the window.
                if (isReturn == 1)
                {
                    // The query groups by the amount itself, so each distinct amount becomes one
                    // line. For example, three records of 50 produce SUM 150 and COUNT 3, and the
                    // line below gets price 150 / 3 = 50 and count 3. COUNT(*) is at least 1 for
                    // any group, so the divisor is never zero.
                    sqlCmd = @"SELECT SUM(c.CASHIOSUM/100), COUNT(*) FROM   CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOSUM";
                    using (var cmd = new FbCommand(sqlCmd, _fb))
                    {
                        cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                // These lines take the same SalesGoods shape as the sales rows:
                                // code 0, empty barcode, the fixed name "Отдел 1", no discount,
                                // and pack count and sale type 1.
                                salesGoods.Add(new SalesGoods()
                                {
                                    SalesCode = 0,
                                    SalesBarc = string.Empty,
                                    ArtName = "Отдел 1",
                                    SalesPrice = reader.GetDecimal(0) / reader.GetInt32(1),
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

            return salesGoods;
        }

        /// <summary>
        /// Получение информации о текущей смене
        /// </summary>
        /// <param name="startDate">Начало периода</param>
        /// <param name="endDate">Конец периода</param>
        /// <returns>Информация о текущей смене</returns>
        public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate)
        {
            var cashier = new List<Cashier>();
            try
            {
                _fb.Open();

                // The derived table collects cashier IDs with any activity in the window from
                // SALES, SESS, SESSEND, CASHIO, ZREP, WORKDAY and WORKDAYEND, each checked on its
                // own time column. UNION removes duplicates, so a cashier who appears in several
                // tables is listed once. CASHIER rows whose CASHIERKEY is '0' are excluded, and
                // the result order is not defined.
                var sqlCmd = @"SELECT c.CASHIERID, c.CASHIERNAME FROM CASHIER c INNER JOIN (SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE GROUP BY CASHIERID UNION SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE GROUP BY CASHIERID) ci ON c.CASHIERID = ci.CASHIERID WHERE c.CASHIERKEY != '0'";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cashier.Add(new Cashier()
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
            return cashier;
        }

        /// <summary>
        /// Получение списка смен
        /// </summary>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Список сессий</returns>
        public List<Session> GetSession(DateTime startTime, DateTime endTime)
        {
            var sessions = new List<Session>();
            try
            {
                _fb.Open();

                // A session is selected if it started in the window, if a Z report of its workday
                // falls in the window, or if its workday has no ZREP row and it started before the
                // window end, which also brings in earlier sessions without a Z report. The LEFT
                // OUTER JOIN gives one row per matching SESS and ZREP pair, and rows are ordered
                // by SESSID.
                const string sqlCmd = @"SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) ORDER BY s.SESSID";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // IsEnd and ZrepFiscNum both come from ZREPFISCNUM. A NULL gives IsEnd
                            // false and the placeholder "-1"; a value gives IsEnd true and that
                            // number. SESSCASHIN is divided by 100 in SQL, and NULL becomes 0.
                            sessions.Add(new Session()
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
        /// Получение сессии по Id
        /// </summary>
        /// <param name="sessionId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="startTime">Время открытия кассира</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Информация о сессии</returns>
        public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
        {
            // Stays null when no row matches, so callers must check the result; if the join yields
            // several rows, the last one read is returned. Unlike GetSession, only the session
            // start is tested against the window, and both SESSID and CASHIERID must match.
            Session session = null;
            try
            {
                _fb.Open();

                const string sqlCmd = @"SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM FROM SESS s LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessionId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            session = new Session()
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
        /// Получение списка "наличка"
        /// </summary>
        /// <param name="sessId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="startTime">Время открытия кассира</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Список cashIo</returns>
        public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var cashIos = new List<CashIo>();
            try
            {
                _fb.Open();

                // Only CASHIOINP values 0 and 1 are read here; values 2 and 3 are handled in
                // GetSalesGoods, GetCountCheck, GetSumChecks and GetReturnDepartmentSales. The raw
                // CASHIOINP value is stored in IsIn, read as a 16-bit integer.
                const string sqlCmd = @"SELECT c.CASHIOSUM/100, c.CASHIOINP FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Count is left unset here; GetReturnDepartmentSales is the method
                            // that fills it.
                            cashIos.Add(new CashIo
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return cashIos;
        }

        /// <summary>
        /// Получение списка продаж
        /// </summary>
        /// <param name="sessId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>СЧисок отмененных чеков</returns>
        public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var cancelGoods = new List<CancelGoods>();
            try
            {
                _fb.Open();

                // Selects rows with SALESCANC = 1, SALESREFUND = 0, SALESTAG = 0 and a FRECNUM
                // other than '0', for one session and cashier within the window. There is no
                // grouping: each SALES row becomes one CancelGoods.
                const string sqlCmd = @"SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT FROM SALES s WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1 AND s.FRECNUM != '0' AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Reader indexes follow the SELECT order, where SALESTYPE is column 2
                            // and PACKCOUNT is column 3. NULLs become 0 for price, count and type,
                            // and 1 for pack count.
                            cancelGoods.Add(new CancelGoods()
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
        /// Получение количества чеков
        /// </summary>
        /// <param name="sessId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="isReturn">Признак возврата</param>
        /// <param name="isCancel">Признак отмены</param>
        /// <param name="salesTag">Признак чека</param>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <param name="fRecNum">Номер фискального чека</param>
        /// <returns>Количество чеков</returns>
        public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            var count = 0;
            try
            {
                _fb.Open();

                // Counts SALES rows, not distinct receipts, that match all flags for the session
                // and cashier, excluding rows whose FRECNUM equals fRecNum. isCancel is turned
                // into the 1/0 value compared with SALESCANC, while isReturn and salesTag are
                // passed through unchanged.
                const string sqlCmd = @"SELECT COUNT(*) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM";
                using (var cmd = new FbCommand(sqlCmd, _fb))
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
                            count = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
                        }
                    }
                }

                // For returns that are not cancelled, CASHIO records with CASHIOINP 2 or 3 for the
                // same session, cashier and window are added to the count. For example, 4 matching
                // sales rows and 2 such records give 6. GetSumChecks applies the same condition to
                // amounts, so the counts and the sums cover the same records.
                if (isReturn == 1 && !isCancel)
                {
                    const string cmdVozAvans = @"SELECT COUNT(*) FROM  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)";
                    using (var cmd = new FbCommand(cmdVozAvans, _fb))
                    {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                count += reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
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
            return count;
        }

        /// <summary>
        /// Получение количества проданных товаров
        /// </summary>
        /// <param name="sessId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Количество проданных товаров</returns>
        public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
        {
            var countGoods = 0m;
            try
            {
                _fb.Open();

                // Sums sold quantities for one session and cashier, grouped by pack count and sale
                // type, so the conversion below is applied once per group.
                const string sqlCmd = @"SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM SALES s WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@SESSID", sessId);
                    cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var count = (decimal) (reader.IsDBNull(0) ? 0 : reader.GetInt32(0));
                            var pack = (decimal) (reader.IsDBNull(1) ? 1 : reader.GetInt32(1));
                            var saleType = (decimal) (reader.IsDBNull(2) ? 1 : reader.GetInt32(2));

                            // Sale type 1 adds the summed count unchanged; any other type divides
                            // it by the pack count. For example, a group with count 6, pack 3 and
                            // type 2 adds 2, while the same count with type 1 adds 6. A NULL pack
                            // or type is treated as 1. The result is decimal because the division
                            // can give fractions, such as 5 / 2 = 2.5.
                            countGoods += saleType == 1 ? count : count / pack;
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
        /// Получение суммы чеков
        /// </summary>
        /// <param name="sessId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="isReturn">Признак возврата</param>
        /// <param name="isCancel">Признак отмены</param>
        /// <param name="salesTag">Признак чека</param>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <param name="fRecNum">Номер фискального чека</param>
        /// <returns>Сумма чеков</returns>
        public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
        {
            var sum = 0m;
            try
            {
                _fb.Open();

                // Uses the same filter as GetCountCheck but sums SALESSUM, divided by 100 per row.
                // SUM over no rows returns NULL, which becomes 0.
                const string sqlCmd = @"SELECT sum(s.SALESSUM/100) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM";
                using (var cmd = new FbCommand(sqlCmd, _fb))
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
                            sum = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
                        }
                    }
                }

                // For returns that are not cancelled, CASHIO amounts with CASHIOINP 2 or 3 are
                // added to the SALES total, matching the extra records counted in GetCountCheck.
                if (isReturn == 1 && !isCancel)
                {
                    const string cmdVozAvans = @"SELECT SUM(c.CASHIOSUM/100) FROM  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)";
                    using (var cmd = new FbCommand(cmdVozAvans, _fb))
                    {
                        cmd.Parameters.AddWithValue("@SESSID", sessId);
                        cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
                        cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                        cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                        using (var reader = cmd.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                sum += reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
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
            return sum;
        }

        /// <summary>
        /// Получение суммы скидки
        /// </summary>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="isReturn">Признак возврата</param>
        /// <param name="isCancel">Признак отмены</param>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <param name="sessId">Id сессии</param>
        /// <returns>Сумма скидок</returns>
        public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
        {
            var sum = 0m;
            try
            {
                _fb.Open();
            
                // Unlike GetSumChecks, SALESTAG is fixed at 0 and FRECNUM is compared with the
                // literal '0' instead of a parameter. The discount is divided by 100 per row, and
                // a NULL total becomes 0.
                const string sqlCmd = @"SELECT sum(s.SALESDISC/100) FROM SALES s WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'";
                using (var cmd = new FbCommand(sqlCmd, _fb))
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
                            sum = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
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
            
            return sum;
        }

        /// <summary>
        /// Получение суммы по типу оплаты
        /// </summary>
        /// <param name="sessId">Id сессии</param>
        /// <param name="cashierId">Id кассира</param>
        /// <param name="isReturn">Признак возврата</param>
        /// <param name="isCancel">Признак отмены</param>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Сумма по типу оплаты</returns>
        public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
        {
            var sum = 0m;
            try
            {
                _fb.Open();

                // Sums only rows with SALESTAG = 1 whose SALESTYPE equals paymentType, so each
                // payment type needs its own call. There is no FRECNUM filter here, and a NULL
                // total becomes 0.
                const string sqlCmd = @"SELECT sum(s.SALESSUM/100) FROM SALES s WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
                using (var cmd = new FbCommand(sqlCmd, _fb))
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
                            sum = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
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
            
            return sum;
        }

        /// <summary>
        /// Получение суммы отделов
        /// </summary>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Список отделов для X-отчета</returns>
        public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var departmentSales = new List<DepartmentSale>();
            try
            {
                _fb.Open();

                // Each sale is joined to SALESEXT on SALESNUM, SAREAID, SYSTEMID and SESSID, with
                // SALESEXTKEY 37 or NULL. Sales without such a row get a NULL department and are
                // grouped together. Groups are formed per department value and refund flag and
                // ordered by refund flag, then department. Here SUM is taken before dividing by
                // 100, unlike the per-row division used elsewhere.
                const string sqlCmd =
                    @"SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT FROM SALES s LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID  AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY se.SALESEXTVALUE, s.SALESREFUND ORDER BY s.SALESREFUND, se.SALESEXTVALUE";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SALESCOUNT adds the quantity for SALESTYPE 1 and 1 per row for other
                            // types; for example, type 1 rows with quantities 3 and 2 plus one
                            // type 2 row give 6. A NULL department becomes "Без отдела" with id 0.
                            // Otherwise it is shown as "Отдел N" and parsed with int.Parse, which
                            // throws FormatException on a non-numeric value and aborts the whole
                            // list.
                            departmentSales.Add(new DepartmentSale()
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
                if (_fb.State != System.Data.ConnectionState.Closed)
                {
                    _fb.Close();
                }
            }
            return departmentSales;
        }

        /// <summary>
        /// Получение полной или частичной возвратки
        /// </summary>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>cashIo возвратки</returns>
        public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
        {
            var cashIos = new List<CashIo>();
            try
            {
                _fb.Open();

                // Groups CASHIO records with CASHIOINP 2 or 3 by that value, so the list holds at
                // most two elements, one for each value present in the window, each with its
                // summed amount and record count. No session or cashier filter applies.
                const string sqlCmd = @"SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) FROM   CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOINP";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            cashIos.Add(new CashIo()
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
            return cashIos;
        }

        /// <summary>
        /// Получение списка чеков за период
        /// </summary>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Список чеков</returns>
        public List<Receipt> GetReceipts(DateTime startTime, DateTime endTime)
        {
            var receipts = new List<Receipt>();
            try
            {
                _fb.Open();

                // Selects every SALES row with SALESTAG = 2 that is not cancelled in the window,
                // with no grouping or ordering.
                const string sqlCmd = @"SELECT s.FRECNUM, s.SESSID, s.SRECNUM, s.SALESREFUND FROM SALES s where s.SALESTAG = 2 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // SalesType receives the SALESREFUND column, not SALESTYPE;
                            // GetMultiPayments maps that column the same way.
                            receipts.Add(new Receipt()
                            {
                                FRecNum = reader.GetString(0),
                                SessId = reader.GetInt32(1),
                                SRecNum = reader.GetInt32(2),
                                SalesType = reader.GetInt32(3)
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
            return receipts;
        }

        /// <summary>
        /// Получение списка чеков с мультивалютной оплатой за период 
        /// </summary>
        /// <param name="startTime">Время начала</param>
        /// <param name="endTime">Время окончания</param>
        /// <returns>Список чеков</returns>
        public List<MultiPayment> GetMultiPayments(DateTime startTime, DateTime endTime)
        {
            var multiPayments = new List<MultiPayment>();
            try
            {
                _fb.Open();

                // The inner join keeps only SALESTAG = 1 sales that have a SALESEXT row with key
                // 40 on the same four key columns. That row's SALESEXTVALUE holds the payment
                // breakdown parsed below.
                const string sqlCmd = @"SELECT s.SALESSUM/100, s.FRECNUM, s.SESSID, s.SRECNUM, s.SALESREFUND, s.SALESTYPE, se.SALESEXTVALUE FROM SALES s inner join SALESEXT se on s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID AND s.SALESNUM = se.SALESNUM WHERE se.SALESEXTKEY = 40 AND s.SALESTAG = 1 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
                using (var cmd = new FbCommand(sqlCmd, _fb))
                {
                    cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
                    cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
                    using (var reader = cmd.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            // Each row gets three new dictionaries keyed by the type number from
                            // its breakdown.
                            var multiPayment = new MultiPayment()
                            {
                                PaymentInfo = new Dictionary<int, decimal>(),
                                ChangeInfo = new Dictionary<int, decimal>(),
                                RateInfo = new Dictionary<int, decimal>()
                            };


                            multiPayment.BaseSum = reader.GetDecimal(0);
                            multiPayment.FRecNum = reader.GetString(1);
                            multiPayment.SessId = reader.GetInt32(2);
                            multiPayment.SRecNum = reader.GetInt32(3);
                            // Following the SELECT order, SalesType takes SALESREFUND (column 4)
                            // and PaymentType takes SALESTYPE (column 5).
                            multiPayment.SalesType = reader.GetInt32(4);
                            multiPayment.PaymentType = reader.GetInt32(5);

                            // Dots become commas so that values written with either decimal
                            // separator parse with the comma-based format below. The string is
                            // then split on ':' with empty entries dropped, so '::' yields no
                            // empty field and the fields after it move one position earlier.
                            var info = reader.GetString(6).Replace(".", ",").Split(new char[]{':'}, StringSplitOptions.RemoveEmptyEntries);

                            // The value must contain one or more whole groups of four fields;
                            // anything else throws. The exception ends the method and discards
                            // rows already read, and finally still closes the connection. For
                            // example, 5 fields throw and 8 fields form two groups.
                            if (info == null || info.Length == 0 || info.Length % 4 != 0)
                            {
                                throw new Exception("Отсутствуют данные по мультивалютной оплате для чека [" + multiPayment.FRecNum + "]!");
                            }

                            var countItem = info.Length / 4;

                            for (var i = 0; i < countItem; i++)
                            {
                                // Each group is read as type, rate, payment and change, in that
                                // order. For example, "1:1.5:200:0" gives type 1, rate 1.5 (parsed
                                // from "1,5"), payment 200 and change 0. int.Parse and
                                // decimal.Parse throw FormatException on malformed fields.
                                var type = int.Parse(info[i * 4]);
                                var rate = decimal.Parse(info[(i * 4) + 1], new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," });
                                var payment = decimal.Parse(info[(i * 4) + 2], new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," });
                                var change = decimal.Parse(info[(i * 4) + 3], new System.Globalization.NumberFormatInfo { NumberDecimalSeparator = "," });

                                // Payment and change are recorded only when positive. Add throws
                                // ArgumentException if an earlier group already recorded a
                                // positive amount for the same type.
                                if (payment > 0)
                                    multiPayment.PaymentInfo.Add(type, payment);

                                if (change > 0)
                                    multiPayment.ChangeInfo.Add(type, change);

                                // The rate from the first group of a type is kept; later groups
                                // with the same type do not overwrite it.
                                if (!multiPayment.RateInfo.ContainsKey(type))
                                    multiPayment.RateInfo.Add(type, rate);
                            }

                            multiPayments.Add(multiPayment);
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
            return multiPayments;
        }
	}
}

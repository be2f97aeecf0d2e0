/*
 * Reads report data from a SQL Server database (sales, sessions, cashiers and cash-in/out records
 * for a time window) and keeps two tables of its own: REPORTINFO holds per-report counters and
 * ORDERCANCELINFO holds cancelled orders. The constructor builds one SqlConnection from
 * FileSettings values and at once makes sure both tables exist. Every public method opens that
 * shared connection, runs one or two parameterised commands, copies the rows into result objects
 * and closes the connection in a finally block. Time windows are passed as 14-digit yyyyMMddHHmmss
 * strings.
 */
namespace AlveTix.ReportInfo
{
	using System;
	using System.Collections.Generic;
	using FirebirdSql.Data.FirebirdClient;
	using QuaneRen.Globals;

	/// <summary>
	/// Implements IDbManagerReoprt over SQL Server. All methods share _db, and SqlConnection.Open
	/// throws when the connection is already open, so calls on one instance must not overlap.
	/// </summary>
	public class MsSqlDbManager : IDbManagerReoprt
	{
		/// <summary>
		/// Single connection reused by every method. Each call opens it at the start and closes it
		/// in that call's finally block, so it is not left open between calls.
		/// </summary>
		private readonly System.Data.SqlClient.SqlConnection _db;

		public MsSqlDbManager()
		{
			// Server, catalog, user and password come from the srvLocation, dbName, login and psw
			// settings. Connection Timeout=600 lets opening wait up to 600 seconds.
			_db = new System.Data.SqlClient.SqlConnection($"Data Source={FileSettings.GetString("srvLocation")};Initial Catalog={FileSettings.GetString("dbName")};User Id={FileSettings.GetString("login")};Password={FileSettings.GetString("psw")};Connection Timeout=600");
			// Schema setup runs during construction, so creating this object needs a reachable
			// server and rights to create or alter tables. CreateTable has no catch, so any
			// failure there propagates out of the constructor.
			CreateTable();
		}

		/// <summary>
		/// Puts the two tables this class writes to into the expected shape. REPORTINFO is created
		/// when absent, or has its REPORTNUMBER column renamed to REPORTNUMBERFIX when that column
		/// is present; ORDERCANCELINFO is created when absent. Each check filters
		/// information_schema by table name only, so a same-named table in any schema of the
		/// catalog counts as present.
		/// </summary>
		private void CreateTable()
		{
			try
			{
				// Becomes true when the lookup returns at least one row; the loop body only
				// records that a row was read.
				var flag = false;
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'REPORTINFO'", _db))
				{
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							flag = true;
						}
					}
				}

				// A freshly created table already has REPORTNUMBERFIX, so the rename check runs
				// only for a table that existed before.
				if (!flag)
				{
					using (var cmd = new System.Data.SqlClient.SqlCommand("CREATE TABLE REPORTINFO ( REPORTID MP_ID NOT NULL, REPORTNUMBERFIX MP_ID NOT NULL)", _db))
					{
						cmd.ExecuteNonQuery();
					}
				}
				else
				{
					var oldFieldExist = false;
					using (var command = new System.Data.SqlClient.SqlCommand("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_NAME = 'REPORTINFO' and COLUMN_NAME = 'REPORTNUMBER'", _db))
					{
						using (var reader = command.ExecuteReader())
						{
							while (reader.Read())
							{
								oldFieldExist = true;
							}
						}
					}
					if (oldFieldExist)
					{
						// The rename leaves the database out of the object path, so it touches the
						// table in the catalog the connection is opened on.
						using (var command = new System.Data.SqlClient.SqlCommand("EXEC sp_rename 'REPORTINFO.REPORTNUMBER', 'REPORTNUMBERFIX', 'COLUMN';", _db))
						{
							command.ExecuteNonQuery();
						}
					}
				}

				// Must be reset before the second check, otherwise the REPORTINFO result would
				// decide whether ORDERCANCELINFO gets created.
				flag = false;
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT TABLE_NAME FROM information_schema.tables WHERE TABLE_NAME = 'ORDERCANCELINFO'", _db))
				{
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							flag = true;
						}
					}
				}

				// Returning here still runs the finally block, so the connection is closed whether
				// or not the table is created.
				if (flag) return;

				using (var cmd = new System.Data.SqlClient.SqlCommand("CREATE TABLE ORDERCANCELINFO (ID MP_ID NOT NULL, AMOUNT MP_ID NOT NULL, NUM MP_NAME NOT NULL, TAB MP_NAME NOT NULL, PLACE MP_NAME NOT NULL)", _db))
				{
					cmd.ExecuteNonQuery();
				}
			}
			finally
			{
				// Closing only when not already Closed covers the case where Open itself failed.
				// Every public method ends with this same guard.
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
		}

		/// <summary>
		/// Returns the stored counter for a report type, or a default when REPORTINFO has no row
		/// for it.
		/// </summary>
		public int GetReportNumber(ReportType report)
		{
			// Default when no row matches: enum values below 100 start at 1 and all others at 0.
			// For example, a report whose value is 5 gives 1, and one whose value is 150 gives 0.
			var result = (int)report < 100 ? 1 : 0;
			try
			{
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT REPORTNUMBERFIX  FROM REPORTINFO  WHERE REPORTID = @REPORTID", _db))
				{
					cmd.Parameters.AddWithValue("@REPORTID", (int)report);

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// A NULL stored value reads as 0. If several rows share the REPORTID,
							// the last one read wins.
							result = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}

			return result;
		}

		/// <summary>
		/// Stores the counter by updating the existing row, and inserts a new row only when the
		/// update touched no rows.
		/// </summary>
		public void SetReportNumber(ReportType report, int reportNumber)
		{
			try
			{
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("UPDATE REPORTINFO  SET REPORTNUMBERFIX = @REPORTNUMBERFIX WHERE REPORTID = @REPORTID ", _db))
				{
					cmd.Parameters.AddWithValue("@REPORTID", (int)report);
					cmd.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
					var number = cmd.ExecuteNonQuery();

					// ExecuteNonQuery returns the affected row count, so a non-zero value means a
					// row already held this REPORTID and no insert is needed. The finally block
					// still closes the connection.
					if (number != 0) return;

					using (var command = new System.Data.SqlClient.SqlCommand("INSERT INTO REPORTINFO(REPORTID, REPORTNUMBERFIX) VALUES (@REPORTID, @REPORTNUMBERFIX)", _db))
					{
						command.Parameters.AddWithValue("@REPORTID", (int)report);
						command.Parameters.AddWithValue("@REPORTNUMBERFIX", reportNumber);
						command.ExecuteNonQuery();
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
		}

		/// <summary>
		/// Appends a cancelled order whose ID is one above the current maximum; the Id property of
		/// the passed order is not read.
		/// </summary>
		public void SetOrderCancel(OrderCancel order)
		{
			try
			{
				_db.Open();
				// Stays 1 when the table is empty, because MAX over no rows returns a single NULL
				// row. With a current maximum of 7, the new ID is 8.
				var idOrder = 1;
				using (var commandId = new System.Data.SqlClient.SqlCommand("SELECT MAX(ID)  FROM ORDERCANCELINFO", _db))
				{
					using (var reader = commandId.ExecuteReader())
					{
						while (reader.Read())
						{
							idOrder = reader.IsDBNull(0) ? 1 : reader.GetInt32(0) + 1;
						}
					}
				}

				using (var cmd = new System.Data.SqlClient.SqlCommand("INSERT INTO ORDERCANCELINFO(ID, AMOUNT, NUM, TAB, PLACE) VALUES (@ID, @AMOUNT, @NUM, @TAB, @PLACE)", _db))
				{
					cmd.Parameters.AddWithValue("@ID", idOrder);
					cmd.Parameters.AddWithValue("@AMOUNT", order.Sum);
					cmd.Parameters.AddWithValue("@NUM", order.Number);
					cmd.Parameters.AddWithValue("@TAB", order.Tab);
					cmd.Parameters.AddWithValue("@PLACE", order.Place);

					cmd.ExecuteNonQuery();
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
		}

		/// <summary>
		/// Returns every ORDERCANCELINFO row, with columns read by position in SELECT order. The
		/// query has no ORDER BY, so row order is whatever the server yields.
		/// </summary>
		public List<OrderCancel> GetCancelOrders()
		{
			try
			{
				var res = new List<OrderCancel>();
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT ID, AMOUNT, NUM, TAB, PLACE  FROM ORDERCANCELINFO", _db))
				{
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							var order = new OrderCancel
							{
								Id = reader.GetInt32(0),
								Sum = reader.GetInt32(1),
								Number = reader.GetString(2),
								Tab = reader.GetString(3),
								Place = reader.GetString(4)
							};

							res.Add(order);
						}
					}
				}

				return res;
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
		}

		/// <summary>
		/// Deletes cancelled orders by ID. An ID with no matching row deletes nothing and raises no
		/// error.
		/// </summary>
		public void DeleteCancelOrder(int id)
		{
			try
			{
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("DELETE FROM ORDERCANCELINFO WHERE ID = @ID", _db))
				{
					cmd.Parameters.AddWithValue("@ID", id);
					cmd.ExecuteNonQuery();
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
		}

		/// <summary>
		/// Lists goods for a time window, one line per distinct code, price, name, barcode, pack
		/// count and sale type, with count, discount and sum added up across matching SALES rows.
		/// isReturn is compared with SALESREFUND, and only rows with SALESTAG 0 and SALESCANC 0 are
		/// included.
		/// </summary>
		public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
		{
			var res = new List<SalesGoods>();
			try
			{
				_db.Open();
				// The LEFT OUTER JOIN keeps sales whose code has no ART row; their ARTNAME is NULL
				// and becomes an empty name below.
				using (var cmdSales = new System.Data.SqlClient.SqlCommand(
						   "SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC, SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE",
						   _db))
				{
					// The bounds go in as yyyyMMddHHmmss strings, which put the year first so that
					// string order follows time order. Both bounds are inclusive.
					cmdSales.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
					cmdSales.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
					cmdSales.Parameters.AddWithValue("@SALESREFUND", isReturn);

					using (var readerSales = cmdSales.ExecuteReader())
					{
						while (readerSales.Read())
						{
							// A NULL barcode or name becomes an empty string, a NULL discount
							// becomes 0, and a NULL pack count or sale type defaults to 1.
							var item = new SalesGoods
							{
								SalesCode = readerSales.GetInt32(0),
								SalesBarc = readerSales.IsDBNull(1) ? string.Empty : readerSales.GetString(1),
								ArtName = readerSales.IsDBNull(2) ? string.Empty : readerSales.GetString(2),
								SalesPrice = readerSales.GetDecimal(3),
								SalesCount = readerSales.GetInt32(4),
								SalesDisc = readerSales.IsDBNull(5) ? 0 : readerSales.GetDecimal(5),
								SalesSum = readerSales.GetDecimal(6),
								PackCount = readerSales.IsDBNull(7) ? 1 : readerSales.GetInt32(7),
								SaleType = readerSales.IsDBNull(8) ? 1 : readerSales.GetInt32(8)
							};

							res.Add(item);
						}
					}
				}

				// For returns, CASHIO entries with CASHIOINP 2 or 3 are appended as extra lines
				// after all SALES lines.
				if (isReturn == 1)
				{
					// Grouping by CASHIOSUM gives one line per distinct amount. For example, three
					// entries of 50 give a sum of 150 and a count of 3, so the line's price is 150
					// / 3 = 50.
					using (var cmd =
							   new System.Data.SqlClient.SqlCommand(
								   "SELECT SUM(c.CASHIOSUM/100), COUNT(*) FROM   CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOSUM",
								   _db))
					{
						cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
						cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));

						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								// These lines carry code 0, an empty barcode, a fixed name
								// literal, no discount, pack count 1 and sale type 1, so they sit
								// beside ordinary goods in the same list.
								res.Add(
									new SalesGoods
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
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
			return res;
		}

		/// <summary>
		/// Returns cashiers who appear in any of SALES, SESS, SESSEND, CASHIO, ZREP, WORKDAY or
		/// WORKDAYEND within the window, each table matched on its own time column.
		/// </summary>
		public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate)
		{
			var res = new List<Cashier>();

			try
			{
				_db.Open();

				// UNION removes duplicate CASHIERIDs across the seven sources, so the inner join
				// yields each CASHIER row at most once. Cashiers whose CASHIERKEY is '0' are
				// excluded.
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT c.CASHIERID, c.CASHIERNAME " +
																	  "FROM CASHIER c " +
																	  "INNER JOIN " +
																	  "(SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE GROUP BY CASHIERID " +
																	  "UNION " +
																	  "SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE GROUP BY CASHIERID " +
																	  "UNION " +
																	  "SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE GROUP BY CASHIERID " +
																	  "UNION " +
																	  "SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE GROUP BY CASHIERID " +
																	  "UNION " +
																	  "SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE GROUP BY CASHIERID " +
																	  "UNION " +
																	  "SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE GROUP BY CASHIERID " +
																	  "UNION " +
																	  "SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE GROUP BY CASHIERID) ci ON c.CASHIERID = ci.CASHIERID " +
																	  "WHERE c.CASHIERKEY != '0'", _db))
				{
					cmd.Parameters.AddWithValue("@STARTDATE", startDate.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endDate.ToString("yyyyMMddHHmmss"));
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							var item = new Cashier
							{
								CashierId = reader.GetInt32(0),
								CashierName = reader.GetString(1)
							};
							res.Add(item);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Returns sessions ordered by SESSID that meet any of three conditions: they started in
		/// the window, their workday's Z report falls in the window, or they have no Z report and
		/// started on or before the window's end.
		/// </summary>
		public List<Session> GetSession(DateTime startTime, DateTime endTime)
		{
			var res = new List<Session>();
			try
			{
				_db.Open();
				// The join is on WORKDAYID, so a session appears once per ZREP row of its workday,
				// or once with NULL Z columns when there is no ZREP row.
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
																	  "FROM SESS s " +
																	  "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
																	  "WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) ORDER BY s.SESSID", _db))
				{
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// IsEnd is true and ZrepFiscNum holds the value when the joined
							// ZREPFISCNUM is not NULL; otherwise IsEnd is false and the number is
							// "-1". A NULL SESSCASHIN reads as 0.
							var item = new Session
							{
								SessId = reader.GetInt32(0),
								CashierId = reader.GetInt32(1),
								SessCashIn = reader.IsDBNull(2) ? 0 : reader.GetDecimal(2),
								IsEnd = !reader.IsDBNull(3),
								ZrepFiscNum = reader.IsDBNull(3) ? "-1" : reader.GetString(3)
							};
							res.Add(item);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Looks up the session with the given SESSID and CASHIERID that started inside the window.
		/// Returns null when none matches, and the last row read when the Z report join yields
		/// several.
		/// </summary>
		public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
		{
			Session res = null;
			try
			{
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
																	  "FROM SESS s " +
																	  "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
																	  "WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID", _db))
				{
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@SESSID", sessionId);
					cmd.Parameters.AddWithValue("@CASHIERID", cashierId);

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							res = new Session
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
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Returns the CASHIO entries with CASHIOINP 0 or 1 for one session and cashier within the
		/// window.
		/// </summary>
		public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
		{
			var res = new List<CashIo>();
			try
			{
				_db.Open();
				using (var cmd =
						   new System.Data.SqlClient.SqlCommand(
							   "SELECT c.CASHIOSUM/100, c.CASHIOINP FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
							   _db))
				{
					cmd.Parameters.AddWithValue("@SESSID", sessId);
					cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// IsIn receives the raw CASHIOINP code. It is read with GetInt16,
							// which needs a column the provider returns as a 16-bit integer.
							res.Add(
								new CashIo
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
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Returns the cancelled item rows (SALESCANC 1) of one session and cashier in the window,
		/// limited to non-refund rows with SALESTAG 0 and a FRECNUM other than '0'.
		/// </summary>
		public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
		{
			var res = new List<CancelGoods>();
			try
			{
				_db.Open();
				using (var cmd =
						   new System.Data.SqlClient.SqlCommand(
							   "SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT FROM SALES s " +
							   "WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1 AND s.FRECNUM != '0' AND s.CASHIERID = @CASHIERID " +
							   "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)",
							   _db))
				{
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@SESSID", sessId);
					cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// Reader indices follow the SELECT list, so PACKCOUNT is index 3 and
							// SALESTYPE is index 2 despite the property order. NULLs become 0,
							// except pack count, which becomes 1.
							res.Add(new CancelGoods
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
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Counts SALES rows for one session and cashier that match the refund, tag and cancel
		/// flags within the window, excluding rows whose FRECNUM equals fRecNum.
		/// </summary>
		public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
		{
			var res = 0;
			try
			{
				_db.Open();
				using (var cmd =
						   new System.Data.SqlClient.SqlCommand(
							   "SELECT COUNT(*) FROM SALES s " +
							   "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM",
							   _db))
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
							res = reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
						}
					}
				}

				// For returns that are not cancellations, CASHIO entries with CASHIOINP 2 or 3 are
				// added to the count. For example, 4 matching SALES rows and 2 such entries give
				// 6.
				if (isReturn == 1 && !isCancel)
				{
					using (var cmd =
							   new System.Data.SqlClient.SqlCommand(
								   "SELECT COUNT(*) FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)",
								   _db))
					{
						cmd.Parameters.AddWithValue("@SESSID", sessId);
						cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
						cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
						cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								res += reader.IsDBNull(0) ? 0 : reader.GetInt32(0);
							}
						}
					}

				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Totals item quantity for one session and cashier over sold, untagged, uncancelled rows.
		/// The query groups by pack count and sale type so each group is scaled once.
		/// </summary>
		public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
		{
			var res = new decimal(0);

			try
			{
				_db.Open();
				using (var cmd =
						   new System.Data.SqlClient.SqlCommand(
							   "SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM SALES s WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE",
							   _db))
				{
					cmd.Parameters.AddWithValue("@SESSID", sessId);
					cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							var value = (decimal)(reader.IsDBNull(0) ? 0 : reader.GetInt32(0));
							var packCount = (decimal)(reader.IsDBNull(1) ? 1 : reader.GetInt32(1));
							var saleType = (decimal)(reader.IsDBNull(2) ? 1 : reader.GetInt32(2));

							// For sale type 1 the summed count is added as is; for any other type
							// it is divided by the pack count. For example, a group with count 30
							// and pack count 10 adds 3, so together with a type-1 group of 5 the
							// total is 8.
							res = res + (saleType == 1 ? value : value / packCount);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Sums SALESSUM divided by 100 for rows chosen the same way as in GetCountCheck. For
		/// returns that are not cancellations, it adds the CASHIO return amounts, just as that
		/// method adds their count.
		/// </summary>
		public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
		{
			var res = new decimal(0);
			try
			{
				_db.Open();

				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT sum(s.SALESSUM/100) FROM SALES s " +
																	  "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM",
						   _db))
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
							// SUM over no rows returns NULL, which becomes 0 here.
							res = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}

				if (isReturn == 1 && !isCancel)
				{
					using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT SUM(c.CASHIOSUM/100) FROM   CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)", _db))
					{
						cmd.Parameters.AddWithValue("@SESSID", sessId);
						cmd.Parameters.AddWithValue("@CASHIERID", cashierId);
						cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
						cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
						using (var reader = cmd.ExecuteReader())
						{
							while (reader.Read())
							{
								res = res + (reader.IsDBNull(0) ? 0 : reader.GetDecimal(0));
							}
						}
					}

				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}

			return res;
		}

		/// <summary>
		/// Sums discounts over untagged rows with a FRECNUM other than '0' for one session and
		/// cashier. Unlike GetSumChecks, it takes no tag or fRecNum argument and adds nothing from
		/// CASHIO.
		/// </summary>
		public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
		{
			var res = new decimal(0);
			try
			{
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT sum(s.SALESDISC/100) FROM SALES s " +
																	  "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'",
						   _db))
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
							res = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
			return res;
		}

		/// <summary>
		/// Sums SALESSUM divided by 100 over SALESTAG 1 rows whose SALESTYPE equals paymentType,
		/// whereas the goods queries here read SALESTAG 0 rows. No FRECNUM filter applies.
		/// </summary>
		public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
		{
			var res = new decimal(0);
			try
			{
				_db.Open();
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT sum(s.SALESSUM/100) FROM SALES s " +
																	  "WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)",
						   _db))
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
							res = reader.IsDBNull(0) ? 0 : reader.GetDecimal(0);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
			return res;
		}

		/// <summary>
		/// Groups uncancelled, untagged sales in the window by refund flag and department, ordered
		/// by refund flag and then department.
		/// </summary>
		public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
		{
			var res = new List<DepartmentSale>();
			try
			{
				_db.Open();
				// Here the division by 100 applies to each summed total rather than to each row.
				// The count takes SALESCOUNT for sale type 1 rows and 1 for every other row, so
				// two type-1 rows of 3 plus four rows of another type count 10.
				using (var cmd = new System.Data.SqlClient.SqlCommand("SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 AS SALESSUM, SUM(s.SALESDISC)/100 AS SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) as SALESCOUNT " +
																	  "FROM SALES s " +
																	  "LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID " +
																	  " AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) " +
																	  "WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
																	  "GROUP BY se.SALESEXTVALUE, s.SALESREFUND " +
																	  "ORDER BY s.SALESREFUND, se.SALESEXTVALUE", _db))
				{
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));

					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							// A NULL department gives id 0 and a fixed label. Otherwise the text
							// value goes into the label and is parsed with int.Parse, which throws
							// FormatException when it is not an integer.
							var item = new DepartmentSale
							{
								SalesRefund = reader.GetInt32(0),
								Department = reader.IsDBNull(1) ? "Без отдела" : $"Отдел {reader.GetString(1)}",
								DepartmentId = reader.IsDBNull(1) ? 0 : int.Parse(reader.GetString(1)),
								SalesSum = reader.GetDecimal(2),
								SalesDisc = reader.IsDBNull(3) ? 0 : reader.GetDecimal(3),
								SalesCount = reader.GetInt32(4)
							};
							res.Add(item);
						}
					}
				}
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
					_db.Close();
			}
			return res;
		}

		/// <summary>
		/// Totals CASHIO return entries (CASHIOINP 2 or 3) in the window per CASHIOINP value, so at
		/// most two items come back. Each item carries the sum, the raw code in IsIn and the entry
		/// count.
		/// </summary>
		public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
		{
			var res = new List<CashIo>();
			try
			{
				_db.Open();
				using (var cmd =
						   new System.Data.SqlClient.SqlCommand("SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) FROM   CASHIO c WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOINP",
							   _db))
				{
					cmd.Parameters.AddWithValue("@STARTDATE", startTime.ToString("yyyyMMddHHmmss"));
					cmd.Parameters.AddWithValue("@ENDDATE", endTime.ToString("yyyyMMddHHmmss"));
					using (var reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							res.Add(
								new CashIo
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
					_db.Close();
			}

			return res;
		}
	}
}

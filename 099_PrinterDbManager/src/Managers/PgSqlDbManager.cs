/*
 * Reads point-of-sale report data from a PostgreSQL database through Npgsql, and keeps two small
 * tables of its own for report numbers and cancelled orders. One connection is built from file
 * settings in the constructor and shared by every method. Each method opens it, runs one or more
 * parameterised commands, maps the rows into entity objects or totals, and closes it in a finally
 * block even when a command throws. Time bounds are bound as yyyyMMddHHmmss strings and are
 * inclusive at both ends. The constructor also creates the two tables of its own when they are
 * absent, so the methods that use them can assume they exist.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Npgsql;
using PrinterDbManager.Entities;
using PrinterDbManager.Enums;
using PrinterDbManager.Interfaces;
using QuaneRen.Globals;

namespace PrinterDbManager.Managers
{
	/// <summary>
	/// Implements IDbManagerReport. Each public method opens the shared connection, runs its
	/// queries and closes it again, so callers need no setup beyond construction.
	/// </summary>
	public class PgSqlDbManager : IDbManagerReport
	{
		/// <summary>
		/// The single connection used by every method. Each method opens it at the start and closes
		/// it in its finally block, so it is closed between calls. Opening an Npgsql connection
		/// that is already open fails, so calls on one instance must run one at a time.
		/// </summary>
		private readonly NpgsqlConnection _db;

		public PgSqlDbManager()
		{
			// srvLocation is read as host or host:port. For example, db01:5433 gives host db01 and
			// port 5433, while db01 alone keeps the PostgreSQL default port 5432. Any part after a
			// second colon is ignored.
			string[] servLoc = FileSettings.GetString("srvLocation").Split(':');
			string host = servLoc[0];
			string port = "5432";
			if (servLoc.Length > 1)
			{
				port = servLoc[1];
			}
			// COMMANDTIMEOUT=0 turns off the Npgsql command timeout, so long report queries wait
			// as long as the server takes.
			_db = new NpgsqlConnection(string.Format(
					"Database={0};Host = {1}; Port = {2};User ID={3};Password={4};COMMANDTIMEOUT=0", 
					FileSettings.GetString("dbName"),
					host,
					port,
					FileSettings.GetString("login"),
					FileSettings.GetString("psw")));
			// Runs inside the constructor, so creating the manager already needs a reachable
			// database. A connection or CREATE TABLE failure surfaces as an exception from the
			// constructor.
			CreateTable();
		}

		//Отменено товаров
		public List<CancelGoods> GetCancelGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
		{
			// Returns one CancelGoods per cancelled goods line (SALESCANC 1, SALESTAG 0, not a
			// refund) of the given session and cashier within the range. Lines whose FRECNUM is
			// '0' are skipped. An empty list means nothing matched.
			var res = new List<CancelGoods>();
			try
			{
				_db.Open();
				// SALESPRICE/100 has no alias, so PostgreSQL names that column ?column?, and that
				// is the name looked up below. Adding an alias here means changing that lookup as
				// well.
				const string sql = "SELECT s.SALESPRICE/100, s.SALESCOUNT, s.SALESTYPE, s.PACKCOUNT " +
				                   "FROM SALES s " +
				                   "WHERE s.SESSID = @SESSID AND s.SALESREFUND = 0 AND s.SALESTAG =0 AND s.SALESCANC = 1 AND s.FRECNUM != '0' AND s.CASHIERID = @CASHIERID " +
				                   "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					// Both bounds are fixed-width 14-digit strings in yyyyMMddHHmmss form, the
					// same form every method here binds for time columns.
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var salesPriceOrdinal = dataReader.GetOrdinal("?column?");
						// PostgreSQL returns unquoted column names in lower case. Npgsql's
						// GetOrdinal falls back to a case-insensitive match, so the upper-case
						// names used throughout this class still resolve.
						var salesCountOrdinal = dataReader.GetOrdinal("SALESCOUNT");
						var packCountOrdinal = dataReader.GetOrdinal("PACKCOUNT");
						var salesTypeOrdinal = dataReader.GetOrdinal("SALESTYPE");
						while (dataReader.Read())
						{
							// Null columns get defaults: price, count and type become 0, and pack
							// count becomes 1.
							res.Add(new CancelGoods
							{
								SalesPrice = dataReader.IsDBNull(salesPriceOrdinal)
										? 0
										: dataReader.GetDecimal(salesPriceOrdinal),
								SalesCount = dataReader.IsDBNull(salesCountOrdinal) ? 0 : dataReader.GetInt32(salesCountOrdinal),
								PackCount = dataReader.IsDBNull(packCountOrdinal) ? 1 : dataReader.GetInt32(packCountOrdinal),
								SalesType = dataReader.IsDBNull(salesTypeOrdinal) ? 0 : dataReader.GetInt32(salesTypeOrdinal),
							});
						}
					}
				}
			}
			finally
			{
				// Closes only when the connection is not already closed, so a failed Open leaves
				// nothing to close. The same guard ends every method in this class.
				if (_db.State != System.Data.ConnectionState.Closed)
				{
					_db.Close();
				}
			}

			return res;
		}

		/// <summary>
		/// Получить список кассиров
		/// </summary>
		public List<Cashier> GetCashiers(DateTime startDate, DateTime endDate)
		{
			// Lists cashiers with activity in the range. The subquery gathers CASHIERID values
			// from SALES, SESS, SESSEND, CASHIO, ZREP, WORKDAY and WORKDAYEND, and UNION removes
			// repeats, so a cashier active in several tables still joins only once per CASHIER
			// row. Cashiers whose CASHIERKEY is '0' are left out.
			var res = new List<Cashier>();
			try
			{
				_db.Open();
				const string sql = "SELECT c.CASHIERID, c.CASHIERNAME FROM " +
				                   "CASHIER c " +
				                   "INNER JOIN (SELECT CASHIERID FROM SALES WHERE SALESTIME >= @STARTDATE AND SALESTIME <= @ENDDATE GROUP BY CASHIERID " +
				                   "UNION SELECT CASHIERID FROM SESS WHERE SESSSTART >= @STARTDATE AND SESSSTART <= @ENDDATE GROUP BY CASHIERID " +
                                   "UNION SELECT CASHIERID FROM SESSEND WHERE SESSEND >= @STARTDATE AND SESSEND <= @ENDDATE GROUP BY CASHIERID " +
								   "UNION SELECT CASHIERID FROM CASHIO WHERE CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE GROUP BY CASHIERID " +
								   "UNION SELECT CASHIERID FROM ZREP WHERE ZREPTIME >= @STARTDATE AND ZREPTIME <= @ENDDATE GROUP BY CASHIERID " +
								   "UNION SELECT CASHIERID FROM WORKDAY WHERE WORKDAYSTART >= @STARTDATE AND WORKDAYSTART <= @ENDDATE GROUP BY CASHIERID " +
								   "UNION SELECT CASHIERID FROM WORKDAYEND WHERE WORKDAYEND >= @STARTDATE AND WORKDAYEND <= @ENDDATE GROUP BY CASHIERID) ci ON c.CASHIERID = ci.CASHIERID WHERE c.CASHIERKEY != '0'";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startDate.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endDate.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var cashierIdOrdinal = dataReader.GetOrdinal("CASHIERID");
						var cashierNameOrdinal = dataReader.GetOrdinal("CASHIERNAME");
						while (dataReader.Read())
						{
							// Id and name are read without null checks, so a null CASHIERNAME
							// throws while reading.
							res.Add(new Cashier
							{
								CashierId = dataReader.GetInt32(cashierIdOrdinal),
								CashierName = dataReader.GetString(cashierNameOrdinal),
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
			return res;
		}

		/// <summary>
		/// Получить информацию по внесению и изъятию денег
		/// </summary>
		public List<CashIo> GetCashIo(int sessId, int cashierId, DateTime startTime, DateTime endTime)
		{
			// Returns each CASHIO row of the session and cashier within the range whose CASHIOINP
			// is 0 or 1. Rows with 2 or 3 are excluded here; GetReturnDepartmentSales,
			// GetCountCheck, GetSumChecks and GetSalesGoods read those instead.
			var res = new List<CashIo>();
			try
			{
				_db.Open();
				const string sql = "SELECT c.CASHIOSUM/100, c.CASHIOINP " +
				                   "FROM " +
				                   "  CASHIO c " +
				                   "WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 0 OR c.CASHIOINP = 1) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (var dataReader = command.ExecuteReader())
					{
						var sumOrdinal = dataReader.GetOrdinal("?column?");
						var isInOrdinal = dataReader.GetOrdinal("CASHIOINP");
						while (dataReader.Read())
						{
							// IsIn keeps the raw CASHIOINP value, which is 0 or 1 here, read as a
							// 16-bit integer.
							res.Add(new CashIo
							{
								Sum = dataReader.GetDecimal(sumOrdinal),
								IsIn = dataReader.GetInt16(isInOrdinal),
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
			return res;
		}

		/// <summary>
		/// Получить кол-во чеков
		/// </summary>
		public int GetCountCheck(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
		{
			// Counts SALES rows that match the refund flag, tag and cancel flag for one session
			// and cashier within the range, skipping rows whose FRECNUM equals fRecNum. For a
			// non-cancelled refund count (isReturn 1, isCancel false), CASHIO rows with CASHIOINP
			// 2 or 3 are added on top. For example, 5 refund rows and 2 such cash rows give 7.
			var res = 0;
			try
			{
				_db.Open();
				const string sql = "SELECT COUNT(*) FROM SALES s " +
				                   "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
				                   "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					command.Parameters.AddWithValue("@SALESTAG", salesTag);
					command.Parameters.AddWithValue("@SALESREFUND", isReturn);
					// The bool becomes the 0 or 1 value compared against SALESCANC.
					command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@FRECNUM", fRecNum);
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var countOrdinal = dataReader.GetOrdinal("COUNT");
						// COUNT(*) without GROUP BY returns exactly one row, so the loop body runs
						// once.
						while (dataReader.Read())
						{
							res = dataReader.IsDBNull(countOrdinal) ? 0 : dataReader.GetInt32(countOrdinal);
						}
					}
				}
				// The two commands run in turn on the same connection. The first reader is
				// disposed before the second command executes, which Npgsql requires because a
				// connection serves one open reader at a time.
				if(isReturn == 1 && !isCancel)
				{
					const string sql1 = "SELECT COUNT(*) FROM  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)";
					using (var command = new NpgsqlCommand(sql1, _db))
					{
						command.Parameters.AddWithValue("@SESSID", sessId);
						command.Parameters.AddWithValue("@CASHIERID", cashierId);
						command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
						command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
						using (NpgsqlDataReader dataReader = command.ExecuteReader())
						{
							var countOrdinal = dataReader.GetOrdinal("COUNT");
							while (dataReader.Read())
							{
								res += dataReader.IsDBNull(countOrdinal) ? 0 : dataReader.GetInt32(countOrdinal);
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
			return res;
		}

		/// <summary>
		/// Вывести кол-во товаров
		/// </summary>
		public decimal GetCountGoods(int sessId, int cashierId, DateTime startTime, DateTime endTime)
		{
			// Totals the quantity of goods sold for one session and cashier, counting non-refund,
			// non-cancelled goods lines. SALESCOUNT is summed for each PACKCOUNT and SALESTYPE
			// pair.
			decimal res = 0;
			try
			{
				_db.Open();
				const string sql = "SELECT SUM(s.SALESCOUNT) as SALESCOUNT, s.PACKCOUNT, s.SALESTYPE FROM " +
				                   "SALES s " +
				                   "WHERE s.SALESREFUND = 0 AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) GROUP BY s.PACKCOUNT, s.SALESTYPE";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var countOrdinal = dataReader.GetOrdinal("SALESCOUNT");
						var packOrdinal = dataReader.GetOrdinal("PACKCOUNT");
						var typeOrdinal = dataReader.GetOrdinal("SALESTYPE");
						while (dataReader.Read())
						{
							var count = dataReader.IsDBNull(countOrdinal) ? 0 : dataReader.GetInt32(countOrdinal);
							var pack = dataReader.IsDBNull(packOrdinal) ? 1 : dataReader.GetInt32(packOrdinal);
							var type = dataReader.IsDBNull(typeOrdinal) ? 1 : dataReader.GetInt32(typeOrdinal);
							// Type 1 adds whole units, and any other type divides by the pack
							// count to give fractional packs. For example, groups (count 10, pack
							// 1, type 1) and (count 3, pack 4, type 2) give 10 + 0.75 = 10.75. A
							// null type or pack count defaults to 1. A pack count of 0 with a type
							// other than 1 throws DivideByZeroException.
							res = res + (type == 1 ? count : ((decimal)count / pack));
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
			return res;
		}

		/// <summary>
		/// Получить продажи
		/// </summary>
		public List<DepartmentSale> GetDepartmentSales(DateTime startTime, DateTime endTime)
		{
			// Groups non-cancelled goods lines (SALESTAG 0) within the range by refund flag and
			// department, across all sessions and cashiers. Rows are ordered by SALESREFUND, then
			// by department value.
			var res = new List<DepartmentSale>();
			try
			{
				_db.Open();
				// The department is the SALESEXTVALUE of a SALESEXT row with key 37 for the same
				// sale. The LEFT JOIN keeps sales that have no such row, giving them a null
				// department. SALESCOUNT adds the quantity of type 1 lines and counts every other
				// line as 1.
				const string sql = "SELECT s.SALESREFUND as SALESREFUND, se.SALESEXTVALUE as DEPARTMENTID, SUM(s.SALESSUM)/100 as SALESSUM, SUM(s.SALESDISC)/100 as SALESDISC, SUM(CASE WHEN s.SALESTYPE = 1 THEN s.SALESCOUNT ELSE 1 END) AS SALESCOUNT " +
				                   "FROM SALES s " +
				                   "LEFT OUTER JOIN SALESEXT se ON s.SALESNUM = se.SALESNUM AND s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID  AND (se.SALESEXTKEY = 37 OR se.SALESEXTKEY IS NULL) " +
				                   "WHERE s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
                                   "GROUP BY se.SALESEXTVALUE, s.SALESREFUND " +
				                   "ORDER BY s.SALESREFUND, se.SALESEXTVALUE";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var salesRefundOrdinal = dataReader.GetOrdinal("SALESREFUND");
						var departmentOrdinal = dataReader.GetOrdinal("DEPARTMENTID");
						var salesSumOrdinal = dataReader.GetOrdinal("SALESSUM");
						var salesDiscOrdinal = dataReader.GetOrdinal("SALESDISC");
						var salesCountOrdinal = dataReader.GetOrdinal("SALESCOUNT");
						while (dataReader.Read())
						{
							// A null department becomes Без отдела with id 0. Otherwise a stored
							// value such as 3 gives Отдел 3 and id 3. int.Parse throws
							// FormatException when the stored value is not an integer, which ends
							// the whole call.
							res.Add(new DepartmentSale
							{
								SalesRefund = dataReader.GetInt32(salesRefundOrdinal),
								Department = dataReader.IsDBNull(departmentOrdinal) 
								? "Без отдела" 
								: string.Format("Отдел {0}", dataReader.GetString(departmentOrdinal)),
                                DepartmentId = dataReader.IsDBNull(departmentOrdinal)
                                ? 0
                                : int.Parse(dataReader.GetString(departmentOrdinal)),
								SalesSum = dataReader.GetDecimal(salesSumOrdinal),
								SalesDisc = dataReader.IsDBNull(salesDiscOrdinal) ? 0 : dataReader.GetDecimal(salesDiscOrdinal),
								SalesCount = dataReader.GetInt32(salesCountOrdinal)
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
			return res;
		}

		///<summary>Получить номер для отчета</summary>
		public int GetReportNumber(DbReportType report)
		{
			// Sets the value returned when no REPORTINFO row exists: 1 for report types whose enum
			// value is below 100, otherwise 0. For example, value 5 with no row returns 1, and
			// value 150 returns 0. A stored row overrides this default, and if several rows share
			// the id, the last one read wins.
			var res = (int)report < 100 ? 1 : 0;
			try
			{
				_db.Open();
				const string sql = "SELECT REPORTNUMBER " +
					" FROM REPORTINFO " +
					" WHERE REPORTID = @REPORTID";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@REPORTID", (int)report);
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var repOrd = dataReader.GetOrdinal("REPORTNUMBER");
						while (dataReader.Read())
						{
							res = dataReader.IsDBNull(repOrd) ? 0 : dataReader.GetInt32(repOrd);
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
			return res;
		}

		/// <summary>
		/// Получить информацию по выдачам отделов
		/// </summary>
		public List<CashIo> GetReturnDepartmentSales(DateTime startTime, DateTime endTime)
		{
			// Returns at most two CashIo items, one for each CASHIOINP value (2 or 3) present in
			// the range, across all sessions and cashiers. Each item carries the summed amount and
			// the row count.
			var res = new List<CashIo>();
			try
			{
				_db.Open();
				const string sql = "SELECT SUM(c.CASHIOSUM/100), c.CASHIOINP, COUNT(*) " +
				                   "FROM " +
				                   "  CASHIO c " +
				                   "WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOINP";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (var dataReader = command.ExecuteReader())
					{
						// PostgreSQL names the unaliased aggregates sum and count, and the
						// upper-case lookups match them through the case-insensitive fallback.
						var sumOrdinal = dataReader.GetOrdinal("SUM");
						var isInOrdinal = dataReader.GetOrdinal("CASHIOINP");
						var countOrdinal = dataReader.GetOrdinal("COUNT");
						while (dataReader.Read())
						{
							res.Add(new CashIo
							{
								Sum = dataReader.GetDecimal(sumOrdinal),
								IsIn = dataReader.GetInt16(isInOrdinal),
								Count = dataReader.GetInt32(countOrdinal)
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
			return res;
		}

		/// <summary>
		/// Получить информацию по товарам по дате
		/// </summary>
		public List<SalesGoods> GetSalesGoods(DateTime startDate, DateTime endDate, int isReturn)
		{
			// Lists non-cancelled goods lines within the range that have the given refund flag.
			// There is one row per combination of code, price, name, barcode, pack count and type,
			// with count, discount and sum totalled. The LEFT JOIN to ART keeps lines whose code
			// has no article.
			var res = new List<SalesGoods>();
			try
			{
				_db.Open();
				const string sql = "SELECT s.SALESCODE,s.SALESBARC,a.ARTNAME,s.SALESPRICE/100 as SALESPRICE,SUM (s.SALESCOUNT) as SALESCOUNT,SUM (s.SALESDISC/100) as SALESDISC, " +
								   "SUM (s.SALESSUM/100) as SALESSUM,  s.PACKCOUNT, s.SALESTYPE " +
								   "FROM SALES s LEFT OUTER JOIN ART a ON s.SALESCODE = a.ARTCODE " +
								   "where s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) " +
								   "GROUP BY s.SALESCODE, s.SALESPRICE, a.ARTNAME, s.SALESBARC, s.PACKCOUNT, s.SALESTYPE";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startDate.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endDate.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@SALESREFUND", isReturn);
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var codeOrdinal = dataReader.GetOrdinal("SALESCODE");
						var barcOrdinal = dataReader.GetOrdinal("SALESBARC");
						var nameOrdinal = dataReader.GetOrdinal("ARTNAME");
						var priceOrdinal = dataReader.GetOrdinal("SALESPRICE");
						var countOrdinal = dataReader.GetOrdinal("SALESCOUNT");
						var discountOrdinal = dataReader.GetOrdinal("SALESDISC");
						var salesSumOrdinal = dataReader.GetOrdinal("SALESSUM");
						var packCountOrdinal = dataReader.GetOrdinal("PACKCOUNT");
						var saleTypeOrdinal = dataReader.GetOrdinal("SALESTYPE");
						while (dataReader.Read())
						{
							res.Add(new SalesGoods
							{
								SalesCode = dataReader.GetInt32(codeOrdinal),
								SalesBarc = dataReader.IsDBNull(barcOrdinal) ? string.Empty : dataReader.GetString(barcOrdinal),
								ArtName = dataReader.IsDBNull(nameOrdinal) ? string.Empty : dataReader.GetString(nameOrdinal),
								SalesPrice = dataReader.GetDecimal(priceOrdinal),
								SalesCount = dataReader.GetInt32(countOrdinal),
								SalesDisc = dataReader.IsDBNull(discountOrdinal) ? 0 : dataReader.GetDecimal(discountOrdinal),
								SalesSum = dataReader.GetDecimal(salesSumOrdinal),
								PackCount = dataReader.IsDBNull(packCountOrdinal) ? 1 : dataReader.GetInt32(packCountOrdinal),
								SaleType = dataReader.IsDBNull(saleTypeOrdinal) ? 1 : dataReader.GetInt32(saleTypeOrdinal),
							});
						}
					}
				}

				// For refunds, CASHIO rows with CASHIOINP 2 or 3 within the range are appended as
				// extra rows with code 0 and the fixed name Отдел 1.
				if (isReturn == 1)
				{
					// Grouping by CASHIOSUM yields one row per distinct amount. For example, three
					// entries of 50.00 give Sum 150.00 and Count 3, so the derived price is 50.00.
					// Each group has a count of at least 1, so the division below never divides by
					// zero.
					const string sql1 = "SELECT SUM(c.CASHIOSUM/100), COUNT(*) " +
					                   "FROM " +
					                   "  CASHIO c " +
					                   "WHERE (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE) GROUP BY c.CASHIOSUM";
					using (var command = new NpgsqlCommand(sql1, _db))
					{
						command.Parameters.AddWithValue("@STARTDATE", startDate.ToString(@"yyyyMMddHHmmss"));
						command.Parameters.AddWithValue("@ENDDATE", endDate.ToString(@"yyyyMMddHHmmss"));
						using (var dataReader = command.ExecuteReader())
						{
							var sumOrdinal = dataReader.GetOrdinal("SUM");
							var countOrdinal = dataReader.GetOrdinal("COUNT");
							while (dataReader.Read())
							{
								res.Add(new SalesGoods
								{
									SalesCode = 0,
									SalesBarc = string.Empty,
									ArtName = @"Отдел 1",
									SalesPrice = dataReader.GetDecimal(sumOrdinal) / dataReader.GetInt32(countOrdinal),
									SalesCount = dataReader.GetInt32(countOrdinal),
									SalesDisc = 0,
									SalesSum = dataReader.GetDecimal(sumOrdinal),
									PackCount = 1,
									SaleType = 1,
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
			return res;
		}

		/// <summary>
		/// Получить список сессий
		/// </summary>
		public List<Session> GetSession(DateTime startTime, DateTime endTime)
		{
			// Selects sessions that started within the range, or whose workday has a Z-report
			// inside the range, or that have no joined Z-report (ZREPID null) and started by the
			// end time. The result has one row per joined ZREP row, ordered by SESSID.
			var res = new List<Session>();
			try
			{
				_db.Open();
				const string sql = "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
				                   "FROM SESS s " +
								   "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
				                   "WHERE (s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE) OR (z.ZREPTIME >= @STARTDATE AND z.ZREPTIME <= @ENDDATE) " +
								   "OR (z.ZREPID IS NULL AND s.SESSSTART <= @ENDDATE) " +
				                   "ORDER BY s.SESSID";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var sessIdOrdinal = dataReader.GetOrdinal("SESSID");
						var cashierIdOrdinal = dataReader.GetOrdinal("CASHIERID");
						var sessCashInOrdinal = dataReader.GetOrdinal("?column?");
						var endCheckOrdinal = dataReader.GetOrdinal("ZREPFISCNUM");
						while (dataReader.Read())
						{
							// IsEnd is true exactly when a Z-report fiscal number was joined.
							// Otherwise ZrepFiscNum holds the text -1 as a marker.
							res.Add(new Session
							{
								SessId = dataReader.GetInt32(sessIdOrdinal),
								CashierId = dataReader.GetInt32(cashierIdOrdinal),
								SessCashIn = dataReader.IsDBNull(sessCashInOrdinal) ? 0 : dataReader.GetDecimal(sessCashInOrdinal),
								IsEnd = !dataReader.IsDBNull(endCheckOrdinal),
								ZrepFiscNum = dataReader.IsDBNull(endCheckOrdinal) ? "-1" : dataReader.GetString(endCheckOrdinal)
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
			return res;
		}
		/// <summary>
		/// Получить сессию
		/// </summary>
		public Session GetSessionFromCashIo(int sessionId, int cashierId, DateTime startTime, DateTime endTime)
		{
			// Uses the same columns and mapping as GetSession, narrowed to one session id and
			// cashier whose start lies within the range. Returns null when nothing matches. If the
			// join yields several rows, the last one read is returned.
			Session res = null;
			try
			{
				_db.Open();
				const string sql = "SELECT s.SESSID, s.CASHIERID, s.SESSCASHIN/100, z.ZREPFISCNUM " +
								   "FROM SESS s " +
								   "LEFT OUTER JOIN ZREP z ON z.WORKDAYID = s.WORKDAYID " +
								   "WHERE s.SESSSTART >= @STARTDATE AND s.SESSSTART <= @ENDDATE AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@SESSID",sessionId);
					command.Parameters.AddWithValue("@CASHIERID",cashierId);
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var sessIdOrdinal = dataReader.GetOrdinal("SESSID");
						var cashierIdOrdinal = dataReader.GetOrdinal("CASHIERID");
						var sessCashInOrdinal = dataReader.GetOrdinal("?column?");
						var endCheckOrdinal = dataReader.GetOrdinal("ZREPFISCNUM");
						while (dataReader.Read())
						{
							res = new Session
							{
								SessId = dataReader.GetInt32(sessIdOrdinal),
								CashierId = dataReader.GetInt32(cashierIdOrdinal),
								SessCashIn = dataReader.IsDBNull(sessCashInOrdinal) ? 0 : dataReader.GetDecimal(sessCashInOrdinal),
								IsEnd = !dataReader.IsDBNull(endCheckOrdinal),
								ZrepFiscNum = dataReader.IsDBNull(endCheckOrdinal) ? "-1" : dataReader.GetString(endCheckOrdinal)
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
			return res;
		}

		/// <summary>
		/// Получить сумму всех чеков
		/// </summary>
		public decimal GetSumChecks(int sessId, int cashierId, int isReturn, bool isCancel, int salesTag, DateTime startTime, DateTime endTime, string fRecNum)
		{
			// Works like GetCountCheck but sums SALESSUM/100 instead of counting rows, using the
			// same filters and the same CASHIO 2 or 3 addition for non-cancelled refunds. SUM over
			// no rows yields null, which is read as 0, so an empty match returns 0.
			decimal res = 0;
			try
			{
				_db.Open();
				const string sql = "SELECT sum(s.SALESSUM/100) FROM SALES s " +
				                   "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = @SALESTAG AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
				                   "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND FRECNUM != @FRECNUM";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					command.Parameters.AddWithValue("@SALESTAG", salesTag);
					command.Parameters.AddWithValue("@SALESREFUND", isReturn);
					command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@FRECNUM", fRecNum);
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							// Index 0 is used because the single aggregate column has no alias to
							// look up.
							res = dataReader.IsDBNull(0) ? 0 : dataReader.GetDecimal(0);
						}
					}
				}
				if (isReturn == 1 && !isCancel)
				{
					const string sql1 = "SELECT SUM(c.CASHIOSUM/100) FROM  CASHIO c WHERE c.SESSID = @SESSID AND c.CASHIERID = @CASHIERID AND (c.CASHIOINP = 2 OR c.CASHIOINP = 3) AND (CASHIOTIME >= @STARTDATE AND CASHIOTIME <= @ENDDATE)";
					using (var command = new NpgsqlCommand(sql1, _db))
					{
						command.Parameters.AddWithValue("@SESSID", sessId);
						command.Parameters.AddWithValue("@CASHIERID", cashierId);
						command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
						command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
						using (NpgsqlDataReader dataReader = command.ExecuteReader())
						{
							while (dataReader.Read())
							{
								res += dataReader.IsDBNull(0) ? 0 : dataReader.GetDecimal(0);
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
			return res;
		}

		/// <summary>
		/// Получить сумму всех скидок
		/// </summary>
		public decimal GetSumDiscount(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime)
		{
			// Sums SALESDISC/100 over goods lines (SALESTAG fixed at 0) of one session and
			// cashier. FRECNUM '0' is always excluded rather than passed in. No CASHIO amounts are
			// added, even for refunds.
			decimal res = 0;
			try
			{
				_db.Open();
				const string sql = "SELECT sum(s.SALESDISC/100) FROM SALES s " +
				                   "WHERE s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 0 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
								   "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE) AND s.FRECNUM != '0'";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					command.Parameters.AddWithValue("@SALESREFUND", isReturn);
					command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							res = dataReader.IsDBNull(0) ? 0 : dataReader.GetDecimal(0);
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
			return res;
		}

		/// <summary>
		/// Вывести сумму всех платежей
		/// </summary>
		public decimal GetSumPayment(int sessId, int cashierId, int isReturn, bool isCancel, DateTime startTime, DateTime endTime, int paymentType)
		{
			// Sums SALESSUM/100 over SALESTAG 1 rows whose SALESTYPE equals paymentType, so each
			// call totals one payment type. GetMultiPayments reads the same SALESTYPE of SALESTAG
			// 1 rows as PaymentType. Unlike GetSumChecks, no FRECNUM filter applies.
			decimal res = 0;
			try
			{
				_db.Open();
				const string sql = "SELECT sum(s.SALESSUM/100) FROM SALES s " +
				                   "WHERE s.SALESTYPE = @SALESTYPE AND s.SALESREFUND = @SALESREFUND AND s.SALESTAG = 1 AND s.SALESCANC = @SALESCANC AND s.SESSID = @SESSID AND s.CASHIERID = @CASHIERID " +
				                    "AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@SESSID", sessId);
					command.Parameters.AddWithValue("@CASHIERID", cashierId);
					command.Parameters.AddWithValue("@SALESREFUND", isReturn);
					command.Parameters.AddWithValue("@SALESCANC", isCancel ? 1 : 0);
					command.Parameters.AddWithValue("@SALESTYPE", paymentType);
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							res = dataReader.IsDBNull(0) ? 0 : dataReader.GetDecimal(0);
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
			return res;
		}

		/// <summary>Записать номер отчета</summary>
		public void SetReportNumber(DbReportType report, int reportNumber)
		{
			// Updates the stored number first, and inserts a new row only when the update touched
			// none. So the first call for a report type creates its row, and later calls overwrite
			// it. The two statements run separately, with no transaction around them.
			try
			{
				_db.Open();
				const string sql = "UPDATE REPORTINFO " +
					" SET REPORTNUMBER = @REPORTNUMBER WHERE REPORTID = @REPORTID ";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@REPORTID", (int)report);
					command.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
					if (command.ExecuteNonQuery() == 0)
					{
						const string sqlIns = "INSERT INTO REPORTINFO(REPORTID, REPORTNUMBER) VALUES (@REPORTID, @REPORTNUMBER)";
						using (var commandIns = new NpgsqlCommand(sqlIns, _db))
						{
							commandIns.Parameters.AddWithValue("@REPORTID", (int)report);
							commandIns.Parameters.AddWithValue("@REPORTNUMBER", reportNumber);
							commandIns.ExecuteNonQuery();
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

		public void SetOrderCancel(OrderCancel order)
		{
			try
			{
				_db.Open();
				// The new ID is one above the current maximum, or 1 for an empty table because MAX
				// over no rows is null. For example, a largest ID of 7 gives 8. If the highest ID
				// is deleted, that ID is used again by the next insert.
				var id = 1;
				const string getIdSql = "SELECT MAX(ID) " +
					" FROM ORDERCANCELINFO ";
				using (var command = new NpgsqlCommand(getIdSql, _db))
				{
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
						{
							// The query returns one unnamed column, so it is read by position 0.
							var idOrd = 0;
							while (dataReader.Read())
							{
								id = dataReader.IsDBNull(idOrd) ? 1 : dataReader.GetInt32(idOrd) + 1;
							}
						}
				}

				const string setSql = "INSERT INTO ORDERCANCELINFO(ID, AMOUNT, NUM, TAB, PLACE) VALUES (@ID, @AMOUNT, @NUM, @TAB, @PLACE)";
				using (var command = new NpgsqlCommand(setSql, _db))
				{
					command.Parameters.AddWithValue("@ID", id);
					// order.Sum goes into the integer AMOUNT column and is read back with GetInt32
					// in GetCancelOrders.
					command.Parameters.AddWithValue("@AMOUNT", order.Sum);
					command.Parameters.AddWithValue("@NUM", order.Number);
					command.Parameters.AddWithValue("@TAB", order.Tab);
					command.Parameters.AddWithValue("@PLACE", order.Place);
					command.ExecuteNonQuery();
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

		public List<OrderCancel> GetCancelOrders()
		{
			try
			{
				// Returns every stored cancelled order in the order PostgreSQL delivers them,
				// since no ORDER BY is given. The return inside try still runs the finally block
				// that closes the connection.
				var res = new List<OrderCancel>();
				_db.Open();
				const string sql = "SELECT ID, AMOUNT, NUM, TAB, PLACE " +
					" FROM ORDERCANCELINFO ";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var idOrd = dataReader.GetOrdinal("ID");
						var sumOrd = dataReader.GetOrdinal("AMOUNT");
						var numOrd = dataReader.GetOrdinal("NUM");
						var tabOrd = dataReader.GetOrdinal("TAB");
						var placeOrd = dataReader.GetOrdinal("PLACE");
						while (dataReader.Read())
						{
							var entity = new OrderCancel();
							// All five columns are declared NOT NULL in CreateTable, so no null
							// checks are made here.
							entity.Id = dataReader.GetInt32(idOrd);
							entity.Sum = dataReader.GetInt32(sumOrd);
							entity.Number = dataReader.GetString(numOrd);
							entity.Tab = dataReader.GetString(tabOrd);
							entity.Place = dataReader.GetString(placeOrd);
							res.Add(entity);
						}
					}
				}
				return res;
			}
			finally
			{
				if (_db.State != System.Data.ConnectionState.Closed)
				{
					_db.Close();
				}
			}
		}

		public void DeleteCancelOrder(int id)
		{
			try
			{
				// Removes the row with the given ID. An ID with no matching row affects nothing
				// and raises no error.
				_db.Open();
				const string sql = "DELETE FROM ORDERCANCELINFO WHERE ID = @ID ";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@ID", id);
					command.ExecuteNonQuery();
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

		private void CreateTable()
		{
			try
			{
				// Makes sure REPORTINFO and ORDERCANCELINFO exist by querying pg_tables and
				// issuing CREATE TABLE when no row comes back. Names are checked in lower case
				// because PostgreSQL stores unquoted identifiers that way. The check is not
				// limited to one schema, so a table with the same name in any schema counts as
				// present.
				bool isTableExist = false;
				_db.Open();
				const string sql = "SELECT tablename " +
								 " FROM pg_tables " +
								 " WHERE tablename = 'reportinfo'";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							isTableExist = true;
						}
					}
				}

				if (!isTableExist)
				{
					const string sql1 = "CREATE TABLE REPORTINFO " +
										  "( " +
										  " REPORTID integer NOT NULL, " +
										  " REPORTNUMBER integer NOT NULL " +
										  ")";
					using (var command = new NpgsqlCommand(sql1, _db))
					{
						command.ExecuteNonQuery();
					}
				}

				// Reset before the second check, otherwise a found REPORTINFO would make
				// ORDERCANCELINFO look present too.
				isTableExist = false;
				const string sql2 = "SELECT tablename " +
								 " FROM pg_tables " +
								 " WHERE tablename = 'ordercancelinfo'";
				using (var command = new NpgsqlCommand(sql2, _db))
				{
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						while (dataReader.Read())
						{
							isTableExist = true;
						}
					}
				}

				if (!isTableExist)
				{
					// These column types set what the read methods expect: integer ID and AMOUNT
					// for GetInt32, and text NUM, TAB and PLACE for GetString.
					const string sql1 = "CREATE TABLE ORDERCANCELINFO " +
										  "( " +
										  "ID integer NOT NULL, " +
										  "AMOUNT integer NOT NULL, " +
										  "NUM text NOT NULL, " +
										  "TAB text NOT NULL, " +
										  "PLACE text NOT NULL" +
										  ")";
					using (var command = new NpgsqlCommand(sql1, _db))
					{
						command.ExecuteNonQuery();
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

		public List<Receipt> GetReceipts(DateTime startTime, DateTime endTime)
		{
			// Returns non-cancelled SALESTAG 2 rows within the range as receipts. SalesType is
			// filled from SALESREFUND, not from SALESTYPE.
			var res = new List<Receipt>();
			try
			{
				_db.Open();
				const string sql = "SELECT s.FRECNUM, s.SESSID, s.SRECNUM, s.SALESREFUND FROM " +
								   "SALES s " +
								   "where s.SALESTAG = 2 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var frecnumOrdinal = dataReader.GetOrdinal("FRECNUM");
						var sessIdOrdinal = dataReader.GetOrdinal("SESSID");
						var srecnumOrdinal = dataReader.GetOrdinal("SRECNUM");
						var salesRefundOrdinal = dataReader.GetOrdinal("SALESREFUND");
						while (dataReader.Read())
						{
							res.Add(new Receipt
							{
								FRecNum = dataReader.GetString(frecnumOrdinal),
								SessId = dataReader.GetInt32(sessIdOrdinal),
								SRecNum = dataReader.GetInt32(srecnumOrdinal),
								SalesType = dataReader.GetInt32(salesRefundOrdinal) 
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
			return res;
		}

		public List<MultiPayment> GetMultiPayments(DateTime startTime, DateTime endTime)
		{
			// Reads SALESTAG 1 rows within the range that have a SALESEXT entry with key 40 for
			// the same area, system, session and sale number; the inner join drops rows without
			// one. Each row becomes a MultiPayment whose three dictionaries are filled from the
			// colon-separated extension value.
			var res = new List<MultiPayment>();
			try
			{
				_db.Open();
				const string sql = "SELECT s.SALESSUM/100, s.FRECNUM, s.SESSID, s.SRECNUM, s.SALESREFUND, s.SALESTYPE, se.SALESEXTVALUE FROM " +
								   "SALES s inner join SALESEXT se on s.SAREAID = se.SAREAID AND s.SYSTEMID = se.SYSTEMID AND s.SESSID = se.SESSID AND s.SALESNUM = se.SALESNUM " +
								   "WHERE se.SALESEXTKEY = 40 AND s.SALESTAG = 1 AND s.SALESCANC = 0 AND (s.SALESTIME >= @STARTDATE AND s.SALESTIME <= @ENDDATE)";
				using (var command = new NpgsqlCommand(sql, _db))
				{
					command.Parameters.AddWithValue("@STARTDATE", startTime.ToString(@"yyyyMMddHHmmss"));
					command.Parameters.AddWithValue("@ENDDATE", endTime.ToString(@"yyyyMMddHHmmss"));
					using (NpgsqlDataReader dataReader = command.ExecuteReader())
					{
						var baseSumOrdinal = dataReader.GetOrdinal("?column?");
						var frNumOrdinal = dataReader.GetOrdinal("FRECNUM");
						var sessIdOrdinal = dataReader.GetOrdinal("SESSID");
						var sRecNumOrdinal = dataReader.GetOrdinal("SRECNUM");
						var salesRefundOrdinal = dataReader.GetOrdinal("SALESREFUND");
						var salesTypeOrdinal = dataReader.GetOrdinal("SALESTYPE");
						var salesExtValueOrdinal = dataReader.GetOrdinal("SALESEXTVALUE");
						while (dataReader.Read())
						{
							var entity = new MultiPayment()
							{
								PaymentInfo = new Dictionary<int, decimal>(),
								ChangeInfo = new Dictionary<int, decimal>(),
								RateInfo = new Dictionary<int, decimal>(),
							};
							entity.BaseSum = dataReader.GetDecimal(baseSumOrdinal);
							entity.FRecNum = dataReader.GetString(frNumOrdinal);
							entity.SessId = dataReader.GetInt32(sessIdOrdinal);
							entity.SRecNum = dataReader.GetInt32(sRecNumOrdinal);
							// SalesType takes SALESREFUND and PaymentType takes SALESTYPE,
							// matching how GetReceipts and GetSumPayment treat these columns.
							entity.SalesType = dataReader.GetInt32(salesRefundOrdinal);
							entity.PaymentType = dataReader.GetInt32(salesTypeOrdinal);
							var strInfo = dataReader.GetString(salesExtValueOrdinal);
							// The value is split on colons with empty parts dropped, and must form
							// whole groups of four: key, then values for RateInfo, PaymentInfo and
							// ChangeInfo. For example, 1:1:150.00:0:2:75.5:0:10 gives key 1 with
							// rate 1 and payment 150.00, and key 2 with rate 75.5 and change 10.
							var spInfo = strInfo.Split(new[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
							if (spInfo != null && spInfo.Length > 0 && spInfo.Length % 4 == 0)
							{
								var count = spInfo.Length / 4;
								for (int i = 0; i < count; i++)
								{
									// The parse calls use the invariant culture, so the stored
									// values read the same whatever the machine setting is.
									var key = Int32.Parse(spInfo[i * 4], CultureInfo.InvariantCulture);
									var emv = Decimal.Parse(spInfo[i * 4 + 1], CultureInfo.InvariantCulture);
									var baseCurr = Decimal.Parse(spInfo[i * 4 + 2], CultureInfo.InvariantCulture);
									var emvCurr = Decimal.Parse(spInfo[i * 4 + 3], CultureInfo.InvariantCulture);
									// Only positive amounts are recorded, so a zero payment or
									// change part adds no entry. If a key repeats with a positive
									// amount in the same string, Dictionary.Add throws
									// ArgumentException. RateInfo keeps the first rate seen for
									// each key.
									if (baseCurr > 0)
									{
										entity.PaymentInfo.Add(key, baseCurr);
									}
									if (emvCurr > 0)
									{
										entity.ChangeInfo.Add(key, emvCurr);
									}
									if (!entity.RateInfo.ContainsKey(key))
									{
										entity.RateInfo.Add(key, emv);
									}
								}
								res.Add(entity);
							}
							else
							{
								// A missing or malformed value aborts the whole call with this
								// exception, naming the receipt number. Rows already read are
								// discarded, and the finally block still closes the connection.
								throw new Exception("Отсутствуют данные по мультивалютной оплате для чека ["+entity.FRecNum+"]!");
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
			return res;
		}
	}
}

/*
 * Runs the self-service desk's domain operations on top of the local database and the primary
 * fiscal printer: the signed-in cashier, the working day, reports, cash in and out, copies, the
 * goods catalogue and refund lookup. The working day is never cached; each check runs
 * SessionInfo.FindOpened again, so a day closed elsewhere shows at once. Printer and database
 * failures are logged and shown through ScoError, and the method returns false instead of
 * throwing. Refund search is two calls in order: FindRefundScoServer fills foundRefundReceipts,
 * then LoadRefundScoServer opens a refund for one entry of that list by its index.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Доменная служба кассы для кассы самообслуживания (123/140): рабочий день, внесение/изъятие, отчёты,
	/// каталог товаров, чеки аннулирования и возврата по закрытым чекам кассы (SALES).
	/// </summary>
	public partial class CashDeskDomainService
	{
		/// <summary>
		/// Holds the result of the latest FindRefundScoServer call, which LoadRefundScoServer
		/// indexes into. It starts empty, so a load before any search fails its range check.
		/// </summary>
		private List<RefundReceiptCaption> foundRefundReceipts = new List<RefundReceiptCaption>();
		/// <summary>
		/// Read by IsCashIOInProgress and reset by CashIOEnded.
		/// </summary>
		private bool cashIOInProgress;

		/// <summary>
		/// Shows the error and returns false, so callers can end a failed path with a single
		/// "return ScoError(...)".
		/// </summary>
		private bool ScoError(string message)
		{
			ShowDomainMessage(MessageType.Error, message);
			return false;
		}

		#region Кассир

		/// <summary>Кассир по коду становится вошедшим (нет такого кассира - MPDomainException).</summary>
		public void SetCashier(int cashierId)
		{
			// The Cashier constructor throws MPDomainException for an unknown, disabled or
			// unauthorised cashier before either assignment runs, so a failed login keeps the
			// previous cashier.
			Cashier cashier = new Cashier(DataHolder.GetUniqueInstance(), cashierId, CurrentCashProfile.SareaId);
			currentCashier = cashier;
			CurrentCashProfile.Cashier = cashier;
		}

		#endregion

		#region Рабочий день

		/// <summary>Открытая смена кассы (нет - null).</summary>
		private SessionInfo OpenedSession
		{
			// Queries the database on every access. Callers that need the session more than once
			// read it into a local first.
			get { return SessionInfo.FindOpened(LocalDb, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId); }
		}

		/// <summary>Рабочий день кассы открыт.</summary>
		public bool IsOpenWorkDay()
		{
			return OpenedSession != null;
		}

		/// <summary>Открытый рабочий день длится больше 24 часов.</summary>
		public bool IsWorkDayExceed
		{
			get
			{
				SessionInfo opened = OpenedSession;
				// A strict comparison: a day opened at 08:00 passes the limit at 08:00:00.001 the
				// next day, not at 08:00 itself.
				return opened != null && DateTime.Now - opened.SessionStart > TimeSpan.FromHours(24);
			}
		}

		/// <summary>Открывать чеки нельзя: рабочий день превысил 24 часа.</summary>
		public bool IsBlockReceiptOpening
		{
			get { return IsWorkDayExceed; }
		}

		/// <summary>Состояние рабочего дня текстом.</summary>
		public string WorkDayStatusString
		{
			get
			{
				// Read once, so the closed/open branch and the text both describe the same
				// session.
				SessionInfo opened = OpenedSession;
				if (opened == null)
					return "Смена закрыта";
				string text = string.Format("Смена {0} открыта {1:dd.MM.yyyy HH:mm}", opened.WorkDayId, opened.SessionStart);
				if (DateTime.Now - opened.SessionStart > TimeSpan.FromHours(24))
					text += ", превысила 24 часа";
				return text;
			}
		}

		/// <summary>Закрытие рабочего дня: Z-отчёт основного принтера, конец смены и дня в БД.</summary>
		public bool CloseWorkDay()
		{
			try
			{
				IMPDataBase db = LocalDb;
				// Closing a day that is already closed shows an error and returns false; nothing
				// is printed.
				SessionInfo opened = SessionInfo.FindOpened(db, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId);
				if (opened == null)
					return ScoError("Смена уже закрыта!");
				// The Z report is printed before the end records are written, so a printer
				// exception skips SessionInfo.Close and the day stays open in the database.
				PrimaryPrinter.PrintReport(QuaneRen.Devices.Printers.ReportType.Z);
				SessionInfo.Close(db, opened, CashierIdForDb);
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		/// <summary>Смена кассы по номеру (нет - null).</summary>
		public SessionInfo GetSeesionInfo(int sessionId)
		{
			return SessionInfo.Load(LocalDb, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId, sessionId);
		}

		#endregion

		#region Принтер: отчёты, деньги, копии

		/// <summary>
		/// Отчёт: Z - отчёт основного принтера с гашением; X - итоги открытой смены по SALES (чеки, сумма
		/// продаж и возвратов) нефискальным документом основного принтера.
		/// </summary>
		public bool PrintReport(DeviceManager.ReportType reportType)
		{
			try
			{
				// The Z branch prints even when no session is open; only the X branch needs an
				// open session.
				if (reportType == DeviceManager.ReportType.Z)
				{
					PrimaryPrinter.PrintReport(QuaneRen.Devices.Printers.ReportType.Z);
					return true;
				}
				SessionInfo opened = OpenedSession;
				if (opened == null)
					return ScoError("Смена закрыта");
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", CurrentCashProfile.CashDeskId));
				qp.Add(new QueryParam("SALES", "SESSID", "SESS", opened.SessionId));
				// Reads only rows of this desk's currently open session, with SALESTAG 0 and not
				// deleted; refunds and cancelled lines are included here and split below.
				DataTable rows = LocalDb.GetDir(new PrepQuery("SELECT SALESNUM, SALESSUM, SALESREFUND, SALESCANC FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS "
					+ "AND SESSID = :SESS AND SALESTAG = 0 AND DELFLAG = 0", qp), false);
				// Works as a set of receipt numbers, because a receipt spans several SALES rows
				// and must be counted once.
				Dictionary<int, bool> receipts = new Dictionary<int, bool>();
				Money sales = new Money(0);
				Money refunds = new Money(0);
				foreach (DataRow row in rows.Rows)
				{
					// The receipt is counted before the cancel check, so a receipt whose lines are
					// all cancelled still adds to "Чеков" but not to either sum.
					receipts[DomainDb.Int(row["SALESNUM"])] = true;
					if (DomainDb.Int(row["SALESCANC"]) == 1)
						continue;
					// Example: receipt 5 has sales lines of 100 and 40 (cancelled), receipt 6 is a
					// refund of 30. The result is 2 receipts, sales 100 and refunds 30.
					if (DomainDb.Int(row["SALESREFUND"]) == 1)
						refunds += DomainDb.ToMoney(row["SALESSUM"]);
					else
						sales += DomainDb.ToMoney(row["SALESSUM"]);
				}
				IFiscalPrinter printer = PrimaryPrinter;
				printer.BeginTextDoc();
				printer.PrintTextLine("X-ОТЧЁТ");
				printer.PrintTextLine(string.Format("Касса {0}, смена {1}", CurrentCashProfile.CashDeskId, opened.WorkDayId));
				printer.PrintTextLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
				printer.PrintTextLine(string.Format("Чеков: {0}", receipts.Count));
				printer.PrintTextLine(string.Format("Продажи: {0}", sales));
				printer.PrintTextLine(string.Format("Возвраты: {0}", refunds));
				printer.EndReceipt();
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		/// <summary>Наличные в денежном ящике (по основному принтеру).</summary>
		public Money SumInCashBox
		{
			get { return PrimaryPrinter.CashSum; }
		}

		/// <summary>Внесение (cashIOType 1) или изъятие (0) суммы sum: см. CashIO(Money, bool, TxtBinInfo).</summary>
		public bool CashIO(Money sum, int cashIOType, TxtBinInfo reason)
		{
			// Only 1 means deposit; any other value, 0 or otherwise, is passed on as false.
			return CashIO(sum, cashIOType == 1, reason);
		}

		/// <summary>Фискальная часть внесения/изъятия завершена.</summary>
		public void CashIOEnded()
		{
			// Only clears the flag and touches no device.
			cashIOInProgress = false;
		}

		/// <summary>Идёт внесение/изъятие.</summary>
		public bool IsCashIOInProgress
		{
			get { return cashIOInProgress; }
		}

		/// <summary>Копия чека frecNum основного принтера.</summary>
		public bool PrintCopyReceipt(int frecNum)
		{
			try
			{
				// frecNum goes to the printer as is; whether such a receipt exists is up to the
				// printer call.
				PrimaryPrinter.PrintRecCopy(frecNum);
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		/// <summary>Тестовый (нефискальный) чек: касса, кассир, время, состояние смены.</summary>
		public bool PrintTestReceipt()
		{
			try
			{
				IFiscalPrinter printer = PrimaryPrinter;
				printer.BeginTextDoc();
				printer.PrintTextLine("ТЕСТОВЫЙ ЧЕК");
				printer.PrintTextLine(string.Format("Касса {0}", CurrentCashProfile.CashDeskId));
				// A receipt can be printed before anyone signs in; the cashier line is then empty.
				printer.PrintTextLine(string.Format("Кассир {0}", currentCashier != null ? currentCashier.CashierName : string.Empty));
				printer.PrintTextLine(DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss"));
				printer.PrintTextLine(WorkDayStatusString);
				printer.EndReceipt();
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		/// <summary>Гарантийный талон на товары чека: текстовым документом основного принтера.</summary>
		public void PrintReceiptWarrany(Receipt receipt, IntPtr owner)
		{
			// A null receipt prints nothing and shows no error.
			if (receipt == null)
				return;
			try
			{
				IFiscalPrinter printer = PrimaryPrinter;
				printer.BeginTextDoc();
				printer.PrintTextLine("ГАРАНТИЙНЫЙ ТАЛОН");
				// Uses the fiscal number, or the system number when it is empty. The date is
				// today's, not the receipt's.
				printer.PrintTextLine(string.Format("Чек {0} от {1:dd.MM.yyyy}", string.IsNullOrEmpty(receipt.FiscalNumber) ? receipt.SystemNumber.ToString() : receipt.FiscalNumber, DateTime.Now));
				// Cancelled items are left out, and only code and name are printed for each item.
				foreach (Receipt.ReceiptItem item in receipt.ReceiptItemsWithoutCancel)
				{
					printer.PrintTextLine(string.Format("{0} {1}", item.ArticleCode, item.ArticleName));
				}
				printer.EndReceipt();
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				// The method is void, so the caller learns of a failure only through the message
				// shown.
				ScoError(ex.Message);
			}
		}

		/// <summary>Фискальный номер последнего закрытого чека кассы (нет - пусто).</summary>
		public string LastRecNum
		{
			get
			{
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", CurrentCashProfile.CashDeskId));
				// Takes the highest SALESNUM of this desk over every tag and over both sales and
				// refunds. Only deleted rows are left out.
				DataTable last = LocalDb.GetDir(new PrepQuery("SELECT FRECNUM FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND DELFLAG = 0 ORDER BY SALESNUM DESC", qp), false);
				// With no rows the result is empty; a null FRECNUM converts to an empty string
				// through Convert.ToString as well.
				return last.Rows.Count > 0 ? Convert.ToString(last.Rows[0]["FRECNUM"]) : string.Empty;
			}
		}

		/// <summary>Валюты кассы (справочник CURRENCY; его нет - пусто).</summary>
		public List<CurrencyInfo> AllCurrencies
		{
			get
			{
				List<CurrencyInfo> result = new List<CurrencyInfo>();
				try
				{
					// Runs without parameters, so every non-deleted currency is returned, sorted
					// by id.
					DataTable table = LocalDb.GetDir(new PrepQuery("SELECT CURRENCYID, CURRENCYNAME FROM CURRENCY WHERE DELFLAG = 0 ORDER BY CURRENCYID", new QueryParamCollection()), false);
					foreach (DataRow row in table.Rows)
					{
						result.Add(new CurrencyInfo { CurrencyId = DomainDb.Int(row["CURRENCYID"]), CurrencyName = Convert.ToString(row["CURRENCYNAME"]) });
					}
				}
				catch (Exception ex)
				{
					// справочника валют в базе кассы может не быть: валют нет
					Log.Write(ex, this);
				}
				// After an exception this holds whatever rows were added before it, often none.
				return result;
			}
		}

		/// <summary>Базовая валюта кассы: валюта её торговой точки (SAREA.CURRENCYID); не задана - 0.</summary>
		public int BaseCurrencyId
		{
			get
			{
				try
				{
					QueryParamCollection qp = new QueryParamCollection();
					qp.Add(new QueryParam("SAREA", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
					DataTable table = LocalDb.GetDir(new PrepQuery("SELECT CURRENCYID FROM SAREA WHERE SAREAID = :SAREA", qp), false);
					// No SAREA row, or any exception, gives 0.
					return table.Rows.Count == 0 ? 0 : DomainDb.Int(table.Rows[0]["CURRENCYID"]);
				}
				catch (Exception ex)
				{
					Log.Write(ex, this);
					return 0;
				}
			}
		}

		#endregion

		#region Поиск товаров

		/// <summary>
		/// Ends in "AND ", so a caller's condition is appended to it. The barcode is the smallest
		/// live EXBARC body of the pack, and the price is price level 1 through a LEFT JOIN, so a
		/// pack without a price still returns a row.
		/// </summary>
		private const string FullArtSelect = "SELECT A.ARTCODE, A.ARTNAME, A.ARTSNAME, P.PACKID, P.PACKNAME, P.PROPERTYGRPID, P.PACKDTYPE, P.QUANTMASK, PR.PACKPRICE, "
			+ "(SELECT MIN(E.EXBARCBODY) FROM EXBARC E WHERE E.PACKID = P.PACKID AND E.DELFLAG = 0) AS BARC "
			+ "FROM ART A JOIN PACK P ON P.ARTID = A.ARTID AND P.DELFLAG = 0 "
			+ "LEFT JOIN PACKPRC PR ON PR.PACKID = P.PACKID AND PR.PRCLEVELID = 1 AND PR.DELFLAG = 0 WHERE A.DELFLAG = 0 AND ";

		/// <summary>
		/// Returns one item per live pack of each matching article. The condition in where must use
		/// the :VAL parameter; table and field only describe that parameter.
		/// </summary>
		private ArtFullScoInfo[] ReadFullArticles(string where, string table, string field, object value, bool withProperties)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam(table, field, "VAL", value));
			DataTable rows = LocalDb.GetDir(new PrepQuery(FullArtSelect + where, qp), false);
			List<ArtFullScoInfo> result = new List<ArtFullScoInfo>();
			foreach (DataRow row in rows.Rows)
			{
				ArtFullScoInfo info = new ArtFullScoInfo();
				info.ArtCode = DomainDb.Int(row["ARTCODE"]);
				info.PackId = DomainDb.Int(row["PACKID"]);
				info.ArtName = Convert.ToString(row["ARTNAME"]);
				// Example: ARTNAME "Milk" and an empty PACKNAME give "Milk" and not "Milk ",
				// because of Trim.
				info.ArticleName = (Convert.ToString(row["ARTNAME"]) + " " + Convert.ToString(row["PACKNAME"])).Trim();
				info.BarCode = row["BARC"] == DBNull.Value ? string.Empty : Convert.ToString(row["BARC"]);
				info.Price = DomainDb.ToMoney(row["PACKPRICE"]);
				// A null dimension type means the pack is treated as sold by the piece.
				info.QuantityType = row["PACKDTYPE"] == DBNull.Value ? Quantity.QuantityTypes.Piece : (Quantity.QuantityTypes)DomainDb.Int(row["PACKDTYPE"]);
				info.PartialType = (Quantity.PartialTypes)DomainDb.Int(row["QUANTMASK"]);
				// Properties are read only when asked for and only when the pack has a property
				// group; otherwise the info's property dictionaries keep what the constructor put
				// in them.
				if (withProperties && row["PROPERTYGRPID"] != DBNull.Value)
				{
					Dictionary<int, decimal> numbers = new Dictionary<int, decimal>();
					Dictionary<int, string> strings = new Dictionary<int, string>();
					Article.ReadProperties(LocalDb, Convert.ToInt32(row["PROPERTYGRPID"]), numbers, strings);
					foreach (KeyValuePair<int, decimal> n in numbers)
						info.NumberProperties[n.Key] = n.Value;
					foreach (KeyValuePair<int, string> s in strings)
						info.StringProperties[s.Key] = s.Value;
				}
				result.Add(info);
			}
			return result.ToArray();
		}

		/// <summary>Статьи внешней группы :VAL каталога (ARTEXTGRP).</summary>
		private const string ExtGroupArts = "A.ARTID IN (SELECT G.ARTID FROM ARTEXTGRP G WHERE G.EXTGRPID = :VAL AND G.DELFLAG = 0)";

		/// <summary>Товары внешней группы extGrpId (ARTEXTGRP) со свойствами упаковок.</summary>
		public ArtFullScoInfo[] GetFullArticlesFromExtGroup(int extGrpId)
		{
			try
			{
				// Errors go to DomainError and give an empty array, so the caller cannot tell a
				// failure from an empty group.
				return ReadFullArticles(ExtGroupArts, "ARTEXTGRP", "EXTGRPID", extGrpId, true);
			}
			catch (Exception ex)
			{
				DomainError(ex);
				return new ArtFullScoInfo[0];
			}
		}

		/// <summary>Товары внешней группы extGrpId без свойств упаковок.</summary>
		public ArtFullScoInfo[] GetArtsFromExtGroupNotProperty(int extGrpId)
		{
			try
			{
				return ReadFullArticles(ExtGroupArts, "ARTEXTGRP", "EXTGRPID", extGrpId, false);
			}
			catch (Exception ex)
			{
				DomainError(ex);
				return new ArtFullScoInfo[0];
			}
		}

		/// <summary>Товары по кодам статей.</summary>
		public ArtFullScoInfo[] GetFullArticles(int[] artCodes)
		{
			List<ArtFullScoInfo> result = new List<ArtFullScoInfo>();
			// A null array gives an empty result. Each code runs its own query, so a repeated code
			// repeats its items. Unlike the group methods, exceptions reach the caller.
			foreach (int code in artCodes ?? new int[0])
			{
				result.AddRange(ReadFullArticles("A.ARTCODE = :VAL", "ART", "ARTCODE", code, true));
			}
			return result.ToArray();
		}

		/// <summary>Товары по упаковкам (ключ - PackId, иначе код статьи).</summary>
		public ArtFullScoInfo[] GetFullArticles(List<ArtIdInfo> artsId)
		{
			List<ArtFullScoInfo> result = new List<ArtFullScoInfo>();
			foreach (ArtIdInfo id in artsId ?? new List<ArtIdInfo>())
			{
				// A non-zero PackId wins, giving that one pack; with PackId 0 every pack of the
				// article is returned.
				if (id.PackId != 0)
					result.AddRange(ReadFullArticles("P.PACKID = :VAL", "PACK", "PACKID", id.PackId, true));
				else
					result.AddRange(ReadFullArticles("A.ARTCODE = :VAL", "ART", "ARTCODE", id.ArtCode, true));
			}
			return result.ToArray();
		}

		#endregion

		#region Чеки аннулирования и возврата

		/// <summary>Строки закрытого чека кассы systemId с фискальным номером fiscalNumber (нет - пустая таблица).</summary>
		private DataTable FindClosedReceipt(int systemId, string fiscalNumber)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
			qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", systemId));
			// A null fiscal number is sent as an empty string and matches only rows stored with an
			// empty FRECNUM.
			qp.Add(new QueryParam("SALES", "FRECNUM", "FREC", fiscalNumber ?? string.Empty));
			// Only sales rows (SALESREFUND 0) with SALESTAG 0 are found. Sorting by SALESNUM and
			// SALESPOS keeps each receipt's lines together and in position order.
			return LocalDb.GetDir(new PrepQuery("SELECT * FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND FRECNUM = :FREC AND SALESTAG = 0 "
				+ "AND SALESREFUND = 0 AND DELFLAG = 0 ORDER BY SALESNUM, SALESPOS", qp), false);
		}

		/// <summary>
		/// Чеки продажи кассы cashDeskId с фискальным номером fiscalNumber, по БД, в которой работает касса
		/// (сервер данных - её же база). Список запоминается для LoadRefundScoServer.
		/// </summary>
		public List<RefundReceiptCaption> FindRefundScoServer(int cashDeskId, string fiscalNumber)
		{
			List<RefundReceiptCaption> result = new List<RefundReceiptCaption>();
			DataTable rows = FindClosedReceipt(cashDeskId, fiscalNumber);
			Dictionary<int, RefundReceiptCaption> byNumber = new Dictionary<int, RefundReceiptCaption>();
			foreach (DataRow row in rows.Rows)
			{
				int number = DomainDb.Int(row["SALESNUM"]);
				RefundReceiptCaption caption;
				// Creates one caption per SALESNUM in the order first met; its date and time come
				// from that receipt's first line.
				if (!byNumber.TryGetValue(number, out caption))
				{
					DateTime time = Const.StringToDateTime(Convert.ToString(row["SALESTIME"]));
					caption = new RefundReceiptCaption { CashDeskId = cashDeskId, FiscalNumber = fiscalNumber, Date = time.ToString("dd.MM.yyyy"), Time = time.ToString("HH:mm:ss"), Summa = new Money(0) };
					byNumber.Add(number, caption);
					result.Add(caption);
				}
				// Example: receipt 12 with lines of 100 and 50, where the 50 line is cancelled,
				// gets Summa 100.
				if (DomainDb.Int(row["SALESCANC"]) == 0)
					caption.Summa += DomainDb.ToMoney(row["SALESSUM"]);
			}
			// Replaced even when the result is empty, so older indexes stop working after every
			// search.
			foundRefundReceipts = result;
			return result;
		}

		/// <summary>Чек возврата по чеку номер index последнего поиска FindRefundScoServer.</summary>
		public bool LoadRefundScoServer(int index)
		{
			// Rejects negative indexes and indexes beyond the last search result.
			if (index < 0 || index >= foundRefundReceipts.Count)
				return ScoError("Чек для возврата не выбран");
			RefundReceiptCaption caption = foundRefundReceipts[index];
			// Uses the caption's desk and fiscal number with the current time and the Refund type.
			return OpenBySale(caption.CashDeskId, caption.FiscalNumber, DateTime.Now, Receipt.ReceiptType.Refund);
		}

		#endregion
	}
}

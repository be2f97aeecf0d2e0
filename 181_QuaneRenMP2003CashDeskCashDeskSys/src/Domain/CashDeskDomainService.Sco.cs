using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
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
	/// <summary>Поиск чека для аннулирования: фискальный номер.</summary>
	public class NulabelReceiptFindData
	{
		public string FiscalNumber { get; set; }
	}

	/// <summary>Поиск чека продажи для возврата: фискальный номер и дата.</summary>
	public class RefundReceiptFindData
	{
		public string FiscalNumber { get; set; }

		public DateTime ReceiptDate { get; set; }
	}

	/// <summary>
	/// Доменная служба кассы для кассы самообслуживания (123/140): рабочий день, внесение/изъятие, отчёты,
	/// каталог товаров, чеки аннулирования и возврата по закрытым чекам кассы (SALES).
	/// </summary>
	public partial class CashDeskDomainService
	{
		/// <summary>Отчёт кассы: X - без гашения (итоги смены), Z - с гашением.</summary>
		public enum ReportType
		{
			X,
			Z
		}

		private List<RefundReceiptCaption> foundRefundReceipts = new List<RefundReceiptCaption>();
		private bool cashIOInProgress;

		private IMPDataBase ScoDb
		{
			get { return DomainDb.Open(domainCommon); }
		}

		private IFiscalPrinter ScoPrinter
		{
			get
			{
				DeviceManager devices = domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
				return devices.PrintManager.PrimaryPrinter;
			}
		}

		private int ScoCashierId
		{
			get { return currentCashier != null ? currentCashier.CashierId : 0; }
		}

		private bool ScoError(string message)
		{
			ShowDomainMessage(MessageType.Error, message);
			return false;
		}

		#region Кассир

		/// <summary>Кассир по коду становится вошедшим (нет такого кассира - MPDomainException).</summary>
		public void SetCashier(int cashierId)
		{
			Cashier cashier = new Cashier(DataHolder.GetUniqueInstance(), cashierId, CurrentCashProfile.SareaId);
			currentCashier = cashier;
			CurrentCashProfile.Cashier = cashier;
		}

		#endregion

		#region Рабочий день

		/// <summary>Открытая смена кассы (нет - null).</summary>
		private SessionInfo OpenedSession
		{
			get { return SessionInfo.FindOpened(ScoDb, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId); }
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
				SessionInfo opened = OpenedSession;
				if (opened == null)
					return "Смена закрыта";
				string text = string.Format("Смена {0} открыта {1:dd.MM.yyyy HH:mm}", opened.WorkDayId, opened.SessionStart);
				if (DateTime.Now - opened.SessionStart > TimeSpan.FromHours(24))
					text += ", превысила 24 часа";
				return text;
			}
		}

		/// <summary>
		/// Рабочий день открыт, иначе открывается (смена вошедшего кассира). Смена больше 24 часов - ошибка.
		/// </summary>
		public bool CheckOpenSession()
		{
			try
			{
				IMPDataBase db = ScoDb;
				SessionInfo opened = SessionInfo.FindOpened(db, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId);
				if (opened != null)
				{
					if (DateTime.Now - opened.SessionStart > TimeSpan.FromHours(24))
						return ScoError("Смена превысила 24 часа! Закройте смену.");
					opened.CashierId = ScoCashierId;
					SetSession(opened);
					return true;
				}
				bool own = !db.InTransaction();
				if (own)
					db.BeginTransaction();
				bool commit = false;
				try
				{
					opened = SessionInfo.OpenNew(db, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId, ScoCashierId);
					commit = true;
				}
				finally
				{
					if (own)
						db.EndTransaction(commit);
				}
				opened.CashierId = ScoCashierId;
				SetSession(opened);
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		/// <summary>Закрытие рабочего дня: Z-отчёт основного принтера, конец смены и дня в БД.</summary>
		public bool CloseWorkDay()
		{
			try
			{
				IMPDataBase db = ScoDb;
				SessionInfo opened = SessionInfo.FindOpened(db, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId);
				if (opened == null)
					return ScoError("Смена уже закрыта!");
				ScoPrinter.PrintReport(QuaneRen.Devices.Printers.ReportType.Z);
				SessionInfo.Close(db, opened, ScoCashierId);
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
			return SessionInfo.Load(ScoDb, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId, sessionId);
		}

		#endregion

		#region Принтер: отчёты, деньги, копии

		/// <summary>
		/// Отчёт: Z - отчёт основного принтера с гашением; X - итоги открытой смены по SALES (чеки, сумма
		/// продаж и возвратов) нефискальным документом основного принтера.
		/// </summary>
		public bool PrintReport(ReportType reportType)
		{
			try
			{
				if (reportType == ReportType.Z)
				{
					ScoPrinter.PrintReport(QuaneRen.Devices.Printers.ReportType.Z);
					return true;
				}
				SessionInfo opened = OpenedSession;
				if (opened == null)
					return ScoError("Смена закрыта");
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", CurrentCashProfile.CashDeskId));
				qp.Add(new QueryParam("SALES", "SESSID", "SESS", opened.SessionId));
				DataTable rows = ScoDb.GetDir(new PrepQuery("SELECT SALESNUM, SALESSUM, SALESREFUND, SALESCANC FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS "
					+ "AND SESSID = :SESS AND SALESTAG = 0 AND DELFLAG = 0", qp), false);
				Dictionary<int, bool> receipts = new Dictionary<int, bool>();
				Money sales = new Money(0);
				Money refunds = new Money(0);
				foreach (DataRow row in rows.Rows)
				{
					receipts[DomainDb.Int(row["SALESNUM"])] = true;
					if (DomainDb.Int(row["SALESCANC"]) == 1)
						continue;
					if (DomainDb.Int(row["SALESREFUND"]) == 1)
						refunds += DomainDb.ToMoney(row["SALESSUM"]);
					else
						sales += DomainDb.ToMoney(row["SALESSUM"]);
				}
				IFiscalPrinter printer = ScoPrinter;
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
			get { return ScoPrinter.CashSum; }
		}

		/// <summary>
		/// Внесение (cashIOType 1) или изъятие (0) суммы sum на основном принтере и строка CASHIO смены
		/// (изъятие - с минусом).
		/// </summary>
		public bool CashIO(Money sum, int cashIOType, TxtBinInfo reason)
		{
			cashIOInProgress = true;
			try
			{
				if (cashIOType == 0 && sum > ScoPrinter.CashSum)
					return ScoError("В денежном ящике недостаточно наличных!");
				if (!CheckOpenSession())
					return false;
				if (cashIOType == 1)
					ScoPrinter.CashIn(sum);
				else
					ScoPrinter.CashOut(sum);
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("CASHIO", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				qp.Add(new QueryParam("CASHIO", "SYSTEMID", "SYS", CurrentCashProfile.CashDeskId));
				qp.Add(new QueryParam("CASHIO", "SESSID", "SESS", SessionInfo.SessionId));
				qp.Add(new QueryParam("CASHIO", "CASHIOTIME", "TIME", Const.DateTimeToString(DateTime.Now)));
				qp.Add(new QueryParam("CASHIO", "CASHIOSUM", "SUMMA", (cashIOType == 1 ? 1 : -1) * sum.DecimalAmount / 100));
				qp.Add(new QueryParam("CASHIO", "CASHIERID", "CASHIER", ScoCashierId));
				ScoDb.ExecuteNonQuery(new PrepQuery("INSERT INTO CASHIO (SAREAID, SYSTEMID, SESSID, CASHIOTIME, CASHIOSUM, CASHIERID) VALUES (:SAREA, :SYS, :SESS, :TIME, :SUMMA, :CASHIER)", qp));
				// интерфейсу - конец фискальной части (он отвечает CashIOEnded)
				if (domainCommon != null)
					domainCommon.RunDomainAction(DomainActions.CashIOEnded);
				else
					RunAction(DomainActions.CashIOEnded, null);
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
			finally
			{
				cashIOInProgress = false;
			}
		}

		/// <summary>Фискальная часть внесения/изъятия завершена.</summary>
		public void CashIOEnded()
		{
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
				ScoPrinter.PrintRecCopy(frecNum);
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
				IFiscalPrinter printer = ScoPrinter;
				printer.BeginTextDoc();
				printer.PrintTextLine("ТЕСТОВЫЙ ЧЕК");
				printer.PrintTextLine(string.Format("Касса {0}", CurrentCashProfile.CashDeskId));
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
			if (receipt == null)
				return;
			try
			{
				IFiscalPrinter printer = ScoPrinter;
				printer.BeginTextDoc();
				printer.PrintTextLine("ГАРАНТИЙНЫЙ ТАЛОН");
				printer.PrintTextLine(string.Format("Чек {0} от {1:dd.MM.yyyy}", string.IsNullOrEmpty(receipt.FiscalNumber) ? receipt.SystemNumber.ToString() : receipt.FiscalNumber, DateTime.Now));
				foreach (Receipt.ReceiptItem item in receipt.ReceiptItemsWithoutCancel)
				{
					printer.PrintTextLine(string.Format("{0} {1}", item.ArticleCode, item.ArticleName));
				}
				printer.EndReceipt();
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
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
				DataTable last = ScoDb.GetDir(new PrepQuery("SELECT FRECNUM FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND DELFLAG = 0 ORDER BY SALESNUM DESC", qp), false);
				return last.Rows.Count > 0 ? Convert.ToString(last.Rows[0]["FRECNUM"]) : string.Empty;
			}
		}

		/// <summary>Валюты кассы (CURRENCY).</summary>
		public List<CurrencyInfo> AllCurrencies
		{
			get
			{
				List<CurrencyInfo> result = new List<CurrencyInfo>();
				DataTable table = ScoDb.GetDir(new PrepQuery("SELECT CURRENCYID, CURRENCYNAME FROM CURRENCY WHERE DELFLAG = 0 ORDER BY CURRENCYID", new QueryParamCollection()), false);
				foreach (DataRow row in table.Rows)
				{
					result.Add(new CurrencyInfo { CurrencyId = DomainDb.Int(row["CURRENCYID"]), CurrencyName = Convert.ToString(row["CURRENCYNAME"]) });
				}
				return result;
			}
		}

		#endregion

		#region Поиск товаров

		/// <summary>Окно поиска товара (интерфейс ожидания).</summary>
		public void ShowFindArticleExt()
		{
			ShowWait("Поиск товара...");
		}

		public void HideFindArticleExt()
		{
			HideWait();
		}

		/// <summary>Товар по штрих-коду или коду с ценой профиля; не найден - сообщение об ошибке и null.</summary>
		public Article FindArtExt(string barcode)
		{
			try
			{
				return new Article(barcode, 1, domainCommon);
			}
			catch (Exception ex)
			{
				ScoError(ex.Message);
				return null;
			}
		}

		/// <summary>
		/// Группы каталога. В БД кассы групп товаров нет (только ART.GRPID): каталог недоступен - сообщение
		/// и пустой список.
		/// </summary>
		public GrpInfo[] GetExtGroups(int? extGrpId, bool withImages)
		{
			ScoError("Каталог групп товаров в базе кассы отсутствует");
			return new GrpInfo[0];
		}

		private const string FullArtSelect = "SELECT A.ARTCODE, A.ARTNAME, A.ARTSNAME, P.PACKID, P.PACKNAME, P.PROPERTYGRPID, P.PACKDTYPE, P.QUANTMASK, PR.PACKPRICE, "
			+ "(SELECT MIN(E.EXBARCBODY) FROM EXBARC E WHERE E.PACKID = P.PACKID AND E.DELFLAG = 0) AS BARC "
			+ "FROM ART A JOIN PACK P ON P.ARTID = A.ARTID AND P.DELFLAG = 0 "
			+ "LEFT JOIN PACKPRC PR ON PR.PACKID = P.PACKID AND PR.PRCLEVELID = 1 AND PR.DELFLAG = 0 WHERE A.DELFLAG = 0 AND ";

		private ArtFullScoInfo[] ReadFullArticles(string where, string table, string field, object value, bool withProperties)
		{
			QueryParamCollection qp = new QueryParamCollection();
			qp.Add(new QueryParam(table, field, "VAL", value));
			DataTable rows = ScoDb.GetDir(new PrepQuery(FullArtSelect + where, qp), false);
			List<ArtFullScoInfo> result = new List<ArtFullScoInfo>();
			foreach (DataRow row in rows.Rows)
			{
				ArtFullScoInfo info = new ArtFullScoInfo();
				info.ArtCode = DomainDb.Int(row["ARTCODE"]);
				info.PackId = DomainDb.Int(row["PACKID"]);
				info.ArtName = Convert.ToString(row["ARTNAME"]);
				info.ArticleName = (Convert.ToString(row["ARTNAME"]) + " " + Convert.ToString(row["PACKNAME"])).Trim();
				info.BarCode = row["BARC"] == DBNull.Value ? string.Empty : Convert.ToString(row["BARC"]);
				info.Price = DomainDb.ToMoney(row["PACKPRICE"]);
				info.QuantityType = row["PACKDTYPE"] == DBNull.Value ? Quantity.QuantityTypes.Piece : (Quantity.QuantityTypes)DomainDb.Int(row["PACKDTYPE"]);
				info.PartialType = (Quantity.PartialTypes)DomainDb.Int(row["QUANTMASK"]);
				if (withProperties && row["PROPERTYGRPID"] != DBNull.Value)
				{
					Dictionary<int, decimal> numbers = new Dictionary<int, decimal>();
					Dictionary<int, string> strings = new Dictionary<int, string>();
					Article.ReadProperties(ScoDb, Convert.ToInt32(row["PROPERTYGRPID"]), numbers, strings);
					foreach (KeyValuePair<int, decimal> n in numbers)
						info.NumberProperties[n.Key] = n.Value;
					foreach (KeyValuePair<int, string> s in strings)
						info.StringProperties[s.Key] = s.Value;
				}
				result.Add(info);
			}
			return result.ToArray();
		}

		/// <summary>Товары группы extGrpId (ART.GRPID) со свойствами упаковок.</summary>
		public ArtFullScoInfo[] GetFullArticlesFromExtGroup(int extGrpId)
		{
			return ReadFullArticles("A.GRPID = :VAL", "ART", "GRPID", extGrpId, true);
		}

		/// <summary>Товары группы extGrpId без свойств упаковок.</summary>
		public ArtFullScoInfo[] GetArtsFromExtGroupNotProperty(int extGrpId)
		{
			return ReadFullArticles("A.GRPID = :VAL", "ART", "GRPID", extGrpId, false);
		}

		/// <summary>Товары по кодам статей.</summary>
		public ArtFullScoInfo[] GetFullArticles(int[] artCodes)
		{
			List<ArtFullScoInfo> result = new List<ArtFullScoInfo>();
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
			qp.Add(new QueryParam("SALES", "FRECNUM", "FREC", fiscalNumber ?? string.Empty));
			return ScoDb.GetDir(new PrepQuery("SELECT * FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND FRECNUM = :FREC AND SALESTAG = 0 "
				+ "AND SALESREFUND = 0 AND DELFLAG = 0 ORDER BY SALESNUM, SALESPOS", qp), false);
		}

		/// <summary>Чек вида type из строк закрытого чека: его строки - строки к выбору (OfflineReceiptItems).</summary>
		private bool OpenFromClosed(DataTable rows, Receipt.ReceiptType type, string fiscalNumber)
		{
			if (rows.Rows.Count == 0)
				return ScoError(string.Format("Чек {0} не найден", fiscalNumber));
			Receipt receipt = new Receipt(domainCommon, type, 0);
			foreach (DataRow row in rows.Rows)
			{
				if (DomainDb.Int(row["SALESCANC"]) == 1)
					continue;
				bool piece = DomainDb.Int(row["SALESTYPE"]) == (int)Quantity.QuantityTypes.Piece;
				decimal count = Convert.ToDecimal(row["SALESCOUNT"]);
				Quantity quantity = piece ? new Quantity(count, Quantity.QuantityTypes.Piece) : new Quantity(count * 1000m, Quantity.QuantityTypes.Weight);
				Receipt.OfflineReceiptItem item = new Receipt.OfflineReceiptItem(DomainDb.Int(row["SALESCODE"]), DomainDb.Int(row["PACKID"]),
					DomainDb.ToMoney(row["SALESPRICE"]), new Quantity(0, quantity.Type));
				item.Count = quantity;
				item.TotalDiscountSum = DomainDb.ToMoney(row["SALESDISC"]);
				try
				{
					item.ArticleName = new Article(Convert.ToString(row["PACKID"]), 1, domainCommon).ArticleName;
				}
				catch (MPDomainException)
				{
					item.ArticleName = Convert.ToString(row["SALESCODE"]);
				}
				receipt.OfflineReceiptItems.Add(item);
			}
			receipt.RefundReasonReceipt = fiscalNumber;
			slots.SetReceipt(0, receipt);
			return true;
		}

		/// <summary>Чек аннулирования по закрытому чеку этой кассы.</summary>
		public bool FindNulabel(NulabelReceiptFindData data)
		{
			try
			{
				return OpenFromClosed(FindClosedReceipt(CurrentCashProfile.CashDeskId, data.FiscalNumber), Receipt.ReceiptType.Nulabel, data.FiscalNumber);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		/// <summary>Выход из чека аннулирования без него.</summary>
		public void ExitNulabelReceipt()
		{
			Receipt receipt = slots.NulabelReceipt;
			if (receipt != null)
				receipt.CancelReceipt();
		}

		/// <summary>Чек возврата по закрытому чеку этой кассы.</summary>
		public bool FindRefundSco(RefundReceiptFindData data)
		{
			try
			{
				return OpenFromClosed(FindClosedReceipt(CurrentCashProfile.CashDeskId, data.FiscalNumber), Receipt.ReceiptType.Refund, data.FiscalNumber);
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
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
				if (!byNumber.TryGetValue(number, out caption))
				{
					DateTime time = Const.StringToDateTime(Convert.ToString(row["SALESTIME"]));
					caption = new RefundReceiptCaption { CashDeskId = cashDeskId, FiscalNumber = fiscalNumber, Date = time.ToString("dd.MM.yyyy"), Time = time.ToString("HH:mm:ss"), Summa = new Money(0) };
					byNumber.Add(number, caption);
					result.Add(caption);
				}
				if (DomainDb.Int(row["SALESCANC"]) == 0)
					caption.Summa += DomainDb.ToMoney(row["SALESSUM"]);
			}
			foundRefundReceipts = result;
			return result;
		}

		/// <summary>Чек возврата по чеку номер index последнего поиска FindRefundScoServer.</summary>
		public bool LoadRefundScoServer(int index)
		{
			if (index < 0 || index >= foundRefundReceipts.Count)
				return ScoError("Чек для возврата не выбран");
			RefundReceiptCaption caption = foundRefundReceipts[index];
			return OpenFromClosed(FindClosedReceipt(caption.CashDeskId, caption.FiscalNumber), Receipt.ReceiptType.Refund, caption.FiscalNumber);
		}

		#endregion

		#region Отложенный чек

		/// <summary>
		/// Текущий чек откладывается: его строки (код упаковки, количество) - в файл Postponed/&lt;штрих-код чека&gt;.txt
		/// папки программы, чек отменяется.
		/// </summary>
		public bool SavePostponedReceipt()
		{
			Receipt receipt = slots.CurrentReceipt;
			if (receipt == null || !receipt.IsOpen || receipt.ReceiptItemsWithoutCancel.Length == 0)
				return ScoError("Нет чека, который можно отложить");
			if (receipt.Payments.Length > 0)
				return ScoError("В чеке уже есть оплаты!");
			try
			{
				string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Postponed");
				Directory.CreateDirectory(folder);
				StringBuilder text = new StringBuilder();
				foreach (Receipt.ReceiptItem item in receipt.ReceiptItemsWithoutCancel)
				{
					text.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0};{1};{2}", item.PackId, item.Count.Amount, (int)item.Count.Type));
				}
				File.WriteAllText(Path.Combine(folder, receipt.ReceiptBarcode + ".txt"), text.ToString());
				receipt.CancelReceipt();
				return true;
			}
			catch (Exception ex)
			{
				Log.Write(ex, this);
				return ScoError(ex.Message);
			}
		}

		#endregion
	}
}

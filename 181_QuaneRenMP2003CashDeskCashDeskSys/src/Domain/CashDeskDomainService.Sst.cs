using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using QuaneRen.Devices.Printers;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.OnlineServices;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Доменная служба для кассы самообслуживания (140): открытие и закрытие рабочего дня, отчёты и
	/// внесения/изъятия на основном принтере, поиск товара и каталог внешних групп, чеки возврата и
	/// аннулирования по фискальному номеру, отложенный чек на сервере данных.
	/// </summary>
	public partial class CashDeskDomainService
	{
		/// <summary>Данные поиска чека для аннулирования.</summary>
		public class NulabelReceiptFindData
		{
			/// <summary>Номер чека, который дал принтер (SALES.FRECNUM).</summary>
			public string FiscalNumber { get; set; }
		}

		/// <summary>Данные поиска чека продажи для возврата.</summary>
		public class RefundReceiptFindData
		{
			public string FiscalNumber { get; set; }

			/// <summary>Дата возврата (чек ищется среди продаж до неё).</summary>
			public DateTime ReceiptDate { get; set; }
		}

		public partial class ShowMessageEventArgs
		{
			/// <summary>Вид сообщения (то же, что MessageType).</summary>
			public MessageType MsgType
			{
				get { return MessageType; }
			}

			/// <summary>Ответ пользователя (то же, что Result).</summary>
			public bool Answer
			{
				get { return Result; }
				set { Result = value; }
			}
		}

		private IDomainCommon Environment
		{
			get { return domainCommon ?? this; }
		}

		private IMPDataBase LocalDb
		{
			get { return DomainDb.Open(domainCommon); }
		}

		private IFiscalPrinter PrimaryPrinter
		{
			get
			{
				DeviceManager devices = domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
				return devices.PrintManager.PrimaryPrinter;
			}
		}

		private int CashierIdForDb
		{
			get { return currentCashier != null ? currentCashier.CashierId : (domainCommon != null ? domainCommon.CurrentCashierId : 0); }
		}

		/// <summary>Ошибка пользователю; всегда false.</summary>
		private bool DomainError(Exception ex)
		{
			Log.Write(ex, this);
			ShowDomainMessage(MessageType.Error, ex.Message);
			return false;
		}

		#region Рабочий день

		/// <summary>
		/// Открытая смена кассы (больше 24 часов - ошибка: её нужно закрыть); нет - открываются новые рабочий
		/// день и смена вошедшего кассира, одной транзакцией. Смена принтера не открыта - открывается.
		/// Ошибка - сообщение и false.
		/// </summary>
		public bool CheckOpenSession()
		{
			try
			{
				IMPDataBase db = LocalDb;
				SessionInfo session = SessionInfo.FindOpened(db, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId);
				if (session != null && DateTime.Now - session.SessionStart > TimeSpan.FromHours(24))
				{
					return ScoError("Смена превысила 24 часа! Закройте смену.");
				}
				if (session == null)
				{
					bool own = !db.InTransaction();
					if (own)
					{
						db.BeginTransaction();
					}
					bool commit = false;
					try
					{
						session = SessionInfo.OpenNew(db, CurrentCashProfile.SareaId, CurrentCashProfile.CashDeskId, CashierIdForDb);
						commit = true;
					}
					finally
					{
						if (own)
						{
							db.EndTransaction(commit);
						}
					}
				}
				session.CashierId = CashierIdForDb;
				SetSession(session);
				IFiscalPrinter printer = PrimaryPrinter;
				if (!printer.SessionOpened)
				{
					printer.OpenWorkDay();
				}
				return true;
			}
			catch (Exception ex)
			{
				return DomainError(ex);
			}
		}

		/// <summary>
		/// Внесение (isCashIn) или изъятие суммы sum: документ на основном принтере и строка CASHIO открытой
		/// смены (изъятие - с минусом). Изъятие больше, чем в ящике, и ошибки - сообщение и false.
		/// </summary>
		public bool CashIO(Money sum, bool isCashIn, TxtBinInfo reason)
		{
			if (sum <= new Money(0))
			{
				ShowDomainMessage(MessageType.Error, "Сумма должна быть больше нуля.");
				return false;
			}
			try
			{
				IFiscalPrinter printer = PrimaryPrinter;
				if (!isCashIn && printer.CashSum < sum)
				{
					ShowDomainMessage(MessageType.Error, string.Format("В денежном ящике только {0}.", printer.CashSum));
					return false;
				}
				if (!CheckOpenSession())
				{
					return false;
				}
				cashIOInProgress = true;
				if (isCashIn)
				{
					printer.CashIn(sum);
				}
				else
				{
					printer.CashOut(sum);
				}
				IMPDataBase db = LocalDb;
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("CASHIO", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				qp.Add(new QueryParam("CASHIO", "SYSTEMID", "SYS", CurrentCashProfile.CashDeskId));
				qp.Add(new QueryParam("CASHIO", "SESSID", "SESS", lastSession.SessionId));
				qp.Add(new QueryParam("CASHIO", "CASHIOTIME", "TIME", Const.DateTimeToString(DateTime.Now)));
				qp.Add(new QueryParam("CASHIO", "CASHIOSUM", "SUMMA", (isCashIn ? 1 : -1) * sum.DecimalAmount));
				qp.Add(new QueryParam("CASHIO", "CASHIERID", "CASHIER", CashierIdForDb));
				db.ExecuteNonQuery(new PrepQuery("INSERT INTO CASHIO (SAREAID, SYSTEMID, SESSID, CASHIOTIME, CASHIOSUM, CASHIERID) VALUES (:SAREA, :SYS, :SESS, :TIME, :SUMMA, :CASHIER)", qp));
				if (reason != null && !string.IsNullOrEmpty(reason.TxtBinText))
				{
					Log.Write(string.Format("{0} {1}: {2}", isCashIn ? "Внесение" : "Изъятие", sum, reason.TxtBinText), Log.MessageType.Info, this);
				}
				// интерфейсу - конец фискальной части (он отвечает CashIOEnded)
				if (domainCommon != null)
				{
					domainCommon.RunDomainAction(DomainActions.CashIOEnded);
				}
				else
				{
					RunAction(DomainActions.CashIOEnded, null);
				}
				return true;
			}
			catch (Exception ex)
			{
				return DomainError(ex);
			}
			finally
			{
				cashIOInProgress = false;
			}
		}

		#endregion

		#region Товары

		/// <summary>Поиск товара начат (интерфейс показывает ожидание).</summary>
		public void ShowFindArticleExt()
		{
			Environment.ShowWait("Поиск товара...");
		}

		public void HideFindArticleExt()
		{
			Environment.HideWait();
		}

		/// <summary>Товар по коду (штрих-код, код статьи, номер упаковки). Не найден - MPDomainException с ArtNotFound.</summary>
		public Article FindArtExt(string code)
		{
			try
			{
				return new Article(code, 1, Environment);
			}
			catch (MPDomainException ex)
			{
				ex.ArtNotFound = true;
				throw;
			}
		}

		/// <summary>Товар по номеру упаковки. Не найден - MPDomainException с ArtNotFound.</summary>
		public Article FindArtExtPack(int packId)
		{
			return new Article(packId, 1, Environment);
		}

		/// <summary>
		/// Внешние группы каталога (EXTGRP торговой точки профиля): вложенные в extGrpId, null - верхние;
		/// withoutEmpty - только группы, в которых есть товары.
		/// </summary>
		public GrpInfo[] GetExtGroups(int? extGrpId, bool withoutEmpty)
		{
			List<GrpInfo> result = new List<GrpInfo>();
			try
			{
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("EXTGRP", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				string parent = "PARENTEXTGRPID IS NULL";
				if (extGrpId.HasValue)
				{
					qp.Add(new QueryParam("EXTGRP", "PARENTEXTGRPID", "PARENT", extGrpId.Value));
					parent = "PARENTEXTGRPID = :PARENT";
				}
				string empty = withoutEmpty ? " AND EXISTS (SELECT 1 FROM ARTEXTGRP A WHERE A.EXTGRPID = EXTGRP.EXTGRPID AND A.DELFLAG = 0)" : string.Empty;
				DataTable groups = LocalDb.GetDir(new PrepQuery("SELECT * FROM EXTGRP WHERE (SAREAID = :SAREA OR SAREAID IS NULL) AND " + parent
					+ " AND DELFLAG = 0" + empty + " ORDER BY EXTGRPNAME", qp), false);
				foreach (DataRow row in groups.Rows)
				{
					GrpInfo info = new GrpInfo();
					info.GrpId = Convert.ToInt32(row[SyncConst.ExtGrp.ExtGrpID]);
					info.GrpName = Convert.ToString(row[SyncConst.ExtGrp.ExtGrpName]);
					info.GrpImageArray = row[SyncConst.ExtGrp.ExtGrpPicture] as byte[];
					info.IsDefaulImage = info.GrpImageArray == null || info.GrpImageArray.Length == 0;
					if (!info.IsDefaulImage)
					{
						try
						{
							info.GrpImage = System.Drawing.Image.FromStream(new MemoryStream(info.GrpImageArray));
						}
						catch (ArgumentException)
						{
							info.IsDefaulImage = true;
						}
					}
					result.Add(info);
				}
			}
			catch (Exception ex)
			{
				DomainError(ex);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Товары, в названии которых есть text (без учёта регистра): из внешней группы extGrpId или из
		/// всех (null); добавляются в list.
		/// </summary>
		public void LoadFindArtsFromExtGroup(int? extGrpId, string text, List<ArtFullScoInfo> list)
		{
			try
			{
				string filter = (text ?? string.Empty).Trim();
				ArtFullScoInfo[] arts = extGrpId.HasValue
					? ReadFullArticles(ExtGroupArts, "ARTEXTGRP", "EXTGRPID", extGrpId.Value, true)
					: ReadFullArticles("A.ARTID <> :VAL", "ART", "ARTID", -1, true);
				foreach (ArtFullScoInfo art in arts)
				{
					if (filter.Length == 0 || art.ArtName.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
					{
						list.Add(art);
					}
				}
			}
			catch (Exception ex)
			{
				DomainError(ex);
			}
		}

		#endregion

		#region Аннулирование и возврат

		/// <summary>
		/// Чек аннулирования закрытого чека продажи с фискальным номером FiscalNumber: его строки - строки
		/// к аннулированию. Не найден - сообщение и false.
		/// </summary>
		public bool FindNulabel(NulabelReceiptFindData data)
		{
			return OpenBySale(CurrentCashProfile.CashDeskId, data.FiscalNumber, DateTime.Now, Receipt.ReceiptType.Nulabel);
		}

		/// <summary>
		/// Чек возврата по чеку продажи с фискальным номером FiscalNumber, закрытому до ReceiptDate.
		/// Не найден - сообщение и false.
		/// </summary>
		public bool FindRefundSco(RefundReceiptFindData data)
		{
			return OpenBySale(CurrentCashProfile.CashDeskId, data.FiscalNumber, data.ReceiptDate, Receipt.ReceiptType.Refund);
		}

		private bool OpenBySale(int systemId, string fiscalNumber, DateTime before, Receipt.ReceiptType type)
		{
			try
			{
				QueryParamCollection qp = new QueryParamCollection();
				qp.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				qp.Add(new QueryParam("SALES", "SYSTEMID", "SYS", systemId));
				qp.Add(new QueryParam("SALES", "FRECNUM", "FREC", fiscalNumber ?? string.Empty));
				qp.Add(new QueryParam("SALES", "SALESTIME", "TIME", Const.DateTimeToString(before)));
				DataTable lines = LocalDb.GetDir(new PrepQuery("SELECT * FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS AND FRECNUM = :FREC"
					+ " AND SALESTAG = 0 AND SALESREFUND = 0 AND SALESCANC = 0 AND SALESTIME <= :TIME AND DELFLAG = 0 ORDER BY SESSID DESC, SALESNUM DESC, SALESPOS", qp), false);
				if (lines.Rows.Count == 0)
				{
					ShowDomainMessage(MessageType.Error, string.Format("Чек {0} не найден.", fiscalNumber));
					return false;
				}
				Receipt old = type == Receipt.ReceiptType.Nulabel ? slots.NulabelReceipt : slots.RefundReceipt;
				if (old != null && old.IsOpen)
				{
					old.CancelReceipt();
				}
				Receipt receipt = new Receipt(Environment, type, 0);
				receipt.RefundReasonReceipt = fiscalNumber;
				object salesNum = lines.Rows[0]["SALESNUM"];
				object sessId = lines.Rows[0]["SESSID"];
				receipt.RefundReasonSystemReceipt = DomainDb.Int(salesNum);
				Money sum = new Money(0);
				foreach (DataRow line in lines.Rows)
				{
					if (!Equals(line["SALESNUM"], salesNum) || !Equals(line["SESSID"], sessId))
					{
						continue;
					}
					Quantity.QuantityTypes kind = (Quantity.QuantityTypes)DomainDb.Int(line["SALESTYPE"]);
					// SALESCOUNT не штучного товара записан в килограммах (Receipt: Amount / 1000); Quantity(decimal) переводит их в тысячные
					decimal count = Convert.ToDecimal(line["SALESCOUNT"]);
					Quantity quantity = new Quantity(count, kind);
					Receipt.OfflineReceiptItem item = new Receipt.OfflineReceiptItem(DomainDb.Int(line["SALESCODE"]), DomainDb.Int(line["PACKID"]),
						DomainDb.ToMoney(line["SALESPRICE"]), new Quantity(0, kind));
					item.Count = quantity;
					item.BarCode = Convert.ToString(line["SALESBARC"]);
					item.TotalDiscountSum = DomainDb.ToMoney(line["SALESDISC"]);
					try
					{
						Article article = new Article(item.PackId, 1, Environment);
						item.ArticleName = article.ArticleName;
						item.ShortArticleName = article.ShortName;
						item.UnitName = article.Pack.PackName;
						item.AgeRestriction = (int)article.Pack.GetNumberProperty(SyncConst.NumProperty.PropertyKey.AgeLimit);
					}
					catch (MPDomainException)
					{
						item.ArticleName = item.BarCode;
					}
					sum += DomainDb.ToMoney(line["SALESSUM"]);
					receipt.OfflineReceiptItems.Add(item);
				}
				// оплаты продажи - её строки SALESTAG 1 (вид в SALESTYPE); их нет - она оплачена наличными
				List<PaymentData> paid = new List<PaymentData>();
				QueryParamCollection pq = new QueryParamCollection();
				pq.Add(new QueryParam("SALES", "SAREAID", "SAREA", CurrentCashProfile.SareaId));
				pq.Add(new QueryParam("SALES", "SYSTEMID", "SYS", systemId));
				pq.Add(new QueryParam("SALES", "SESSID", "SESS", DomainDb.Int(sessId)));
				pq.Add(new QueryParam("SALES", "SALESNUM", "NUM", DomainDb.Int(salesNum)));
				foreach (DataRow row in LocalDb.GetDir(new PrepQuery("SELECT SALESTYPE, SALESSUM FROM SALES WHERE SAREAID = :SAREA AND SYSTEMID = :SYS "
					+ "AND SESSID = :SESS AND SALESNUM = :NUM AND SALESTAG = 1 AND DELFLAG = 0 ORDER BY SALESPOS", pq), false).Rows)
				{
					int salesType = DomainDb.Int(row["SALESTYPE"]);
					QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType kind = QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.OTHER;
					foreach (QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType known in new QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType[] {
						QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Cash, QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Card,
						QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Credit, QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Certificate,
						QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Bonus })
					{
						if (Receipt.SalesPaymentType(known) == salesType)
						{
							kind = known;
						}
					}
					paid.Add(new PaymentData(kind, DomainDb.ToMoney(row["SALESSUM"])));
				}
				receipt.SetRefundPayments(paid.Count > 0 ? paid.ToArray()
					: new PaymentData[] { new PaymentData(QuaneRen.MP2003.Globals.CashDesk.CashDeskPaymentType.Cash, sum) });
				return true;
			}
			catch (Exception ex)
			{
				return DomainError(ex);
			}
		}

		/// <summary>Выход из чека аннулирования: он отменяется.</summary>
		public void ExitNulabelReceipt()
		{
			Receipt receipt = slots.NulabelReceipt;
			if (receipt != null && receipt.IsOpen)
			{
				receipt.CancelReceipt();
			}
		}

		#endregion

		/// <summary>
		/// Откладывает текущий чек на сервере данных профиля (POSTPONEDREC через PostponedRec) и снимает его
		/// с кассы. Нет чека, сервера или ошибка - сообщение.
		/// </summary>
		public bool SavePostponedReceipt()
		{
			Receipt receipt = slots.CurrentReceipt;
			if (receipt == null || !receipt.IsOpen || receipt.ReceiptItemsWithoutCancel.Length == 0)
			{
				return ScoError("Нет чека, который можно отложить.");
			}
			if (receipt.Payments.Length > 0)
			{
				return ScoError("В чеке уже есть оплаты!");
			}
			try
			{
				if (!CheckOpenSession())
				{
					return false;
				}
				PostponedRecOnlineService service = new PostponedRecOnlineService(CurrentCashProfile.DataServerPath, 30000);
				DataTable table = service.PostponedTable;
				DataRow row = table.NewRow();
				row[SyncConst.PostponedRec.CashierID] = CashierIdForDb;
				row[SyncConst.PostponedRec.CashierName] = receipt.CashierName;
				row[SyncConst.PostponedRec.PostponedRecNum] = receipt.SystemNumber;
				row[SyncConst.PostponedRec.PostponedRecTime] = Const.DateTimeToString(DateTime.Now);
				row[SyncConst.PostponedRec.SareaID] = CurrentCashProfile.SareaId;
				row[SyncConst.PostponedRec.SessID] = lastSession.SessionId;
				row[SyncConst.PostponedRec.SystemID] = CurrentCashProfile.CashDeskId;
				row[SyncConst.UpdateNumField] = 1;
				row[SyncConst.DelFlagField] = 0;
				using (MemoryStream stream = new MemoryStream())
				{
					new BinaryFormatter().Serialize(stream, receipt);
					row[SyncConst.PostponedRec.PostponedRecData] = stream.ToArray();
				}
				table.Rows.Add(row);
				service.AddReceipt(table);
				receipt.CancelReceipt();
				return true;
			}
			catch (Exception ex)
			{
				return DomainError(ex);
			}
		}
	}
}

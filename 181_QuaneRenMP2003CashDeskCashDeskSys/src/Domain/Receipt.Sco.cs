using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>Ответ на вопрос оплаты (напечатан ли фискальный чек).</summary>
	public enum PaymentQuestionAction
	{
		NO,
		YES
	}

	/// <summary>
	/// Чек для кассы самообслуживания (123/140): состояние оплаты и печати, отмена оплат, строки
	/// аннулирования и возврата, коды маркировки. Оплата ядра кассы синхронна: Payment возвращается,
	/// когда оплата принята (и чек, оплаченный полностью, закрыт), ошибки приходят сообщением домена.
	/// </summary>
	public partial class Receipt
	{
		private bool cancelPaymenting;
		private int? ageLimit;

		/// <summary>В чеке нет ни строк, ни оплат.</summary>
		public bool IsClear
		{
			get { return receiptItems.Count == 0 && payments.Count == 0; }
		}

		/// <summary>Идёт оплата: Payment ядра синхронна, между вызовами оплата не идёт.</summary>
		public bool IsPaymenting
		{
			get { return false; }
		}

		/// <summary>Идёт отмена оплат (CancelPayment).</summary>
		public bool IsCancelPaymenting
		{
			get { return cancelPaymenting; }
		}

		/// <summary>Чек закрыт и напечатан.</summary>
		public bool IsExitPrinted
		{
			get { return isClosed && IsPrinted; }
		}

		/// <summary>Чек оплачен полностью, но ещё не закрыт (идёт печать и запись).</summary>
		public bool IsPrinting
		{
			get { return IsOpen && IsPaymentMode && receiptItems.Count > 0 && PaymentSum >= ReceiptSum; }
		}

		/// <summary>Возрастное ограничение чека (лет; null - нет).</summary>
		public int? AgeLimit
		{
			get { return ageLimit; }
			set { ageLimit = value; }
		}

		#region Сообщения оплаты

		/// <summary>Ошибка банковского терминала последней оплаты (нет - null).</summary>
		public string BankTerminalErrorMessage { get; internal set; }

		/// <summary>Ошибка печати чека (нет - null).</summary>
		public string PrintErrorInfo { get; internal set; }

		/// <summary>Вопрос оплаты к пользователю (нет - null).</summary>
		public string PaymentQuestion { get; internal set; }

		/// <summary>Вопрос по чеку к пользователю (нет - null).</summary>
		public string ReceiptErrorQuestionInfo { get; internal set; }

		/// <summary>Код состояния банковского терминала последней оплаты.</summary>
		public string BankTerminalStatusCode { get; internal set; }

		/// <summary>Сообщение банковского терминала последней оплаты.</summary>
		public string BankTerminalStatusMessage { get; internal set; }

		/// <summary>Менеджер терминала текущей оплаты картой (нет - null).</summary>
		public DeviceManager.MPBankTerminalManager BankTerminalManager { get; internal set; }

		public bool IsEmptyBankTerminalManager
		{
			get { return BankTerminalManager == null; }
		}

		public void ResetPrintErrorInfo(bool result)
		{
			PrintErrorInfo = null;
		}

		public void ResetPaymentQuestion(PaymentQuestionAction action)
		{
			PaymentQuestion = null;
		}

		public void ResetReceiptErrorQuestionInfo(bool result)
		{
			ReceiptErrorQuestionInfo = null;
		}

		/// <summary>
		/// Сообщения окна оплаты: что служба сообщений отдаёт подсистеме PaymentWindow на начало оплаты чека.
		/// </summary>
		public IEnumerable<MessageService.MessageInfo> PaymentWindowMessages
		{
			get
			{
				Hashtable parameters = new Hashtable();
				parameters.Add(CashDeskEventInfo.Receipt, this);
				List<MessageService.MessageInfo> result = new List<MessageService.MessageInfo>();
				QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo[] sent = MessageCenter.PaymentWindow.SendEvent(CashDeskEvents.StartPaymentWindow, parameters);
				if (sent != null)
				{
					foreach (QuaneRen.MP2003.Globals.CashDesk.MessageService.MessageInfo info in sent)
					{
						result.Add(new MessageService.MessageInfo(info.Text, info.MaskTags));
					}
				}
				return result;
			}
		}

		#endregion

		#region Суммы

		/// <summary>Сколько осталось оплатить.</summary>
		public Money SumForPayment
		{
			get { return RestSum; }
		}

		/// <summary>Оплачено.</summary>
		public Money PaymentedSum
		{
			get { return PaymentSum; }
		}

		/// <summary>Оплачено бонусами.</summary>
		public Money BonusPaymentSum
		{
			get
			{
				Money sum = new Money(0);
				foreach (PaymentData p in payments)
				{
					if (IsBonusPaymentType(p.PaymentType))
						sum += p.Summa;
				}
				return sum;
			}
		}

		/// <summary>Сколько ещё можно оплатить бонусами (не больше остатка к оплате).</summary>
		public Money RestBonusPayment
		{
			get
			{
				Money rest = RestSum;
				Money bonus = ReceiptDiscount != null && ReceiptDiscount.Client != null ? ReceiptDiscount.Client.ClientBonusSumma : new Money(0);
				bonus -= BonusPaymentSum;
				if (bonus < new Money(0))
					bonus = new Money(0);
				return bonus < rest ? bonus : rest;
			}
		}

		/// <summary>Нужен гарантийный талон: профиль печатает их при закрытии чека.</summary>
		public bool NeedPrintWarranty
		{
			get { return CurrentCashProfile.Parameters[CashPvg.PvgPrnWarrantyCardsOnCheckClose] && receiptItems.Count > 0; }
		}

		/// <summary>Оплаты чека возврата (для продажи - пусто).</summary>
		public PaymentData[] RefundPayments
		{
			get { return receiptType == ReceiptType.Refund ? payments.ToArray() : new PaymentData[0]; }
		}

		#endregion

		#region Отмена оплат

		private bool CheckCancelPermission(CashierPermissions permission)
		{
			bool allowed = domainCommon != null ? domainCommon.CheckPermission(permission) : CashDeskDomainService.GetUniqueInstance().CheckPermission(permission);
			if (!allowed)
				Error("Нет права на отмену оплаты", true);
			return allowed;
		}

		/// <summary>Отмена всех оплат открытого чека: окно оплаты закрывается.</summary>
		public bool CancelPayment()
		{
			if (!IsOpen)
				return false;
			cancelPaymenting = true;
			try
			{
				payments.Clear();
				bankTerminalClientSlips.Clear();
				IsPaymentMode = false;
				return true;
			}
			finally
			{
				cancelPaymenting = false;
			}
		}

		private bool CancelPaymentOf(PaymentData payment, CashDeskPaymentType type, CashierPermissions permission)
		{
			if (!IsOpen || payment == null || payment.PaymentType != type || !payments.Contains(payment))
				return false;
			if (!CheckCancelPermission(permission))
				return false;
			cancelPaymenting = true;
			try
			{
				payments.Remove(payment);
				if (payments.Count == 0)
					IsPaymentMode = false;
				return true;
			}
			finally
			{
				cancelPaymenting = false;
			}
		}

		public bool CancelCashPayment(PaymentData payment, CashierPermissions permission)
		{
			return CancelPaymentOf(payment, CashDeskPaymentType.Cash, permission);
		}

		public bool CancelCardPayment(PaymentData payment, CashierPermissions permission)
		{
			return CancelPaymentOf(payment, CashDeskPaymentType.Card, permission);
		}

		public bool CancelBonusPayment(PaymentData payment, CashierPermissions permission)
		{
			return CancelPaymentOf(payment, CashDeskPaymentType.Bonus, permission);
		}

		/// <summary>Снять дисконтную карту (скидку чека) и пересчитать.</summary>
		public void CancelDiscount()
		{
			ReceiptDiscount = null;
			ReceiptDiscountActive = false;
			ReceiptBonusActive = false;
			Recalc();
		}

		#endregion

		#region Строки аннулирования и возврата

		/// <summary>В чек аннулирования - все строки исходного чека целиком.</summary>
		public void SetMaxAllNulabelItems()
		{
			foreach (OfflineReceiptItem item in offlineReceiptItems)
			{
				item.SelectedCount = item.Count;
			}
		}

		/// <summary>В чек возврата - все строки исходного чека целиком.</summary>
		public void SetMaxAllRefundItems()
		{
			SetMaxAllNulabelItems();
		}

		/// <summary>Снять выбор строк возврата.</summary>
		public void ClearRefundItems()
		{
			foreach (OfflineReceiptItem item in offlineReceiptItems)
			{
				item.SelectedCount = new Quantity(0, item.Count.Type);
			}
		}

		#endregion

		/// <summary>Товар по коду с количеством quantity (штуки или вес, как в Quantity).</summary>
		public bool AddReceiptItem(string code, CashProfile.Device device, ArticleInputType? inputType, bool isModificator, bool showMessage, Quantity quantity)
		{
			if (!AddReceiptItem(code, device, inputType, isModificator, showMessage))
				return false;
			if (quantity != new Quantity(1, Quantity.QuantityTypes.Piece))
			{
				CurrentReceiptItem.Count = quantity;
				Recalc();
			}
			return true;
		}

		#region Маркировка

		public bool ContainsSi(string code)
		{
			return !string.IsNullOrEmpty(code) && receiptItems.Exists(delegate(ReceiptItem i) { return !i.IsCancel && i.Si == code; });
		}

		public bool ContainsUkz(string code)
		{
			return !string.IsNullOrEmpty(code) && receiptItems.Exists(delegate(ReceiptItem i) { return !i.IsCancel && i.Ukz == code; });
		}

		/// <summary>Число живых строк чека; qtySi/qtyUkz - из них с кодом СИ/УКЗ.</summary>
		public int GetQtyItems(out int qtySi, out int qtyUkz)
		{
			qtySi = 0;
			qtyUkz = 0;
			int all = 0;
			foreach (ReceiptItem item in receiptItems)
			{
				if (item.IsCancel)
					continue;
				all++;
				if (!string.IsNullOrEmpty(item.Si))
					qtySi++;
				if (!string.IsNullOrEmpty(item.Ukz))
					qtyUkz++;
			}
			return all;
		}

		#endregion

		public partial class ReceiptItem
		{
			/// <summary>Строка выбрана текущей (редактирование количества на КСО).</summary>
			public bool IsCurrent { get; set; }

			/// <summary>Количество текущей строки до редактирования (не текущая - null).</summary>
			public Quantity? CurrentQty { get; set; }

			/// <summary>Строка - тара.</summary>
			public bool IsTare { get; set; }

			public bool NeedSiEnter
			{
				get { return CurrentPackage.NeedSiEnter; }
			}

			public bool NeedUkzEnter
			{
				get { return CurrentPackage.NeedUkzEnter; }
			}

			public bool NeedSiOrUkzEnter
			{
				get { return CurrentPackage.NeedSiOrUkzEnter; }
			}

			/// <summary>Наименование для показа: товар и упаковка.</summary>
			public string ArticleNameForView
			{
				get
				{
					string pack = CurrentPackage.PackName;
					return string.IsNullOrEmpty(pack) ? ArticleName : ArticleName + " " + pack;
				}
			}
		}

		public partial class OfflineReceiptItem
		{
			private Quantity? count;

			/// <summary>Количество строки в исходном чеке (не задано - выбранное).</summary>
			public Quantity Count
			{
				get { return count ?? SelectedCount; }
				set { count = value; }
			}

			/// <summary>Коды маркировки строки исходного чека.</summary>
			public string Si { get; set; }

			public string Ukz { get; set; }

			public string Gtin
			{
				get
				{
					Article.Package pack = GetPackage(PackId);
					return pack != null ? pack.GetStringProperty((QuaneRen.MP2003.Globals.SyncConst.StrProperty.PropertyKey)Article.Package.GtinKey) : string.Empty;
				}
			}

			public bool IsNeedSi
			{
				get
				{
					Article.Package pack = GetPackage(PackId);
					return pack != null && pack.NeedSiEnter;
				}
			}

			public bool IsNeedUkz
			{
				get
				{
					Article.Package pack = GetPackage(PackId);
					return pack != null && pack.NeedUkzEnter;
				}
			}

			public bool IsNeedSiOrUkz
			{
				get
				{
					Article.Package pack = GetPackage(PackId);
					return pack != null && pack.NeedSiOrUkzEnter;
				}
			}
		}
	}

	/// <summary>
	/// Сообщения службы сообщений кассы в виде маски и значений её тегов (текст для TextMaskParser).
	/// </summary>
	public static class MessageService
	{
		public class MessageInfo
		{
			public MessageInfo(string mask, Dictionary<string, string> tags)
			{
				Mask = mask ?? string.Empty;
				Tags = tags ?? new Dictionary<string, string>();
			}

			public string Mask { get; private set; }

			public Dictionary<string, string> Tags { get; private set; }
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек для кассы самообслуживания (123/140): состояние оплаты и печати, отмена оплат, строки
	/// аннулирования и возврата, коды маркировки. Оплата ядра кассы синхронна: Payment возвращается,
	/// когда оплата принята (и чек, оплаченный полностью, закрыт), ошибки приходят сообщением домена.
	/// </summary>
	public partial class Receipt
	{
		private int? ageLimit;

		/// <summary>В чеке нет ни строк, ни оплат.</summary>
		public bool IsClear
		{
			get { return receiptItems.Count == 0 && payments.Count == 0; }
		}

		/// <summary>Чек закрыт и напечатан.</summary>
		public bool IsExitPrinted
		{
			get { return isClosed && IsPrinted; }
		}

		/// <summary>Возрастное ограничение чека (лет; null - нет).</summary>
		public int? AgeLimit
		{
			get { return ageLimit; }
			set { ageLimit = value; }
		}

		#region Сообщения оплаты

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

		/// <summary>Нужен гарантийный талон: профиль печатает их при закрытии чека.</summary>
		public bool NeedPrintWarranty
		{
			get { return CurrentCashProfile.Parameters[CashPvg.PvgPrnWarrantyCardsOnCheckClose] && receiptItems.Count > 0; }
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
			isCancelPaymenting = true;
			try
			{
				payments.Clear();
				bankTerminalClientSlips.Clear();
				IsPaymentMode = false;
				return true;
			}
			finally
			{
				isCancelPaymenting = false;
			}
		}

		/// <summary>
		/// Отмена оплаты payment, если она одного из видов types (обёртки вызывают отмену для каждой оплаты
		/// чека): нужно право permission.
		/// </summary>
		private bool CancelPaymentOf(PaymentData payment, CashDeskPaymentType[] types, CashierPermissions permission)
		{
			if (!IsOpen || payment == null || Array.IndexOf(types, payment.PaymentType) < 0 || !payments.Contains(payment))
				return false;
			if (!CheckCancelPermission(permission))
				return false;
			isCancelPaymenting = true;
			try
			{
				payments.Remove(payment);
				if (payments.Count == 0)
					IsPaymentMode = false;
				return true;
			}
			finally
			{
				isCancelPaymenting = false;
			}
		}

		public bool CancelCashPayment(PaymentData payment, CashierPermissions permission)
		{
			return CancelPaymentOf(payment, new CashDeskPaymentType[] { CashDeskPaymentType.Cash, CashDeskPaymentType.CASH }, permission);
		}

		public bool CancelCardPayment(PaymentData payment, CashierPermissions permission)
		{
			return CancelPaymentOf(payment, new CashDeskPaymentType[] { CashDeskPaymentType.Card, CashDeskPaymentType.CARD, CashDeskPaymentType.EMoney, CashDeskPaymentType.CreditCard }, permission);
		}

		public bool CancelBonusPayment(PaymentData payment, CashierPermissions permission)
		{
			return CancelPaymentOf(payment, new CashDeskPaymentType[] { CashDeskPaymentType.Bonus, CashDeskPaymentType.BONUSCARD }, permission);
		}

		/// <summary>Снять дисконтную карту (скидку чека) и пересчитать.</summary>
		public void CancelDiscount()
		{
			if (!IsOpen)
				return;
			ReceiptDiscount = null;
			ReceiptDiscountActive = false;
			ReceiptBonusActive = false;
			Recalc();
		}

		#endregion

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
		}

		public partial class OfflineReceiptItem
		{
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

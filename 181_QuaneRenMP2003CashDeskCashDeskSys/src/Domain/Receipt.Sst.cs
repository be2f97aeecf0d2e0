using System;
using System.Collections;
using System.Collections.Generic;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Чек, как его ведут обёртки кассы самообслуживания (140): отмена оплат, состояние оплаты и печати,
	/// вопросы, на которые оплата ждёт ответа, строки возврата и аннулирования.
	/// Оплата и печать чека выполняются сразу (Payment), поэтому IsCancelPaymenting истинен только на время
	/// отмены, а IsPaymenting и IsPrinting после вызова Payment ложны.
	/// </summary>
	public partial class Receipt
	{
		[NonSerialized]
		private bool isPaymenting;
		[NonSerialized]
		private bool isCancelPaymenting;
		private string printErrorInfo;
		private string paymentQuestion;
		private string receiptErrorQuestionInfo;
		private string bankTerminalErrorMessage;
		private readonly List<PaymentData> refundPayments = new List<PaymentData>();
		[NonSerialized]
		private DeviceManager.MPBankTerminalManager bankTerminalManager;

		/// <summary>Идёт оплата (вызов Payment не закончен).</summary>
		public bool IsPaymenting
		{
			get { return isPaymenting; }
		}

		/// <summary>Идёт отмена оплаты.</summary>
		public bool IsCancelPaymenting
		{
			get { return isCancelPaymenting; }
		}

		/// <summary>Чек оплачен полностью, но ещё не закрыт (идёт печать и запись или её ошибка).</summary>
		public bool IsPrinting
		{
			get { return IsOpen && IsPaymentMode && receiptItems.Count > 0 && PaymentSum >= ReceiptSum; }
		}

		/// <summary>Ошибка печати, которую кассир должен подтвердить (пусто - нет).</summary>
		public string PrintErrorInfo
		{
			get { return printErrorInfo; }
		}

		/// <summary>Вопрос при оплате (напечатан ли чек), ждущий ответа (пусто - нет).</summary>
		public string PaymentQuestion
		{
			get { return paymentQuestion; }
		}

		/// <summary>Вопрос об ошибке чека, ждущий ответа (пусто - нет).</summary>
		public string ReceiptErrorQuestionInfo
		{
			get { return receiptErrorQuestionInfo; }
		}

		/// <summary>Ошибка банковского терминала последней оплаты картой (пусто - нет).</summary>
		public string BankTerminalErrorMessage
		{
			get { return bankTerminalErrorMessage; }
		}

		/// <summary>Код состояния терминала, который ведёт оплату (нет терминала - пусто).</summary>
		public string BankTerminalStatusCode { get; private set; }

		/// <summary>Текст состояния терминала, который ведёт оплату.</summary>
		public string BankTerminalStatusMessage { get; private set; }

		/// <summary>Терминал, взятый для оплаты чека (нет - null).</summary>
		public DeviceManager.MPBankTerminalManager BankTerminalManager
		{
			get { return bankTerminalManager; }
		}

		public bool IsEmptyBankTerminalManager
		{
			get { return bankTerminalManager == null; }
		}

		/// <summary>Оплаты чека продажи, по которому делается возврат (для выбора видов оплаты возврата).</summary>
		public PaymentData[] RefundPayments
		{
			get { return refundPayments.ToArray(); }
		}

		internal void SetRefundPayments(IEnumerable<PaymentData> payments)
		{
			refundPayments.Clear();
			refundPayments.AddRange(payments);
		}

		/// <summary>
		/// Сколько ещё можно оплатить бонусами: остаток к оплате, но не больше стоимости строк сверх их
		/// минимальной бонусной цены и не больше бонусов клиента.
		/// </summary>
		public Money RestBonusPayment
		{
			get
			{
				Money allowed = new Money(0);
				foreach (ReceiptItem item in receiptItems)
				{
					if (!item.IsCancel)
					{
						Money min = item.BonusMinPrice * item.Count;
						Money part = item.TotalCost - min;
						if (part > new Money(0))
						{
							allowed += part;
						}
					}
				}
				// и не больше бонусов клиента дисконтной карты чека
				Money clientBonus = ReceiptDiscount != null && ReceiptDiscount.Client != null ? ReceiptDiscount.Client.ClientBonusSumma : new Money(0);
				if (clientBonus < allowed)
				{
					allowed = clientBonus;
				}
				allowed -= BonusPaymentSum;
				Money rest = RestSum;
				if (allowed < new Money(0))
				{
					allowed = new Money(0);
				}
				return allowed < rest ? allowed : rest;
			}
		}

		/// <summary>
		/// Товар по коду количеством qty (вид количества - как задан: штуки, вес).
		/// </summary>
		public bool AddReceiptItem(string code, CashProfile.Device device, ArticleInputType? inputType, bool isModificator, bool showMessage, Quantity qty)
		{
			if (!AddReceiptItem(code, device, inputType, isModificator, showMessage))
			{
				return false;
			}
			if (qty.Amount > 0 && qty != new Quantity(1, Quantity.QuantityTypes.Piece))
			{
				CurrentReceiptItem.Count = qty;
				Recalc();
			}
			return true;
		}

		/// <summary>Ответ на ошибку печати: да - повторить закрытие чека, нет - оставить чек открытым.</summary>
		public void ResetPrintErrorInfo(bool result)
		{
			printErrorInfo = null;
			if (result)
			{
				RepeatClose();
			}
		}

		/// <summary>Ответ на вопрос при оплате: повторить закрытие чека или отменить последнюю оплату.</summary>
		public void ResetPaymentQuestion(PaymentQuestionAction action)
		{
			paymentQuestion = null;
			if (action == PaymentQuestionAction.Repeat)
			{
				RepeatClose();
			}
			else if (payments.Count > 0)
			{
				payments.RemoveAt(payments.Count - 1);
			}
		}

		/// <summary>Ответ на вопрос об ошибке чека.</summary>
		public void ResetReceiptErrorQuestionInfo(bool result)
		{
			receiptErrorQuestionInfo = null;
		}

		private void RepeatClose()
		{
			if (IsOpen && payments.Count > 0 && PaymentSum >= ReceiptSum)
			{
				try
				{
					Close();
				}
				catch (Exception ex)
				{
					QuaneRen.Globals.Log.Write(ex, this);
					printErrorInfo = ex.Message;
				}
			}
		}

		/// <summary>Снимает выбор со всех строк возврата.</summary>
		public void ClearRefundItems()
		{
			foreach (OfflineReceiptItem item in offlineReceiptItems)
			{
				item.SelectedCount = new Quantity(0, item.Count.Type, item.Count.PartialType);
			}
		}

		/// <summary>Выбирает к возврату все строки полностью.</summary>
		public void SetMaxAllRefundItems()
		{
			foreach (OfflineReceiptItem item in offlineReceiptItems)
			{
				item.SelectedCount = item.Count;
			}
		}

		/// <summary>Выбирает к аннулированию все строки полностью.</summary>
		public void SetMaxAllNulabelItems()
		{
			foreach (OfflineReceiptItem item in offlineReceiptItems)
			{
				item.SelectedCountNulabel = item.Count;
				item.SelectedCount = item.Count;
			}
		}

		public partial class ReceiptItem
		{
			/// <summary>Название для экрана покупателя: название и упаковка, если их у товара несколько.</summary>
			public string ArticleNameForView
			{
				get
				{
					string pack = CurrentPackage != null ? CurrentPackage.PackName : string.Empty;
					return string.IsNullOrEmpty(pack) || ArticleName.EndsWith(pack) ? ArticleName : ArticleName + " " + pack;
				}
			}

			/// <summary>Возраст, с которого продаётся товар (свойство упаковки 14; 0 - без ограничения).</summary>
			public int AgeRestriction
			{
				get { return CurrentPackage != null ? (int)CurrentPackage.GetNumberProperty(SyncConst.NumProperty.PropertyKey.AgeLimit) : 0; }
			}

			/// <summary>Лёгкий товар: весы контроля его не чувствуют (свойство 24).</summary>
			public bool IsLightArt
			{
				get { return CurrentPackage != null && CurrentPackage.GetNumberProperty(SyncConst.NumProperty.PropertyKey.IsLightArt) != 0; }
			}

			/// <summary>Товар без контроля веса (свойство 25).</summary>
			public bool IsNotArtControlScale
			{
				get { return CurrentPackage != null && CurrentPackage.GetNumberProperty(SyncConst.NumProperty.PropertyKey.IsNotArtWeighting) != 0; }
			}

			/// <summary>Неточный контрольный вес (свойство 26).</summary>
			public bool IsInaccurateControlWeight
			{
				get { return CurrentPackage != null && CurrentPackage.GetNumberProperty(SyncConst.NumProperty.PropertyKey.IsInaccurateWeighting) != 0; }
			}

			/// <summary>На товаре противокражное устройство: его снимает кассир.</summary>
			public bool IsAntiShopliftingDevice { get; set; }

			/// <summary>Вес строки получен с весов (а не введён).</summary>
			public bool IsWeightFromScale { get; set; }
		}

		public partial class OfflineReceiptItem
		{
			private Quantity? count;

			/// <summary>Количество в исходном чеке (больше не вернуть); не задано - выбранное количество.</summary>
			public Quantity Count
			{
				get { return count ?? SelectedCount; }
				set { count = value; }
			}

			/// <summary>Возраст, с которого продаётся товар (0 - без ограничения).</summary>
			public int AgeRestriction { get; set; }
		}
	}
}

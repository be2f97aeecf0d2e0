/*
 * Shows configured messages once a receipt holds more than a set number of non-cancelled items.
 * InitSubsystem turns each numeric condition into a MessageParam and keeps the list sorted by
 * threshold. CheckEvent is then called per event and message subsystem. For each receipt system
 * number and subsystem it records the item count at which a message last fired, so thresholds at
 * or above that mark can fire again while lower ones stay quiet. Opening the payment window and
 * printing the receipt reset parts of that record, and restoring the payment window drops it
 * entirely.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
	public class ReceiptItemCountMessageCenterClient : MessageCenterClient<ReceiptItemCountMessageCenterClient.MessageParam>, ICashDeskMessageClient
	{
		#region Helper Classes
		public class MessageParam : MessageParamBase
		{
			/// <summary>
			/// Threshold set by Parse. A message fires only when the item count is strictly
			/// greater, so a value of 3 needs at least 4 items.
			/// </summary>
			int count;
			/// <summary>
			/// Парсинг условия на вывод сообщения.
			/// </summary>
			/// <param name="condition"></param>
			public override void Parse(string condition)
			{
				// Int32.Parse throws on non-numeric text. InitSubsystem only passes back an
				// integer it has already parsed, through ToString.
				count = Int32.Parse(condition);
			}
			/// <summary>
			/// Количество позиций в чеке, начиная с которого должно появиться сообщение.
			/// </summary>
			public int Count
			{ get { return count; } }
		}
		#endregion

		/// <summary>
		/// Outer key is the receipt's SystemNumber. The inner map holds, per message subsystem, the
		/// item count recorded when a message last fired for that receipt. Entries are removed only
		/// on PaymentWindowRestore.
		/// </summary>
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<ICashDeskMessage, int>> receipts = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<ICashDeskMessage, int>>();
		public ReceiptItemCountMessageCenterClient()
		{
		}

		#region ICashDeskMessageClient Members
		private const String countTag = "Count";

		public String ClientName
		{
			get { return CultureStrings.GALSARENReceiptItemCountName; }
		}
		public override Guid ClientId
		{
			// The same fixed identifier is built anew on every read.
			get { return new Guid("{08B682E5-4BF2-4ae6-B933-5F51EEDDD140}"); }
		}
		public override Dictionary<string, string> InputSubsystemsInfo
		{
			get
			{
				var info = new Dictionary<string, string>();
				// Keys name the subsystems InitSubsystem accepts; any other subsystem name is
				// rejected.
				info.Add("BottomLine", CultureStrings.GALSARENReceiptItemCountBottomComment);
				info.Add("PaymentWindow", CultureStrings.GALSARENReceiptItemCountBottomComment);
				return info;
			}
		}

		/// <summary>
		/// Инициализация клиента.
		/// </summary>
		/// <param name="inputSubsystem"></param>
		/// <param name="messages"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, CashDeskMessageClientParam[] parameters)
		{
			// Cleared first, so a rejected subsystem also ends up with no messages.
			messages.Clear();
			if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
				return false;
			foreach (CashDeskMessageClientParam parameter in parameters)
			{
				int i;
				String condition = parameter.Condition;
				// Date and time parts are stripped before the numeric check. A condition whose
				// remainder is not an integer is skipped without any error.
				if (Int32.TryParse(MessageParamBase.ClearDateTime(condition).Trim(), out i))
				{
					MessageParam msgInfo = new MessageParam();
					msgInfo.Text = parameter.Text;
					msgInfo.ParseDateTime(ref condition);
					msgInfo.Parse(i.ToString());
					// Keeps messages ascending by Count. The new one goes before the first larger
					// threshold and after any equal ones, e.g. inserting 5 into [3, 5, 8] gives
					// [3, 5, 5, 8].
					for (int j = 0; j < messages.Count; j++)
						if (msgInfo.Count < messages[j].Count)
						{
							messages.Insert(j, msgInfo);
							break;
						}
					// Reached when no larger threshold exists, including on an empty list, so the
					// message is appended.
					if (!messages.Contains(msgInfo))
						messages.Add(msgInfo);
				}
			}
			return messages.Count > 0;
		}

		/// <summary>
		/// Реакция клинта на событие.
		/// </summary>
		/// <param name="msgSubsystem"></param>
		/// <param name="eventCode"></param>
		/// <param name="parameters"></param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters,
			IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, Boolean receiptMustBeInPaymentMode)
		{
			List<MessageInfo> outMessages = new List<MessageInfo>();
			// PaymentWindowRestore is handled even when it is absent from the subscribed events,
			// because it clears the receipt's record.
			if (new List<CashDeskEvents>(events).Contains(eventCode) || (int)eventCode == (int)CashDeskEvents.PaymentWindowRestore)
			{
				if (parameters.Contains(CashDeskEventInfo.Receipt))
				{
					Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
					if (receipt != null)
					{
						if ((int)eventCode == (int)CashDeskEvents.PaymentWindowRestore)
							receipts.Remove(receipt.SystemNumber);
						else
						{
							if (receiptMustBeInPaymentMode)
								if (!receipt.IsPaymentMode)
									return outMessages.ToArray();
							// Opening the payment window lets payment-window messages fire again
							// from zero, and printing does the same for both print subsystems. If
							// the receipt has no record yet, nothing is reset.
							if ((int)eventCode == (int)CashDeskEvents.StartPaymentWindow)
							{
								if (receipts.ContainsKey(receipt.SystemNumber))
									receipts[receipt.SystemNumber][PaymentWindowMessageSubsystem] = 0;
							}
							if ((int)eventCode == (int)CashDeskEvents.PrintReceipt)
							{
								if (receipts.ContainsKey(receipt.SystemNumber))
									receipts[receipt.SystemNumber][ReceiptPrintMessageSubsystem] = 0;
							}
							if ((int)eventCode == (int)CashDeskEvents.PrintReceipt)
							{
								if (receipts.ContainsKey(receipt.SystemNumber))
									receipts[receipt.SystemNumber][ReceiptSecondaryPrintMessageSubsystem] = 0;
							}

							int ri = receipt.ReceiptItemsWithoutCancel.Length;
							if (!receipts.ContainsKey(receipt.SystemNumber))
							{
								var info = new Dictionary<ICashDeskMessage, int>();
								info.Add(BottomLineMessageSubsystem, 0);
								info.Add(PaymentWindowMessageSubsystem, 0);
								info.Add(ReceiptPrintMessageSubsystem, 0);
								info.Add(ReceiptSecondaryPrintMessageSubsystem, 0);
								receipts.Add(receipt.SystemNumber, info);
							};
							// c is read once, so every threshold passing the test fires within
							// this one call. Example with thresholds 3 and 5, c = 0 and 6 items:
							// both fire and 6 is stored, and a later call with 7 items fires
							// neither. Starting instead from 4 items only 3 fires, and a later 6
							// items fires 5 because 5 >= 4.
							int c = receipts[receipt.SystemNumber][msgSubsystem];
							foreach (MessageParam i in subsystemMessages)
							{
								// Each message's own date/time window is checked against the
								// receipt's discount date.
								if (!i.CheckDateTime(receipt.DiscountDateTime)) continue;
								if (ri > i.Count && i.Count >= c)
								{
									receipts[receipt.SystemNumber][msgSubsystem] = ri;
									outMessages.Add(ParseMessageStirng(i.Text, ri, receipt));
								}
							}
						}
					}
				}
			}
			return outMessages.ToArray();
		}

		/// <summary>
		/// Форматирование сообщения.
		/// </summary>
		/// <param name="message"></param>
		/// <param name="count"></param>
		/// <param name="receipt"></param>
		/// <returns></returns>
		private MessageInfo ParseMessageStirng(string message, int count, Receipt receipt)
		{
			Dictionary<String, String> tags = new Dictionary<string, string>();
			// Message text may use the item count under Count and the receipt barcode under
			// ReceipNumber. ParseMessageString in the base does the substitution.
			tags.Add(countTag, count.ToString());
			if (receipt != null)
				tags.Add("ReceipNumber", receipt.ReceiptBarcode);
			return ParseMessageString(message, tags, receipt);
		}

		/// <summary>
		/// События нижней строки.
		/// </summary>
		protected override CashDeskEvents[] BottomLineEvents
		{
			// Only this event drives the bottom-line subsystem.
			get { return new CashDeskEvents[] { CashDeskEvents.ArticleCallWithPrice }; }
		}

		ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
		{
			get
			{
				// Explicit interface member forwarding to the base loader.
				return base.ParametersLoader;
			}
			set
			{
				base.ParametersLoader = value;
			}
		}
		#endregion
	}
}

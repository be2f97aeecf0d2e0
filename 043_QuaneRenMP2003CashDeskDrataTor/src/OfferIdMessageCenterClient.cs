/*
 * Shows a configured message when any non-cancelled receipt item carries one of the offer ids
 * listed in that message's condition. MessageParam parses the ids, and CheckEvent does the
 * matching. The receipts field remembers, for each receipt SystemNumber and subsystem, which
 * messages were already shown, so repeated events do not repeat them. CancelReceipt drops a
 * receipt's entry. ReceiptPrinting empties the payment window's list, and ReceiptPrinted empties
 * both print lists, so those messages can appear again at that stage.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using DriverGlobals = QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using MP2003Globals = QuaneRen.MP2003.Globals;
using Globals = QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.CashDeskSys;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
	public class OfferIdMessageCenterClient : MessageCenterClient<OfferIdMessageCenterClient.MessageParam>, ICashDeskMessageClient
	{

		#region mp param class
		public class MessageParam : MessageParamBase
		{
			/// <summary>
			/// Parse appends to this list, so ids from repeated calls add up.
			/// </summary>
			List<int> offers = new List<int>();
			const string offerSeparator = ",";

			/// <summary>
			/// Pieces that are not integers are skipped, so "12,x,,7" yields [12,7].
			/// </summary>
			public override void Parse(string condition)
			{
				string[] subCond = condition.Split(offerSeparator.ToCharArray());
				int x;
				foreach (string offer in subCond)
				{
					if (int.TryParse(offer, out x))
						offers.Add(x);
				}
			}
			public bool CheckOffer(int offerId)
			{
				return offers.Contains(offerId);
			}
		} 
		#endregion

		/// <summary>
		/// Maps a receipt SystemNumber to the messages already emitted for it, kept per subsystem;
		/// the only removal is on CancelReceipt.
		/// </summary>
		private Dictionary<int, Dictionary<ICashDeskMessage, List<MessageParam>>> receipts = new Dictionary<int, Dictionary<ICashDeskMessage, List<MessageParam>>>();
		#region ICashDeskMessageClient Members
		public OfferIdMessageCenterClient() { }

		public string ClientName { get { return CultureStrings.GALSARENOfferIdName; } }

		public override Guid ClientId
		{
			get { return new Guid("{E0E97CB0-4B55-4554-99B1-CDF6B7865795}"); }
		}

		public override Dictionary<string, string> InputSubsystemsInfo
		{
			get
			{
				Dictionary<string, string> res = new Dictionary<string, string>();
				res.Add(Subsystems.BottomLine, CultureStrings.GALSARENOfferIdBottomComment);
				res.Add(Subsystems.PaymentWindow, CultureStrings.GALSARENOfferIdBottomComment);
				res.Add(Subsystems.ReceiptPrint, CultureStrings.GALSARENOfferIdBottomComment);
                res.Add(Subsystems.ReceiptSecondaryPrint, CultureStrings.GALSARENOfferIdSecondaryPrintBottomComment);
				return res;
			}
		}

		/// <summary>
		/// Synchronized because every subsystem handler reads and changes the shared receipts
		/// dictionary.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, MP2003Globals.CashDesk.CashDeskEvents eventCode, System.Collections.Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<MP2003Globals.CashDesk.CashDeskEvents> events, bool receiptMustBeInPaymentMode)
		{
			List<MessageInfo> messages = new List<MessageInfo>();
			// CancelReceipt is handled even when it is not in the subsystem's event list, so any
			// handler can release the receipt's state.
			if (new List<MP2003Globals.CashDesk.CashDeskEvents>(events).Contains(eventCode) || eventCode == DriverGlobals.CashDeskEvents.CancelReceipt)
			{
				if (parameters.Contains(MP2003Globals.CashDesk.CashDeskEventInfo.Receipt))
				{
					Receipt receipt = parameters[MP2003Globals.CashDesk.CashDeskEventInfo.Receipt] as Receipt;
					if (receipt != null)
					{
						if (eventCode == DriverGlobals.CashDeskEvents.CancelReceipt)
							receipts.Remove(receipt.SystemNumber);
						else
							if (!receiptMustBeInPaymentMode || receipt.IsPaymentMode)
							{

								// Emptying the payment window list and then continuing below lets
								// its messages be emitted again on ReceiptPrinting, which is also
								// one of PaymentWindowEvents.
								if (eventCode == MP2003Globals.CashDesk.CashDeskEvents.ReceiptPrinting)
								{
									if (receipts.ContainsKey(receipt.SystemNumber))
										receipts[receipt.SystemNumber][base.PaymentWindowMessageSubsystem].Clear();
								}
								if (eventCode == MP2003Globals.CashDesk.CashDeskEvents.ReceiptPrinted)
								{
									if (receipts.ContainsKey(receipt.SystemNumber))
										receipts[receipt.SystemNumber][base.ReceiptPrintMessageSubsystem].Clear();
								}
								if (eventCode == MP2003Globals.CashDesk.CashDeskEvents.ReceiptPrinted)
								{
									if (receipts.ContainsKey(receipt.SystemNumber))
										receipts[receipt.SystemNumber][base.ReceiptSecondaryPrintMessageSubsystem].Clear();
								}
								// Creates the state with exactly the four subsystem keys; a
								// msgSubsystem outside these would make the indexer below throw
								// KeyNotFoundException.
								if (!receipts.ContainsKey(receipt.SystemNumber))
								{
									Dictionary<ICashDeskMessage, List<MessageParam>> sub = new Dictionary<ICashDeskMessage, List<MessageParam>>();
									sub.Add(BottomLineMessageSubsystem, new List<MessageParam>());
									sub.Add(PaymentWindowMessageSubsystem, new List<MessageParam>());
									sub.Add(ReceiptPrintMessageSubsystem, new List<MessageParam>());
									sub.Add(ReceiptSecondaryPrintMessageSubsystem, new List<MessageParam>());
									receipts.Add(receipt.SystemNumber, sub);
								}
								// For each message valid at the receipt's DiscountDateTime, the
								// first non-cancelled item with a listed offer decides, and the
								// loop breaks whether or not the message is added. For example,
								// with offers [5,9] and items offer 9 cancelled, offer 5, the
								// message is added once; later events on the same receipt find it
								// already recorded and add nothing.
								foreach (MessageParam message in subsystemMessages)
								{
									if (message.CheckDateTime(receipt.DiscountDateTime))
									{
										foreach (Receipt.ReceiptItem rcptItem in receipt.ReceiptItems)
										{
											if (!rcptItem.IsCancel && message.CheckOffer(rcptItem.OfferId))
											{
												if (receipts[receipt.SystemNumber][msgSubsystem].Contains(message))
													break;
												receipts[receipt.SystemNumber][msgSubsystem].Add(message);
												messages.Add(ParseMessageStirng(message.Text, receipt));
												break;
											}
										}
									}
								}
							}
					}
				}
			}
			return messages.ToArray();
		}

		/// <summary>
		/// Only the ReceipNumber tag is supplied here; the receipt must not be null.
		/// </summary>
		private MessageInfo ParseMessageStirng(string message, Receipt receipt)
		{
			Dictionary<string, string> tags = new Dictionary<string, string>();
			tags.Add("ReceipNumber", receipt.ReceiptBarcode);
			return ParseMessageString(message, tags, receipt);
		}

		protected override DriverGlobals.CashDeskEvents[] BottomLineEvents
		{
			get { return new DriverGlobals.CashDeskEvents[] { DriverGlobals.CashDeskEvents.ReceiptItemAdditionalInfo }; }
		}

		/// <summary>
		/// ReceiptPrinting is included so that the clearing above is followed by a fresh evaluation
		/// for the payment window.
		/// </summary>
		protected override DriverGlobals.CashDeskEvents[] PaymentWindowEvents
		{
			get { return new DriverGlobals.CashDeskEvents[] { DriverGlobals.CashDeskEvents.ReceiptItemAdditionalInfo, DriverGlobals.CashDeskEvents.ReceiptPrinting }; }
		}

		/// <summary>
		/// The explicit interface property forwards to the base ParametersLoader.
		/// </summary>
		ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
		{
			get
			{
				return ParametersLoader;
			}
			set
			{
				ParametersLoader = value;
			}
		} 
		#endregion
	}
}

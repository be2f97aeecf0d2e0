/*
 * Shows configured messages for articles whose ArtDoNotApplyCampaign string property contains
 * every value listed in a message's condition. InitSubsystem turns the configured parameters into
 * MessageParam objects. ParseDateTime takes the date/time part of the condition, and the
 * comma-separated remainder fills Values. When an event arrives, the synchronized CheckEvent takes
 * the receipt from the event hashtable. It then checks either every non-cancelled receipt item or
 * only the event's article through ParseExtValue. Matching texts get their Article and
 * ReceipNumber tags filled in by ParseMessageString before the print handlers send them.
 */
using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;
using DriverGlobals = QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using MP2003Globals = QuaneRen.MP2003.Globals;
using Globals = QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
	public class LoyaltyExtValueMessageCenterClient : MessageCenterClient<LoyaltyExtValueMessageCenterClient.MessageParam>, ICashDeskMessageClient
	{
		#region mp param class
		public class MessageParam : MessageParamBase
		{
			/// <summary>
			/// Parse appends to this list and never clears it, so the values from every Parse call
			/// on one instance add up.
			/// </summary>
			readonly List<string> _values = new List<string>();
			public List<string> Values
			{
				get { return _values; }
			}
			private const string ItemSeparator = ",";

			/// <summary>
			/// Splits on commas and drops empty entries, so "A,,B" yields ["A","B"]; a null or
			/// empty condition adds nothing.
			/// </summary>
			public override void Parse(string condition)
			{
				if (!string.IsNullOrEmpty(condition))
				{
					_values.AddRange(condition.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
				}
				
			}
		}
#endregion

		#region ICashDeskMessageClient Members
		/// <summary>
		/// Tag key that ParseMessageStirng maps to the article name when the message text is
		/// expanded.
		/// </summary>
		private const string artNameTag = "Article";
		public LoyaltyExtValueMessageCenterClient() { }

		public string ClientName { get { return CultureStrings.GALSARENLoyExtValueFoundName; } }

		public override Guid ClientId
		{
			get { return new Guid("{58E07AD7-A21B-41b2-A1F6-984FD57DBFE4}"); }
		}

		/// <summary>
		/// A new dictionary is built on each read; its keys are the only subsystem names
		/// InitSubsystem accepts.
		/// </summary>
		public override Dictionary<string, string> InputSubsystemsInfo
		{
			get
			{
				Dictionary<string, string> res = new Dictionary<string, string>();
				res.Add(Subsystems.BottomLine, CultureStrings.GALSARENLoyExtValueFoundBottomComment);
				res.Add(Subsystems.PaymentWindow, CultureStrings.GALSARENLoyExtValueFoundBottomComment);
				res.Add(Subsystems.ReceiptPrint, CultureStrings.GALSARENLoyExtValueFoundBottomComment);
                res.Add(Subsystems.ReceiptSecondaryPrint, CultureStrings.GALSARENLoyExtValueFoundSecondaryPrintBottomComment);
				return res;
			}
		}

		/// <summary>
		/// The list is cleared first so that a repeated initialisation replaces the earlier
		/// messages. The method returns true only if at least one parameter survives.
		/// </summary>
		protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, MP2003Globals.CashDesk.MessageService.CashDeskMessageClientParam[] parameters)
		{
			messages.Clear();
			if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
				return false;
			foreach (MP2003Globals.CashDesk.MessageService.CashDeskMessageClientParam item in parameters)
			{
				string condition = item.Condition;
				MessageParam messageParam = new MessageParam()
				{
					Text = item.Text,
                    
				};
				// The condition is passed by ref, so only the text left after the date/time
				// handling reaches Parse and the emptiness check.
				messageParam.ParseDateTime(ref condition);
                // A parameter whose condition is empty after the date/time part is dropped and
                // never becomes a message.
                if (! string.IsNullOrEmpty(condition))
                {
                    messageParam.Parse(condition);
                    messages.Add(messageParam);
                }
				
			}
			return messages.Count > 0;
		}

		/// <summary>
		/// A message matches when every entry of its Values list appears in the article's
		/// comma-separated property. For example, Values ["A","B"] against property "B,A,C" gives a
		/// count of 2, which equals 2, so the message is added; against "A" the count is 1 and the
		/// message is skipped. An empty Values list counts as a match for any article whose
		/// property is non-empty.
		/// </summary>
		private void ParseExtValue(Receipt receipt, Article article, IEnumerable<MessageParam> subsystemMessages, List<MessageInfo> messages)
		{
			foreach (MessageParam message in subsystemMessages)
			{
				if (message.CheckDateTime(receipt.DiscountDateTime))
				{
					List<string> malValues = new List<string>();
					// Articles without this property, or with an empty value, produce no message
					// at all.
					string val = article.Pack.GetStringProperty(MP2003Globals.SyncConst.StrProperty.PropertyKey.ArtDoNotApplyCampaign);
					if (!string.IsNullOrEmpty(val))
					{
						malValues.AddRange(val.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
						int eqalValCount = 0;
						foreach (string eqalVal in message.Values)
						{
							if (malValues.Contains(eqalVal))
								eqalValCount++;
						}
						if (eqalValCount == message.Values.Count)
						{
							messages.Add(ParseMessageStirng(message.Text, article, receipt));
						}
					}
				}
			}
		}

		/// <summary>
		/// Synchronized locks the instance, so calls from the different subsystem handlers run one
		/// at a time.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, MP2003Globals.CashDesk.CashDeskEvents eventCode, System.Collections.Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<MP2003Globals.CashDesk.CashDeskEvents> events, bool parseAllReceiptPosition)
		{
			List<MessageInfo> messages = new List<MessageInfo>();
			// The event must be in this subsystem's event list, and the hashtable must carry a
			// Receipt entry.
			if (new List<MP2003Globals.CashDesk.CashDeskEvents>(events).Contains(eventCode) && parameters.Contains(MP2003Globals.CashDesk.CashDeskEventInfo.Receipt))
			{
				Receipt receipt = parameters[MP2003Globals.CashDesk.CashDeskEventInfo.Receipt] as Receipt;
				if (receipt != null)
				{
					// When this is true, each non-cancelled receipt item is checked; otherwise
					// only the Article entry of the event parameters is used, if present.
					if (parseAllReceiptPosition)
					{
						foreach (Receipt.ReceiptItem pos in receipt.ReceiptItemsWithoutCancel)
						{
							ParseExtValue(receipt, pos.GetArticle(), subsystemMessages, messages);
						}
					}
					else if (parameters.Contains(MP2003Globals.CashDesk.CashDeskEventInfo.Article))
					{
						Article art = parameters[MP2003Globals.CashDesk.CashDeskEventInfo.Article] as Article;
						if (art != null)
						{
							ParseExtValue(receipt, art, subsystemMessages, messages);
						}
					}
				}
			}
			return messages.ToArray();
		}

		/// <summary>
		/// The ReceipNumber key is spelled as the message texts expect it; it is added only when a
		/// receipt is given.
		/// </summary>
		private MessageInfo ParseMessageStirng(string message, Article article, Receipt receipt)
		{
			Dictionary<string, string> tags = new Dictionary<string, string>();
			tags.Add(artNameTag, article.ArticleName);
			if (receipt != null)
				tags.Add("ReceipNumber", receipt.ReceiptBarcode);
			return ParseMessageString(message, tags, receipt);
		}

		/// <summary>
		/// Both print handlers pass true, so the whole receipt is scanned. Exceptions are logged
		/// here and do not propagate to the sender.
		/// </summary>
		protected override void ReceiptPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
		{
			try
			{
				foreach (MessageInfo msg in CheckEvent((ICashDeskMessage)sender, e.EventCode, e.Parameters, ReceiptPrintMessages, ReceiptPrintEvents, true))
				{
					ReceiptPrintMessageSubsystem.SendMessage(msg);
				}
			}
			catch (Exception ex)
			{
				QuaneRen.Globals.Log.Write(ex, this);
			}
		}

        protected override void ReceiptSecondaryPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
        {
            try
            {
                foreach (MessageInfo msg in CheckEvent((ICashDeskMessage)sender, e.EventCode, e.Parameters, ReceiptSecondaryPrintMessages, ReceiptSecondaryPrintEvents, true))
                {
                    ReceiptSecondaryPrintMessageSubsystem.SendMessage(msg);
                }
            }
            catch (Exception ex) { QuaneRen.Globals.Log.Write(ex, this); }
        }

		/// <summary>
		/// The bottom line reacts only to MegasaleReceiptItemAdditional.
		/// </summary>
		protected override DriverGlobals.CashDeskEvents[] BottomLineEvents
		{
			get { return new DriverGlobals.CashDeskEvents[] { DriverGlobals.CashDeskEvents.MegasaleReceiptItemAdditional }; }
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

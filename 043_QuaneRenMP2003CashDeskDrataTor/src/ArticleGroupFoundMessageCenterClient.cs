/*
 * Turns configured article-group conditions into cash-desk messages. InitSubsystem expands each
 * configured parameter into one MessageParam per group code. The two receipt-print handlers pass
 * those lists to CheckEvent, which runs the receipt's articles through ParseArticle. Each article
 * that belongs to a configured group inside its date-time window yields a MessageInfo. The base
 * class fills that message with the article name and the receipt barcode, and it goes straight to
 * the print subsystem that raised the event.
 */
namespace QuaneRen.MP2003.CashDesk.DrataTor
{
    using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using QuaneRen.MP2003.Globals.CashDesk.MessageService;
    using QuaneRen.MP2003.Globals.CashDesk;
    using QuaneRen.Globals;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public class ArticleGroupFoundMessageCenterClient : 
        MessageCenterClient<ArticleGroupFoundMessageCenterClient.MessageParam>, 
        ICashDeskMessageClient
    {
        /// <summary>
        /// Tag under which the matched article's name is handed to the base message-text
        /// substitution.
        /// </summary>
        private const string artNameTag = "Article";

        public class MessageParam : MessageParamBase
        {
            int artGrpCode;

            /// <summary>
            /// int.Parse throws on non-numeric text, but InitSubsystem only passes an already
            /// parsed integer, so it cannot fail there.
            /// </summary>
            public override void Parse(string condition)
            {
                artGrpCode = int.Parse(condition);
            }

            public int ArtGrpCode
            {
                get { return artGrpCode; }
            }
        }

        public string ClientName
        {
            get
            {
                string name = CultureStrings.GALSARENArticleGroupFoundName;
                return name;
            }
        }

        public override Guid ClientId
        {
            get
            {
                return new Guid("{9AF87A43-FD7E-480f-93EB-1CE7C160FA82}");
            }
        }

        /// <summary>
        /// Built fresh on each read. Its keys are the only subsystem names InitSubsystem accepts,
        /// and the secondary print channel gets its own comment string.
        /// </summary>
        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                Dictionary<string, string> toReturn = new Dictionary<string, string>();
                toReturn.Add("BottomLine", CultureStrings.GALSARENArticleGroupFoundBottomComment);
                toReturn.Add("PaymentWindow", CultureStrings.GALSARENArticleGroupFoundBottomComment);
                toReturn.Add("ReceiptPrint", CultureStrings.GALSARENArticleGroupFoundBottomComment);
                toReturn.Add("ReceiptSecondaryPrint", CultureStrings.GALSARENArticleGroupFoundSecondaryPrintBottomComment);
                return toReturn;
            }
        }

        /// <summary>
        /// Returns false with an empty list for an unknown subsystem name, or when no parameter
        /// yields a numeric code.
        /// </summary>
        protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, CashDeskMessageClientParam[] parameters)
        {
            messages.Clear();
            if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
            {
                return false;
            }
            foreach (CashDeskMessageClientParam param in parameters)
            {
                string parameter = MessageParamBase.ClearDateTime(param.Condition);
                // The date-time part is stripped first so only the comma list of codes is split.
                // For example, "10,x,20" gives two messages, for codes 10 and 20, sharing one Text
                // and window, and "x" is skipped silently.
                foreach (string s in parameter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int code;
                    // Each code gets its own copy of the full condition, so whatever ParseDateTime
                    // does to its ref argument does not carry over to the next code.
                    string condition = param.Condition;
                    if (int.TryParse(s, out code))
                    {
                        MessageParam messageParam = new MessageParam() { Text = param.Text };
                        messageParam.ParseDateTime(ref condition);
                        messageParam.Parse(code.ToString());
                        messages.Add(messageParam);
                    }
                }
            }
            return messages.Count > 0;
        }

        /// <summary>
        /// Adds the receipt barcode under the "ReceipNumber" tag only when a receipt is given, then
        /// lets the base ParseMessageString build the MessageInfo.
        /// </summary>
        private MessageInfo ParseMessageStirng(string message, Article article, Receipt receipt)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add(artNameTag, article.ArticleName);
            if (receipt != null)
            {
                dictionary.Add("ReceipNumber", receipt.ReceiptBarcode);
            }

            return base.ParseMessageString(message, dictionary, receipt);
        }

        protected override CashDeskEvents[] BottomLineEvents
        {
            get { return new CashDeskEvents[] { CashDeskEvents.RecalcReceiptTotals }; }
        }

        /// <summary>
        /// Synchronized locks on this instance, so concurrent events are evaluated one at a time.
        /// The result is empty unless the event is in the given list and a Receipt is among the
        /// parameters.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool parseAllReceiptPosition)
        {
            List<MessageInfo> toReturn = new List<MessageInfo>();

            List<CashDeskEvents> receiptPrintEvents = new List<CashDeskEvents>(events);
            if (receiptPrintEvents.Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt))
            {
                Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
                if (receipt != null)
                {
                    // When true, every non-cancelled item is checked; otherwise only the Article
                    // sent with the event is checked. Two items of a matching article, or an
                    // article matching two configured groups, each add their own message.
                    if (parseAllReceiptPosition)
                    {
                        foreach (Receipt.ReceiptItem item in receipt.ReceiptItemsWithoutCancel)
                        {
                            ParseArticle(receipt, item.GetArticle(), subsystemMessages, toReturn);
                        }
                    }
                    else if (parameters.Contains(CashDeskEventInfo.Article))
                    {
                        Article article = parameters[CashDeskEventInfo.Article] as Article;
                        if (article != null)
                        {
                            ParseArticle(receipt, article, subsystemMessages, toReturn);
                        }
                    }
                }
            }
            return toReturn.ToArray();
        }

        private void ParseArticle(Receipt receipt, Article article, IEnumerable<MessageParam> subsystemMessages, List<MessageInfo> messages)
        {
            foreach (MessageParam param in subsystemMessages)
            {
                // Both conditions must hold: the window is checked against the receipt's discount
                // time, and the article must belong to the configured group.
                if (param.CheckDateTime(receipt.DiscountDateTime) && article.ContainsGroup(param.ArtGrpCode))
                {
                    messages.Add(ParseMessageStirng(param.Text, article, receipt));
                }
            }
        }


        /// <summary>
        /// Both print handlers pass true, so the whole receipt is scanned. Any exception is logged
        /// and swallowed; messages sent before it stay sent and the remaining ones are dropped.
        /// </summary>
        protected override void ReceiptPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
        {
            try
            {
                foreach (MessageInfo item in CheckEvent((ICashDeskMessage)sender, e.EventCode, e.Parameters, ReceiptPrintMessages, ReceiptPrintEvents, true))
                {
                    ReceiptPrintMessageSubsystem.SendMessage(item);
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
            }
        }

        protected override void ReceiptSecondaryPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
        {
            try
            {
                foreach (MessageInfo item in CheckEvent((ICashDeskMessage)sender, e.EventCode, e.Parameters, ReceiptSecondaryPrintMessages, ReceiptSecondaryPrintEvents, true))
                {
                    ReceiptSecondaryPrintMessageSubsystem.SendMessage(item);
                }
            }
            catch (Exception exc)
            {
                Log.Write(exc, this);
            }
        }

        #region ICashDeskMessageClient Members

        /// <summary>
        /// Explicit interface member that forwards to the base class's loader.
        /// </summary>
        ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
        {
            get { return base.ParametersLoader; }
            set { base.ParametersLoader = value; }
        }

        #endregion
    }
}

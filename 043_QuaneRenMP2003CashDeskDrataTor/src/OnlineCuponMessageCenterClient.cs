/*
 * Builds receipt and payment-window messages that list the online coupons attached to a paid
 * receipt. InitSubsystem turns each configured entry for an accepted input subsystem into a
 * MessageParam holding a date/time condition and an optional comma-separated list of coupon
 * values. When a print event arrives, the handler calls CheckEvent, which takes the receipt from
 * the event parameters. ParseOnlineCuponValue then picks the first entry whose date check passes
 * and whose values match one of the receipt's coupons. ParseMessageStirng fills that entry's text
 * with used and not-used coupon codes and the receipt barcode, reading the coupon list from the
 * receipt environment under OnlineCuponHelper.KeyOnlineCuponSystem.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.Discount;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.DrataTor
{
    public class OnlineCuponMessageCenterClient : MessageCenterClient<OnlineCuponMessageCenterClient.MessageParam>, ICashDeskMessageClient
    {
        #region Const & Inner Classes

        /// <summary>
        /// One configuration entry; an empty Values list means the entry reacts to any coupon,
        /// otherwise only to coupons whose CuponValue is listed.
        /// </summary>
        public class MessageParam : MessageParamBase
        {
            private const string ItemSeparator = ",";

            private readonly List<string> _values = new List<string>();
            public List<string> Values
            {
                get { return _values; }
            }

            public override void Parse(string condition)
            {
                if (!String.IsNullOrEmpty(condition))
                {
                    // Pieces are split on commas with empty ones dropped, so "A,,B," yields A and
                    // B; they are appended, so a second Parse on the same object adds to the
                    // earlier values.
                    _values.AddRange(condition.Split(ItemSeparator.ToCharArray(), StringSplitOptions.RemoveEmptyEntries));
                }
            }
        }

        /// <summary>
        /// Searched in message text with a leading brace, as "{UsedCupon" and "{NotUsedCupon",
        /// optionally followed by a bracketed separator.
        /// </summary>
        private const string UsedCuponTag = "UsedCupon";
        private const string NotUsedCuponTag = "NotUsedCupon";

        #endregion

        #region ICashDeskMessageClient Members

        public string ClientName
        {
            get { return CultureStrings.GALSARENOnlineCuponFoundName; }
        }

        public override Guid ClientId
        {
            // The same GUID is built on every call, so the client id stays fixed.
            get { return new Guid("{58E01AD2-A20B-44b0-A6F6-904FD57DBFE4}"); }
        }

        ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
        {
            get { return base.ParametersLoader; }
            set { base.ParametersLoader = value; }
        }

        /// <summary>
        /// The keys are the input subsystems this client accepts; InitSubsystem rejects any other
        /// name.
        /// </summary>
        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                Dictionary<string, string> info = new Dictionary<string, string>
                                                      {
                                                          {"PaymentWindow", CultureStrings.GALSARENOnlineCuponFoundBottomComment},
                                                          {"ReceiptPrint", CultureStrings.GALSARENOnlineCuponFoundBottomComment},
                                                          {"ReceiptSecondaryPrint", CultureStrings.GALSARENOnlineCuponFoundSecondaryPrintBottomComment}
                                                      };
                return info;
            }
        }

        protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, CashDeskMessageClientParam[] parameters)
        {
            // Cleared first so a rejected subsystem or an empty parameter set leaves no entries
            // from an earlier call.
            messages.Clear();
            if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
            {
                return false;
            }

            foreach (CashDeskMessageClientParam clientParam in parameters)
            {
                string additionalCondition = clientParam.Condition;
                MessageParam messageParam = new MessageParam {Text = clientParam.Text};
                // ParseDateTime receives the condition by ref; whatever text it leaves is what
                // Parse reads as the coupon value list.
                messageParam.ParseDateTime(ref additionalCondition);
                messageParam.Parse(additionalCondition);
                messages.Add(messageParam);
            }
            // Reports success only when at least one entry was loaded.
            return messages.Count > 0;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Comparison received promotion parameters with parameters from subsystem.
        /// Adds a message for the first matching configuration entry.
        /// </summary>
        private void ParseOnlineCuponValue(Receipt receipt, IEnumerable<MessageParam> subsystemMessages, List<MessageInfo> messages)
        {
            foreach (MessageParam message in subsystemMessages)
            {
                // Entries that fail the date check, and receipts without coupon data, are skipped;
                // the returns below mean at most one message is added per receipt.
                if (message.CheckDateTime(receipt.DiscountDateTime) && receipt.ReceiptEnvironment.ContainsKey(OnlineCuponHelper.KeyOnlineCuponSystem))
                {
                    object cupons = receipt.ReceiptEnvironment[OnlineCuponHelper.KeyOnlineCuponSystem];
                    if (cupons is List<OnlineCupon>)
                    {
                        List<OnlineCupon> cuponList = cupons as List<OnlineCupon>;
                        // With no configured values and an empty coupon list, the loop below does
                        // nothing and the next entry is tried.
                        if (message.Values.Count == 0 && cuponList.Count > 0)
                        {
                            //Если в конфигурации отсутствует параметр и есть купоны - выводим сообщение 
                            messages.Add(ParseMessageStirng(message.Text, message.Values, receipt));
                            return;
                        }

                        foreach (OnlineCupon cupon in cuponList)
                        {
                            // Matches by ordinary string equality between the coupon's CuponValue
                            // and a configured value.
                            if (message.Values.Contains(cupon.CuponValue))
                            {
                                messages.Add(ParseMessageStirng(message.Text, message.Values, receipt));
                                return;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Synchronized locks on this instance, so events from the two print subsystems are checked
        /// one at a time.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool parseAllReceiptPosition)
        {
            List<MessageInfo> messages = new List<MessageInfo>();
            // Only events in the supplied list that carry a PaymentReceipt entry are handled; the
            // result holds zero or one message.
            if ((new List<CashDeskEvents>(events)).Contains(eventCode) && parameters.Contains(CashDeskEventInfo.PaymentReceipt))
            {
                // A value that is not a Receipt becomes null and produces no message.
                Receipt receipt = parameters[CashDeskEventInfo.PaymentReceipt] as Receipt;
                if (receipt != null)
                {
                    ParseOnlineCuponValue(receipt, subsystemMessages, messages);
                }
            }
            return messages.ToArray();
        }

        private MessageInfo ParseMessageStirng(string message, List<string> values, Receipt receipt)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            string usedTag = UsedCuponTag;
            string notUsedTag = NotUsedCuponTag;
            string usedCuponSeparator = ",";
            string notUsedCuponSeparator = ",";
            string usedCuponsValue = string.Empty;
            string notUsedCuponsValue = string.Empty;

            // Example: for "Used: {UsedCupon(; )}" the brace is at 6, the closing brace at 20, and
            // tagSubstring becomes "(; )".
            int firstIndex = message.IndexOf("{" + UsedCuponTag, StringComparison.Ordinal);
            if (firstIndex >= 0)
            {
                int endIndex = message.IndexOf("}", firstIndex, StringComparison.Ordinal);
                string tagSubstring = message.Substring(firstIndex + UsedCuponTag.Length + 1, endIndex - firstIndex - UsedCuponTag.Length - 1);
                if (tagSubstring.IndexOf("(", StringComparison.Ordinal) >= 0 && tagSubstring.IndexOf(")", StringComparison.Ordinal) > 0)
                {
                    usedTag += tagSubstring;
                    // Continuing the example, "(" is at 0 and ")" at 3, so Substring(1, 2) gives
                    // the separator "; ".
                    tagSubstring = tagSubstring.Substring(tagSubstring.IndexOf("(", StringComparison.Ordinal) + 1, tagSubstring.IndexOf(")", StringComparison.Ordinal) - 1);
                    if (!string.IsNullOrEmpty(tagSubstring))
                    {
                        // The two-character text backslash-r is replaced by "{\r}"; any other
                        // bracket text is used as it stands, and empty brackets keep the comma.
                        usedCuponSeparator = tagSubstring == "\\r" ? "{\\r}" : tagSubstring;
                    }
                }
            }
            firstIndex = message.IndexOf("{" + NotUsedCuponTag, StringComparison.Ordinal);
            if (firstIndex >= 0)
            {
                int endIndex = message.IndexOf("}", firstIndex, StringComparison.Ordinal);
                string tagSubstring = message.Substring(firstIndex + NotUsedCuponTag.Length + 1, endIndex - firstIndex - NotUsedCuponTag.Length - 1);
                if (tagSubstring.IndexOf("(", StringComparison.Ordinal) >= 0 && tagSubstring.IndexOf(")", StringComparison.Ordinal) > 0)
                {
                    notUsedTag += tagSubstring;
                    tagSubstring = tagSubstring.Substring(tagSubstring.IndexOf("(", StringComparison.Ordinal) + 1, tagSubstring.IndexOf(")", StringComparison.Ordinal) - 1);
                    if (!string.IsNullOrEmpty(tagSubstring))
                    {
                        notUsedCuponSeparator = tagSubstring == "\\r" ? "{\\r}" : tagSubstring;
                    }
                }
            }

            // Not guarded by ContainsKey here, because the only caller adds a message only after
            // checking that the key exists.
            object cupons = receipt.ReceiptEnvironment[OnlineCuponHelper.KeyOnlineCuponSystem];
            if (cupons is List<OnlineCupon>)
            {
                List<OnlineCupon> cuponList = cupons as List<OnlineCupon>;
                foreach (OnlineCupon cupon in cuponList)
                {
                    // When the entry lists values, coupons outside that list are left out of both
                    // code lists.
                    if (values.Count > 0 && !values.Contains(cupon.CuponValue))
                    {
                        continue;
                    }

                    // IsUsed decides which list gets the code; for example, used coupons A and B
                    // with separator "; " give "A; B".
                    if (cupon.IsUsed(receipt))
                    {
                        if (!string.IsNullOrEmpty(usedCuponsValue))
                        {
                            usedCuponsValue += usedCuponSeparator;
                        }
                        usedCuponsValue += cupon.CuponCode;
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(notUsedCuponsValue))
                        {
                            notUsedCuponsValue += notUsedCuponSeparator;
                        }
                        notUsedCuponsValue += cupon.CuponCode;
                    }
                }
            }
            // The key is the tag plus any bracket text, such as "UsedCupon(; )", or just
            // "UsedCupon" when there are no brackets; both keys are added even when their values
            // are empty.
            parameters.Add(usedTag, usedCuponsValue);
            parameters.Add(notUsedTag, notUsedCuponsValue);
            // The receipt barcode is supplied for messages that show the receipt number.
            parameters.Add("ReceipNumber", receipt.ReceiptBarcode);
            return ParseMessageString(message, parameters, receipt);
        }

        #endregion

        #region EventHandlers and Timers

        protected override void ReceiptPrintMessageSubsystem_EventRecived(object sender, EventRecivedEventArgs e)
        {
            try
            {
                // Any exception from checking or sending is logged and not rethrown, so the print
                // subsystem raising the event does not see it.
                foreach (MessageInfo message in CheckEvent((ICashDeskMessage)sender, e.EventCode, e.Parameters, ReceiptPrintMessages, ReceiptPrintEvents, true))
                {
                    ReceiptPrintMessageSubsystem.SendMessage(message);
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
                // Same flow as the primary print handler, but uses the secondary print entries and
                // events.
                foreach (MessageInfo message in CheckEvent((ICashDeskMessage)sender, e.EventCode, e.Parameters, ReceiptSecondaryPrintMessages, ReceiptSecondaryPrintEvents, true))
                {
                    ReceiptSecondaryPrintMessageSubsystem.SendMessage(message);
                }
            }
            catch (Exception ex)
            {
                QuaneRen.Globals.Log.Write(ex, this);
            }
        }

        #endregion

        /// <summary>
        /// No events are handled for the bottom line.
        /// </summary>
        protected override CashDeskEvents[] BottomLineEvents
        {
            get { return new CashDeskEvents[0]; }
        }

        protected override CashDeskEvents[] PaymentWindowEvents
        {
            get
            {
                // The payment window reacts only to EqualDiscountCupon.
                return new CashDeskEvents[]
                       {
                           CashDeskEvents.EqualDiscountCupon
                       };
            }
        }
    }
}

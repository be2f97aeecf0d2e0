/*
 * Raises cash-desk messages when the client on the receipt's discount belongs to a configured
 * client group. CheckEvent matches the MessageParams built by InitSubsystem against that client's
 * group and the receipt's discount time. ParseMessageStirng fills the Client and ReceipNumber tags
 * and also resolves "{Form:id;item,item}" placeholders. CreateFormItems finds the placeholders,
 * and CreateTagAndValueForForm loads the client's form property values through the receipt's data
 * holder. The loaded values are cached in the receipt's ReceiptTmpEnvironment, and that cache is
 * discarded when the discount client changes.
 */
namespace QuaneRen.MP2003.CashDesk.DrataTor
{
    using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
    using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
    using Client = QuaneRen.MP2003.Entities.Client;
    using QuaneRen.MP2003.Globals.CashDesk.MessageService;
    using QuaneRen.MP2003.Globals.CashDesk;
    using static QuaneRen.MP2003.Globals.SyncConst;
    using DataProviders;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Runtime.CompilerServices;
    using System.Text.RegularExpressions;

    public class ClientGroupFoundMessageCenterClient :
        MessageCenterClient<ClientGroupFoundMessageCenterClient.MessageParam>,
        ICashDeskMessageClient
    {

        private const string clientNameTag = "Client";

        /// <summary>
        /// One configured message bound to a single client group code, which is compared with the
        /// client's ClientGroupId.
        /// </summary>
        public class MessageParam : MessageParamBase
        {
            private int clntGrpCode;
            public override void Parse(string condition)
            {
                this.clntGrpCode = int.Parse(condition);
            }
            public int ClntGrpCode
            {
                get
                {
                    return clntGrpCode;
                }
            }
        }

        public string ClientName
        {
            get
            {
                string name = CultureStrings.GALSARENClientGroupFoundName;
                return name;
            }
        }

        public override Guid ClientId
        {
            get
            {
                return new Guid("{DDCD0086-CFE4-48b3-A907-31441FA5904C}");
            }
        }

        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                Dictionary<string, string> toReturn = new Dictionary<string, string>();
                toReturn.Add("BottomLine", CultureStrings.GALSARENClientGroupFoundBottomComment);
                toReturn.Add("PaymentWindow", CultureStrings.GALSARENClientGroupFoundBottomComment);
                toReturn.Add("ReceiptPrint", CultureStrings.GALSARENClientGroupFoundBottomComment);
                toReturn.Add("ReceiptSecondaryPrint", CultureStrings.GALSARENClientGroupFoundSecondaryPrintBottomComment);
                return toReturn;
            }
        }

        /// <summary>
        /// Unknown subsystem names yield false. Each numeric comma-separated code becomes its own
        /// MessageParam with a fresh copy of the full condition for ParseDateTime, and non-numeric
        /// codes are skipped.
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
                foreach (string s in parameter.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int code;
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

        private MessageInfo ParseMessageStirng(string message, Client client, Receipt receipt)
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            dictionary.Add(clientNameTag, client.ClientName);
            if (receipt != null)
            {
                dictionary.Add("ReceipNumber", receipt.ReceiptBarcode);
            }
            // A failure while resolving form placeholders is swallowed. The message is still built
            // with the Client and ReceipNumber tags, plus any form tags added before the failure.
            try
            {
                Dictionary<string, string> dic = CreateTagAndValueForForm(message, client, receipt);
                foreach (KeyValuePair<string, string> pair in dic)
                {
                    dictionary.Add(pair.Key, pair.Value);
                }
            }
            catch (Exception)
            {
            }

            return base.ParseMessageString(message, dictionary, receipt);
        }

        /// <summary>
        /// Maps each placeholder's inner text to its value. The client id comes from the receipt's
        /// discount, which is the same object CheckEvent passes as the client argument.
        /// </summary>
        private Dictionary<string, string> CreateTagAndValueForForm(string message, Client client, Receipt receipt)
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            List<FormItem> formItems = CreateFormItems(message);
            int clientId = receipt.ReceiptDiscount.Client.ClientId;
            Guid tmpDictGuid = new Guid("{4283813E-CEA3-4925-B970-759D72E765C4}");
            Guid receiptTmpId = new Guid("{1ECE5085-B7E8-43e4-B72C-6D69A075F34C}");

            // The per-receipt cache belongs to one client. If no id is stored yet, or a different
            // one is, the id is replaced and the cache emptied, so a previous discount client's
            // values are not reused.
            if (!receipt.ReceiptTmpEnvironment.ContainsKey(receiptTmpId) || (int)receipt.ReceiptTmpEnvironment[receiptTmpId] != clientId)
            {
                receipt.ReceiptTmpEnvironment[receiptTmpId] = clientId;
                receipt.ReceiptTmpEnvironment[tmpDictGuid] = new Dictionary<int, Dictionary<int, string>>();
            }

            foreach (FormItem formItem in formItems)
            {
                string tmpEquivalentString = null;
                // The cache maps form id to form item id to value. If the key is missing, an empty
                // cache is added and the value is queried.
                if (receipt.ReceiptTmpEnvironment.ContainsKey(tmpDictGuid))
                {
                    Dictionary<int, Dictionary<int, string>> dictionary = receipt.ReceiptTmpEnvironment[tmpDictGuid] as Dictionary<int, Dictionary<int, string>>;
                    if (dictionary != null && dictionary.ContainsKey(formItem.FormId) && dictionary[formItem.FormId].ContainsKey(formItem.FormItemId))
                    {
                        tmpEquivalentString = dictionary[formItem.FormId][formItem.FormItemId];
                    }
                }
                else
                {
                    receipt.ReceiptTmpEnvironment.Add(tmpDictGuid, new Dictionary<int, Dictionary<int, string>>());
                }

                // Null means the value is not cached. An empty string counts as a cached result,
                // so an item with no stored value is not queried again for the same receipt and
                // client.
                if (tmpEquivalentString == null)
                {
                    // Each column is compared with a parameter named QueryParam.ParamsPref plus
                    // the same constant. The three QueryParams below supply the client, form and
                    // form item ids for those names.
                    string paramsTag = string.Format("{1}={0}{1} and {2}={0}{2} and {3}={0}{3}", QueryParam.ParamsPref, ClntFormProperty.ClntID, ClntFormProperty.ClntFormID, ClntFormProperty.ClntFormItemID);
                    QueryParamCollection param = new QueryParamCollection();
                    param.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntID, ClntFormProperty.ClntID, receipt.ReceiptDiscount.Client.ClientId));
                    param.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntFormID, ClntFormProperty.ClntFormID, formItem.FormId));
                    param.Add(new QueryParam(ClntFormProperty.TableName, ClntFormProperty.ClntFormItemID, ClntFormProperty.ClntFormItemID, formItem.FormItemId));
                    DataSet ds = new DataSet();
                    DataTable table = new DataTable(ClntFormProperty.TableName);
                    table.Columns.Add(ClntFormProperty.ClntPropertyVal, typeof(string));
                    ds.Tables.Add(table);
                    receipt.DomainCommon.DataHolder.LoadData(ClntFormProperty.TableName, paramsTag, param, ds, true, true);
                    // Only the first row is used; a DBNull value and a missing row both become an
                    // empty string.
                    if (ds.Tables[ClntFormProperty.TableName].Rows.Count > 0)
                    {
                        object val = ds.Tables[ClntFormProperty.TableName].Rows[0][ClntFormProperty.ClntPropertyVal];
                        tmpEquivalentString = val is System.DBNull ? string.Empty : (string)val;
                    }
                    else
                    {
                        tmpEquivalentString = string.Empty;
                    }
                    Dictionary<int, Dictionary<int, string>> receiptDictionary = receipt.ReceiptTmpEnvironment[tmpDictGuid] as Dictionary<int, Dictionary<int, string>>;
                    if (receiptDictionary == null)
                    {
                        receiptDictionary = new Dictionary<int, Dictionary<int, string>>();
                        receipt.ReceiptTmpEnvironment[tmpDictGuid] = receiptDictionary;
                    }
                    if (!receiptDictionary.ContainsKey(formItem.FormId))
                        receiptDictionary[formItem.FormId] = new Dictionary<int, string>();
                    receiptDictionary[formItem.FormId][formItem.FormItemId] = tmpEquivalentString ?? string.Empty;
                    formItem.Value = tmpEquivalentString ?? string.Empty;
                    // Several item ids in one placeholder share a tag, so their values are joined
                    // with "; ". For example, "{Form:3;5,7}" with values "a" and "b" gives
                    // "Form:3;5,7" mapped to "a; b".
                    if (dict.ContainsKey(formItem.StringValue))
                    {
                        dict[formItem.StringValue] += "; " + formItem.Value;
                    }
                    else
                    {
                        dict.Add(formItem.StringValue, formItem.Value);
                    }
                }
                else
                {
                    if (dict.ContainsKey(formItem.StringValue))   //тэг уже есть - добавляем значения
                    {
                        dict[formItem.StringValue] += "; " + tmpEquivalentString;
                    }
                    else
                    {
                        dict.Add(formItem.StringValue, tmpEquivalentString);
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Returns one FormItem per item id of each well-formed placeholder; malformed placeholders
        /// produce nothing.
        /// </summary>
        private List<FormItem> CreateFormItems(string message)
        {
            List<FormItem> res = new List<FormItem>();
            Regex r = new Regex("^{Form:\\d+;.+}$", RegexOptions.IgnoreCase);
            string tmp = "";
            bool writing = false;

            for (int i = 0; i < message.Length; i++)//находим всё что содержится в {}
            {
                // A second '{' before a '}' restarts the buffer, so "{a{Form:1;2}" captures only
                // "{Form:1;2}".
                if (message[i] == '{')
                {
                    if (writing)
                    {
                        tmp = "";
                    }
                    else
                        writing = true;
                }
                if (writing)
                {
                    tmp += message[i].ToString();
                }
                if (message[i] == '}' & writing)
                {
                    writing = false;
                    // Accepted text starts with "{Form:" in any letter case, followed by digits,
                    // exactly one ';' and a closing '}'.
                    if (r.IsMatch(tmp) && tmp.Split(new char[] { ';' }).Length - 1 == 1)
                        try
                        {
                            int formId = int.Parse(tmp.Substring(tmp.IndexOf(':') + 1, tmp.IndexOf(';') - (tmp.IndexOf(':') + 1)));
                            List<int> formItemIds = new List<int>();
                            // The item ids are the comma-separated text between ';' and '}'.
                            // Because nothing is added until all ids parse, a FormatException on
                            // any id discards the whole placeholder.
                            foreach (string s in tmp.Substring(tmp.IndexOf(';') + 1, tmp.IndexOf('}') - (tmp.IndexOf(';') + 1)).Split(new char[] { ',' }))
                            {
                                formItemIds.Add(int.Parse(s));
                            }
                            foreach (int formItemId in formItemIds)
                            {
                                // StringValue is the placeholder without its braces, such as
                                // "Form:3;5,7", and serves as the tag name for each of its item
                                // ids.
                                res.Add(new FormItem() { StringValue = tmp.Substring(1, tmp.IndexOf('}') - 1), FormId = formId, FormItemId = formItemId });
                            }
                        }
                        catch (FormatException)
                        {
                        }
                    tmp = "";
                }
            }
            return res;
        }

        protected override CashDeskEvents[] BottomLineEvents
        {
            get { return new CashDeskEvents[] { CashDeskEvents.DiscountSalesReceipt }; }
        }

        /// <summary>
        /// The payment window reacts both to the discount being applied and to the receipt after
        /// its totals are recalculated.
        /// </summary>
        protected override CashDeskEvents[] PaymentWindowEvents
        {
            get { return new CashDeskEvents[] { CashDeskEvents.DiscountSalesReceipt, CashDeskEvents.ReceiptAfterRecalcTotals }; }
        }

        /// <summary>
        /// Synchronized locks on this instance. No messages are produced when
        /// receiptMustBeInPaymentMode is set and the receipt is not in payment mode, or when there
        /// is no discount client. Each param whose window holds at the discount time and whose code
        /// equals the client's group adds one message.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool receiptMustBeInPaymentMode)
        {
            List<MessageInfo> toReturn = new List<MessageInfo>();

            List<CashDeskEvents> receiptPrintEvents = new List<CashDeskEvents>(events);
            if (receiptPrintEvents.Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt))
            {
                Receipt receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
                if (receipt != null)
                {
                    if (!receiptMustBeInPaymentMode || receipt.IsPaymentMode)
                    {
                        if (receipt.ReceiptDiscount != null && receipt.ReceiptDiscount.Client != null)
                        {
                            foreach (MessageParam param in subsystemMessages)
                            {
                                if (param.CheckDateTime(receipt.DiscountDateTime) && receipt.ReceiptDiscount.Client.ClientGroupId == param.ClntGrpCode)
                                {
                                    toReturn.Add(ParseMessageStirng(param.Text, receipt.ReceiptDiscount.Client, receipt));
                                }
                            }
                        }
                    }
                }
            }
            return toReturn.ToArray();
        }

        #region ICashDeskMessageClient Members

        ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
        {
            get { return base.ParametersLoader; }
            set { base.ParametersLoader = value; }
        }

        #endregion

        /// <summary>
        /// Value is assigned only when the value is queried rather than read from the cache; the
        /// returned map carries the values either way.
        /// </summary>
        private class FormItem
        {
            public string StringValue
            {
                get;
                set;
            }
            public int FormId
            {
                get;
                set;
            }
            public int FormItemId
            {
                get;
                set;
            }

            public string Value
            {
                get;
                set;
            }
        }
    }
}

/*
 * Shows cash-desk messages when the customer on a receipt's discount has stored form answers that
 * meet configured conditions. InitSubsystem turns each configured parameter into a MessageParam,
 * and its Parse splits the condition into ClntFormMsg items. On the listed events, CheckEvent
 * reads the customer's answer for each item. It takes the answer from a per-receipt cache in
 * ReceiptTmpEnvironment, or else loads it through the data holder, and CompareDataValue tests it.
 * A message is produced only when all of its items match, and the client name and receipt barcode
 * are passed on through ParseMessageStirng. The cache is dropped whenever the receipt's discount
 * client changes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Runtime.CompilerServices;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using Client = QuaneRen.MP2003.Entities.Client;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Globals.CashDesk.MessageService;

namespace QuaneRen.MP2003.CashDesk.DrataTor{
    /// <summary>
    /// Identified by a fixed ClientId and serving only the four input subsystems listed in
    /// InputSubsystemsInfo.
    /// </summary>
    public class ClientFormPropertyMessageCenterClient : MessageCenterClient<ClientFormPropertyMessageCenterClient.MessageParam>, ICashDeskMessageClient
    {
        /// <summary>
        /// One configured message: its Text, the date/time window handled by the base class, and
        /// the form conditions that must all hold for it to show.
        /// </summary>
        public class MessageParam : MessageParamBase
        {
            /// <summary>
            /// Parse appends here without clearing, and InitSubsystem builds a fresh instance per
            /// parameter, so the list holds the items of a single condition.
            /// </summary>
            private readonly List<ClntFormMsg> _clntFormItems = new List<ClntFormMsg>();

            /// <summary>
            /// Expects ';'-separated items, each in the form
            /// A(FormId,FormItemId,Value[,Type[,StartInterval[,EndInterval]]]). For example
            /// "A(5,1,100,N,-10,20)" gives form 5, item 1, value 100, numeric type and offsets
            /// -10..20, while "A(12,3,Yes)" gives a plain text comparison with empty Type and
            /// intervals.
            /// </summary>
            public override void Parse(string condition)
            {                
                 var formItems =condition.Split(new []{";"}, StringSplitOptions.RemoveEmptyEntries);

                foreach (var formItem in formItems)
                {
                    var start = formItem.IndexOf("A(", 0, StringComparison.Ordinal);
                    // The search for ')' starts at the beginning of the item, not at start.
                    var end = formItem.IndexOf(")", 0, StringComparison.Ordinal);
                    // Items without "A(" are skipped, and end > 2 rejects an item that begins with
                    // "A()", which would have no content.
                    if (start >= 0 && end > 2)
                    {
                        // For "A(5,1,100)" start is 0 and end is 9, so Substring(2, 7) yields
                        // "5,1,100".
                        var clntForm = formItem.Substring(start + 2, end - start - 2);
                        // StringSplitOptions.None keeps empty fields, so "5,1,,N" still has an
                        // empty Value at index 2 and Type at index 3.
                        var clntFormItems = clntForm.Split(new[] {","}, StringSplitOptions.None);
                        // Items with fewer than three fields are dropped without notice. With
                        // three or more fields, the first two must be integers, otherwise
                        // int.Parse throws out of Parse.
                        if (clntFormItems.Length>2)
                        {
                            // Missing optional fields become string.Empty rather than null,
                            // because CompareDataValue calls Trim on them.
                            _clntFormItems.Add(new ClntFormMsg()
                                                      {
                                                          FormId = int.Parse(clntFormItems[0]),
                                                          FormItemId = int.Parse(clntFormItems[1]),
                                                          Value = clntFormItems[2],
                                                          Type = clntFormItems.Length>3? clntFormItems[3] : string.Empty,
                                                          StartInterval = clntFormItems.Length>4? clntFormItems[4] : string.Empty,
                                                          EndInterval = clntFormItems.Length> 5 ? clntFormItems[5]: string.Empty,
                                                      });
                        }
                    }
                }
            }

            public List<ClntFormMsg> ClntFormItems
            {
                get { return _clntFormItems; }
            }
        }

        /// <summary>
        /// Placeholder key under which the customer's name is handed to ParseMessageString.
        /// </summary>
        private const string ClientNameTag = "Client";

        public string ClientName
        {
            get { return CultureStrings.GALSARENClientFormPropertyName; }
        }

        public override Guid ClientId
        {
            // A new Guid object is built on each read, always with the same value.
            get { return new Guid("{04360DC0-9F71-4CDC-9B0C-90F1DAA635F0}"); }
        }

        public override Dictionary<string, string> InputSubsystemsInfo
        {
            get
            {
                // The keys are the input subsystems this client serves, and InitSubsystem refuses
                // any other key. A new dictionary is built on each read, so changes made by a
                // caller do not persist.
                var result = new Dictionary<string, string>
                                 {
                                    {"BottomLine", CultureStrings.GALSARENClientFormPropertyBottomComment},
                                    {"PaymentWindow", CultureStrings.GALSARENClientFormPropertyBottomComment},
                                    {"ReceiptPrint", CultureStrings.GALSARENClientFormPropertyBottomComment},
                                    {"ReceiptSecondaryPrint", CultureStrings.GALSARENClientFormPropertySecondaryPrintBottomComment},
                                 };
                return result;
            }
        }

        /// <summary>
        /// Explicit interface implementation that forwards to the base property, so both views read
        /// and write one loader.
        /// </summary>
        ICashDeskMessageClientParamLoader ICashDeskMessageClient.ParametersLoader
        {
            get { return base.ParametersLoader; }
            set { base.ParametersLoader = value; }
        }

        /// <summary>
        /// Rebuilds messages from scratch for inputSubsystem and reports whether any were created.
        /// An unknown subsystem or an empty parameters array returns false with messages left
        /// empty.
        /// </summary>
        protected override bool InitSubsystem(string inputSubsystem, List<MessageParam> messages, CashDeskMessageClientParam[] parameters)
        {
            messages.Clear();
            if (!InputSubsystemsInfo.ContainsKey(inputSubsystem))
            {
                return false;
            }

            foreach (var param in parameters)
            {
                var condition = param.Condition;
                var msgPatam = new MessageParam { Text = param.Text };
                // ParseDateTime takes condition by ref, so Parse works on whatever ParseDateTime
                // leaves in it. The two calls must stay in this order.
                msgPatam.ParseDateTime(ref condition);
                msgPatam.Parse(condition);
                // A message is added even when Parse found no items. CheckEvent counts zero
                // matches against zero items and so shows such a message for any discount client
                // inside its date window.
                messages.Add(msgPatam);
            }

            return messages.Count > 0;
        }

        private MessageInfo ParseMessageStirng(string message, Client client, Receipt receipt)
        {
            // The customer's name is always supplied, so client must not be null.
            var parameters = new Dictionary<string, string>
                             {
                                 {ClientNameTag, client.ClientName}
                             };
            // The receipt number is added only when a receipt is given, under exactly this key
            // spelling.
            if (receipt != null)
            {
                parameters.Add("ReceipNumber", receipt.ReceiptBarcode);
            }

            return ParseMessageString(message, parameters, receipt);
        }
        #region Properies
        protected override CashDeskEvents[] BottomLineEvents
        {
            get { return new[] { CashDeskEvents.Payment_EvAfterRecalc }; }
        }

        protected override CashDeskEvents[] PaymentWindowEvents
        {
            // The payment window is checked on one event more than the bottom line.
            get { return new[] { CashDeskEvents.Payment_EvAfterRecalc, CashDeskEvents.Payment_EvAfterInvalidatePaidInWin}; }
        }
        #endregion

        /// <summary>
        /// Synchronized locks this instance for the whole call, so two calls on this client run one
        /// after the other.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        protected override MessageInfo[] CheckEvent(ICashDeskMessage msgSubsystem, CashDeskEvents eventCode, System.Collections.Hashtable parameters, IEnumerable<MessageParam> subsystemMessages, IEnumerable<CashDeskEvents> events, bool receiptMustBeInPaymentMode)
        {
            var result = new List<MessageInfo>();
            // If the event is not in events or no receipt is supplied, an empty array is returned.
            if (new List<CashDeskEvents>(events).Contains(eventCode) && parameters.Contains(CashDeskEventInfo.Receipt))
            {
                var receipt = parameters[CashDeskEventInfo.Receipt] as Receipt;
                if (receipt != null)
                {
                    // When receiptMustBeInPaymentMode is false, the payment mode is not checked.
                    if (!receiptMustBeInPaymentMode || receipt.IsPaymentMode)
                    {
                        // Without a discount client there is no customer to look answers up for,
                        // so nothing is produced.
                        if (receipt.ReceiptDiscount?.Client != null)
                        {
                            foreach (var subsystemMessage in subsystemMessages)
                            {
                                // The base window is tested against the discount's time, not the
                                // current time.
                                if (subsystemMessage.CheckDateTime(receipt.DiscountDateTime))
                                {
                                    var clientId = receipt.ReceiptDiscount.Client.ClientId;
                                    // Fixed slots in the receipt's temporary environment. One
                                    // records which client the cache belongs to, and the other
                                    // holds a FormId -> FormItemId -> answer dictionary.
                                    var tmpEnvironmentClntFormsKey = new Guid("{4283813E-CEA3-4925-B970-759D72E765C4}");
                                    var clientIdTmpEnvKey = new Guid("{1ECE5085-B7E8-43e4-B72C-6D69A075F34C}");

                                    // Resets the cache on first use or when the discount client
                                    // changed, so answers loaded for one client are not reused for
                                    // another. The slot is unboxed as int.
                                    if (!receipt.ReceiptTmpEnvironment.ContainsKey(clientIdTmpEnvKey) || (int)receipt.ReceiptTmpEnvironment[clientIdTmpEnvKey] != clientId)
                                    {
                                        receipt.ReceiptTmpEnvironment[clientIdTmpEnvKey] = clientId;
                                        receipt.ReceiptTmpEnvironment[tmpEnvironmentClntFormsKey] = new Dictionary<int, Dictionary<int, string>>();
                                    }

                                    // переменная для количества поянятых данных
                                    var clntFormCount = 0;
                                    foreach (var clntFormItem in subsystemMessage.ClntFormItems)
                                    {
                                        
                                        // null means the answer is not cached yet. A cached empty
                                        // string counts as found, so a missing answer is loaded
                                        // only once per client on this receipt.
                                        string value = null;
                                        if (receipt.ReceiptTmpEnvironment.ContainsKey(tmpEnvironmentClntFormsKey))
                                        {
                                            var tmpDic = receipt.ReceiptTmpEnvironment[tmpEnvironmentClntFormsKey] as Dictionary<int, Dictionary<int, string>>;
                                            if (tmpDic != null && tmpDic.ContainsKey(clntFormItem.FormId) && tmpDic[clntFormItem.FormId].ContainsKey(clntFormItem.FormItemId))
                                            {
                                                value = tmpDic[clntFormItem.FormId][clntFormItem.FormItemId];
                                            }
                                        }
                                        else
                                        {
                                            // Reached only when the cache slot is absent here. The
                                            // empty dictionary added now is filled below after the
                                            // load.
                                            receipt.ReceiptTmpEnvironment.Add(tmpEnvironmentClntFormsKey, new Dictionary<int, Dictionary<int, string>>());
                                        }

                                        if (value == null)
                                        {
                                            // Format argument 0 is the query parameter prefix, so
                                            // each of the three columns is compared with a
                                            // parameter named by that prefix plus the column name.
                                            // The collection below supplies client, form and form
                                            // item values for them.
                                            var filter = String.Format("{1}={0}{1} and {2}={0}{2} and {3}={0}{3}", 
                                                QueryParam.ParamsPref, SyncConst.ClntFormProperty.ClntID,
                                                SyncConst.ClntFormProperty.ClntFormID, SyncConst.ClntFormProperty.ClntFormItemID);
                                            var queryParamCollection = new QueryParamCollection
                                                                       {
                                                                           new QueryParam(SyncConst.ClntFormProperty.TableName, 
                                                                                          SyncConst.ClntFormProperty.ClntID,
                                                                                          SyncConst.ClntFormProperty.ClntID, 
                                                                                          receipt.ReceiptDiscount.Client.ClientId),
                                                                           new QueryParam(SyncConst.ClntFormProperty.TableName, 
                                                                                          SyncConst.ClntFormProperty.ClntFormID,
                                                                                          SyncConst.ClntFormProperty.ClntFormID, 
                                                                                          clntFormItem.FormId),
                                                                           new QueryParam(SyncConst.ClntFormProperty.TableName, 
                                                                                          SyncConst.ClntFormProperty.ClntFormItemID,
                                                                                          SyncConst.ClntFormProperty.ClntFormItemID, 
                                                                                          clntFormItem.FormItemId)
                                                                       };
                                            // The target table is created by name with only the
                                            // answer column, typed String, and the result is read
                                            // back from it under the same name.
                                            var dataSet = new DataSet();
                                            var dataTable = new DataTable(SyncConst.ClntFormProperty.TableName);
                                            dataTable.Columns.Add(SyncConst.ClntFormProperty.ClntPropertyVal, typeof(String));
                                            dataSet.Tables.Add(dataTable);
                                            receipt.DomainCommon.DataHolder.LoadData(SyncConst.ClntFormProperty.TableName,
                                                                                     filter, queryParamCollection, dataSet,
                                                                                     true, true);

                                            // Only the first row is used. No row and a DBNull
                                            // value both give an empty answer, which is then
                                            // cached like any other.
                                            if (dataSet.Tables[SyncConst.ClntFormProperty.TableName].Rows.Count > 0)
                                            {
                                                var tmpValue = dataSet.Tables[SyncConst.ClntFormProperty.TableName].Rows[0][SyncConst.ClntFormProperty.ClntPropertyVal];
                                                value = tmpValue is DBNull ? string.Empty : (string) tmpValue;
                                            }
                                            else
                                            {
                                                value = string.Empty;
                                            }

                                            // If the slot holds anything other than the expected
                                            // dictionary, 'as' gives null and the slot is
                                            // replaced.
                                            var tmpFormItemDictionary =
                                                receipt.ReceiptTmpEnvironment[tmpEnvironmentClntFormsKey] as
                                                Dictionary<int, Dictionary<int, string>>;
                                            if (tmpFormItemDictionary == null)
                                            {
                                                tmpFormItemDictionary = new Dictionary<int, Dictionary<int, string>>();
                                                receipt.ReceiptTmpEnvironment[tmpEnvironmentClntFormsKey] = tmpFormItemDictionary;
                                            }

                                            if (!tmpFormItemDictionary.ContainsKey(clntFormItem.FormId))
                                            {
                                                tmpFormItemDictionary[clntFormItem.FormId] = new Dictionary<int, string>();
                                            }

                                            // value is already non-null here, so the stored answer
                                            // equals what CompareDataValue receives.
                                            tmpFormItemDictionary[clntFormItem.FormId][clntFormItem.FormItemId] = value ?? string.Empty;
                                        }

                                        if (CompareDataValue(clntFormItem, value))
                                        {
                                            clntFormCount++;
                                        }
                                    }

                                    // Every item must match. With three items and two matches,
                                    // clntFormCount is 2 and the message is not added.
                                    if (clntFormCount == subsystemMessage.ClntFormItems.Count)
                                    {
                                        result.Add(ParseMessageStirng(subsystemMessage.Text, receipt.ReceiptDiscount.Client, receipt));                                        
                                    }
                                }
                            }
                        }
                       }
                }
            }
            // Several messages can match one event, and all of them are returned together.
            return result.ToArray();
        }

        /// <summary>
        /// Needs non-null Type, Value and intervals, which Parse guarantees, and a non-null value,
        /// which CheckEvent always passes.
        /// </summary>
        private bool CompareDataValue(ClntFormMsg dataObject, string value)
        {
            // With no type, the text is compared case-insensitively after trimming, so " yes "
            // matches "YES".
            if (string.IsNullOrEmpty(dataObject.Type.Trim()))
            {
                return dataObject.Value.ToUpper().Trim() == value.ToUpper().Trim();
            }

            // Type is matched case-sensitively after trimming. Anything other than N or D, such as
            // "n", falls to default and does not match.
            switch (dataObject.Type.Trim())
            {
                case "N":
                    try
                    {
                        // Intervals are offsets from Value, not absolute bounds. With Value 100,
                        // start -10 and end 20, answers from 90 to 120 inclusive match, so 95
                        // matches and 125 does not. With only end 20, any answer up to 120
                        // matches, and with only start -10, any answer from 90 up matches.
                        int? intervalStart = !string.IsNullOrEmpty(dataObject.StartInterval.Trim()) ? int.Parse(dataObject.StartInterval.Trim()) : (int?) null;
                        int? intervalEnd = !string.IsNullOrEmpty(dataObject.EndInterval.Trim()) ? int.Parse(dataObject.EndInterval.Trim()) : (int?) null;
                        var value1 = int.Parse(dataObject.Value.Trim());
                        var value2 = int.Parse(value.Trim());
                        if (!intervalStart.HasValue && !intervalEnd.HasValue)
                        {
                            return value1 == value2;
                        }
                        if (intervalStart.HasValue && intervalEnd.HasValue)
                        {
                            return value1 + intervalStart.Value <= value2 && value1 + intervalEnd.Value >= value2;
                        }
                        if (!intervalStart.HasValue)
                        {
                            return value1 + intervalEnd.Value >= value2;
                        }
                        return value1 + intervalStart.Value <= value2;
                    }
                    catch (Exception)
                    {
                        // Any parse failure, including an empty stored answer, counts as a
                        // non-match rather than an error.
                        return false;
                    }                    
                  
                case "D":
                    const string dateTimeFormat = "yyyyMMddHHmm";

                    // An empty Value anchors the check at today's midnight. Formatting Now.Date
                    // and parsing it back keeps exactly that day at 00:00.
                    var formDate = (!string.IsNullOrEmpty(dataObject.Value.Trim()))
                        ? DateTime.ParseExact(dataObject.Value.Trim(), dateTimeFormat, CultureInfo.InvariantCulture)
                            : DateTime.ParseExact(DateTime.Now.Date.ToString(dateTimeFormat), dateTimeFormat, CultureInfo.InvariantCulture);
                    DateTime? intevalStartDate = null;
                    DateTime? intevalEndDate = null;
                    // A customer with no stored answer cannot match a date condition.
                    if (string.IsNullOrEmpty(value.Trim()))
                    {
                        return false;
                    }
                    // An 8-character date-only answer gets "0000" appended, which makes it
                    // midnight. Any other length must already fit the 12-digit format, otherwise
                    // ParseExact throws. This case has no catch, so the exception leaves
                    // CheckEvent.
                    var valueDate = DateTime.ParseExact(value.Trim().Length == 8? value.Trim() + "0000" : value.Trim(), dateTimeFormat,
                                                        CultureInfo.InvariantCulture);

                    // An interval made only of '-' counts as absent. Otherwise every '-' is
                    // removed, a leading '-' negates all parts, and the 12 digits are read as
                    // yyyyMMddHHmm offsets. So "-000001000000" moves one month back and
                    // "000000070000" moves seven days forward; a shorter string makes Substring
                    // throw.
                    if (!string.IsNullOrEmpty(dataObject.StartInterval.Replace("-", string.Empty).Trim()))
                    {
                        var sign = (dataObject.StartInterval.Trim()[0] == '-');
                        var startIneterval = dataObject.StartInterval.Replace("-", string.Empty).Trim();
                        var startIneteval = new[]
                                            {
                                                int.Parse(startIneterval.Substring(0, 4) )*((sign)?-1:1) , //year
                                                int.Parse(startIneterval.Substring(4, 2) )* ((sign) ?- 1:1),
                                                int.Parse(startIneterval.Substring(6, 2) )*((sign) ?- 1:1),
                                                int.Parse(startIneterval.Substring(8, 2) )*((sign) ?- 1:1),
                                                int.Parse(startIneterval.Substring(10, 2) )*((sign) ?- 1:1)
                                            };
                        // Offsets are applied in year, month, day, hour, minute order. AddMonths
                        // clamps to the last day of the month, so this order can affect the
                        // result.
                        intevalStartDate = formDate.AddYears(startIneteval[0]).AddMonths(startIneteval[1]).AddDays(startIneteval[2]).
                            AddHours(startIneteval[3]).AddMinutes(startIneteval[4]);

                    }

                    if (!string.IsNullOrEmpty(dataObject.EndInterval.Replace("-", string.Empty).Trim()))
                    {
                        // The end bound is built the same way as the start bound, also relative to
                        // formDate.
                        var sign = (dataObject.EndInterval.Trim()[0] == '-');
                        var endInterval = dataObject.EndInterval.Replace("-", string.Empty).Trim();
                        var endIneteval = new[]
                                          {
                                              int.Parse(endInterval.Substring(0, 4) )*((sign)? - 1 :1) , //year
                                              int.Parse(endInterval.Substring(4, 2) )*((sign)? - 1 :1) ,
                                              int.Parse(endInterval.Substring(6, 2) )*((sign)? - 1 :1) ,
                                              int.Parse(endInterval.Substring(8, 2) )*((sign)? - 1 :1) ,
                                              int.Parse(endInterval.Substring(10, 2) )*((sign)? - 1 :1) ,
                                          };
                        intevalEndDate = formDate.AddYears(endIneteval[0]).AddMonths(endIneteval[1]).AddDays(endIneteval[2]).
                              AddHours(endIneteval[3]).AddMinutes(endIneteval[4]);
                    }


                        // With no bounds, only the calendar day counts and both times are ignored.
                        if (!intevalStartDate.HasValue && !intevalEndDate.HasValue)
                        {
                            return formDate.Date == valueDate.Date;
                        }

                        if (intevalStartDate.HasValue && intevalEndDate.HasValue)
                        {
                            // Both bounds are inclusive and compare full date and time.
                            return intevalStartDate.Value <= valueDate && intevalEndDate.Value >= valueDate;
                        }

                        if (!intevalStartDate.HasValue)
                        {
                            // With only an end bound, any answer up to it matches, however early.
                            return intevalEndDate.Value >= valueDate;
                        }
                        // With only a start bound, any answer from it onward matches.
                        return intevalStartDate.Value <= valueDate;
                default:
                    // Unknown types never match, so a message using one is never shown.
                    return false;
            }
        }

        #region Public Classes
        /// <summary>
        /// One parsed A(...) condition. Parse sets every string field to a non-null value.
        /// </summary>
        public class ClntFormMsg
        {
            public int FormId { get; set; }
            public int FormItemId { get; set; }
            public string Value { get; set; }
            public string Type { get; set; }
            public string StartInterval { get; set; }
            public string EndInterval { get; set; }
        }
        #endregion
    }
}

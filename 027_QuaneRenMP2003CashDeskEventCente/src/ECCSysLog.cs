/*
 * Turns cash-desk events into colon-separated text records and writes each one, tagged with its
 * numeric event code, to a database event log. OnEvent first picks the cash profile that governs
 * the event: the one carried by a receipt in the parameters, otherwise the shared instance. It
 * returns early when that profile has IgnoreSarea set or does not select the event code. Otherwise
 * it builds the record in a fixed order: receipt, receipt item, device, cashier, client, card and
 * account fields, then fields chosen by the event code, then a free Data string. WriteData
 * attaches cash desk, Sarea and cashier identifiers, taken from the receipt when there is one, and
 * hands the text to Log.Write. Any exception raised along the way is logged rather than passed
 * back to the caller.
 */
using System;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using System.Collections;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.CashDesk.EventCenterClients.SysLog
{
    /// <summary>
    /// Event-center client that writes one system log record per accepted event. It has no fields
    /// besides the separator constant, so each event is handled on its own, with nothing carried
    /// over from earlier calls.
    /// </summary>
    public class ECCSysLog : IEventCenterClient
    {
        /// <summary>
        /// Character placed between fields of a record. Most blocks append it through this
        /// constant, but the bank-terminal status and external-application branches write a literal
        /// colon. Changing this value alone would leave those positions as colons.
        /// </summary>
        private const string paramSeparator = ":";

        /// <summary>
        /// Name reported through IEventCenterClient. It is a fixed literal and never depends on the
        /// profile or on any event.
        /// </summary>
        public string ClientName
        {
            get { return "Системный лог"; }
        }

        /// <summary>
        /// Handles one event. parameters maps CashDeskEventInfo keys to objects whose type depends
        /// on the key, and for some keys also on the event code. Each block tests for its key with
        /// Contains and then casts the value. A value of the wrong type makes the cast throw, the
        /// catch logs the exception, and no record is written for that event. A null parameters
        /// table fails at the first Contains call and ends the same way.
        /// </summary>
        public void OnEvent(CashDeskEvents eventCode, Hashtable parameters)
        {
            try
            {
                // receipt stays null unless the parameters carry one. Later steps branch on that
                // null to choose where identifiers come from.
                Receipt receipt = null;
                // The shared profile instance is the default. It is used for filtering whenever
                // the event carries no receipt.
                CashProfile cashProfile = CashProfile.GetUniqueInstance();

                // When a receipt is present, its CurrentCashProfile replaces the shared instance.
                // The ignore flag and the event filter below are then read from the receipt's
                // profile, and WriteData later takes its identifiers from the same receipt.
                if (parameters.Contains(CashDeskEventInfo.Receipt))
                {
                    receipt = (Receipt)parameters[CashDeskEventInfo.Receipt];
                    cashProfile = receipt.CurrentCashProfile;
                }

                // This check comes before the per-event filter. A profile with the flag set
                // therefore writes nothing for any event code, and no record text is built.
                if (cashProfile.IgnoreSarea) // IgnoreSarea = true означает, что этой кассе запись в sys_log_data запрещена
                    return;

                // The numeric event code is checked against the chosen profile through
                // EvenNeedLog. Returning here skips all of the string building below, so
                // unselected events cost only the lookups made so far.
                if (!EvenNeedLog(eventCode, cashProfile))
                    return;

                // data collects the record from left to right. Each field in the common blocks
                // below is followed by a separator, so when any common field is present the common
                // part ends with a trailing separator before the event-specific fields begin.
                string data = "";

                if (receipt != null)
                {
                    // The receipt's system number comes first, then its slot. Both are written
                    // only when the parameters held a receipt.
                    data += receipt.SystemNumber + paramSeparator;
                    // The slot is written one-based. For example, a receipt with SystemNumber 1200
                    // in slot 0 starts the record with "1200:1:".
                    data += (receipt.ReceiptSlot + 1) + paramSeparator;
                }

                #region Параметры Артикулов
                // Seven item fields are written in this order: article code, price level, pack,
                // price, amount, total cost and the quantity type. Price and TotalCost use Money's
                // "S" format. The quantity type is written as its integer enum value rather than
                // its name, so readers must map the number back to the enum.
                if (parameters.Contains(CashDeskEventInfo.ReceiptItem))
                {
                    Receipt.ReceiptItem article = (Receipt.ReceiptItem)parameters[CashDeskEventInfo.ReceiptItem];
                    data += article.ArticleCode + paramSeparator;
                    data += article.PriceLevelId + paramSeparator;
                    data += article.PackId + paramSeparator;
                    data += article.Price.ToString("S") + paramSeparator;
                    data += article.Count.Amount + paramSeparator;
                    data += article.TotalCost.ToString("S") + paramSeparator;
                    // The enum value is cast to int before concatenation, so the record holds
                    // digits rather than the member name.
                    data += ((int)article.Count.Type) + paramSeparator;
                }
                #endregion

                #region Параметры Устройств
                // Only the device type's integer value is written. Continuing the receipt example,
                // a device whose type value is 4 makes the record "1200:1:4:".
                if (parameters.Contains(CashDeskEventInfo.Device))
                {
                    CashProfile.Device device = (CashProfile.Device)parameters[CashDeskEventInfo.Device];
                    data += ((int)device.DeviceType) + paramSeparator;
                }
                #endregion

                #region Параметры Кассира
                // The Cashier value may be either of two classes whose id and name members have
                // different names, and the is tests pick the matching class. A null value, or a
                // value of any other type, matches neither test, so nothing is appended and no
                // exception arises.
                if (parameters.Contains(CashDeskEventInfo.Cashier))
                {
                    if (parameters[CashDeskEventInfo.Cashier] is QuaneRen.MP2003.Entities.Cashier)
                    {
                        QuaneRen.MP2003.Entities.Cashier cashier = (QuaneRen.MP2003.Entities.Cashier)parameters[CashDeskEventInfo.Cashier];
                        data += cashier.Id + paramSeparator;
                        data += cashier.Name + paramSeparator;
                    }
                    else if (parameters[CashDeskEventInfo.Cashier] is QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Cashier)
                    {
                        // The domain Cashier exposes CashierId and CashierName. They are written
                        // in the same id-then-name order as the entity class, so both forms give
                        // the same two record positions.
                        CashDeskSys.Domain.Cashier cashier = (CashDeskSys.Domain.Cashier)parameters[CashDeskEventInfo.Cashier];
                        data += cashier.CashierId + paramSeparator;
                        data += cashier.CashierName + paramSeparator;
                    }
                }
                #endregion

                #region Параметры Клиента
                // Client, Card and Account are tested for null explicitly, so a key that is
                // present with a null value adds nothing. A non-null value of another type still
                // throws at the cast.
                if (parameters.Contains(CashDeskEventInfo.Client) && parameters[CashDeskEventInfo.Client] != null)
                {
                    QuaneRen.MP2003.Entities.Client client = (QuaneRen.MP2003.Entities.Client)parameters[CashDeskEventInfo.Client];
                    // Client id, then client name.
                    data += client.ClientID + paramSeparator;
                    data += client.ClientName + paramSeparator;
                }
                #endregion

                #region Параметры Карты
                if (parameters.Contains(CashDeskEventInfo.Card) && parameters[CashDeskEventInfo.Card] != null)
                {
                    QuaneRen.MP2003.Entities.DCard card = (QuaneRen.MP2003.Entities.DCard)parameters[CashDeskEventInfo.Card];
                    // Card id, then card code.
                    data += card.CardID + paramSeparator;
                    data += card.CardCode + paramSeparator;
                }
                #endregion

                #region Параметры Лицевого счета
                if (parameters.Contains(CashDeskEventInfo.Account) && parameters[CashDeskEventInfo.Account] != null)
                {
                    QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.Account];
                    // Three fields are written: the account id, the account's own client id, and
                    // its balance in Money "S" format.
                    data += account.AccountID + paramSeparator;
                    data += account.ClientID + paramSeparator;
                    data += account.AccountSum.ToString("S") + paramSeparator;
                }
                #endregion

                #region Параметры кода события
                // Event-specific fields follow. Unlike the common blocks, most groups put
                // separators only between their own fields and add no trailing one. Event codes
                // without a case here add nothing at this stage; their record still holds the
                // common part and any Data string.
                switch (eventCode)
                {

                    #region Дополнительные параметры

                    #region LoginResult
                    // ResultCode is cast to string, so any other value type throws and the event
                    // is not written.
                    case CashDeskEvents.LoginResult:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ResultCode))
                                data += (string)parameters[CashDeskEventInfo.ResultCode];
                            break;
                        }
                    #endregion
                    
                    #region WaresAdding
                    // WareCount must also be a string here. Its text is appended as is.
                    case CashDeskEvents.WaresAdding:
                        {
                            if (parameters.Contains(CashDeskEventInfo.WareCount))
                                data += (string)parameters[CashDeskEventInfo.WareCount];
                            break;
                        }
                    #endregion
                    
                    #region WaresAdded
                    // The value is the domain Article, whose price level and pack id come from its
                    // Pack object. Six fields are written, with no total cost. The last field is
                    // the numeric quantity type, with no separator after it.
                    case CashDeskEvents.WaresAdded:
                        {
                            if (parameters.Contains(CashDeskEventInfo.Article))
                            {
                                CashDeskSys.Domain.Article article = (CashDeskSys.Domain.Article)parameters[CashDeskEventInfo.Article];
                                data += article.ArticleCode + paramSeparator;
                                data += article.Pack.PriceLevelId + paramSeparator;
                                data += article.Pack.PackId + paramSeparator;
                                data += article.Price.ToString("S") + paramSeparator;
                                data += article.Count.Amount + paramSeparator;
                                data += ((int)article.Count.Type);
                            }
                            break;
                        }
                    #endregion

                    #region ChangeOpened, ReceiptStarting, ReceiptDelete
                    // The receipt number and one-based slot are written again here without a
                    // trailing separator. For example, SystemNumber 1200 in slot 0 gives "1200:1".
                    case CashDeskEvents.ChangeOpened:
                    case CashDeskEvents.ReceiptStarting:
                    case CashDeskEvents.ReceiptDelete:
                        {
                            if (parameters.Contains(CashDeskEventInfo.Receipt))
                            {
                                Receipt r = (Receipt)parameters[CashDeskEventInfo.Receipt];
                                data += r.SystemNumber + paramSeparator;
                                data += (r.ReceiptSlot + 1);
                            }
                            break;
                        }
                    #endregion

                    #region PayingStarting, BeforePayingTrying, AfterPaymentRow
                    // Three payment fields are written: the payment type as an integer, the sum in
                    // "S" format, then 1 when the action is Income and 0 for any other action. For
                    // example, a type value of 2 with an Income action gives "2:" followed by the
                    // sum, ":" and "1".
                    case CashDeskEvents.PayingStarting:
                    case CashDeskEvents.BeforePayingTrying:
                    case CashDeskEvents.AfterPaymentRow:
                        {
                            if (parameters.Contains(CashDeskEventInfo.PaymentRow))
                            {
                                PaymentData payment = (PaymentData)parameters[CashDeskEventInfo.PaymentRow];
                                data += ((int)payment.PaymentType) + paramSeparator;
                                data += payment.Summa.ToString("S") + paramSeparator;
                                // Only Income maps to 1. Every other PaymentAction value, whatever
                                // it is, collapses to 0.
                                data += ((payment.PaymentAction == PaymentAction.Income) ? 1 : 0);
                            }
                            break;
                        }
                    #endregion

                    #region PayingDeviceCheck, PayingDevicePaying, PayingDeviceFail
                    // Only the integer value of the payment type is written, with no separators.
                    case CashDeskEvents.PayingDeviceCheck:
                    case CashDeskEvents.PayingDevicePaying:
                    case CashDeskEvents.PayingDeviceFail:
                        {
                            if (parameters.Contains(CashDeskEventInfo.PaymentType))
                            {
                                CashDeskPaymentType paymentType = (CashDeskPaymentType)parameters[CashDeskEventInfo.PaymentType];
                                data += (int)paymentType;
                            }
                            break;
                        }
                    #endregion

                    #region PayingSuccessDialogAnswering, PayingDialogAsking, PayingDialogAnswering
                    // Only the integer value of the question action is written.
                    case CashDeskEvents.PayingSuccessDialogAnswering:
                    case CashDeskEvents.PayingDialogAsking:
                    case CashDeskEvents.PayingDialogAnswering:
                        {
                            if (parameters.Contains(CashDeskEventInfo.PaymentQuestionAction))
                            {
                                PaymentQuestionAction paymentAction = (PaymentQuestionAction)parameters[CashDeskEventInfo.PaymentQuestionAction];
                                data += (int)paymentAction;
                            }
                            break;
                        }
                    #endregion

                    #region PayingWithdraw, AfterPayingWithdrawRow, PayingWithdrawSuccess
                    // These withdraw events write the same three fields as the paying cases: type,
                    // sum and the Income flag as 1 or 0.
                    case CashDeskEvents.PayingWithdraw:
                    case CashDeskEvents.AfterPayingWithdrawRow:
                    case CashDeskEvents.PayingWithdrawSuccess:
                        {
                            if (parameters.Contains(CashDeskEventInfo.PaymentRow))
                            {
                                PaymentData payment = (PaymentData)parameters[CashDeskEventInfo.PaymentRow];
                                data += ((int)payment.PaymentType) + paramSeparator;
                                data += payment.Summa.ToString("S") + paramSeparator;
                                data += ((payment.PaymentAction == PaymentAction.Income) ? 1 : 0);
                            }
                            break;
                        }
                    #endregion

                    #region PressingWindow, PressedWindow
                    // SelectedCount holds a Quantity, written as its amount and then its integer
                    // type. An amount of 3 with type value 0 gives "3:0".
                    case CashDeskEvents.PressingWindow:
                    case CashDeskEvents.PressedWindow:
                    case CashDeskEvents.PressedWindowAfterOfflineMode:
                        {
                            if (parameters.Contains(CashDeskEventInfo.SelectedCount))
                            {
                                Quantity count = (Quantity)parameters[CashDeskEventInfo.SelectedCount];
                                data += count.Amount + paramSeparator;
                                data += (int)count.Type;
                            }
                            break;
                        }
                    #endregion

                    #region PressingSelectedCount, PressedSelectedCount

                    // The selected-count events write the same quantity pair as the window events.
                    case CashDeskEvents.PressingSelectedCount:
                    case CashDeskEvents.PressedSelectedCount:
                    case CashDeskEvents.PressedSelectedCountAfterOfflineMode:
                        {
                            if (parameters.Contains(CashDeskEventInfo.SelectedCount))
                            {
                                Quantity count = (Quantity)parameters[CashDeskEventInfo.SelectedCount];
                                data += count.Amount + paramSeparator;
                                data += (int)count.Type;
                            }
                            break;
                        }
                    #endregion

                    #region CashAdding
                    // Four positional slots are written: maximum limit, money, rate and rate
                    // group. Three separators are written whether or not each value is present, so
                    // an event with none of them yields ":::" and readers can find each slot by
                    // its position. The limit and the group must be boxed ints and the rate a
                    // boxed decimal; any other type throws.
                    case CashDeskEvents.CashAdding:
                    case CashDeskEvents.CashAdded:
                    case CashDeskEvents.CashAddingDialogAnswering:
                        {
                            if (parameters.Contains(CashDeskEventInfo.CashAddingMaxLimit))
                            {
                                data += (int)parameters[CashDeskEventInfo.CashAddingMaxLimit];
                            }

                            data += paramSeparator;

                            if (parameters.Contains(CashDeskEventInfo.Money))
                            {
                                Money money = (Money)parameters[CashDeskEventInfo.Money];
                                data += money.ToString("S");
                            }

                            data += paramSeparator;

                            if (parameters.Contains(CashDeskEventInfo.CashAddingRate))
                            {
                                // "0.##" keeps at most two decimals and drops trailing zeros: 1.5
                                // gives "1.5", 3 gives "3" and 1.256 gives "1.26". The decimal
                                // mark follows the current culture, because no culture is passed.
                                decimal rate = (decimal)parameters[CashDeskEventInfo.CashAddingRate];
                                data += rate.ToString("0.##");
                            }

                            data += paramSeparator;

                            if (parameters.Contains(CashDeskEventInfo.CashAddingRateGroup))
                            {
                                int rateNum = (int)parameters[CashDeskEventInfo.CashAddingRateGroup];
                                // The "0" format on an int writes its plain digits, with no group
                                // separators.
                                data += rateNum.ToString("0");
                            }
                            break;
                        }
                    #endregion

                    #region DiscInPrinting, DiscInSelling, DiscInDialoging
                    // Only the integer value of the report type is written.
                    case CashDeskEvents.DiscInPrinting:
                    case CashDeskEvents.DiscInSelling:
                    case CashDeskEvents.DiscInDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ReportType))
                            {
                                CashDeskSys.Domain.ReportType reportType = (CashDeskSys.Domain.ReportType)parameters[CashDeskEventInfo.ReportType];
                                data += (int)reportType;
                            }
                            break;
                        }
                    #endregion

                    #region XReportingPrinting, XReportingDialog, XReportingFinished
                    // These report events also write only the integer report type.
                    case CashDeskEvents.XReportingPrinting:
                    case CashDeskEvents.XReportingDialog:
                    case CashDeskEvents.XReportingFinished:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ReportType))
                            {
                                CashDeskSys.Domain.ReportType reportType = (CashDeskSys.Domain.ReportType)parameters[CashDeskEventInfo.ReportType];
                                data += (int)reportType;
                            }
                            break;
                        }
                    #endregion

                    #region OfflineSaleSelling, OfflineSaleSelled, OfflineSaleDialoging
                    // The offline item is written as article code, pack, price, selected amount,
                    // total cost and integer selected type. One separator always follows, then the
                    // SelectedCount pair. With only the quantity present, the result starts with
                    // the separator, for example ":3:0".
                    case CashDeskEvents.OfflineSaleSelling:
                    case CashDeskEvents.OfflineSaleSelled:
                    case CashDeskEvents.OfflineSaleDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.OfflineReceiptItem))
                            {
                                Receipt.OfflineReceiptItem offlineReceiptItem = (Receipt.OfflineReceiptItem)parameters[CashDeskEventInfo.OfflineReceiptItem];
                                data += offlineReceiptItem.ArticleCode + paramSeparator;
                                data += offlineReceiptItem.PackId + paramSeparator;
                                data += offlineReceiptItem.Price.ToString("S") + paramSeparator;
                                data += offlineReceiptItem.SelectedCount.Amount + paramSeparator;
                                data += offlineReceiptItem.TotalCost.ToString("S") + paramSeparator;
                                data += ((int)offlineReceiptItem.SelectedCount.Type);
                            }
                            data += paramSeparator;
                            if (parameters.Contains(CashDeskEventInfo.SelectedCount))
                            {
                                Quantity count = (Quantity)parameters[CashDeskEventInfo.SelectedCount];
                                data += count.Amount + paramSeparator;
                                data += (int)count.Type;
                            }
                            break;
                        }
                    #endregion

                    #region OfflineSaleReceiptCreating, OfflineSaleReceiptCreated, OfflineSaleReceiptCreateDialoging
                    // For these events ReceiptNumber holds a boxed int. Elsewhere the same key
                    // holds a string or a whole Receipt, so the cast must match the event code or
                    // it throws.
                    case CashDeskEvents.OfflineSaleReceiptCreating:
                    case CashDeskEvents.OfflineSaleReceiptCreated:
                    case CashDeskEvents.OfflineSaleReceiptCreateDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                            {
                                int receiptNumber = (int)parameters[CashDeskEventInfo.ReceiptNumber];
                                data += receiptNumber;
                            }
                            break;
                        }
                    #endregion

                    #region OfflineWorkringClient
                    // ClientInfo is the domain Client. Its card code is written, then the client
                    // name.
                    case CashDeskEvents.OfflineWorkringClient:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ClientInfo))
                            {
                                CashDeskSys.Domain.Client client = (CashDeskSys.Domain.Client)parameters[CashDeskEventInfo.ClientInfo];
                                data += client.CardCode + paramSeparator;
                                data += client.ClientName;
                            }
                            break;
                        }
                    #endregion

                    #region Applications
                    // The TCP application events write the string ResultCode in the same way as
                    // LoginResult.
                    case CashDeskEvents.ApplTCP_ClientCommand:
                    case CashDeskEvents.ApplTCP_UnknownCommand:
                    case CashDeskEvents.ApplTCP_CommandExecute:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ResultCode))
                                data += (string)parameters[CashDeskEventInfo.ResultCode];
                            break;
                        }
                    #endregion
                    #region VATDistrib
                    // Each tax table is a Hashtable keyed by TaxGrp with PrinterTaxGrp values. It
                    // is written as comma-separated "group=rate" pairs; for example, groups 1 and
                    // 2 with rates 20 and 10 give "1=20,2=10". Hashtable enumeration order is not
                    // defined, so the order of the pairs may vary between runs. One separator
                    // always sits between the printer table and the fiscal table.
                    case CashDeskEvents.VATDistributionGet:
                    case CashDeskEvents.VATDistributionGot:
                    case CashDeskEvents.VATDistributionSet:
                        {
                            if (parameters.Contains(CashDeskEventInfo.TaxGroups))
                            {
                                string res = "";
                                Hashtable htRes = (Hashtable)parameters[CashDeskEventInfo.TaxGroups];
                                // The foreach casts each key to TaxGrp, so a key of any other type
                                // throws. The group is written as its integer value.
                                foreach (QuaneRen.Devices.Printers.TaxGrp grp in htRes.Keys)
                                {
                                    QuaneRen.Devices.Printers.PrinterTaxGrp taxGrp = (QuaneRen.Devices.Printers.PrinterTaxGrp)htRes[grp];
                                    // res is empty only before the first pair, so a comma goes
                                    // before every pair except the first.
                                    if (res.Length != 0)
                                        res += ",";
                                    res += String.Format("{0}={1}", (int)grp, taxGrp.Rate.Amount);
                                }
                                data += res;
                            }
                            // This separator is written even when TaxGroups is absent. The fiscal
                            // table therefore always sits after the first colon of this group.
                            data += paramSeparator;
                            if (parameters.Contains(CashDeskEventInfo.FiscalTaxGroups))
                            {
                                string res = "";
                                Hashtable htRes = (Hashtable)parameters[CashDeskEventInfo.FiscalTaxGroups];
                                foreach (QuaneRen.Devices.Printers.TaxGrp grp in htRes.Keys)
                                {
                                    QuaneRen.Devices.Printers.PrinterTaxGrp taxGrp = (QuaneRen.Devices.Printers.PrinterTaxGrp)htRes[grp];
                                    if (res.Length != 0)
                                        res += ",";
                                    res += String.Format("{0}={1}", (int)grp, taxGrp.Rate.Amount);
                                }
                                data += res;
                            }
                            break;
                        }
                    #endregion
                    #region ActiveOpeningChanged, ActiveOpeningChanging, ActiveOpeningRefresh
                    // The start and end dates are written as 14 digits each: year, month, day,
                    // 24-hour hour, minute and second. One separator joins them and is written
                    // even when both dates are missing.
                    case CashDeskEvents.ActiveOpeningChanged:
                    case CashDeskEvents.ActiveOpeningChanging:
                    case CashDeskEvents.ActiveOpeningRefresh:
                        {
                            if (parameters.Contains(CashDeskEventInfo.StartDate))
                            {
                                DateTime date = (DateTime)parameters[CashDeskEventInfo.StartDate];
                                data += date.ToString("yyyyMMddHHmmss");
                            }

                            data += paramSeparator;

                            if (parameters.Contains(CashDeskEventInfo.EndDate))
                            {
                                DateTime date = (DateTime)parameters[CashDeskEventInfo.EndDate];
                                data += date.ToString("yyyyMMddHHmmss");
                            }
                            break;
                        }
                    #endregion
                    #region FreeDiscountSignIn, FreeDiscountChecked, FreeDiscountPassed
                    // DiscRegister holds a DiscValues object, and only its DiscId is written. The
                    // next five groups treat their event codes the same way.
                    case CashDeskEvents.FreeDiscountSignIn:
                    case CashDeskEvents.FreeDiscountChecked:
                    case CashDeskEvents.FreeDiscountPassed:
                        {
                            if (parameters.Contains(CashDeskEventInfo.DiscRegister))
                            {
                                DiscValues discValue = (DiscValues)parameters[CashDeskEventInfo.DiscRegister];
                                data += discValue.DiscId;
                            }
                            break;
                        }
                    #endregion
                    #region FreeDiscountSelected, FreeDiscountSelling, FreeDiscountSelled
                    // Free-discount selection events write the DiscId alone.
                    case CashDeskEvents.FreeDiscountSelected:
                    case CashDeskEvents.FreeDiscountSelling:
                    case CashDeskEvents.FreeDiscountSelled:
                        {
                            if (parameters.Contains(CashDeskEventInfo.DiscRegister))
                            {
                                DiscValues discValue = (DiscValues)parameters[CashDeskEventInfo.DiscRegister];
                                data += discValue.DiscId;
                            }
                            break;
                        }
                    #endregion
                    #region AdditionSaleSelected, AdditionSaleSelling, AdditionSaleSelled
                    // Addition-sale events write the DiscId alone.
                    case CashDeskEvents.AdditionSaleSelected:
                    case CashDeskEvents.AdditionSaleSelling:
                    case CashDeskEvents.AdditionSaleSelled:
                        {
                            if (parameters.Contains(CashDeskEventInfo.DiscRegister))
                            {
                                DiscValues discValue = (DiscValues)parameters[CashDeskEventInfo.DiscRegister];
                                data += discValue.DiscId;
                            }
                            break;
                        }
                    #endregion
                    #region AddDiscountSelected, AddDiscountSelling, AddDiscountSelled
                    // Add-discount events write the DiscId alone.
                    case CashDeskEvents.AddDiscountSelected:
                    case CashDeskEvents.AddDiscountSelling:
                    case CashDeskEvents.AddDiscountSelled:
                        {
                            if (parameters.Contains(CashDeskEventInfo.DiscRegister))
                            {
                                DiscValues discValue = (DiscValues)parameters[CashDeskEventInfo.DiscRegister];
                                data += discValue.DiscId;
                            }
                            break;
                        }
                    #endregion
                    #region BonusSignIn, BonusChecked, BonusPassed
                    // Bonus sign-in and check events write the DiscId alone.
                    case CashDeskEvents.BonusSignIn:
                    case CashDeskEvents.BonusChecked:
                    case CashDeskEvents.BonusPassed:
                        {
                            if (parameters.Contains(CashDeskEventInfo.DiscRegister))
                            {
                                DiscValues discValue = (DiscValues)parameters[CashDeskEventInfo.DiscRegister];
                                data += discValue.DiscId;
                            }
                            break;
                        }
                    #endregion
                    #region BonusSelling, BonusSelected, BonusSelled
                    // Bonus selection and sale events write the DiscId alone.
                    case CashDeskEvents.BonusSelected:
                    case CashDeskEvents.BonusSelling:
                    case CashDeskEvents.BonusSelled:
                        {
                            if (parameters.Contains(CashDeskEventInfo.DiscRegister))
                            {
                                DiscValues discValue = (DiscValues)parameters[CashDeskEventInfo.DiscRegister];
                                data += discValue.DiscId;
                            }
                            break;
                        }
                    #endregion
                    #region Bank Events

                    // BankControl may hold a BankTerminal, and only its bank name is written. A
                    // null value or any other type fails the is test and adds nothing.
                    case CashDeskEvents.BankCard_StartOPG:
                    case CashDeskEvents.BankCard_StartTRNPG:
                    case CashDeskEvents.BankCard_StartRangePG:
                        {
                            if (parameters.Contains(CashDeskEventInfo.BankControl))
                            {
                                if (parameters[CashDeskEventInfo.BankControl] is CashDeskSys.DeviceManager.BankTerminal)
                                {
                                    CashDeskSys.DeviceManager.BankTerminal bank = (CashDeskSys.DeviceManager.BankTerminal)parameters[CashDeskEventInfo.BankControl];
                                    data += bank.BankName;
                                }
                            }
                            break;
                        }
                    // The PR start events follow the same BankTerminal rule as the PG start events
                    // above.
                    case CashDeskEvents.BankCard_StartOPR:
                    case CashDeskEvents.BankCard_StartTRNPR:
                    case CashDeskEvents.BankCard_StartRangePR:
                        {
                            if (parameters.Contains(CashDeskEventInfo.BankControl))
                            {
                                if (parameters[CashDeskEventInfo.BankControl] is CashDeskSys.DeviceManager.BankTerminal)
                                {
                                    CashDeskSys.DeviceManager.BankTerminal bank = (CashDeskSys.DeviceManager.BankTerminal)parameters[CashDeskEventInfo.BankControl];
                                    data += bank.BankName;
                                }
                            }
                            break;
                        }
                    // For FinishPP the same BankControl key holds a string result and is cast
                    // directly. A BankTerminal here would make the cast throw.
                    case CashDeskEvents.BankCard_FinishPP:
                        {
                            if (parameters.Contains(CashDeskEventInfo.BankControl))
                            {
                                string result = (string)parameters[CashDeskEventInfo.BankControl];
                                data += result;
                            }
                            break;
                        }


                    #endregion
                    #region FiscalModuleStatusProcessing
                    case CashDeskEvents.FiscalModuleStatusProcessing_Stopping:
                    case CashDeskEvents.FiscalModuleStatusProcessing_Starting:
                    case CashDeskEvents.FiscalModuleStatusProcessing_Processing:
                        {
                            if (parameters.Contains(CashDeskEventInfo.Receipt))
                            {
                                Receipt r = (Receipt)parameters[CashDeskEventInfo.Receipt];
                                // IsAvans of the receipt is written through its ToString, with no
                                // separator.
                                data += r.IsAvans.ToString();
                            }
                            break;
                        }
                    #endregion
                    #region FRO_Receipt
                    // ReceiptNumber holds a string for these events, and it is appended as is.
                    case CashDeskEvents.FRO_Receipt_Removing:
                    case CashDeskEvents.FRO_Receipt_Adding:
                    case CashDeskEvents.FRO_Receipt_Added:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                            {
                                string fn = (string)parameters[CashDeskEventInfo.ReceiptNumber];
                                data += fn;
                            }
                            break;
                        }
                    #endregion
                    #region FRO_Shift
                    // Shift-opening events also read ReceiptNumber as a string.
                    case CashDeskEvents.FRO_Shift_Opening:
                    case CashDeskEvents.FRO_Shift_Opened:
                    case CashDeskEvents.FRO_Shift_OpenDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                            {
                                string fn = (string)parameters[CashDeskEventInfo.ReceiptNumber];
                                data += fn;
                            }
                            break;
                        }
                    #endregion
                    #region FRO_Shift
                    // Shift-closing events also read ReceiptNumber as a string.
                    case CashDeskEvents.FRO_Shift_Closing:
                    case CashDeskEvents.FRO_Shift_Closed:
                    case CashDeskEvents.FRO_Shift_CloseDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                            {
                                string fn = (string)parameters[CashDeskEventInfo.ReceiptNumber];
                                data += fn;
                            }
                            break;
                        }
                    #endregion
                    #region BankTerm_Starting
                    // The BankName key holds a BankTerminal object, not a string, and its BankName
                    // member is what gets written. Values of other types add nothing.
                    case CashDeskEvents.BankTerm_Starting:
                    case CashDeskEvents.BankTerm_StartingFinished:
                    case CashDeskEvents.BankTerm_StartingDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.BankName))
                            {
                                if (parameters[CashDeskEventInfo.BankName] is CashDeskSys.DeviceManager.BankTerminal)
                                {
                                    CashDeskSys.DeviceManager.BankTerminal bank = (CashDeskSys.DeviceManager.BankTerminal)parameters[CashDeskEventInfo.BankName];
                                    data += bank.BankName;
                                }
                            }
                            break;
                        }
                    #endregion
                    #region BankTerm_Closing
                    // Terminal closing events use the same BankName rule as the starting events.
                    case CashDeskEvents.BankTerm_Closing:
                    case CashDeskEvents.BankTerm_ClosingFinished:
                    case CashDeskEvents.BankTerm_ClosingDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.BankName))
                            {
                                if (parameters[CashDeskEventInfo.BankName] is CashDeskSys.DeviceManager.BankTerminal)
                                {
                                    CashDeskSys.DeviceManager.BankTerminal bank = (CashDeskSys.DeviceManager.BankTerminal)parameters[CashDeskEventInfo.BankName];
                                    data += bank.BankName;
                                }
                            }
                            break;
                        }
                    #endregion
                    #region BankTerm_ChequeClosing
                    // Only the receipt's system number is written here, without the slot.
                    case CashDeskEvents.BankTerm_ChequeClosing:
                    case CashDeskEvents.BankTerm_ChequeClosingFinished:
                    case CashDeskEvents.BankTerm_ChequeClosingDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.Receipt))
                            {
                                Receipt r = (Receipt)parameters[CashDeskEventInfo.Receipt];
                                data += r.SystemNumber;
                            }
                            break;
                        }
                    #endregion
                    #region BankTerm_Statusing
                    // The cash desk number and the total count are boxed ints, with a literal
                    // colon always between them. Desk 3 with count 12 gives "3:12"; with neither
                    // value the result is ":".
                    case CashDeskEvents.BankTerm_Statusing:
                    case CashDeskEvents.BankTerm_StatusingFinished:
                    case CashDeskEvents.BankTerm_StatusingDialoging:
                        {
                            if (parameters.Contains(CashDeskEventInfo.CashDeskNumber))
                            {
                                int cashDeskNumber = (int)parameters[CashDeskEventInfo.CashDeskNumber];
                                data += cashDeskNumber;
                            }
                            data += ":";
                            if (parameters.Contains(CashDeskEventInfo.TotalCount))
                            {
                                int totalCount = (int)parameters[CashDeskEventInfo.TotalCount];
                                data += totalCount;
                            }
                            break;
                        }
                        #endregion
                    #region ExternalApplications
                    // Hall number, colon, place number. These cases have no braces of their own,
                    // and the locals live inside the if blocks. That keeps the repeated names
                    // hall, place and res from clashing, since all switch sections share one
                    // scope.
                    case CashDeskEvents.ExternApplications_ParametersGetting:
                        if (parameters.Contains(CashDeskEventInfo.Hall))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Hall hall = (CashProfile.Hall)parameters[CashDeskEventInfo.Hall];
                            data += hall.HallNumber;
                        }
                        data += ":";
                        if (parameters.Contains(CashDeskEventInfo.Place))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Place place = (CashProfile.Place)parameters[CashDeskEventInfo.Place];
                            data += place.PlaceNumber;
                        }
                        break;
                    // This event writes the same hall-colon-place pair as the getting event.
                    case CashDeskEvents.ExternApplications_ParametersGetted:
                        if (parameters.Contains(CashDeskEventInfo.Hall))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Hall hall = (CashProfile.Hall)parameters[CashDeskEventInfo.Hall];
                            data += hall.HallNumber;
                        }
                        data += ":";
                        if (parameters.Contains(CashDeskEventInfo.Place))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Place place = (CashProfile.Place)parameters[CashDeskEventInfo.Place];
                            data += place.PlaceNumber;
                        }
                        break;
                    // The transferring event writes the hall-colon-place pair as well.
                    case CashDeskEvents.ExternApplications_ParametersTransfering:
                        if (parameters.Contains(CashDeskEventInfo.Hall))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Hall hall = (CashProfile.Hall)parameters[CashDeskEventInfo.Hall];
                            data += hall.HallNumber;
                        }
                        data += ":";
                        if (parameters.Contains(CashDeskEventInfo.Place))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Place place = (CashProfile.Place)parameters[CashDeskEventInfo.Place];
                            data += place.PlaceNumber;
                        }
                        break;
                    // Here ReceiptNumber holds a whole Receipt, and only its SystemNumber is
                    // written.
                    case CashDeskEvents.ExternApplications_ParametersTransfered:
                        if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                        {
                            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt res = (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt)parameters[CashDeskEventInfo.ReceiptNumber];
                            data += res.SystemNumber;
                        }
                        break;
                    // The calculating events also read a Receipt from ReceiptNumber and write its
                    // system number.
                    case CashDeskEvents.ExternApplications_ParametersCalculating:
                    case CashDeskEvents.ExternApplications_ParametersCalculated:
                        if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                        {
                            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt res = (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt)parameters[CashDeskEventInfo.ReceiptNumber];
                            data += res.SystemNumber;
                        }
                        break;
                    // These events write the Receipt's system number in the same way.
                    case CashDeskEvents.ExternApplications_ParametersGeting:
                    case CashDeskEvents.ExternApplications_ParametersGeted:
                        if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                        {
                            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt res = (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt)parameters[CashDeskEventInfo.ReceiptNumber];
                            data += res.SystemNumber;
                        }
                        break;
                    // Counting writes the hall and place numbers with a colon between them.
                    case CashDeskEvents.ExternApplications_ParametersCounting:
                        if (parameters.Contains(CashDeskEventInfo.Hall))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Hall hall = (CashProfile.Hall)parameters[CashDeskEventInfo.Hall];
                            data += hall.HallNumber;
                        }
                        data += ":";
                        if (parameters.Contains(CashDeskEventInfo.Place))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Place place = (CashProfile.Place)parameters[CashDeskEventInfo.Place];
                            data += place.PlaceNumber;
                        }
                        break;
                    // Only the place number is written, with no hall and no separator.
                    case CashDeskEvents.ExternApplications_ParametersCounted:
                        if (parameters.Contains(CashDeskEventInfo.Place))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Place place = (CashProfile.Place)parameters[CashDeskEventInfo.Place];
                            data += place.PlaceNumber;
                        }
                        break;
                    // Opening writes the system number of the Receipt stored under ReceiptNumber.
                    case CashDeskEvents.ExternApplications_ParametersOpen:
                        if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                        {
                            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt res = (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt)parameters[CashDeskEventInfo.ReceiptNumber];
                            data += res.SystemNumber;
                        }
                        break;
                    // Opened writes the same system number.
                    case CashDeskEvents.ExternApplications_ParametersOpened:
                        if (parameters.Contains(CashDeskEventInfo.ReceiptNumber))
                        {
                            QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt res = (QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt)parameters[CashDeskEventInfo.ReceiptNumber];
                            data += res.SystemNumber;
                        }
                        break;
                    // Only the place number is written.
                    case CashDeskEvents.ExternApplications_ParametersRenounsed:
                        if (parameters.Contains(CashDeskEventInfo.Place))
                        {
                            QuaneRen.MP2003.CashDesk.Globals.CashProfile.Place place = (CashProfile.Place)parameters[CashDeskEventInfo.Place];
                            data += place.PlaceNumber;
                        }
                        break;
                        #endregion

                    #region CashMachine
                    // CashMachineNumber is cast straight to int, so a non-int value throws and no
                    // record is written.
                    case CashDeskEvents.CashMachine_Opening:
                        if (parameters.Contains(CashDeskEventInfo.CashMachineNumber))
                        {
                            int cashMachineNumber = (int)parameters[CashDeskEventInfo.CashMachineNumber];
                            data += cashMachineNumber;
                        }
                        break;
                    case CashDeskEvents.CashMachine_Opened:
                        if (parameters.Contains(CashDeskEventInfo.CashMachineNumber))
                        {
                            int cashMachineNumber = (int)parameters[CashDeskEventInfo.CashMachineNumber];
                            data += cashMachineNumber;
                        }
                        break;
                    // Closing alone also tests the value's type. A missing, null or non-int value
                    // simply adds nothing here.
                    case CashDeskEvents.CashMachine_Closing:
                        if (parameters.Contains(CashDeskEventInfo.CashMachineNumber) && parameters[CashDeskEventInfo.CashMachineNumber] is int)
                        {
                            int cashMachineNumber = (int)parameters[CashDeskEventInfo.CashMachineNumber];
                            data += cashMachineNumber;
                        }
                        break;
                    #endregion

                    #region CassetteManagement

                    // The money amount is written in Money "S" format.
                    case CashDeskEvents.CashReceiveDialogAnswering:
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        break;
                    #endregion

                    #region ReceiptCommitOffline

                    // The same six offline item fields as the offline sale events are written,
                    // with no trailing separator.
                    case CashDeskEvents.ReceiptCommitingOffline:
                        if (parameters.Contains(CashDeskEventInfo.OfflineReceiptItem))
                        {
                            Receipt.OfflineReceiptItem ri = (Receipt.OfflineReceiptItem)parameters[CashDeskEventInfo.OfflineReceiptItem];
                            data += ri.ArticleCode;
                            data += paramSeparator;
                            data += ri.PackId;
                            data += paramSeparator;
                            data += ri.Price.ToString("S");
                            data += paramSeparator;
                            data += ri.SelectedCount.Amount;
                            data += paramSeparator;
                            data += ri.TotalCost.ToString("S");
                            data += paramSeparator;
                            data += ((int)ri.SelectedCount.Type);
                        }
                        break;
                    #endregion

                    #region LoginFailed
                    // LoginFailed adds no event fields. Its record holds only the common part and
                    // any Data string.
                    case CashDeskEvents.LoginFailed:
                        break;
                    #endregion

                    // The cleared amount is written in "S" format.
                    case CashDeskEvents.ChangeInfoLastClear:
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        break;

                    // The withdrawn amount is written in "S" format.
                    case CashDeskEvents.WithdrawSuccess:
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        break;

                    // Account id, client id and balance are written. The value is not null-checked
                    // here, so a null account throws at member access and the record is dropped.
                    case CashDeskEvents.CreditRowOpenedOnAccount:
                        if (parameters.Contains(CashDeskEventInfo.Account))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.Account];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        break;

                    // Closing on an account writes the same three account fields.
                    case CashDeskEvents.CreditRowClosedOnAccount:
                        if (parameters.Contains(CashDeskEventInfo.Account))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.Account];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        break;

                    // Three slots are written: the source account (id, client, balance), the
                    // destination account (the same three) and the money. A separator always sits
                    // between slots, so with everything present the group has seven fields, and
                    // with nothing present it is "::".
                    case CashDeskEvents.CreditRowOpenedOnCassete:
                        if (parameters.Contains(CashDeskEventInfo.AccountFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountTo))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountTo];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        break;

                    // Closing on the cassette uses the same source, destination and money layout.
                    case CashDeskEvents.CreditRowClosedOnCassete:
                        if (parameters.Contains(CashDeskEventInfo.AccountFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountTo))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountTo];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        break;

                    // Source, destination and cassette accounts are written, each as id and
                    // balance only, with no client id. The two separators between the slots are
                    // written whether or not each account is present.
                    case CashDeskEvents.CreditRowOpenedBetweenAccount:
                        if (parameters.Contains(CashDeskEventInfo.AccountFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountTo))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountTo];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCassette))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCassette];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        break;

                    // Closing between accounts uses the same three id-and-balance slots.
                    case CashDeskEvents.CreditRowClosedBetweenAccount:
                        if (parameters.Contains(CashDeskEventInfo.AccountFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountTo))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountTo];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCassette))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCassette];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        break;

                    // The money comes first, then the source account (id, client, balance), then
                    // the cassette account (id, balance). Slots are separated unconditionally.
                    case CashDeskEvents.CreditRowToCassete:
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.ClientID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCassette))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCassette];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        break;

                    // ClientForm id, then its name.
                    case CashDeskEvents.CreditDialogShowGetParams:
                        if (parameters.Contains(CashDeskEventInfo.ClientForm))
                        {
                            QuaneRen.MP2003.Entities.ClientForm cform = (QuaneRen.MP2003.Entities.ClientForm)parameters[CashDeskEventInfo.ClientForm];
                            data += cform.ClientFormID;
                            data += paramSeparator;
                            data += cform.ClientFormName;
                        }
                        break;

                    // The dialog answer writes the same ClientForm id and name.
                    case CashDeskEvents.CreditDialogShowAnswering:
                        if (parameters.Contains(CashDeskEventInfo.ClientForm))
                        {
                            QuaneRen.MP2003.Entities.ClientForm cform = (QuaneRen.MP2003.Entities.ClientForm)parameters[CashDeskEventInfo.ClientForm];
                            data += cform.ClientFormID;
                            data += paramSeparator;
                            data += cform.ClientFormName;
                        }
                        break;

                    // The close answer writes the same ClientForm id and name.
                    case CashDeskEvents.CreditDialogCloseAnswering:
                        if (parameters.Contains(CashDeskEventInfo.ClientForm))
                        {
                            QuaneRen.MP2003.Entities.ClientForm cform = (QuaneRen.MP2003.Entities.ClientForm)parameters[CashDeskEventInfo.ClientForm];
                            data += cform.ClientFormID;
                            data += paramSeparator;
                            data += cform.ClientFormName;
                        }
                        break;

                    // The client, credit-to and credit-from accounts are written in that order,
                    // each as id and balance. Separators are written even for missing accounts.
                    case CashDeskEvents.CreditDebtRedemptionCash:
                        if (parameters.Contains(CashDeskEventInfo.AccountClient))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountClient];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCreditTo))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCreditTo];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCreditFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCreditFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        break;

                    // The same three accounts are written, then the money in a fourth slot. This
                    // gives three unconditional separators.
                    case CashDeskEvents.CreditRemoveCredit:
                        if (parameters.Contains(CashDeskEventInfo.AccountClient))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountClient];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCreditTo))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCreditTo];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.AccountCreditFrom))
                        {
                            QuaneRen.MP2003.Entities.Account account = (QuaneRen.MP2003.Entities.Account)parameters[CashDeskEventInfo.AccountCreditFrom];
                            data += account.AccountID;
                            data += paramSeparator;
                            data += account.AccountSum.ToString("S");
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += money.ToString("S");
                        }
                        break;

                    // ArtInfo comes from the processing domain. Its code, name and price are
                    // written in that order.
                    case CashDeskEvents.ReceiptItemSelecting:
                        if (parameters.Contains(CashDeskEventInfo.ArtInfo))
                        {
                            QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain.ArtInfo art = (QuaneRen.MP2003.ProcessingCashDesk.Entities.Domain.ArtInfo)parameters[CashDeskEventInfo.ArtInfo];
                            data += art.ArtCode;
                            data += paramSeparator;
                            data += art.Name;
                            data += paramSeparator;
                            data += art.Price.ToString("S");
                        }
                        break;

                    // Only the document's system number is written.
                    case CashDeskEvents.ChangePrintingStarting:
                        if (parameters.Contains(CashDeskEventInfo.DocumentForPrint))
                        {
                            QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint doc = (QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint)parameters[CashDeskEventInfo.DocumentForPrint];
                            data += doc.SystemNumber;
                        }
                        break;

                    // The started event writes the document's system number as well.
                    case CashDeskEvents.ChangePrintingStarted:
                        if (parameters.Contains(CashDeskEventInfo.DocumentForPrint))
                        {
                            QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint doc = (QuaneRen.MP2003.ProcessingCashDesk.Entities.DocumentPrint.DocumentForPrint)parameters[CashDeskEventInfo.DocumentForPrint];
                            data += doc.SystemNumber;
                        }
                        break;

                    // A Receipt entry and a Client entry each add only a separator here. Between
                    // them go six item fields with no total cost, and after them the ClientInfo
                    // card code and name. With a receipt and an item only, the group is ":"
                    // followed by the six item fields.
                    case CashDeskEvents.ReceiptAvansCommitting:
                    case CashDeskEvents.ReceiptCommitting:
                    case CashDeskEvents.ReceiptCommited:
                        {
                            if (parameters.Contains(CashDeskEventInfo.Receipt))
                            {
                                data += paramSeparator;
                            }
                            if (parameters.Contains(CashDeskEventInfo.ReceiptItem))
                            {
                                Receipt.ReceiptItem article = (Receipt.ReceiptItem)parameters[CashDeskEventInfo.ReceiptItem];
                                data += article.ArticleCode;
                                data += paramSeparator;
                                data += article.PriceLevelId;
                                data += paramSeparator;
                                data += article.PackId;
                                data += paramSeparator;
                                data += article.Price.ToString("S");
                                data += paramSeparator;
                                data += article.Count.Amount;
                                data += paramSeparator;
                                data += (int)article.Count.Type;
                            }
                            if (parameters.Contains(CashDeskEventInfo.Client))
                            {
                                data += paramSeparator;
                            }
                            if (parameters.Contains(CashDeskEventInfo.ClientInfo))
                            {
                                CashDeskSys.Domain.Client clientInfo = (CashDeskSys.Domain.Client)parameters[CashDeskEventInfo.ClientInfo];
                                data += clientInfo.CardCode;
                                data += paramSeparator;
                                data += clientInfo.ClientName;
                            }
                            break;
                        }
                    // The offline item fields are followed by a separator that is always added, so
                    // with no item this group contributes just ":".
                    case CashDeskEvents.ReceiptAvansCreditRowCommitting:
                    case CashDeskEvents.ReceiptCreditRowCommitting:
                    case CashDeskEvents.ReceiptCreditRowCommited:
                        if (parameters.Contains(CashDeskEventInfo.OfflineReceiptItem))
                        {
                            Receipt.OfflineReceiptItem ri = (Receipt.OfflineReceiptItem)parameters[CashDeskEventInfo.OfflineReceiptItem];
                            data += ri.ArticleCode;
                            data += paramSeparator;
                            data += ri.PackId;
                            data += paramSeparator;
                            data += ri.Price.ToString("S");
                            data += paramSeparator;
                            data += ri.SelectedCount.Amount;
                            data += paramSeparator;
                            data += ri.TotalCost.ToString("S");
                            data += paramSeparator;
                            data += ((int)ri.SelectedCount.Type);
                        }
                        data += paramSeparator;
                        break;

                    // The offline item fields come first. The money follows with its own leading
                    // separator only when it is present, so a missing money adds nothing at all.
                    case CashDeskEvents.ReceiptPaymenting:
                    case CashDeskEvents.ReceiptPaymented:
                    case CashDeskEvents.ReceiptBackMoneying:
                        if (parameters.Contains(CashDeskEventInfo.OfflineReceiptItem))
                        {
                            Receipt.OfflineReceiptItem ri = (Receipt.OfflineReceiptItem)parameters[CashDeskEventInfo.OfflineReceiptItem];
                            data += ri.ArticleCode;
                            data += paramSeparator;
                            data += ri.PackId;
                            data += paramSeparator;
                            data += ri.Price.ToString("S");
                            data += paramSeparator;
                            data += ri.SelectedCount.Amount;
                            data += paramSeparator;
                            data += ri.TotalCost.ToString("S");
                            data += paramSeparator;
                            data += ((int)ri.SelectedCount.Type);
                        }
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            Money money = (Money)parameters[CashDeskEventInfo.Money];
                            data += paramSeparator;
                            data += money.ToString("S");
                        }
                        break;

                    // A Money entry adds only a separator here. Then come the six domain Article
                    // fields, one separator written always, and the ClientInfo card code and name.
                    case CashDeskEvents.ParametersCashierInfo:
                    case CashDeskEvents.ParametersClientInfo:
                    case CashDeskEvents.ParametersDiscInfo:
                        if (parameters.Contains(CashDeskEventInfo.Money))
                        {
                            data += paramSeparator;
                        }
                        if (parameters.Contains(CashDeskEventInfo.Article))
                        {
                            CashDeskSys.Domain.Article article = (CashDeskSys.Domain.Article)parameters[CashDeskEventInfo.Article];
                            data += article.ArticleCode;
                            data += paramSeparator;
                            data += article.Pack.PriceLevelId;
                            data += paramSeparator;
                            data += article.Pack.PackId;
                            data += paramSeparator;
                            data += article.Price.ToString("S");
                            data += paramSeparator;
                            data += article.Count.Amount;
                            data += paramSeparator;
                            data += (int)article.Count.Type;
                        }
                        data += paramSeparator;
                        if (parameters.Contains(CashDeskEventInfo.ClientInfo))
                        {
                            CashDeskSys.Domain.Client clientInfo = (CashDeskSys.Domain.Client)parameters[CashDeskEventInfo.ClientInfo];
                            data += clientInfo.CardCode;
                            data += paramSeparator;
                            data += clientInfo.ClientName;
                        }
                        break;
                    #endregion
                }
                #endregion

                #region Id заявки и параметры для события WAREHOUSE (параметры не вписанные выше)
                // The Data string goes last, after a separator only when something precedes it.
                // "1200:1:" with Data "X" gives "1200:1::X", and an empty record with "X" gives
                // "X". A non-string value throws at the cast.
                if (parameters.Contains(CashDeskEventInfo.Data))
                {
                    if (data.Length != 0)
                        data += paramSeparator;
                    data += (string)parameters[CashDeskEventInfo.Data];
                }
                #endregion

                // The numeric event code and the receipt, which may be null, are passed on so that
                // WriteData can choose where its identifiers come from.
                WriteData(data, (int)eventCode, receipt);
            }
            catch (Exception ex)
            {
                // Exceptions from casts, member access or the log write are logged with this
                // client as the source. They are not rethrown, so OnEvent returns normally after a
                // failure.
                Log.Write(ex, this);
            }
        }

        #region WriteData
        /// <summary>
        /// Запись данных в таблицу Sys_Log_Data БД
        /// </summary>
        private void WriteData(string data, int eventCode, Receipt receipt)
        {
            // The shared profile is used only when receipt is null. In that case OnEvent also
            // filtered with the shared profile, so the identifiers and the filter come from the
            // same profile.
            CashProfile profile = CashProfile.GetUniqueInstance();

            MP2003.Globals.MPLogInfo info = new MP2003.Globals.MPLogInfo();
            // Each of the three identifiers comes from the receipt when there is one, otherwise
            // from the profile.
            info.SystemID = receipt != null ? receipt.CurrentCashDeskId : profile.CashDeskId;
            info.SAreaID = receipt != null ? receipt.CurrentSareaId : profile.SareaId;
            // Without a receipt the cashier id is read through profile.Cashier. If that member
            // access throws, the exception reaches OnEvent's catch and nothing is written.
            info.CashierID = receipt != null ? receipt.CurrentCashierId : profile.Cashier.CashierId;
            // The event code is already the enum's integer value, cast by the caller.
            info.EventCode = eventCode;
            info.SysType = MP2003.Globals.SystemType.CashDesk;
            // DBLogData pairs the EventsSystemLog log type with the identifiers, and the log
            // writer receives it with the message.
            DataProviders.DBLogData logInfo = new DataProviders.DBLogData(MP2003.Globals.DBLogType.EventsSystemLog, info);
            // The record text is the message, sent with the TraceEvent message type. The type
            // array names MPLog.MPDatabaseLog as the target writer.
            Log.Write(data, Log.MessageType.TraceEvent, logInfo, new Type[] { typeof(MPLog.MPDatabaseLog) });
        }
        #endregion

        #region EvenNeedLog
        /// <summary>
        /// Проверка события на необходимость записи в журнал
        /// </summary>
        private bool EvenNeedLog(CashDeskEvents eventCode, CashProfile profile)
        {
            // The integer event code is passed to the profile's NeedSysLogEvent, whose answer
            // decides whether the event is written. The profile is the one OnEvent chose, so a
            // receipt's own profile governs events that carry a receipt.
            return profile.NeedSysLogEvent((int)eventCode);
        }
        #endregion
    }
}

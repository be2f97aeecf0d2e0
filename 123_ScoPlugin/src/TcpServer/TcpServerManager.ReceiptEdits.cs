/*
 * Handles the receipt-editing and terminal-service requests of the self-service TCP server. Each
 * handler builds a result marked Successful and checks preconditions against the shared
 * _domainCommon session and the receipt held in _curentReceipt. It then either changes that
 * receipt or throws ScoException with an ErrorType for the caller to report. Most handlers first
 * log in an assistant by barcode and require the Self_Service_Access permission. The discount,
 * item and quantity edits refuse to run once the receipt has any payment. The bank terminal
 * handler works as a menu answered over repeated calls.
 */
namespace ScoPlugin.TcpServer
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using ScoPlugin.Common.BaseTypes.Enums;
    using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
    using ScoPlugin.Common.BaseTypes.Requests.Parameters;
    using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
    using ScoPlugin.Common.BaseTypes.Response.Results;
    using ScoPlugin.Exceptions;
    using ScoPlugin.ReceiptWrapper;

    using QuaneRen.Globals.Units;
    using QuaneRen.MP2003.CashDesk.CashDeskSys;
    using static QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt;
    using static QuaneRen.MP2003.CashDesk.CashDeskSys.DeviceManager;
    using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
    using QuaneRen.MP2003.Globals.CashDesk;
    using ReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;
    using ReceiptItem = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptItem;
    using SelectedItem = ScoPlugin.Common.BaseTypes.Response.BaseTypes.SelectedItem;
    public partial class TcpServerManager
    {
        #region Обработка запросов
        /// <summary>
        /// Applies article-group parameters to the open sale receipt: an age limit that can only
        /// raise the receipt's AgeLimit, and a printing flag. It needs an open work day and sets
        /// the session's cashier instead of logging in an assistant.
        /// </summary>
        private SetArtGroupParamsResult SetArtGroupParams(SetArtGroupParams param)
        {
            SetArtGroupParamsResult result = new SetArtGroupParamsResult();
            result.ResultType = ResultType.Successful;

            // Checked before the receipt, so a closed shift is reported as ShiftClosed even when
            // no receipt exists.
            if (!this._domainCommon.IsOpenWorkDay)
            {
                throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!");
            }

            this._domainCommon.SetCashier(this._domainCommon.SessionInfo.CashierId);
            if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Sale)
            {
                throw new ScoException(ErrorType.NoOpenReceipt, "Нет открытого чека!");
            }

            // If the parameter list or the AgeLimit entry is missing, value stays null and the
            // block is skipped. Convert.ToInt32 throws if the value cannot be converted.
            object? value = param.ArtGroupAddParameters?.Find(p => p.Type == AddParameterType.AgeLimit)?.Value;
            if (value != null)
            {
                int ageLimit = Convert.ToInt32(value);
                if (ageLimit > 0)
                {
                    // The limit is only ever raised: with a receipt limit of 18, a parameter of 16
                    // leaves 18, while 21 replaces it. Zero or negative values never reach this
                    // check.
                    if ((_curentReceipt?.AgeLimit ?? 0) < ageLimit)
                    {
                        _curentReceipt!.AgeLimit = ageLimit;
                    }
                }
            }

            // Reuses value for the second lookup; the age-limit block has finished with it.
            value = param.ArtGroupAddParameters?.Find(p => p.Type == AddParameterType.IsPrintingReceipt)?.Value;

            if (value != null)
            {
                // IsPrintToQrLink is set to the inverse of IsNotPrint and IsNotPrinting follows it.
                // IsNotPrint = true sets IsPrintToQrLink to false and IsNotPrinting to true.
                bool isNotPrinting = Convert.ToBoolean(value);
                this._curentReceipt.IsPrintToQrLink = !isNotPrinting;
                this._curentReceipt.IsNotPrinting = isNotPrinting;
            }

            return result;
        }
        //Отмена скидочной карты из чека
        private CancelDiscountResult CancelDiscount(CancelDiscountParams param)
        {
            // Removes the discount card from the open sale receipt. This happens only after the
            // assistant identified by barcode logs in and has self-service access, and only while
            // no payment exists.
            CancelDiscountResult result = new CancelDiscountResult();
            result.ResultType = ResultType.Successful;


            try
            {
                // Login failures arrive as MPDomainException and are rethrown as AssistantNotFound
                // with the domain message, so the caller sees one error type for any bad barcode.
                this._domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }

            // The permission is checked for whoever Login has just made current, so this must
            // follow the login.
            if (!this._domainCommon.CheckPermission(CashierPermissions.Self_Service_Access))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }

            if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Sale)
            {
                throw new ScoException(ErrorType.NoOpenReceipt, "Нет открытого чека!");
            }


            if (this._curentReceipt.Payments.Length > 0)
            {
                throw new ScoException(ErrorType.Base, "В чеке уже есть оплаты!") { IsUser = false };
            }

            // DeleteDiscountCard reports failure by returning false. The reason is read from
            // GetErrorMessage, and an empty message is sent when that returns null.
            if (!_curentReceipt.DeleteDiscountCard())
            {
                throw new ScoException(ErrorType.Base, this.GetErrorMessage() ?? "");
            }
            return result;
        }
        /// <summary>
        /// Serves a terminal menu over several calls chosen by param.SelectedItem. A null selection
        /// lists terminals, a key below 10 lists that terminal's commands, and a larger key runs
        /// one command.
        /// </summary>
        private OperationBankTerminalResult OperationBankTerminal(OperationBankTerminalParams param)
        {
            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }
            if (!this._domainCommon.CheckPermission(CashierPermissions.Self_Service_Access))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }
            var result = new OperationBankTerminalResult();
            result.ResultType = ResultType.Successful;
            result.Items = new List<SelectedItem>();
            // Each of the five terminal holders adds an entry only when it has a device, so the
            // list can be empty. Entries are keyed by IdDevice, and that key comes back in the
            // next call.
            if (param.SelectedItem == null)
            {
                if (this._domainCommon.BankTerminal?.Device is { })
                {
                    result.Items.Add(new SelectedItem { Key = this._domainCommon.BankTerminal.Device!.IdDevice, Name = this._domainCommon.BankTerminal.Device.DeviceFriendlyName });
                }
                if (this._domainCommon.BonusTerminal?.Device is { })
                {
                    result.Items.Add(new SelectedItem { Key = this._domainCommon.BonusTerminal.Device!.IdDevice, Name = this._domainCommon.BonusTerminal.Device.DeviceFriendlyName });
                }
                if (this._domainCommon.CertificateTerminal?.Device is { })
                {
                    result.Items.Add(new SelectedItem { Key = this._domainCommon.CertificateTerminal.Device!.IdDevice, Name = this._domainCommon.CertificateTerminal.Device.DeviceFriendlyName });
                }
                if (this._domainCommon.CashQrTerminal?.Device is { })
                {
                    result.Items.Add(new SelectedItem { Key = this._domainCommon.CashQrTerminal.Device!.IdDevice, Name = this._domainCommon.CashQrTerminal.Device.DeviceFriendlyName });
                }
                if (this._domainCommon.PhoneQrTerminal?.Device is { })
                {
                    result.Items.Add(new SelectedItem { Key = this._domainCommon.PhoneQrTerminal.Device!.IdDevice, Name = this._domainCommon.PhoneQrTerminal.Device.DeviceFriendlyName });
                }

                result.ResultType = ResultType.List;
            }
            else
            {
                // Keys below 10 are read as a terminal id. Command keys are built as id * 100 +
                // command number, so terminal 3 yields 301, 302 and so on, all 100 or more.
                if (param.SelectedItem.Key < 10)
                {
                    var bankTerminal = this.GetBankTerminal(param.SelectedItem.Key);
                    if (bankTerminal is { })
                    {

                        // A device named Oplati gets its own three commands. Every other device
                        // gets the five common commands, plus command 6 for GTSolutions and
                        // command 7 for BRISARO.
                        if (bankTerminal != null && bankTerminal.Device.DeviceName == "Oplati")
                        {

                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 1, Name = "Получить новый токен" });
                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 2, Name = "Реестр операций" });
                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 3, Name = "Тестирование связи" });
                        }
                        else
                        {

                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 1, Name = "Краткий отчет" });
                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 2, Name = "Реестр операций" });
                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 3, Name = "Тестирование связи" });
                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 4, Name = "Закрытие смены без контроля" });
                            result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 5, Name = "Копия последнего отчета" });
                            if (bankTerminal != null && bankTerminal.Device.DeviceName == "GTSolutions")
                            {
                                result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 6, Name = "Сумма на счете" });
                            }
                            if (bankTerminal != null && bankTerminal.Device.DeviceName == "BRISARO")
                            {
                                result.Items.Add(new SelectedItem { Key = param.SelectedItem.Key * 100 + 7, Name = "Отмена последней неудачной оплаты" });
                            }
                        }
                        result.ResultType = ResultType.List;
                    }
                    else
                    {
                        // A terminal key that GetBankTerminal does not resolve is reported as a
                        // base error rather than as an empty list.
                        throw new ScoException(ErrorType.Base, "Не удается найти выбранный терминал");
                    }
                }
                else
                {
                    // Decodes a command key: 302 / 100 gives terminal 3, and 302 % 100 gives
                    // command 2, the number passed to ExecuteUserCommand.
                    var bankTerminal = this.GetBankTerminal(param.SelectedItem.Key / 100);
                    if (bankTerminal is { })
                    {
                        var key = param.SelectedItem.Key % 100;
                        // The manager taken here is released in the finally block, so it goes back
                        // to the holder even when the command throws or reports an error.
                        MPBankTerminalManager bankTerminalManager = _domainCommon.DeviceManager.BankTerminalHolder.GetBankTerminalManager(bankTerminal);
                        try
                        {
                            // The command result is cast to string. A null or empty result means
                            // no message and a plain Successful result.
                            var userCommandResult = (string)bankTerminalManager.ExecuteUserCommand(key, null!);

                            if (!string.IsNullOrEmpty(userCommandResult))
                            {
                                // The first character carries the terminal status. Error and
                                // NoTranslate become a ScoException and any other status is
                                // success. In both cases the text from index 2 onward is the
                                // message.
                                if (userCommandResult[0] == (char)TerminalResult.Error || userCommandResult[0] == (char)TerminalResult.NoTranslate)
                                {
                                    throw new ScoException(ErrorType.Base, userCommandResult.Substring(2));
                                }
                                result.Message = userCommandResult.Substring(2);
                            }
                        }
                        finally
                        {
                            _domainCommon.DeviceManager.BankTerminalHolder.FreeBankTerminalManager(bankTerminalManager);
                        }
                    }
                    else
                    {
                        throw new ScoException(ErrorType.Base, "Не удается найти выбранный терминал");
                    }
                }

            }
            return result;
        }
        //Редактирование товара в текущем чеке
        private EditReceipItemResult EditReceipItem(EditReceipItemParams param)
        {
            // Changes the quantity of, or cancels, an item of the open sale receipt found by
            // ItemId. It first logs in the assistant and checks the permission, and it is refused
            // once payments exist.
            EditReceipItemResult result = new EditReceipItemResult();
            result.ResultType = ResultType.Successful;

            try
            {
                this._domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }
            if (!this._domainCommon.CheckPermission(CashierPermissions.Self_Service_Access))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }
            if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Sale)
            {
                throw new ScoException(ErrorType.NoOpenReceipt, "Нет открытого чека!");
            }

            if (this._curentReceipt.Payments.Length > 0)
            {
                throw new ScoException(ErrorType.Base, "В чеке уже есть оплаты!") { IsUser = false };
            }
            // ReceiptItems is copied into a list so it can be searched with Find. An index that
            // matches no item is not an error: the method returns Successful and changes nothing.
            List<ReceiptItem> items = [];
            items.AddRange(this._curentReceipt.ReceiptItems);
            var item = items.Find(i => i.ItemId == param.ModifiableItem.Index);
            if (item != null)
            {
                var currentItem = this._curentReceipt.CurentReceiptItem;
                // Если значение количества пришло 0
                // или запросили сразу удалить позицию (IsCancel) - аннулировать позицию
                // в теории количество 0 не должно быть передано, но на всякий случай делаем проверку на количество
                if (param.ModifiableItem.IsCancel || (param.ModifiableItem.Qty == 0m))
                {
                    this._curentReceipt.CancelReceiptItem(item.ItemId);
                }
                else
                {
                    //Проверка на маркируемый
                    if (item.CurrentPackage.NeedSiEnter || item.CurrentPackage.NeedUkzEnter || item.CurrentPackage.NeedSiOrUkzEnter)
                    {
                        // Items whose package has NeedSiEnter, NeedUkzEnter or NeedSiOrUkzEnter
                        // set cannot have their quantity changed; they can only be cancelled
                        // through the branch above.
                        throw new ScoException(ErrorType.Base, "Нельзя изменить количество для маркируемого товара!") { IsUser = true };
                    }

                    // The new Quantity keeps the item's existing Type and PartialType, so only the
                    // amount changes. After the Count assignment the receipt's IsError and
                    // LastMessage are read to report a rejected value.
                    item.Count = new Quantity(param.ModifiableItem.Qty, item.Count.Type, item.Count.PartialType);
                    if (this._curentReceipt.IsError)
                    {
                        throw new ScoException(ErrorType.Base, this._curentReceipt.LastMessage);
                    }
                }
            }

            return result;
        }
        //Изменения количества товара в текущей позиции
        private EditQtyInCurrentReceipItemResult EditQtyInCurrentReceipItem(EditQtyInCurrentReceipItemParams param)
        {
            // Changes the quantity of the single current item of the open sale receipt and keeps
            // CurrentQty in step with the change to Count. No assistant login is done here.
            EditQtyInCurrentReceipItemResult result = new EditQtyInCurrentReceipItemResult();
            result.ResultType = ResultType.Successful;

            if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Sale)
            {
                throw new ScoException(ErrorType.NoOpenReceipt, "Нет открытого чека!");
            }

            if (this._curentReceipt.Payments.Length > 0)
            {
                throw new ScoException(ErrorType.Base, "В чеке уже есть оплаты!") { IsUser = false };
            }

            List<ReceiptItem> items = [];
            items.AddRange(this._curentReceipt.ReceiptItems);
            // The item must exist, must not need SI or UKZ entry, and must be the only current
            // item; each failed check throws in that order.
            var item = items.Find(i => i.ItemId == param.Index);
            if (item == null)
            {
                throw new ScoException(ErrorType.Base, "Не удается найти позицию для редактирования!");
            }
            //Проверка на маркируемый
            if (item.CurrentPackage.NeedSiEnter || item.CurrentPackage.NeedUkzEnter || item.CurrentPackage.NeedSiOrUkzEnter)
            {
                throw new ScoException(ErrorType.Base, "Нельзя изменить количество для маркируемого товара!") { IsUser = true };
            }
            // More than one current item in the receipt is refused before the target item's own
            // IsCurrent flag is checked.
            if (items.FindAll(i => i.IsCurrent).Count > 1)
            {
                throw new ScoException(ErrorType.Base, "В чеке больше одной текущей позиции!");
            }
            if (!item.IsCurrent)
            {
                throw new ScoException(ErrorType.Base, "Редактировать количество можно только в текущей позиции!");
            }
            // Comparisons and subtraction below work on Quantity values that share the item's Type
            // and PartialType.
            var newQty = new Quantity(param.NewQty, item.Count.Type, item.Count.PartialType);
            var iQty = item.Count;
            // With CurrentQty set, an increase adds the difference, and a decrease subtracts it if
            // CurrentQty covers it. Example with Count 2 and CurrentQty 1: a new value of 5 gives
            // CurrentQty 4, a new value of 1 gives CurrentQty 0, and 0 needs 2 and throws.
            if (item.CurrentQty != null)
            {
                if (newQty > iQty)
                {
                    var addQty = newQty - iQty;
                    item.CurrentQty = item.CurrentQty + addQty;
                }
                else
                {
                    var remQty = iQty - newQty;
                    if (item.CurrentQty < remQty)
                    {
                        throw new ScoException(ErrorType.Base, "Нельзя изменить количество меньше исходного значения!");
                    }
                    else
                    {
                        item.CurrentQty = item.CurrentQty - remQty;
                    }
                }
            }
            else
            {
                // Without CurrentQty only an increase is allowed. Count 2 changed to 5 sets
                // CurrentQty to 3, while the same or a smaller value throws.
                if (newQty > iQty)
                {
                    var addQty = newQty - iQty;
                    item.CurrentQty = addQty;
                }
                else
                {
                    throw new ScoException(ErrorType.Base, "Нельзя изменить количество меньше исходного значения!");
                }
            }
            // Count is assigned last, so a refused change leaves Count untouched.
            item.Count = newQty;
            return result;
        }
        //Сброс количества товара в текущей позиции
        private ClearQtyInCurrentItemResult ClearQtyInCurrentItem(ClearQtyInCurrentItemParams param)
        {
            // Sets CurrentQty to zero, in the item's own unit type, after assistant login and
            // permission checks. Count is not changed and payments are not checked.
            ClearQtyInCurrentItemResult result = new ClearQtyInCurrentItemResult();
            result.ResultType = ResultType.Successful;


            try
            {
                this._domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException ex)
            {
                throw new ScoException(ErrorType.AssistantNotFound, ex.Message);
            }

            if (!this._domainCommon.CheckPermission(CashierPermissions.Self_Service_Access))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }

            if (_curentReceipt == null || !_curentReceipt.IsOpen || _curentReceipt.ReceiptType != ReceiptType.Sale)
            {
                throw new ScoException(ErrorType.NoOpenReceipt, "Нет открытого чека!");
            }

            // Every item flagged IsCurrent is reset, not only the first. A receipt with no current
            // item returns Successful unchanged.
            foreach (ReceiptItem item in this._curentReceipt!.ReceiptItems)
            {
                if (item.IsCurrent)
                {
                    item.CurrentQty = new Quantity(0, item.Count.Type, item.Count.PartialType);
                }
            }
            return result;
        }
        #endregion
    }
}

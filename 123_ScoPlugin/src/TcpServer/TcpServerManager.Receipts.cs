/*
 * Handles the receipt-level requests of the self-checkout TCP server: cancelling, postponing,
 * reporting the current receipt, printing a copy and voiding a fiscal receipt. Every handler
 * except GetCurrentReceipt first logs the assistant in by barcode through _domainCommon and checks
 * the self-checkout permission. Failures become ScoException with an ErrorType, and a Successful
 * result is returned only when nothing throws. The handlers share _curentReceipt, the wrapper
 * around the receipt being served; CancelReceipt and VoidReceipt may cancel it, and VoidReceipt
 * replaces it with a void-type wrapper. Money coming from the domain is divided by 100 before it
 * is returned, and non-piece quantities are divided by 1000.
 */
using System;
using System.Collections.Generic;
using ScoPlugin.ReceiptWrapper;
using ScoPlugin.Common.BaseTypes.Enums;
using ScoPlugin.Common.BaseTypes.Requests.Parameters;
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using ScoPlugin.Common.BaseTypes.Response.Results;
using ScoPlugin.Exceptions;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using static QuaneRen.MP2003.Globals.SyncConst;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using Perm = QuaneRen.MP2003.Globals.CashDesk.CashierPermissions;
using SchematicReceiptType = QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Receipt.ReceiptType;

namespace ScoPlugin.TcpServer
{
    public partial class TcpServerManager
    {
        /// <summary>
        /// Runs login, the permission check and the open-shift check in that order. It then cancels
        /// the wrapper receipt, if any, and after that every open receipt the market manager still
        /// holds. It returns Successful unless one of these steps throws.
        /// </summary>
        private CancelReceiptResult CancelReceipt(CancelReceiptParams param)
        {
            //Авторизация
            try
            {
                // Only MPDomainException is mapped to AssistantNotFound, keeping the domain
                // message; any other exception from Login propagates unchanged.
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            //Права учетной записи для работы на кассе самообслуживания
            if (!_domainCommon.CheckPermission(Perm.AccessInScoCashOrScoTerminal))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }

            //Открыта ли смена
            if (!_domainCommon.IsOpenWorkDay)
            {
                throw new ScoException(ErrorType.ShiftClosed, "Операция не допустима на закрытой смене!");
            }

            //Отмена текущего чека
            if (_curentReceipt != null)
            {
                // The error state is reset before each cancel attempt so that an earlier error
                // does not block the cancel. Cancel is tried twice. If the second attempt also
                // fails, the error is reset once more and the text from GetErrorMessage is
                // reported, or an empty string when that is null.
                _curentReceipt.ResetReceiptError(false);
                if (!_curentReceipt.CancelReceipt(out _))
                {
                    _curentReceipt.ResetReceiptError(false);
                    if (!_curentReceipt.CancelReceipt(out _))
                    {
                        _curentReceipt.ResetReceiptError(false);
                        throw new ScoException(ErrorType.Base, GetErrorMessage() ?? "");
                    }
                }
            }

            // The domain market manager keeps its own sale, refund and void receipts apart from
            // the wrapper. Each is cancelled only when it is non-null and open, so calling this
            // with nothing open is harmless.
            var marketManager = CashDeskDomainService.GetUniqueInstance().Market;

            if (marketManager.CurrentReceipt?.IsOpen == true)
                marketManager.CurrentReceipt?.CancelReceipt();

            if (marketManager.RefundReceipt != null && marketManager.RefundReceipt.IsOpen)
                marketManager.RefundReceipt.CancelReceipt();

            if (marketManager.NulabelReceipt != null && marketManager.NulabelReceipt.IsOpen)
                marketManager.NulabelReceipt.CancelReceipt();

            return new CancelReceiptResult
            {
                ResultType = ResultType.Successful
            };
        }

        /// <summary>
        /// Postpones the open sale receipt. The receipt is written to a file first and then saved
        /// through the domain, and the second step is skipped if the first throws.
        /// </summary>
        private PostponeReceiptResult PostponeReceipt(PostponeReceiptParams param)
        {
            //Авторизация
            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            //Права учетной записи для работы на кассе самообслуживания
            if (!_domainCommon.CheckPermission(Perm.AccessInScoCashOrScoTerminal))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }

            //Открыт ли чек
            if (_curentReceipt == null ||
                !_curentReceipt.IsOpen ||
                _curentReceipt.ReceiptType != SchematicReceiptType.Sale)
            {
                // Thrown when there is no wrapper, when the wrapper's receipt is closed, or when
                // its type is anything other than Sale.
                throw new ScoException(ErrorType.NoOpenReceipt, "Нет открытого чека!");
            }

            //Наличие оплат в чеке
            if (_curentReceipt.Payments.Length > 0)
            {
                // A receipt that already has any payment, even one, cannot be postponed.
                throw new ScoException(ErrorType.ReceiptContainsPayments, "В чеке уже есть оплаты!");
            }

            try
            {
                // Any exception from the file save is logged and turned into an error flagged
                // IsUser = true. In that case the domain save below is never attempted.
                SavePostponedReceiptInFile();
            }
            catch (Exception ex)
            {
                Log.Write(ex, this);
                throw new ScoException(ErrorType.Base, "Данный тип оплаты недоступен!") { IsUser = true };
            }

            // SavePostponedReceipt reports failure as false rather than throwing, so the reason is
            // read through GetErrorMessage.
            if (!_domainCommon.SavePostponedReceipt())
            {
                throw new ScoException(ErrorType.Base, GetErrorMessage() ?? "");
            }
            return new PostponeReceiptResult
            {
                ResultType = ResultType.Successful
            };
        }

        /// <summary>
        /// Needs no login and always returns Successful. Receipt is left null unless a wrapper
        /// exists, its type is Sale and it is not clear; in that case a full snapshot of totals,
        /// payment options, items and extra parameters is built.
        /// </summary>
        private GetCurrentReceiptResult GetCurrentReceipt(GetCurrentReceiptParams param)
        {
            var returnValue = new GetCurrentReceiptResult() { ResultType = ResultType.Successful };

            //Есть ли открытый чек
            if (_curentReceipt != null)
            {
                var cRec = _curentReceipt;
                if (cRec.ReceiptType == SchematicReceiptType.Sale)
                {
                    //Проверка, есть ли текущее наполнение чека (дело в том, что когда сокет падает - например из-за того, что пропадает интернет - 
                    //то чек в тсд-плагине остается и, когда сокет восстанавливается, запрос идет в тсд - тсд открывает новый чек и 
                    //продолжает сканирование - но старый чек в тсд-плагине остается. Поэтому я делаю исключение в случае, когда чек "чистый",
                    //а в тсд открыт новый чек, такой чек плагин открывает "по-настоящему".
                    if (!cRec.IsClear)
                    {
                        //чистка по группе
                        var groupNumber = _domainCommon.CurrentCashProfile.Parameters.GetNumberParameter(CashPvg.NumberAgeBan);
                        // The article list of the external group named by the NumberAgeBan profile
                        // parameter decides which items are typed Young below. A null or empty
                        // list leaves arrArts empty, so every item becomes Art.
                        _domainCommon.GetArtsFromExtGroup((int)groupNumber, out var arts);
                        var arrArts = new List<ArtFullScoInfo>();
                        if (arts != null && arts.Length > 0)
                            arrArts.AddRange(arts);

                        // IsClose is just the inverse of the receipt's IsOpen, and Id comes from
                        // Unc.
                        returnValue.Receipt = new ScoPlugin.Common.BaseTypes.Response.BaseTypes.Receipt
                        {
                            Id = cRec.Unc,
                            IsClose = !cRec.IsOpen
                        };

                        //Проверка есть ли у чека карта
                        returnValue.Receipt.Client = string.IsNullOrEmpty(cRec.DiscountCardCode)
                            ? null
                            : new ScoPlugin.Common.BaseTypes.Response.BaseTypes.Client
                            {
                                ClientGrpName = cRec.DiscountGrpName,
                                ClientName = cRec.DiscountClientName,
                                BonusSum = cRec.ClientBonusSumma / 100,
                                DiscountCard = cRec.DiscountCardCode
                            };

                        //Расчет значений
                        returnValue.Receipt.Discount = cRec.ReceiptTotalDiscountSum / 100;
                        // All totals are converted with a division by 100. The client block above
                        // is set only when a discount card code is present, and it is null
                        // otherwise.
                        returnValue.Receipt.Sum = cRec.ReceiptSum / 100;
                        returnValue.Receipt.PaymentSum = cRec.PaymentedSum / 100;
                        returnValue.Receipt.NeedPaymentSum = cRec.RestSum / 100;
                        returnValue.Receipt.Message = cRec.PaymentWindowMessages;
                        // The four lists start empty rather than null, so a receipt with no items,
                        // payments or options still returns empty collections.
                        returnValue.Receipt.AvailablePayments = new List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.PaymentInfo>();
                        returnValue.Receipt.Items = new List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.ReceiptItem>();
                        returnValue.Receipt.Payments = new List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.Payment>();
                        returnValue.Receipt.AddGroupParameters = new List<ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt>();

                        // BonusToSpend is the smaller of the client's bonus balance and the
                        // remaining bonus payment, with null read as 0. For example, a balance of
                        // 5000 and a remainder of 3000 give 3000 / 100 = 30. The print type that
                        // follows is NotPrinted unless IsPrintToQrLink is set. It is then
                        // EmailOrQrLink when the client email is non-blank after trimming, and
                        // QrLink otherwise.
                        returnValue.Receipt.BonusToSpend = cRec.ClientBonusSumma.GetValueOrDefault() > cRec.RestBonusPayment
                            .GetValueOrDefault()
                            ? cRec.RestBonusPayment.GetValueOrDefault() / 100
                            : cRec.ClientBonusSumma.GetValueOrDefault() / 100;


                        //печатать чек или нет
                        returnValue.Receipt.PrintReceiptType = !cRec.IsPrintToQrLink ?
                            PrintReceiptType.NotPrinted :
                            string.IsNullOrEmpty(cRec.DiscountClientEmail?.Trim()) ? PrintReceiptType.QrLink : PrintReceiptType.EmailOrQrLink;

                        //Доступные клиенту способы платежей
                        foreach (var plT in _paymentTypes)
                        {
                            // Payment types whose cash-desk type is Sco are offered only once
                            // IsDiscCartPaymented is true. All other types are always listed, in
                            // _paymentTypes order.
                            if (plT.CashDeskPaymentType == CashDeskPaymentType.Sco &&
                            !cRec.IsDiscCartPaymented)
                            {
                                continue;
                            }

                            returnValue.Receipt.AvailablePayments.Add(new ScoPlugin.Common.BaseTypes.Response.BaseTypes.PaymentInfo
                            {
                                PaymentId = plT.PaymentId,
                                Name = plT.Name,
                                PaymetType = plT.PaymentType,
                                IsCancelable = plT.IsCancelable,
                                TimeOut = plT.TimeOut
                            });
                        }

                        // Holds the highest age limit among non-cancelled items; 0 means no item
                        // has a limit.
                        var maxAgeLimit = 0;                        //ограничение по возрасту

                        //Отображаемая часть чека
                        foreach (var item in cRec.ReceiptItems)
                        {
                            // partMask is the quantity step reported for the item. Piece items
                            // keep 1. Partial subtypes map to 1, 0.5, 0.25 or 0.1, and a partial
                            // subtype not listed here also keeps 1.
                            var partMask = decimal.One;
                            switch (item.Count.Type)
                            {
                                case Quantity.QuantityTypes.Partial:
                                    switch (item.Count.PartialType)
                                    {
                                        case Quantity.PartialTypes.Irreducible:
                                            partMask = 1m;
                                            break;
                                        case Quantity.PartialTypes.Ml100:
                                            partMask = 0.5m;
                                            break;
                                        case Quantity.PartialTypes.Ml400:
                                            partMask = 0.25m;
                                            break;
                                        case Quantity.PartialTypes.Liter:
                                            partMask = 0.1m;
                                            break;
                                    }
                                    break;
                                    // Weight items get 1 × 0.001 = 0.001, the same scale as Qty
                                    // below, which divides weight amounts by 1000.
                                    case Quantity.QuantityTypes.Weight:
                                    partMask *= 0.001m;
                                    break;
                            }

                            // Qty and CurrentQty divide Amount by 1000 for any non-piece type,
                            // weight or partial, so a weight amount of 1250 becomes 1.25; a null
                            // CurrentQty stays null. Cancelled items are never marked IsCurrent or
                            // IsLast. Only the current item carries its image. The four flags are
                            // true when the package property is non-zero. MarkCode prefers Si and
                            // falls back to Ukz when Si is empty.
                            var tempItem = new ScoPlugin.Common.BaseTypes.Response.BaseTypes.ReceiptItem
                            {
                                Index = item.ItemId,
                                ArtCode = item.ArticleCode,
                                Barcode = item.BarCode,
                                Name = item.ArticleNameForView,
                                PackId = item.PackId,
                                Price = item.Price.DecimalAmount / 100,
                                Qty = item.Count.Type != Quantity.QuantityTypes.Piece ? item.Count.Amount / 1000m : item.Count.Amount,
                                CurrentQty = item.CurrentQty == null ? 
                                (decimal?)null 
                                : item.CurrentQty.Value.Type != Quantity.QuantityTypes.Piece ? item.CurrentQty.Value.Amount / 1000m : item.CurrentQty.Value.Amount,
                                Sum = item.TotalCost.DecimalAmount / 100,
                                Discount = item.TotalDiscountSum.DecimalAmount / 100,
                                IsWeight = item.Count.Type == Quantity.QuantityTypes.Weight,
                                IsCancel = item.IsCancel,
                                Image = item.IsCurrent ? item.ImageArray : null,
                                IsCurrent = !item.IsCancel && item.IsCurrent,
                                IsLast = !item.IsCancel && cRec.CurentReceiptItem.ItemId == item.ItemId,
                                IsPromotion = item.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.DisplayPromoIcon) != 0,
                                IsLightArt = item.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.IsLightArt) != 0,
                                IsInaccurateControlWeight = item.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.IsInaccurateWeighting) != 0,
                                IsNotArtControlScale = item.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.IsNotArtWeighting) != 0,
                                IsPakages = item.IsTare,
                                Type = arrArts.Exists(p => p.ArtCode == item.ArticleCode) ? 
                                        ArtType.Young : ArtType.Art,
                                PartialMask = partMask,
                                IsMark = item.NeedSiEnter || item.NeedUkzEnter || item.NeedSiOrUkzEnter,
                                MarkCode = !string.IsNullOrEmpty(item.Si) ? item.Si : item.Ukz
                            };
                            // Cancelled items neither raise maxAgeLimit nor get their own
                            // AgeLimit. An item's AgeLimit is set only when its limit is positive.
                            if (!item.IsCancel)
                            {
                                var currAgeLimit = (int)item.CurrentPackage.GetNumberProperty(NumProperty.PropertyKey.AgeLimit);
                                if (currAgeLimit > maxAgeLimit)
                                {
                                    maxAgeLimit =  currAgeLimit;
                                }
                                if (currAgeLimit > 0)
                                {
                                    tempItem.AgeLimit = currAgeLimit;
                                }
                            }

                            returnValue.Receipt.Items.Add(tempItem);
                        }

                            // When no item ended up IsLast, for example because the last item was
                            // cancelled, the first item becomes both last and current and every
                            // other IsCurrent flag is cleared. Index 0 matches ReceiptItems[0]
                            // because the loop adds exactly one item per receipt item, in the same
                            // order.
                            if (!returnValue.Receipt.Items.Exists(i => i.IsLast) && 
                                returnValue.Receipt.Items.Count > 0)
                            {
                                foreach (ScoPlugin.Common.BaseTypes.Response.BaseTypes.ReceiptItem i in returnValue.Receipt.Items)
                                {
                                    i.IsCurrent = false;
                                }
                                returnValue.Receipt.Items[0].IsLast = true;
                                returnValue.Receipt.Items[0].IsCurrent = true;
                                returnValue.Receipt.Items[0].Image = _curentReceipt.ReceiptItems[0].ImageArray;
                            }

                            // Asks for an age check only when the item maximum exceeds the limit
                            // already recorded on the receipt, with null read as 0. With items at
                            // 18 and no recorded limit, an AgeLimit parameter of 18 is added. If
                            // the receipt already records 18, nothing is added.
                            if ((_curentReceipt.AgeLimit ?? 0) < maxAgeLimit)
                            {
                                returnValue.Receipt.AddGroupParameters.Add(new ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt
                                {
                                    Type = AddParameterType.AgeLimit,
                                    Option = maxAgeLimit
                                });
                            }

                            // The printing question is added only while the QR-link printing mode
                            // is on and the receipt has no printing choice yet, meaning
                            // IsNotPrinting is null.
                            if (_isPrintReceiptToQrLink)
                            {
                                if (_curentReceipt.IsNotPrinting == null)
                                {
                                    returnValue.Receipt.AddGroupParameters.Add(new ScoPlugin.Common.BaseTypes.Response.BaseTypes.AddParamArt
                                    {
                                        Type = AddParameterType.IsPrintingReceipt,
                                        IsUser = true
                                    });
                                }
                            }

                            // Each payment takes the plugin PaymentType of the first _paymentTypes
                            // entry with the same cash-desk type, and falls back to Cash when none
                            // matches. Its sum is divided by 100.
                            foreach (var pay in cRec.Payments)
                            {
                                var amount = pay.Summa.DecimalAmount / 100;
                                returnValue.Receipt.Payments.Add(new ScoPlugin.Common.BaseTypes.Response.BaseTypes.Payment
                                {
                                    PaymentType = _paymentTypes.Find(p => p.CashDeskPaymentType == pay.PaymentType)?.PaymentType ??
                                                PaymentType.Cash,
                                    Sum = amount
                                });
                            //Скоринговые

                            if (pay.PaymentType == CashDeskPaymentType.Sco)
                                {
                                    //Коррекция данных
                                    if (returnValue?.Receipt?.Client?.BonusSum != null)
                                    {
                                        // Each Sco payment lowers the client's shown bonus balance
                                        // by its amount. A balance of 50 with Sco payments of 20
                                        // and 10 ends at 20. BonusToSpend is set to 0 whenever any
                                        // such payment exists.
                                        returnValue.Receipt.Client.BonusSum =
                                            returnValue.Receipt.Client.BonusSum - amount;
                                    }

                                    if (returnValue?.Receipt?.BonusToSpend != null)
                                    {
                                        returnValue.Receipt.BonusToSpend = 0;
                                    }
                                }
                            }
                    }
                }
            }

            // Returns Successful even when Receipt stayed null, so callers tell "no receipt" apart
            // by the null Receipt, not by ResultType.
            return returnValue;
        }

        /// <summary>
        /// Prints a copy of a fiscal receipt chosen by its number after login and the permission
        /// check. A null or empty number is rejected up front.
        /// </summary>
        private CopyReceiptResult CopyReceipt(CopyReceiptParams param)
        {
            //Авторизация
            try
            {
                _domainCommon.Login(param.AssistantBarcode);
            }
            catch (MPDomainException e)
            {
                throw new ScoException(ErrorType.AssistantNotFound, e.Message);
            }

            //Права учетной записи для работы на кассе самообслуживания
            if (!_domainCommon.CheckPermission(Perm.AccessInScoCashOrScoTerminal))
            {
                throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
            }

            if (string.IsNullOrEmpty(param.FiscalReceiptNumber))
            {
                throw new ScoException(ErrorType.Base, "Не введен номер чека для печати копии!");
            }

            // The result is built before printing but returned only when PrintCopyReceipt returns
            // true; false is turned into an error using GetErrorMessage.
            var returnValue = new CopyReceiptResult
            {
                ResultType = ResultType.Successful
            };

            // A non-numeric or out-of-range number makes int.Parse throw FormatException or
            // OverflowException, which this method does not wrap in ScoException.
            if (!_domainCommon.PrintCopyReceipt(int.Parse(param.FiscalReceiptNumber)))
            {
                throw new ScoException(ErrorType.Base, GetErrorMessage() ?? "");
            }

            //Вернуть необходимый результат
            return returnValue;
        }

        /// <summary>
        /// Voids a fiscal receipt while holding _syncPayment for the whole run, so it cannot
        /// overlap other code that locks the same object. After the checks, it loads the target
        /// receipt, wraps it as a Nulabel receipt and polls a cash payment until the void receipt
        /// is printed, the client exits or the receipt closes.
        /// </summary>
        private VoidReceiptResult VoidReceipt(VoidReceiptParams param)
        {
            lock (_syncPayment)
            {
                //Авторизация
                try
                {
                    _domainCommon.Login(param.AssistantBarcode);
                }
                catch (MPDomainException e)
                {
                    throw new ScoException(ErrorType.AssistantNotFound, e.Message);
                }

                //Права учетной записи для работы на кассе самообслуживания
                if (!_domainCommon.CheckPermission(Perm.AccessInScoCashOrScoTerminal))
                {
                    throw new ScoException(ErrorType.Rights, "Кассир не имеет права работать на кассе самообслуживания!");
                }

                //Открыта ли смена
                if (!_domainCommon.IsOpenWorkDay)
                {
                    throw new ScoException(ErrorType.ShiftClosed, "Смена закрыта!");
                }

                //Смена больше 24 часов
                if (_domainCommon.IsWorkDayExceed)
                {
                    // Besides the shift being open, IsWorkDayExceed must be false before any void
                    // is attempted.
                    throw new ScoException(ErrorType.Base, "Смена превысила 24 часа!");
                }

                //Аннулирование чеков не кассой не с последнего запрещено
                if (!_domainCommon.CurrentCashProfile.Parameters[CashPvg.EnbAnnNotLstRec] &&
                    param.FiscalReceiptNumber != _domainCommon.LastRecNum)
                {
                    // When the EnbAnnNotLstRec profile parameter is false, the requested number
                    // must equal LastRecNum; when it is true, any receipt number may be voided.
                    throw new ScoException(ErrorType.Base, "Разрешено аннулирование только последнего чека!");
                }

                var returnValue = new VoidReceiptResult
                {
                    ResultType = ResultType.Successful
                };

                //Поиск чека по номеру
                if (!_domainCommon.FindNulabelReceipt(param.FiscalReceiptNumber))
                {
                    // FindNulabelReceipt returns false when the number is not found, and that is
                    // reported as ReceiptNotFound before any wrapper state is touched.
                    throw new ScoException(ErrorType.ReceiptNotFound, "Чек для аннулирования не найден");
                }

                //Отмена текущего чека
                if (_curentReceipt != null)
                {
                    // Only a non-Sale wrapper receipt is cancelled here, with two attempts and a
                    // reset after each failure. A failed cancel does not throw, and the wrapper
                    // reference is replaced right after in either case.
                    if (_curentReceipt.ReceiptType != SchematicReceiptType.Sale)
                    {
                        if (!_curentReceipt.CancelReceipt(out var isPrinterError))
                        {
                            _curentReceipt.ResetReceiptError(false);

                            if (!_curentReceipt.CancelReceipt(out isPrinterError))
                            {
                                _curentReceipt.ResetReceiptError(false);
                            }
                        }
                    }
                }

                // Builds the void wrapper around the receipt that was just found. If it does not
                // come up open, the void is treated as not found.
                _curentReceipt = new ReceiptWrapper.SimpleReceipt(SystemType.CashDesk, _domainCommon, SchematicReceiptType.Nulabel);

                if (!_curentReceipt.IsOpen)
                {
                    throw new ScoException(ErrorType.ReceiptNotFound, "Чек для аннулирования не найден");
                }
                // Payment mode is switched on before the void receipt is filled and paid below.
                _curentReceipt.IsPaymentMode = true;
                //В чеке на аннулирование есть все строки, с которых можно снять количество. Чек печатается печатным драйвером.
                _curentReceipt.SetMaxAllNulabelItems();

                // isPaymented records whether the last Payment call succeeded. errorPaymented
                // keeps only the first error text. waitingCounter counts the 100 ms sleeps since
                // the last payment attempt.
                var isPaymented = false;
                var errorPaymented = string.Empty;

                var isTimeOut = false;
                var waitingCounter = 0;

                try
                {
                    do
                    {
                        isTimeOut = false;

                        if (!_curentReceipt.IsPaymenting &&
                            _curentReceipt.RestSum > decimal.Zero)
                        {
                            // A payment is attempted on the first pass, after any failure, or once
                            // more than 100 sleeps (about 10 s) have passed since the last
                            // attempt. Each attempt also needs the receipt not to be paying
                            // already and to still have a positive RestSum. A failed attempt
                            // counts as a timeout.
                            if (!isPaymented ||
                                waitingCounter > 100)
                            {
                                isPaymented = _curentReceipt.Payment(CashDeskPaymentType.Cash, 0, false, false, out _);
                                if (!isPaymented)
                                {
                                    isTimeOut = true;
                                }
                                waitingCounter = 0;
                            }
                        }

                        // Both a timeout and a payment error reset the receipt error and let the
                        // loop keep polling. Only the first error message is kept, and it is
                        // thrown once the loop ends.
                        if (isTimeOut || _curentReceipt.GetPaymentError())
                        {
                            _curentReceipt.ResetReceiptError(false);
                            if (string.IsNullOrEmpty(errorPaymented))
                            {
                                errorPaymented = $"Сбой печати чека аннулирования! {GetErrorMessage()}";
                            }
                        }

                        // The loop leaves on client exit, on a finished print, or when the receipt
                        // is no longer open; otherwise it sleeps 100 ms and polls again.
                        if (_curentReceipt.IsExitPrinted)
                        {
                            //Клиент вышел
                            break;
                        }

                        if (_curentReceipt.IsPrinted)
                        {
                            break;
                        }

                        if (!_curentReceipt.IsOpen)
                        {
                            //чек закрыт
                            break;
                        }

                        System.Threading.Thread.Sleep(100);
                        waitingCounter += 1;
                    } while (!_curentReceipt.IsPrinted);

                    // The stored error is thrown even when the receipt did get printed, because
                    // any payment failure during the loop fails the whole void.
                    if (!string.IsNullOrEmpty(errorPaymented))
                    {
                        throw new ScoException(ErrorType.Base, errorPaymented);
                    }
                }
                finally
                {
                    // ExitNulabelReceipt runs on every path out of the loop, including the thrown
                    // error above.
                    _domainCommon.ExitNulabelReceipt();
                }

                // Reached only without a stored error. If no payment call ever succeeded, for
                // instance because RestSum was already zero so Payment was never called, the void
                // is reported as failed.
                if (!isPaymented)
                {
                    throw new ScoException(ErrorType.Base, "Не удалось аннулировать чек!");
                }

                return returnValue;
            }
        }
    }
}

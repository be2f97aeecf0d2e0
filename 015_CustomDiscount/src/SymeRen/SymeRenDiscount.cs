/*
 * Adds online coupon discounts on top of a child discount found by this discount's name,
 * forwarding the IDiscount calls to that child when one exists. When a scanned card code fits one
 * of two configured masks, GetClient fetches the client's coupons from the host through Messager
 * and stores them per cash-desk slot in _clientsInfo. A flag under a fixed GUID in the receipt's
 * ReceiptEnvironment records whether that load succeeded. CalcDiscount lets the child run first,
 * then applies type 2 coupons item by item and rebuilds the list of redeemed coupons. On closing a
 * printed receipt that list is sent to the host, and closing or cancelling drops the slot's
 * client.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using Newtonsoft.Json;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;

namespace CustomDiscount.SymeRen
{
    public class SymeRenDiscount : IDiscount
    {
        /// <summary>
        /// Client loaded for the slot now in use, or null if the slot has none; any exception while
        /// reading, such as from the slot lookup, also yields null. Setting it replaces the slot's
        /// entry after checking that no other slot holds the same card.
        /// </summary>
        private ClientDiscountInfo CurrentClient
        {
            get
            {
                try
                {
                    if (!_clientsInfo.ContainsKey(CurrentSlotNumber))
                        return null;
                    return _clientsInfo[CurrentSlotNumber];
                }
                catch(Exception)
                {
                    return null;
                }
            }
            set
            {
                ThrowExceptionIfClientInUseOnAnotherSlot(value);
                if (_clientsInfo.ContainsKey(CurrentSlotNumber))
                    _clientsInfo[CurrentSlotNumber] = value;
                else
                    _clientsInfo.Add(CurrentSlotNumber, value);
            }
        }
      
        /// <summary>
        /// Throws when another slot already holds a client with the same non-empty card code; the
        /// current slot may be overwritten, and empty or null codes never conflict.
        /// </summary>
        private void ThrowExceptionIfClientInUseOnAnotherSlot(ClientDiscountInfo value)
        {
            int currentSlotNumber = CurrentSlotNumber;
            foreach (var pair in _clientsInfo)
            {
                if (!string.IsNullOrEmpty(value.DiscountCardCode) && pair.Value.DiscountCardCode == value.DiscountCardCode && pair.Key != currentSlotNumber)
                    throw new MPDomainException("Вы патаетесь добавить клиента который уже используется на одном из слотов.");
            }
        }



       
        /// <summary>
        /// True only when SymeRenDiscount.dll.config sits in the base directory; otherwise
        /// GetClient and LoadClientInfoIfNeeded skip the online lookup and leave the card to the
        /// child.
        /// </summary>
        private readonly bool _isOnlineDiscountEnabled;
        /// <summary>
        /// One entry per slot number, so receipts held in different slots keep their own coupons.
        /// </summary>
        private readonly Dictionary<int, ClientDiscountInfo> _clientsInfo = new Dictionary<int, ClientDiscountInfo>();
        /// <summary>
        /// Key of the receipt flag read by GetClientInfoReceipt and written by
        /// SetClientInfoReceipt.
        /// </summary>
        private readonly Guid _isLoadSymeRenClienInfo = new Guid("{85470B16-69D0-436B-B469-1825F7C22647}");

        public SymeRenDiscount()
        {
            if (System.IO.File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SymeRenDiscount.dll.config")))
            {
                _isOnlineDiscountEnabled = true;

                // A pending NonSendedFile in the store starts the sender timer so its coupons get
                // sent.
                if(FileHelper.IsFileForSend()!=null)
                {
                    Log.Write("Начата отправка купонов", Log.MessageType.Debug, this);
                    Messager.StartSenderTimer();
                }
            }
        }

        private IDiscount _childDiscount;
        /// <summary>
        /// Resolved lazily from DiscountHelper; while the helper returns null, every access asks
        /// again and each forwarded call is skipped or falls back to a default.
        /// </summary>
        private IDiscount ChildDiscount
        {
            get
            {
                if(_childDiscount==null)
                    _childDiscount = DiscountHelper.Instance.GetChildDiscount(DiscountName);

                return _childDiscount;
            }
        }

        public void Init()
        {
            ChildDiscount?.Init();
        }

        /// <summary>
        /// The child runs before the coupon pass, so the coupon logic sees the offer sums the child
        /// set and may replace them.
        /// </summary>
        public void CalcDiscount(Receipt receipt, bool isPaymentMode)
        {
            // Делаем ТО, что делали бы без дополнительных фокусов на предмет скидок
            // и позволяем установить свои скидки
            ChildDiscount?.CalcDiscount(receipt, isPaymentMode);
            
            try
            {
                // Если клиент загружен, а метки в чеке нет - ставим метку в чек о подсоединенном клиенте.
                if(CurrentClient != null)
                {
                    if(GetClientInfoReceipt(receipt) == null)
                        SetClientInfoReceipt(true, receipt);
                }

                // Пробуем загрузить данные по клиенту, если поиск по бонусной карте
                //  не производился.
                LoadClientInfoIfNeeded(receipt);
                var useCupons = new Dictionary<int, selectedCoupon>();
                // The coupons to redeem are recorded anew from the lines the receipt holds now.
                CurrentClient?.UsedCoupons.Clear();

                // The position is the item's index in receipt.ReceiptItems, which is what later
                // reads of useCupons index.
                Receipt.ReceiptItem[] items = receipt.ReceiptItems;
                for (int position = 0; position < items.Length; position++)
                {
                    var receiptItem = items[position];
                    // Cancelled lines neither get a discount nor count toward a coupon's limit;
                    // addition lines are skipped as well.
                    if (receiptItem.IsCancel)
                        continue;

                    if(!receiptItem.IsAddition) 
                        CalcReceiptDiscount(receipt, receiptItem, useCupons, position);
                }
            }
            catch (MPDomainException)
            {
                // Domain errors pass through unchanged; anything else is wrapped so callers always
                // receive an MPDomainException.
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException("Ошибка при расчете скидок в SymeRenDiscount.", ex);
            }
        }

        public void CalcBonus(Receipt receipt)
        {
            ChildDiscount?.CalcBonus(receipt);
        }

        public DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
        {
            return ChildDiscount?.GetDiscManualInputValue(discValues);
        }

        public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            CanSaleResult result = new CanSaleResult(true);
            // With no child discount every item may be sold.
            if (ChildDiscount == null) 
                return result;

            return ChildDiscount.IsCanSale(receipt, receiptItem);
        }

        public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
        {
            // Если скидка следит за номерами скидочных карт и запоминает их в чеке, то
            // можно реализовывать свою карту и обрабатывать ее номер до передачи в обработку 
            // другим скидкам
            try
            {
                if (_isOnlineDiscountEnabled)
                {
                    // The MarketPlus mask is tested first, so a code matching both masks takes
                    // this branch, which returns no Client of its own and falls through to the
                    // child's GetClient.
                    if (CardCodeMatchOnlineDiscountMaskMarketPlusClient(discountCardCode))
                    {
                        var s = GetClientInfoForCurrentCashDeskFormHost(discountCardCode);

                        // A failed host call still stores a client built from true alone and
                        // records false on the current receipt, so the sale continues without
                        // coupons.
                        if (s == null)
                        {
                            CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Warning, "Цифровые купоны не доступны. Попробуйте позже.");
                            Log.Write("Цифровые купоны не доступны. Попробуйте позже.", Log.MessageType.Error, this);
                            CurrentClient = new ClientDiscountInfo(true);
                            SetClientInfoReceipt(false);
                        }
                        else if(s.coupons.Length == 0)
                        {
                            // Удаляем xml, чтобы чек закрылся, а не завис в окне "предъявите карту".
                            if (File.Exists(FileHelper.GetRequestXmlPath(discountCardCode)))
                                File.Delete(FileHelper.GetRequestXmlPath(discountCardCode));
                            CurrentClient = new ClientDiscountInfo(true);
                            SetClientInfoReceipt(true);
                        }
                        else
                        {
                            Log.Write("Получены купоны на слот №" + CurrentSlotNumber, Log.MessageType.Debug, this);
                            // Keeping discountCardCode lets cancel and close find the client's
                            // request file by it; the setter throws if another slot already holds
                            // this card.
                            CurrentClient = new ClientDiscountInfo(discountCardCode, s, true);
                            SetClientInfoReceipt(true);
                        }
                    }
                    else if (CardCodeMatchOnlineDiscountMask(discountCardCode))
                    {
                        // For the plain mask the scan is rejected by exception when the host fails
                        // or the client has no coupons; on success a Client carrying the card code
                        // in all three fields is returned and the child is not asked.
                        selected s = GetClientInfoForCurrentCashDeskFormHost(discountCardCode);

                        if (s == null)
                        {
                            // The false flag records the failed attempt on the receipt before the
                            // exception leaves.
                            SetClientInfoReceipt(false);
                            throw new MPDomainException("Цифровые купоны не доступны. Попробуйте позже.\nВведённый");
                        }
                        
                        SetClientInfoReceipt(true);

                        if (s.coupons.Length == 0)
                        {
                            if (File.Exists(FileHelper.GetRequestXmlPath(discountCardCode)))
                                File.Delete(FileHelper.GetRequestXmlPath(discountCardCode));
                            throw new MPDomainException("У данного клиента нет купонов.\nВведённый");
                        }
                        
                        Log.Write("Получены купоны на слот №" + CurrentSlotNumber, Log.MessageType.Debug, this);
                        CurrentClient = new ClientDiscountInfo(discountCardCode, s, false);
                        
                        return new Client
                        {
                            CardName = discountCardCode,
                            CardCode = discountCardCode,
                            CardID = discountCardCode
                        }; 
                    }
                }
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception exception)
            {
                throw new MPDomainException(string.Format("Ошибка при загрузке клиента {0} в SymeRenDiscount.", discountCardCode), exception);
            }
            // Reached when the discount is off, no mask matches, or the MarketPlus branch has
            // finished.
            return ChildDiscount?.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
        }

        public void ReceiptCanceled(Receipt receipt)
        {
            try
            {
                // Необходимо запустить для того, чтобы сбросить подгруженную в память информацию о купонах клиента.
                if (CurrentClient != null)
                {
                    Log.Write("Отмена чека с обнулением клиента.", Log.MessageType.Debug, this);
                    if (File.Exists(FileHelper.GetRequestXmlPath(CurrentClient.DiscountCardCode)))
                        File.Delete(FileHelper.GetRequestXmlPath(CurrentClient.DiscountCardCode));
                    // Only the current slot's entry is removed; other slots keep their clients.
                    _clientsInfo.Remove(CurrentSlotNumber);
                }
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException("Ошибка при отмене чека в SymeRenDiscount.", ex);
            }

            ChildDiscount?.ReceiptCanceled(receipt);
        }

        public void ReceiptPrinting(Receipt receipt)
        {
            ChildDiscount?.ReceiptPrinting(receipt);
        }

        public void ReceiptClosing(Receipt receipt)
        {
            try
            {
                // An empty receipt skips coupon handling entirely but still reaches the child.
                if (receipt.ReceiptItems.Length != 0)
                {
                    // Пробуем загрузить данные по клиенту, если поиск по бонусной карте
                    //  не производился.
                    LoadClientInfoIfNeeded(receipt);
                    if (CurrentClient != null)
                    {
                        try
                        {
                            // Coupons are sent only for a printed receipt; the finally clears the
                            // slot's client either way so the next receipt starts without one.
                            if (receipt.IsPrinted)
                                TrySendUsedCupons(receipt);
                        }
                        finally
                        {
                            _clientsInfo.Remove(CurrentSlotNumber);
                        }
                    }
                }
            }
            catch (MPDomainException)
            {
                throw;
            }
            catch (Exception ex)
            {
                throw new MPDomainException(string.Format("Ошибка при закрытии чека в SymeRenDiscount."), ex);
            }
            ChildDiscount?.ReceiptClosing(receipt);
        }

        public string DiscountName
        {
            get { return "SymeRenDiscount"; }
        }

        public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            // Zero when there is no child or it returns null.
            return ChildDiscount?.CalcClosedLoopBonus(bonus, closedLoopBonusData) ?? new Money(0);
        }

        public int CurrentSlotNumber
        {
            // Read from the domain service on every access, so one instance follows slot switches.
            get { return CashDeskDomainService.GetUniqueInstance().Slots.CurrentSlotNumber; }
        }

        /// <summary>
        /// Applies the first type 2 coupon whose barcode equals this item's barcode. num totals the
        /// quantity of earlier positions tied to that coupon in useCupons, and once it reaches
        /// coupon.count no discount is given. Otherwise the discount is the smaller of coupon.value
        /// times the units allowed and the headroom above MinPrice times quantity. For example cost
        /// 250, MinPrice 0, value 100, coupon.count 2, num 0: count 3, count1 2, discountSum
        /// min(200, 250) = 200.
        /// </summary>
        private void CalcReceiptDiscount(Receipt receipt, Receipt.ReceiptItem receiptItem, Dictionary<int, selectedCoupon> useCupons, int position)
        {
            // Profile switch choosing whether the coupon adds to existing offers or competes with
            // them.
            var offerOnlyCoefPrice = receipt.CurrentCashProfile.Parameters[CashPvg.cppAllowOfferOnlyCoefPrice];

            // Skipped for no client or a client flagged IsNotFoundCupons, so such items are never
            // recorded in useCupons.
            if (CurrentClient != null && !CurrentClient.IsNotFoundCupons)
            {
                Money discountSum = new Money(0);
                int num = 0;
                receipt.ReceiptDiscountActive = true;

                foreach (var coupon in CurrentClient.ClientCupons.coupons)
                {
                    if (coupon.barCode == receiptItem.BarCode && coupon.type == 2 )
                    {
                        if (useCupons.ContainsValue(coupon))
                        {
                            foreach (var useCoupon in useCupons)
                            {
                                if (useCoupon.Value == coupon)
                                    num += (int)receipt.ReceiptItems[useCoupon.Key].Count.Amount;
                            }
                        }
                        // num counts whole quantities of earlier positions, not the units
                        // discounted there; the break leaves discountSum at zero, but the second
                        // loop still records this position.
                        if (num >= coupon.count)
                            break;

                        Money remainToMinPrice = receiptItem.Cost - receiptItem.MinPrice*receiptItem.Count.Amount;

                        // Ceiling of headroom divided by the coupon value. For example, headroom
                        // 250 with value 100 gives 3 units, then capped at what earlier positions
                        // left of coupon.count.
                        int count = (int)((remainToMinPrice.DecimalAmount / coupon.value) + (remainToMinPrice.DecimalAmount % coupon.value > 0 ? 1 : 0));
                        int count1 = count < coupon.count - num ? count : coupon.count - num;

                        // Пробуем посчитать скидку
                        discountSum = new Money(Math.Min(coupon.value * count1, remainToMinPrice.DecimalAmount));

                        break;
                    }
                }

                if (discountSum > new Money(0))
                {
                    //Пытаемся учесть ограничение цены на товаре если оно указано в настройках кассы
                    //Данный блок не защищает от ситуации, когда цена опускается в процессе открытия чека, например по накопительной системе
                    //Для данной ситуации потребуется дальнейшая доработка плагина
                    if(offerOnlyCoefPrice)
                    {
                        // Цена за вычетом применных ранее скидок
                        Money priceAfterOffer = receiptItem.Cost - receiptItem.OfferSum - receiptItem.ReceiptDiscountSum;

                        // For example cost 300, OfferSum 50, ReceiptDiscountSum 0, minimum 100 and
                        // a coupon discount of 200: 250 minus 200 is below 100, so the discount
                        // shrinks to 150 and OfferSum becomes 200.
                        Money minPrice = receiptItem.MinPrice*receiptItem.Count.Amount;
                      
                        //Проверяем не является ли цена меньше мин цены
                        if (priceAfterOffer - discountSum < minPrice)
                        {
                            discountSum = priceAfterOffer - minPrice;
                        }

                        // When earlier discounts already reach the minimum the result is zero or
                        // negative and nothing is added.
                        if(discountSum > new Money(0))
                        {
                            // The generic label is used when an offer sum was already present, the
                            // coupon label otherwise.
                            receiptItem.OfferDescription = receiptItem.OfferSum>new Money(0) ? "Скидка" : "Скидка по купону";
                            receiptItem.OfferSum = receiptItem.OfferSum + discountSum;
                        }
                    }
                    else
                    {
                        // Without the switch the coupon does not stack: it replaces OfferSum and
                        // clears ReceiptDiscountSum only when it is at least as large as each,
                        // otherwise both existing discounts stay.
                        if (discountSum >= receiptItem.OfferSum && discountSum >= receiptItem.ReceiptDiscountSum)
                        {
                            receiptItem.OfferSum = discountSum;
                            receiptItem.OfferDescription = "Скидка по купону";
                            receiptItem.ReceiptDiscountSum = new Money(0);
                        }
                    }
                }

                
                // Records redemption for the same matching coupon; num still holds the quantity
                // counted in the first loop.
                foreach (var coupon in CurrentClient.ClientCupons.coupons)
                {
                    if (coupon.barCode == receiptItem.BarCode && (coupon.type == 2))
                    {
                        // Recomputes the same unit count so the redeemed quantity matches the
                        // discount. A repeated barcode adds to the earlier entry.
                        if (num < coupon.count)
                        {
                            Money remainToMinPrice = receiptItem.Cost - receiptItem.MinPrice * receiptItem.Count.Amount;

                            int count = (int)((remainToMinPrice.DecimalAmount / coupon.value) + (remainToMinPrice.DecimalAmount % coupon.value > 0 ? 1 : 0));
                            int count1 = count < coupon.count - num ? count : coupon.count - num;

                            if (CurrentClient.UsedCoupons.ContainsKey(receiptItem.BarCode))
                            {
                                CurrentClient.UsedCoupons[receiptItem.BarCode].count += count1;
                                // Position totals are truncated to whole numbers by the int casts.
                                CurrentClient.UsedCoupons[receiptItem.BarCode].costPosition += (int)receiptItem.TotalCost.DecimalAmount;
                                CurrentClient.UsedCoupons[receiptItem.BarCode].countInPosition += (int)receiptItem.Count.Amount;
                            }
                            else
                            {
                                var coupons = new redeemCoupon
                                                  {
                                                      barCode = receiptItem.BarCode,
                                                      basePrice = (int)receiptItem.Price.DecimalAmount,
                                                      count = count1,
                                                      costPosition = (int)receiptItem.TotalCost.DecimalAmount,
                                                      countInPosition = (int)receiptItem.Count.Amount
                                                  };

                                CurrentClient.UsedCoupons.Add(receiptItem.BarCode, coupons);
                            }
                        }

                        // The position is tied to the coupon even when no units were left, so its
                        // quantity counts toward num for later positions; useCupons is new on each
                        // CalcDiscount call, so positions never repeat.
                        useCupons.Add(position, coupon);
                        break;
                    }
                }
            }

        }


        /// <summary>
        /// Called only from ReceiptClosing for a printed receipt. With nothing redeemed it just
        /// deletes the client's request file; otherwise it builds a redeem message with the fiscal
        /// number, local time, SareaId as storeId and CashDeskId as terminalId, and hands it to
        /// Messager. Any exception is logged and swallowed so closing the receipt goes on.
        /// </summary>
        private void TrySendUsedCupons(Receipt receipt)
        {
            try
            {
                if(CurrentClient.UsedCoupons.Count == 0)
                {
                    if (File.Exists(FileHelper.GetRequestXmlPath(CurrentClient.DiscountCardCode)))
                        File.Delete(FileHelper.GetRequestXmlPath(CurrentClient.DiscountCardCode));
                }
                else
                {
                    var redeem = new redeem
                                     {

                                         checkNumber = receipt.FiscalNumber,
                                         coupons = new redeemCoupon[CurrentClient.UsedCoupons.Count],
                                         dataTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                                         storeId = CashProfile.GetUniqueInstance().SareaId.ToString(CultureInfo.InvariantCulture),
                                         terminalId = CashProfile.GetUniqueInstance().CashDeskId.ToString(CultureInfo.InvariantCulture)
                                     };

                    // The array was sized to UsedCoupons.Count, so CopyTo fills it exactly, in the
                    // dictionary's enumeration order.
                    CurrentClient.UsedCoupons.Values.CopyTo(redeem.coupons,0);
                    Log.Write("Купоны отправлены. Клиент " + CurrentClient.DiscountCardCode, Log.MessageType.AccountingExt, this);
                    Messager.SendPurchaseInfo(redeem, CurrentClient.DiscountCardCode);
                }
            }
            catch (Exception exception)
            {
                Log.Write(exception, Log.MessageType.Error, this);
            }
        }

        /// <summary>
        /// Asks the host for the card's coupons, passing SareaId and CashDeskId from the cash
        /// profile; callers treat a null result as the host being unavailable.
        /// </summary>
        private static selected GetClientInfoForCurrentCashDeskFormHost(string discountCardCode)
        {
            return Messager.GetClientInfo(discountCardCode, CashProfile.GetUniqueInstance().SareaId, CashProfile.GetUniqueInstance().CashDeskId);
        }

        /// <summary>
        /// The code must have the mask's length; each digit in the mask must match the code at that
        /// position, while any other mask character accepts anything. For example mask 77** accepts
        /// 7712 but not 7812.
        /// </summary>
        private bool CardCodeMatchOnlineDiscountMask(string discountCardCode)
        {
            if (discountCardCode.Length != ConfigManager.DiscountMask.Length)
                return false;

            for (int i = 0; i < discountCardCode.Length; i++)
                if (char.IsDigit(ConfigManager.DiscountMask[i]) && discountCardCode[i] != ConfigManager.DiscountMask[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Same rule as CardCodeMatchOnlineDiscountMask, checked against the MarketPlus mask.
        /// </summary>
        private bool CardCodeMatchOnlineDiscountMaskMarketPlusClient(string discountCardCode)
        {
            if (discountCardCode.Length != ConfigManager.DiscountMaskMarketPlusClient.Length)
                return false;
            for (int i = 0; i < discountCardCode.Length; i++)
                if (char.IsDigit(ConfigManager.DiscountMaskMarketPlusClient[i]) && discountCardCode[i] != ConfigManager.DiscountMaskMarketPlusClient[i])
                    return false;
            
            return true;
        }

        /// <summary>
        /// Restores a slot's client from the card already on the receipt. Runs only when the
        /// receipt carries the flag (true or false), the discount is enabled and the slot has no
        /// client yet, so a loaded client is never fetched twice.
        /// </summary>
        private void LoadClientInfoIfNeeded(Receipt receipt)
        {
            if (GetClientInfoReceipt(receipt) != null && _isOnlineDiscountEnabled)
            {
                if (receipt.ReceiptDiscount?.Client != null && CurrentClient == null)
                {
                    
                    if (CardCodeMatchOnlineDiscountMaskMarketPlusClient(receipt.ReceiptDiscount.Client.CardCode))
                    {
                        string discountCode = receipt.ReceiptDiscount.Client.CardCode;
                        Log.Write("Пытаемся получить данные по клиенту " + discountCode, Log.MessageType.Debug, this);
                        var s = GetClientInfoForCurrentCashDeskFormHost(discountCode);

                        if (s == null || s.coupons == null || s.coupons.Length == 0)
                        {
                            CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Warning, "Цифровые купоны не доступны.");
                            Log.Write("Цифровые купоны не доступны. Попробуйте позже.", Log.MessageType.Error, this);
                            // The stored placeholder makes CurrentClient non-null, so later calls
                            // on this slot no longer ask the host.
                            CurrentClient = new ClientDiscountInfo(true);
                        }
                        else
                        {
                            CurrentClient = new ClientDiscountInfo(discountCode, s, true);
                            SetClientInfoReceipt(true, receipt);
                        }
                    }
                    else if (CardCodeMatchOnlineDiscountMask(receipt.ReceiptDiscount.Client.CardCode))
                    {
                        string discountCode = receipt.ReceiptDiscount.Client.CardCode;
                        Log.Write("Пытаемся получить данные по клиенту " + discountCode, Log.MessageType.Debug, this);
                        var s = GetClientInfoForCurrentCashDeskFormHost(discountCode);

                        // Unlike the MarketPlus branch, failure stores no client, so the next
                        // CalcDiscount or ReceiptClosing asks the host again.
                        if (s?.coupons == null || s.coupons.Length == 0)
                        {
                            CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Warning, "Цифровые купоны не доступны. Попробуйте позже.");
                            Log.Write("Цифровые купоны не доступны. Попробуйте позже.", Log.MessageType.Error, this);
                        }
                        else
                        {
                            CurrentClient = new ClientDiscountInfo(discountCode, s, false);
                            SetClientInfoReceipt(true, receipt);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Records whether client info was loaded under the GUID key, overwriting any earlier
        /// value. Without an explicit receipt it uses the current slot's receipt, and if there is
        /// none nothing is recorded.
        /// </summary>
        private void SetClientInfoReceipt(bool isLoad, Receipt receipt = null)
        {
            var chequek = receipt ?? CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
            if (chequek != null)
            {
                if (chequek.ReceiptEnvironment.ContainsKey(_isLoadSymeRenClienInfo))
                    chequek.ReceiptEnvironment[_isLoadSymeRenClienInfo] = isLoad;
                else
                    chequek.ReceiptEnvironment.Add(_isLoadSymeRenClienInfo, isLoad);
            }
        }

        /// <summary>
        /// Null means no load attempt was recorded; true or false is the last value stored by
        /// SetClientInfoReceipt.
        /// </summary>
        private bool? GetClientInfoReceipt(Receipt receipt)
        {
            return receipt.ReceiptEnvironment.ContainsKey(_isLoadSymeRenClienInfo) ? (bool?)receipt.ReceiptEnvironment[_isLoadSymeRenClienInfo] : null;
        }
    }
}

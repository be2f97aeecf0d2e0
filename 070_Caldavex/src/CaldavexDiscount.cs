/*
 * Connects the cash desk's discount interface to Caldavex: each receipt event becomes a request
 * built with DeviceApiClient, and the reply is written back onto the receipt. CalcDiscount
 * registers a purchase when payment starts (calculate for sales, refund for returns and
 * annulments) and cancels it when payment mode is left. After that, ReceiptPrinting sends the
 * discount operation with the payments, ReceiptClosing confirms, and ReceiptCanceled cancels.
 * These calls share state only through each receipt's ReceiptEnvironment: the purchase id, the
 * confirm and discount flags, the coupon and message lists and the balance amounts. GetClient
 * classifies a scanned code with regexes built from the profile's discount mask, then either looks
 * up the card holder or records a coupon. If construction fails, the methods guarded by _isOpen do
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using System.Text.RegularExpressions;
using Caldavex.Integration.ClientSDK;
using Caldavex.Integration.ClientSDK.Infrastructure;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals.CashDesk;
using CashProfile = QuaneRen.MP2003.CashDesk.Globals.CashProfile;

namespace Caldavex
{
    /// <summary>
    /// Implements IDiscount. The instance keeps only configuration in its fields; everything that
    /// belongs to one receipt lives in that receipt's ReceiptEnvironment.
    /// </summary>
    public class CaldavexDiscount : IDiscount
    {
        /// <summary>
        /// True only when the constructor finished mask parsing, reading and decoding the settings,
        /// and configuring the client. Every guarded method checks it first and does nothing when
        /// it is false.
        /// </summary>
        private readonly bool _isOpen;
        /// <summary>
        /// Created with the field and configured in the constructor from the XML settings. Every
        /// request is built from it with CreateRequest32 and sent with SendRequest32.
        /// </summary>
        private readonly DeviceApiClient _apiClient = new DeviceApiClient();
        /// <summary>
        /// The cash desk id as text. It is passed as the first argument of SendRequest32 and also
        /// set as DeviceLogicalId on each request.
        /// </summary>
        private readonly string _login;
        /// <summary>
        /// Profile read once at construction. ReceiptPrinting later uses it for the payment-type
        /// info strings and for the Qiwi, Yandex and Google device settings.
        /// </summary>
        private readonly CashProfile _profile;

        /// <summary>
        /// Regexes for discount cards, phones and coupons, each compiled from one mask entry with
        /// its prefix removed. GetCardCodeType tests them in the order cards, phones, coupons.
        /// </summary>
        private readonly List<Regex> _regExCards = new List<Regex>();
        private readonly List<Regex> _regExPhones = new List<Regex>();
        private readonly List<Regex> _regExCoupons = new List<Regex>();

        /// <summary>
        /// Reads the current profile, builds the mask regexes and configures the API client. Any
        /// exception in these steps is swallowed and leaves _isOpen false, so a bad mask or
        /// settings blob disables the integration rather than throwing from the constructor.
        /// </summary>
        public CaldavexDiscount()
        {
            try
            {
                _profile = CashDeskDomainService.GetUniqueInstance().CurrentCashProfile;

                // The mask is split on semicolons and empty pieces are dropped, so "A;;B;" gives
                // two entries.
                var array = _profile.Parameters.DiscountMask.Split(new[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var maskStr in array)
                {
                    // Each entry is trimmed and must start with a prefix at position 0, using an
                    // ordinal compare. The phone prefix is tested first, then card, then coupon;
                    // an entry with none of them is ignored. For an entry made of the phone prefix
                    // followed by ^7\d{10}$, the regex ^7\d{10}$ goes into _regExPhones.
                    if (!string.IsNullOrEmpty(maskStr) && maskStr.Trim().IndexOf(CaldavexHelper.PhoneMaskPrefix, StringComparison.Ordinal) == 0)
                    {
                        // A pattern that is not a valid regex makes the Regex constructor throw.
                        // That ends construction with _isOpen false, and no later mask is read.
                        _regExPhones.Add(new Regex(maskStr.Trim().Remove(0, CaldavexHelper.PhoneMaskPrefix.Length), RegexOptions.Compiled));
                    }
                    else if (!string.IsNullOrEmpty(maskStr) && maskStr.Trim().IndexOf(CaldavexHelper.DiscountCardMaskPrefix, StringComparison.Ordinal) == 0)
                    {
                        _regExCards.Add(new Regex(maskStr.Trim().Remove(0, CaldavexHelper.DiscountCardMaskPrefix.Length), RegexOptions.Compiled));
                    }
                    else if (!string.IsNullOrEmpty(maskStr) && maskStr.Trim().IndexOf(CaldavexHelper.CouponMaskPrefix, StringComparison.Ordinal) == 0)
                    {
                        _regExCoupons.Add(new Regex(maskStr.Trim().Remove(0, CaldavexHelper.CouponMaskPrefix.Length), RegexOptions.Compiled));
                    }
                }

                // Bytes that are later decoded as UTF-8 and handed to ConfigureFromXmlString.
                var buffer = _profile.Parameters.GetBinaryParameter(CashBPvg.CashBPvgTxtSettingFiscalRegistrators);
                _login = _profile.CashDeskId.ToString();
                int offset = 0, count = buffer.Length;
                // Skips a leading UTF-8 byte order mark (EF BB BF) so the XML text starts at its
                // first character. A 10-byte buffer that starts with the mark is decoded with
                // offset 3 and count 7. The check requires more than three bytes, so a buffer of
                // exactly three is decoded whole.
                if (buffer.Length > 3)
                {
                    if ((buffer[0] == 0xef) && (buffer[1] == 0xbb) && (buffer[2] == 0xbf))
                    {
                        offset = 3;
                        count -= 3;
                    }
                }
                var bufferString = Encoding.UTF8.GetString(buffer, offset, count);
                // A configuration error thrown here is caught below like any other and leaves
                // _isOpen false.
                _apiClient.ConfigureFromXmlString(bufferString);
                // Set last, so it is true only if every previous step finished.
                _isOpen = true;
            }
            catch (Exception)
            {
                _isOpen = false;
            }
        }

        /// <summary>
        /// Nothing to prepare here; all setup happens in the constructor.
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// Dispatches on receipt type and isPaymentMode. Entering payment registers a purchase and
        /// stores its id under CaldavexPurchaseIdKey; a call outside payment mode cancels a stored
        /// purchase and removes the key. That key makes repeated calls harmless: registration runs
        /// only when it is absent, cancellation only when it is present. Any exception is logged
        /// and shown with msg, and a false answer from ShowDomainMessage runs the method again with
        /// the same arguments.
        /// </summary>
        public void CalcDiscount(Receipt receipt, bool isPaymentMode)
        {
            if (_isOpen)
            {
                // Prefix of the failure dialog text. Each branch replaces it before sending its
                // own request, so the dialog names the operation that failed.
                var msg = "Продолжить работу без расчета скидок в Caldavex? " + Environment.NewLine + " Не удалось расчитать скидки в Caldavex! " + Environment.NewLine;
                try
                {
                    if (receipt.Type == Receipt.ReceiptType.Sale)
                    {
                        // Registration needs both payment mode and an open receipt. Any other sale
                        // call, including payment mode on a closed receipt, goes to the cancel
                        // branch below.
                        if (isPaymentMode && receipt.IsOpen)
                        {
                            // A purchase already registered for this receipt is kept as is.
                            // Leaving payment mode removes the key, so the next entry into payment
                            // recalculates from scratch.
                            if (!receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                            {
                                // Both ids are new GUIDs in "N" format: 32 hex digits without
                                // hyphens. id names the purchase in Caldavex, and opId picks this
                                // operation's answer out of the response.
                                var id = Guid.NewGuid().ToString("N");
                                var opId = Guid.NewGuid().ToString("N");

                                // Resets the confirm and discount flags so a new purchase starts
                                // unconfirmed and without a discount operation sent.
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexIsConfirm))
                                    receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsConfirm] = false;
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexIsConfirm, false);
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexIsDiscount))
                                    receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsDiscount] = false;
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexIsDiscount, false);
                                // The three message lists must exist from here on, because the
                                // success path below and ReceiptPrinting cast and append to them
                                // without checking the key. Existing lists are cleared in place.
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCashierMessages))
                                    ((List<string>) receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierMessages]).Clear();
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexCashierMessages, new List<string>());
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCashierSystemMessages))
                                    ((List<string>) receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierSystemMessages]).Clear();
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexCashierSystemMessages, new List<string>());
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexClientMessages))
                                    ((List<string>) receipt.ReceiptEnvironment[CaldavexHelper.CaldavexClientMessages]).Clear();
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexClientMessages, new List<string>());
                                // The balance keys are removed so the Add calls on success cannot
                                // hit a duplicate key. When the new balance is not positive, they
                                // stay absent.
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexBalance))
                                    receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexBalance);
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexAvailableAmount))
                                    receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexAvailableAmount);
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexAvailableBonusAmount))
                                    receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexAvailableBonusAmount);

                                // Builds one Calculate operation in a fresh request. The card
                                // identifier, with type Auto, is sent only when the receipt's
                                // client has a card code, so a sale without a client is still
                                // calculated.
                                var req = _apiClient.CreateRequest32();
                                var rd = req.AddCalculate();
                                if (!string.IsNullOrEmpty(receipt?.ReceiptDiscount?.Client?.CardCode))
                                {
                                    rd.Identifier.Type = "Auto";
                                    rd.Identifier.Value = receipt?.ReceiptDiscount?.Client?.CardCode;
                                }
                                rd.PurchaseId = id;
                                rd.OperationId = opId;
                                rd.OperationDate = DateTime.Now;
                                // The cashier id and, below, the system number are formatted with
                                // "0", which gives plain whole-number text.
                                rd.Cashier = receipt.CashierId.ToString("0");
                                rd.DeviceLogicalId = _login;

                                // Coupons collected by GetClient are sent with trailing spaces
                                // removed. The key is absent until the first coupon is added.
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCoupons))
                                {
                                    foreach (var coupon in (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCoupons])
                                    {
                                        rd.AddCoupon().Number = coupon.TrimEnd();
                                    }
                                }

                                rd.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
                                rd.Cheque.ChequeDate = receipt.OpenTime;
                                // Cancelled items are skipped. Each remaining item becomes a line
                                // with PosId = ItemId + 1 (ItemId 0 gives 1), and that number is
                                // how the reply lines are matched back below.
                                foreach (var item in receipt.ReceiptItems)
                                {
                                    if (!item.IsCancel)
                                    {
                                        var line = rd.Cheque.AddLine();
                                        line.Name = item.ArticleName;
                                        line.PosId = item.ItemId + 1;
                                        // Money is held in minor units, so a Price of 12345 is
                                        // sent as 123.45. Piece quantities go as they are; any
                                        // other quantity type is in thousandths, so 1500 becomes
                                        // 1.5.
                                        line.Price = item.Price.DecimalAmount / 100M;
                                        line.Quantity = item.Count.Type == Quantity.QuantityTypes.Piece ? item.Count.Amount : (Decimal)item.Count.Amount / 1000;
                                        // The line amount adds the bonus payment part back:
                                        // TotalCost 90000 plus BonusPaymentSum 10000 minor units
                                        // is sent as 1000.00.
                                        line.Amount = (item.TotalCost + item.BonusPaymentSum).DecimalAmount / 100M;
                                        // A gift-card online article whose first transaction
                                        // parameter holds a non-empty string is sent by GoodsId,
                                        // with the certificate number and its identifier type as
                                        // two line parameters. Every other line is sent by
                                        // barcode.
                                        if (item.IsOnlineArticle
                                            && item.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId
                                            && !string.IsNullOrEmpty(item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string))
                                        {
                                            line.GoodsId = item.BarCode;
                                            var param1 = line.AddParameter();
                                            param1.Name = "GiftCertificateIdentifier";
                                            param1.Type = AdditionalParamType.String;
                                            param1.Value = item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;
                                            var param2 = line.AddParameter();
                                            param2.Name = "GiftCertificateIdentifierType";
                                            param2.Type = AdditionalParamType.String;
                                            param2.Value = "GiftCertificateNumber";
                                        }
                                        else
                                        {
                                            line.Barcode = item.BarCode;
                                        }
                                    }
                                }
                                // The Calculate answer is taken from the response by the opId set
                                // above.
                                var resp = _apiClient.SendRequest32(_login, req).CalculateResponses.GetByOperationId(opId);
                                // ErrorCode.@null means success. Any other code throws with the
                                // service's message, and the catch below turns that into the retry
                                // prompt.
                                if (resp.ErrorCode == ErrorCode.@null)
                                {
                                    foreach (var item in receipt.ReceiptItems)
                                    {
                                        if (!item.IsCancel)
                                        {
                                            // Reply lines are matched by PosID, the ItemId + 1
                                            // sent above. An item with no matching line, or with
                                            // no discount in its line, keeps its previous
                                            // OfferSum.
                                            var respItem = resp.Cheque.Lines.Find(l => l.PosID == item.ItemId + 1);
                                            if (respItem != null)
                                            {
                                                if (respItem.Discount != null)
                                                {
                                                    // The discount comes back in major units and is
                                                    // stored in minor units, so 12.50 becomes an
                                                    // OfferSum of 1250.
                                                    item.OfferSum = new Money((respItem.Discount ?? 0) * 100);
                                                    if (respItem.Amount != null)
                                                    {
                                                        // A differing line amount is only logged; the
                                                        // receipt is not changed to match it.
                                                        if (respItem.Amount != item.TotalCost.DecimalAmount / 100M)
                                                        {
                                                            Log.Write($"Несоответсвие сумм по позиции чека ReceiptBarcode:[{receipt.ReceiptBarcode}] ItemId:[{item.ItemId}] ArticleCode:[{item.ArticleCode}] TotalCost:[{item.TotalCost}] CaldavexCost[{respItem.Amount}]", Log.MessageType.Error, this);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The purchase id is stored only after a successful reply. A
                                    // failed calculation therefore leaves the key absent, and the
                                    // next payment-mode call tries again.
                                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                                        receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] = id;
                                    else
                                        receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexPurchaseIdKey, id);
                                    // ExtDiscountId keeps the transaction id as whole-number text,
                                    // or null when none came back. ExtDiscountTransId keeps the
                                    // purchase GUID. These are the fields the return and annulment
                                    // branches below read from their own receipt.
                                    receipt.ExtDiscountId = resp.TransactionID != null ? resp.TransactionID.Value.ToString("0") : null;
                                    receipt.ExtDiscountTransId = id;
                                    // Balance amounts are stored only when the balance is
                                    // positive. They arrive in major units and are kept as Money
                                    // in minor units; a missing available amount is stored as an
                                    // empty Money.
                                    if (resp.Balance.HasValue && resp.Balance.Value > 0)
                                    {
                                        Money balance = new Money(resp.Balance.Value * 100);
                                        Money avlbonus = resp.AvailableBonusAmount != null ? new Money(resp.AvailableBonusAmount.Value * 100) : new Money();
                                        Money avlamount = resp.AvailableAmount != null ? new Money(resp.AvailableAmount.Value * 100) : new Money();
                                        receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexBalance, balance);
                                        receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexAvailableBonusAmount, avlbonus);
                                        receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexAvailableAmount, avlamount);
                                        // The markup line shows the balance in Money's default
                                        // text and the payable amount in the "C" format. It is
                                        // appended to the cashier system messages; the available
                                        // bonus amount is stored but not shown.
                                        var str = "<mask><str Style=\"Bold\" Color=\"Green\">Всего бонусов/Возможно оплатить: " + balance + "/" + avlamount.ToString("C") + "</str></mask>";
                                        ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierSystemMessages]).Add(str);
                                    }
                                    // Cashier and cheque messages are appended only when
                                    // non-empty, to the lists reset at the start of this
                                    // calculation.
                                    if (!string.IsNullOrEmpty(resp.CashierMessage))
                                    {
                                        ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierMessages]).Add(resp.CashierMessage);
                                    }
                                    if (!string.IsNullOrEmpty(resp.ChequeMessage))
                                    {
                                        ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexClientMessages]).Add(resp.ChequeMessage);
                                    }
                                }
                                else
                                {
                                    throw new MPDomainException(resp.ErrorMessage);
                                }
                            }
                        }
                        else
                        {
                            // Leaving payment mode undoes a registered calculation. The purchase
                            // is cancelled, the discounts written from the reply are zeroed and
                            // the key is removed, so re-entering payment recalculates.
                            if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                            {
                                msg = "Продолжить работу без отмены скидок Caldavex? " + Environment.NewLine + " Не удалось отменить скидки Caldavex! " + Environment.NewLine;
                                var purchaseId = receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] as string;
                                var opId = Guid.NewGuid().ToString("N");

                                var req = _apiClient.CreateRequest32();
                                var rd = req.AddCancelPurchase();
                                rd.PurchaseId = purchaseId;
                                rd.OperationId = opId;
                                rd.OperationDate = DateTime.Now;
                                rd.DeviceLogicalId = _login;

                                var resp = _apiClient.SendRequest32(_login, req).CancelPurchaseResponses.GetByOperationId(opId);
                                // WrongOperationStatus is treated like success here. Only other
                                // non-null codes throw, which keeps the key so the cancel can be
                                // retried.
                                if (resp.ErrorCode != ErrorCode.@null && resp.ErrorCode != ErrorCode.WrongOperationStatus)
                                {
                                    throw new MPDomainException(resp.ErrorMessage);
                                }
                                // OfferSum is zeroed on every non-cancelled item, the same set of
                                // items the calculation could have changed.
                                foreach (var item in receipt.ReceiptItems)
                                {
                                    if (!item.IsCancel)
                                        item.OfferSum = new Money(0);
                                }
                                receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexPurchaseIdKey);
                            }
                        }
                    }
                    else if (receipt.Type == Receipt.ReceiptType.ReturnOfGoods)
                    {
                        // A return is registered as a Refund when payment starts. This happens
                        // only when no purchase id is stored yet and ExtDiscountId parses as an
                        // int, which becomes RefundTransactionId. A missing or non-numeric
                        // ExtDiscountId skips Caldavex without any error.
                        if (isPaymentMode)
                        {
                            msg = "Не удалось выполнить возврат покупки в Caldavex! " + Environment.NewLine;
                            if (!receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey) && !string.IsNullOrEmpty(receipt.ExtDiscountId) && int.TryParse(receipt.ExtDiscountId, out var tid))
                            {
                                // IsConfirm is reset before the refund is sent so ReceiptClosing
                                // confirms the new purchase. IsDiscount is not set for returns,
                                // since ReceiptPrinting acts only on sales.
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexIsConfirm))
                                    receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsConfirm] = false;
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexIsConfirm, false);

                                var id = Guid.NewGuid().ToString("N");
                                var opId = Guid.NewGuid().ToString("N");

                                var req = _apiClient.CreateRequest32();
                                var rd = req.AddRefund();
                                rd.PurchaseId = id;
                                rd.OperationId = opId;
                                rd.OperationDate = DateTime.Now;
                                rd.Cashier = receipt.CashierId.ToString("0");
                                rd.DeviceLogicalId = _login;
                                rd.RefundTransactionId = tid;
                                // The cheque number and date come from the refund reason fields;
                                // the sales time text is converted with Const.StringToDateTime.
                                rd.Cheque.ChequeNumber = receipt.RefundReasonSystemReceipt.ToString("0");
                                rd.Cheque.ChequeDate = Const.StringToDateTime(receipt.RefundReasonSalesTime);
                                // Lines are numbered 1, 2, 3 in the order of refund items whose
                                // selected count is above zero. Items with nothing selected are
                                // left out and do not use up a number.
                                int i = 1;
                                foreach (var item in receipt.RefundReceiptItems)
                                {
                                    if (item.SelectedCount > new Quantity())
                                    {
                                        var line = rd.Cheque.AddLine();
                                        line.Name = item.ArticleName;
                                        line.PosId = i++;
                                        line.Price = item.Price.DecimalAmount / 100M;
                                        line.Quantity = item.SelectedCount.Type == Quantity.QuantityTypes.Piece ? item.SelectedCount.Amount : (Decimal)item.SelectedCount.Amount / 1000;
                                        // Amount here is TotalCost alone, with no bonus part
                                        // added. Price and quantity use the same minor-unit and
                                        // thousandths rules as sales.
                                        line.Amount = item.TotalCost.DecimalAmount / 100M;
                                        // Gift cards are recognised here by the refund item's
                                        // service id and a non-empty OnlineArticleTransactionId;
                                        // that id is itself sent as the certificate number.
                                        if (item.OnlineArticleServiceId == CaldavexHelper.GiftCardServiceId && !string.IsNullOrEmpty(item.OnlineArticleTransactionId))
                                        {
                                            line.GoodsId = item.BarCode;
                                            var param1 = line.AddParameter();
                                            param1.Name = "GiftCertificateIdentifier";
                                            param1.Type = AdditionalParamType.String;
                                            param1.Value = item.OnlineArticleTransactionId;
                                            var param2 = line.AddParameter();
                                            param2.Name = "GiftCertificateIdentifierType";
                                            param2.Type = AdditionalParamType.String;
                                            param2.Value = "GiftCertificateNumber";

                                        }
                                        else
                                        {
                                            line.Barcode = item.BarCode;
                                        }
                                    }
                                }

                                // The card identifier comes from the refund reason. When that is
                                // empty, the refund is sent without an identifier.
                                if (!string.IsNullOrEmpty(receipt.RefundReasonCardId))
                                {
                                    rd.Identifier.Type = "Auto";
                                    rd.Identifier.Value = receipt.RefundReasonCardId;
                                }

                                var resp = _apiClient.SendRequest32(_login, req).RefundResponses.GetByOperationId(opId);
                                if (resp.ErrorCode != ErrorCode.@null)
                                {
                                    // This error type differs from the sale branch, but the single
                                    // catch below still logs it, prompts and retries in the same
                                    // way.
                                    throw new MPCashDeskException(resp.ErrorMessage);
                                }
                                else
                                {
                                    // Storing the new purchase id stops a second Refund on the
                                    // next call. It also lets ReceiptClosing confirm the refund,
                                    // or the non-payment branch cancel it.
                                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                                        receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] = id;
                                    else
                                        receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexPurchaseIdKey, id);
                                }
                            }
                        }
                        else
                        {
                            // Leaving payment mode on a return cancels the stored refund purchase
                            // and removes the key. Item amounts are not touched, because the
                            // refund sets none.
                            if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                            {
                                msg = "Продолжить работу без отмены возврата Caldavex? " + Environment.NewLine + " Не удалось возврат Caldavex! " + Environment.NewLine;
                                var purchaseId = receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] as string;
                                var opId = Guid.NewGuid().ToString("N");

                                var req = _apiClient.CreateRequest32();
                                var rd = req.AddCancelPurchase();
                                rd.PurchaseId = purchaseId;
                                rd.OperationId = opId;
                                rd.OperationDate = DateTime.Now;
                                rd.DeviceLogicalId = _login;

                                var resp = _apiClient.SendRequest32(_login, req).CancelPurchaseResponses.GetByOperationId(opId);
                                if (resp.ErrorCode != ErrorCode.@null && resp.ErrorCode != ErrorCode.WrongOperationStatus)
                                {
                                    throw new MPDomainException(resp.ErrorMessage);
                                }
                                receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexPurchaseIdKey);
                            }
                        }
                    }
                    else if (receipt.Type == Receipt.ReceiptType.RevokedBackOfGoods)
                    {
                        // An annulment is also sent as a Refund. It names the original purchase by
                        // its GUID from ExtDiscountTransId (as RefundPurchaseId) rather than by
                        // transaction id, and it runs only when that value is non-empty.
                        if (isPaymentMode)
                        {
                            msg = "Не удалось выполнить аннулирование покупки в Caldavex! " + Environment.NewLine;
                            if (!receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey) && !string.IsNullOrEmpty(receipt.ExtDiscountTransId))
                            {
                                if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexIsConfirm))
                                    receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsConfirm] = false;
                                else
                                    receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexIsConfirm, false);

                                var id = Guid.NewGuid().ToString("N");
                                var opId = Guid.NewGuid().ToString("N");

                                var req = _apiClient.CreateRequest32();
                                var rd = req.AddRefund();
                                rd.PurchaseId = id;
                                rd.OperationId = opId;
                                rd.OperationDate = DateTime.Now;
                                rd.Cashier = receipt.CashierId.ToString("0");
                                rd.DeviceLogicalId = _login;
                                rd.RefundPurchaseId = receipt.ExtDiscountTransId;
                                rd.Cheque.ChequeNumber = receipt.RefundReasonSystemReceipt.ToString("0");
                                rd.Cheque.ChequeDate = Const.StringToDateTime(receipt.RefundReasonSalesTime);
                                int i = 1;
                                foreach (var item in receipt.RefundReceiptItems)
                                {
                                    // SelectedCountNulabel decides which lines are sent and their
                                    // quantity. Numbering and unit conversion otherwise follow the
                                    // return branch.
                                    if (item.SelectedCountNulabel > new Quantity())
                                    {
                                        var line = rd.Cheque.AddLine();
                                        line.Name = item.ArticleName;
                                        line.PosId = i++;
                                        line.Price = item.Price.DecimalAmount / 100M;
                                        line.Quantity = item.SelectedCountNulabel.Type == Quantity.QuantityTypes.Piece ? item.SelectedCountNulabel.Amount : (Decimal)item.SelectedCountNulabel.Amount / 1000;
                                        line.Amount = item.TotalCost.DecimalAmount / 100M;
                                        if (item.OnlineArticleServiceId == CaldavexHelper.GiftCardServiceId && !string.IsNullOrEmpty(item.OnlineArticleTransactionId))
                                        {
                                            line.GoodsId = item.BarCode;
                                            var param1 = line.AddParameter();
                                            param1.Name = "GiftCertificateIdentifier";
                                            param1.Type = AdditionalParamType.String;
                                            param1.Value = item.OnlineArticleTransactionId;
                                            var param2 = line.AddParameter();
                                            param2.Name = "GiftCertificateIdentifierType";
                                            param2.Type = AdditionalParamType.String;
                                            param2.Value = "GiftCertificateNumber";

                                        }
                                        else
                                        {
                                            line.Barcode = item.BarCode;
                                        }
                                    }
                                }
                                // The request-level parameter CertificatePaymentRefundTarget =
                                // Certificate is added only for annulments, never for ordinary
                                // returns.
                                var param = rd.AddParameter();
                                param.Name = "CertificatePaymentRefundTarget";
                                param.Type = AdditionalParamType.String;
                                param.Value = "Certificate";
                                if (!string.IsNullOrEmpty(receipt.RefundReasonCardId))
                                {
                                    rd.Identifier.Type = "Auto";
                                    rd.Identifier.Value = receipt.RefundReasonCardId;
                                }

                                var resp = _apiClient.SendRequest32(_login, req).RefundResponses.GetByOperationId(opId);
                                if (resp.ErrorCode != ErrorCode.@null)
                                {
                                    throw new MPCashDeskException(resp.ErrorMessage);
                                }
                                else
                                {
                                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                                        receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] = id;
                                    else
                                        receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexPurchaseIdKey, id);
                                }
                            }
                        }
                        else
                        {
                            // Same cancel-and-remove as for returns, with its own prompt text.
                            if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                            {
                                msg = "Продолжить работу без отмены аннулирования Caldavex? " + Environment.NewLine + " Не удалось отменить аннулирование Caldavex! " + Environment.NewLine;
                                var purchaseId = receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] as string;
                                var opId = Guid.NewGuid().ToString("N");

                                var req = _apiClient.CreateRequest32();
                                var rd = req.AddCancelPurchase();
                                rd.PurchaseId = purchaseId;
                                rd.OperationId = opId;
                                rd.OperationDate = DateTime.Now;
                                rd.DeviceLogicalId = _login;

                                var resp = _apiClient.SendRequest32(_login, req).CancelPurchaseResponses.GetByOperationId(opId);
                                if (resp.ErrorCode != ErrorCode.@null && resp.ErrorCode != ErrorCode.WrongOperationStatus)
                                {
                                    throw new MPDomainException(resp.ErrorMessage);
                                }
                                receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexPurchaseIdKey);
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // The exception is logged and shown after msg. When ShowDomainMessage returns
                    // false, the whole method runs again with the same arguments and prompts again
                    // on each new failure. When it returns true, the method returns with the
                    // receipt as it stands.
                    Log.Write(e, this);
                    if (!CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, msg + " " + e.Message))
                    {
                        CalcDiscount(receipt, isPaymentMode);
                    }
                }
            }
        }

        /// <summary>
        /// Empty; there is no separate bonus step in this class.
        /// </summary>
        public void CalcBonus(Receipt receipt)
        {

        }

        /// <summary>
        /// No manual discount input is offered; the result is always null.
        /// </summary>
        public DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
        {
            return null;
        }

        /// <summary>
        /// Never blocks any item from sale.
        /// </summary>
        public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            return new CanSaleResult(true);
        }

        /// <summary>
        /// The class name, "CaldavexDiscount", taken with nameof.
        /// </summary>
        public string DiscountName => nameof(CaldavexDiscount);
        /// <summary>
        /// When the whole receipt is cancelled, cancels the stored purchase, zeroes OfferSum on
        /// non-cancelled items and removes the key, for any receipt type. With no stored key it
        /// does nothing.
        /// </summary>
        public void ReceiptCanceled(Receipt receipt)
        {
            if (_isOpen)
            {
                try
                {
                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                    {
                        var id = receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] as string;
                        var opId = Guid.NewGuid().ToString("N");

                        var req = _apiClient.CreateRequest32();
                        var rd = req.AddCancelPurchase();
                        rd.PurchaseId = id;
                        rd.OperationId = opId;
                        rd.OperationDate = DateTime.Now;
                        rd.DeviceLogicalId = _login;

                        var resp = _apiClient.SendRequest32(_login, req).CancelPurchaseResponses.GetByOperationId(opId);
                        // WrongOperationStatus is tolerated here as in CalcDiscount. Other errors
                        // keep the key and lead to the prompt below.
                        if (resp.ErrorCode != ErrorCode.@null && resp.ErrorCode != ErrorCode.WrongOperationStatus)
                        {
                            throw new MPDomainException(resp.ErrorMessage);
                        }
                        foreach (var item in receipt.ReceiptItems)
                        {
                            if (!item.IsCancel)
                                item.OfferSum = new Money(0);
                        }
                        receipt.ReceiptEnvironment.Remove(CaldavexHelper.CaldavexPurchaseIdKey);
                    }
                }
                catch (Exception e)
                {
                    // A false answer from the prompt runs this method again with the same receipt.
                    Log.Write(e, this);
                    if (!CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, "Продолжить работу без отмены чека в Caldavex? " + Environment.NewLine + " Не удалось отменить скидки в Caldavex! " + Environment.NewLine + " " + e.Message))
                    {
                        ReceiptCanceled(receipt);
                    }
                }
            }
        }

        /// <summary>
        /// This sends the discount operation that records payments and accrues bonuses. It runs
        /// only for sales with a calculated purchase and a client card, and only once, guarded by
        /// CaldavexIsDiscount. Failures are not offered a retry; they are rethrown as
        /// MPCashDeskException.
        /// </summary>
        public void ReceiptPrinting(Receipt receipt)
        {
            if (_isOpen)
            {
                var msg = "Не удалось расчитать бонусы в Caldavex!";
                try
                {
                    // Returns and annulments never reach the discount call, even with a stored
                    // purchase id; only their confirmation happens, at closing.
                    if (receipt.Type == Receipt.ReceiptType.Sale && receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey))
                    {
                        // CaldavexIsDiscount is cast without a key check. It is set whenever a
                        // purchase id is stored for a sale.
                        if (!string.IsNullOrEmpty(receipt?.ReceiptDiscount?.Client?.CardCode)
                            && !((bool) receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsDiscount]))
                        {
                            var purchaseId = receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] as string;
                            var opId = Guid.NewGuid().ToString("N");

                            // The request repeats the calculation's identifier, coupons and cheque
                            // under the stored purchase id, then adds the payments.
                            var req = _apiClient.CreateRequest32();
                            var rd = req.AddDiscount();
                            rd.Identifier.Type = "Auto";
                            rd.Identifier.Value = receipt?.ReceiptDiscount?.Client?.CardCode;
                            rd.PurchaseId = purchaseId;
                            rd.OperationId = opId;
                            rd.OperationDate = DateTime.Now;
                            rd.Cashier = receipt.CashierId.ToString("0");
                            rd.DeviceLogicalId = _login;

                            if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCoupons))
                            {
                                foreach (var coupon in (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCoupons])
                                {
                                    rd.AddCoupon().Number = coupon.TrimEnd();
                                }
                            }

                            rd.Cheque.ChequeNumber = receipt.SystemNumber.ToString("0");
                            rd.Cheque.ChequeDate = receipt.OpenTime;
                            // Lines follow the same rules as in CalcDiscount: PosId = ItemId + 1,
                            // money divided by 100, thousandths for non-piece quantities, and the
                            // bonus part added to Amount.
                            foreach (var item in receipt.ReceiptItems)
                            {
                                if (!item.IsCancel)
                                {
                                    var line = rd.Cheque.AddLine();
                                    line.Name = item.ArticleName;
                                    line.PosId = item.ItemId + 1;
                                    line.Price = item.Price.DecimalAmount / 100M;
                                    line.Quantity = item.Count.Type == Quantity.QuantityTypes.Piece ? item.Count.Amount : (Decimal)item.Count.Amount / 1000;
                                    line.Amount = (item.TotalCost + item.BonusPaymentSum).DecimalAmount / 100M;
                                    if (item.IsOnlineArticle
                                        && item.OnlineArticleTransactionInfo?.ServiceId == CaldavexHelper.GiftCardServiceId
                                        && !string.IsNullOrEmpty(item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string))
                                    {
                                        line.GoodsId = item.BarCode;
                                        var param1 = line.AddParameter();
                                        param1.Name = "GiftCertificateIdentifier";
                                        param1.Type = AdditionalParamType.String;
                                        param1.Value = item.OnlineArticleTransactionInfo?.Parameters[0]?.Value as string;
                                        var param2 = line.AddParameter();
                                        param2.Name = "GiftCertificateIdentifierType";
                                        param2.Type = AdditionalParamType.String;
                                        param2.Value = "GiftCertificateNumber";
                                    }
                                    else
                                    {
                                        line.Barcode = item.BarCode;
                                    }
                                }
                            }
                            // Cash payments are not sent one by one. They are summed into cashsum
                            // and sent once after the loop, net of change.
                            decimal cashsum = 0;
                            foreach (var payment in receipt.Payments)
                            {
                                // pg picks the profile string parameter whose text becomes the pay
                                // item's Info. A payment type not listed in the switch keeps
                                // CashSPvgEmpty.
                                var pg = CashSPvg.CashSPvgEmpty;
                                switch (payment.PaymentType)
                                {
                                    case CashDeskPaymentType.Cash:
                                        {
                                            cashsum += payment.Summa.DecimalAmount / 100m;
                                            // continue skips the per-payment pay item for cash.
                                            continue;
                                        }
                                    case CashDeskPaymentType.CreditCard:
                                        {
                                            pg = CashSPvg.CashSPvgBankCardPaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.Credit:
                                        {
                                            pg = CashSPvg.CashSPvgCreditPaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.GiftCertificate:
                                        {
                                            pg = CashSPvg.CashSPvgGiftCertificatePaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.QiwiTerminal:
                                        {
                                            pg = CashSPvg.CashSPvgQiwiPaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.YandexDonation:
                                        {
                                            pg = CashSPvg.CashSPvgYandexPaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.GoogleDonation:
                                        {
                                            pg = CashSPvg.CashSPvgGooglePaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.WithoutPayment:
                                        {
                                            pg = CashSPvg.CashSPvgWithoutPaymentType;
                                            break;
                                        }
                                    case CashDeskPaymentType.PrePayment:
                                        {
                                            pg = CashSPvg.CashSPvgPrepaymentType;
                                            break;
                                        }
                                }
                                var payItem = rd.AddPay();
                                payItem.Amount = payment.Summa.DecimalAmount / 100m;
                                payItem.Info = _profile.Parameters.GetStringParameter(pg);
                                // Type comes from the first rule that fits: bonus flag in the card
                                // payment environment gives Caldavex, gift-card flag gives
                                // GiftCertificate, bank card gives Card, and Qiwi, Yandex or
                                // Google with device type 0 and payment type 1 give Card. Anything
                                // else is Other. A flag counts only when it is stored as a bool
                                // true.
                                if (payment.CardPaymentParameters?.PaymentEnvironment != null
                                    && payment.CardPaymentParameters.PaymentEnvironment.ContainsKey(CaldavexHelper.CaldavexBonusPayment)
                                    && (payment.CardPaymentParameters.PaymentEnvironment[CaldavexHelper.CaldavexBonusPayment] as bool? ?? false))
                                {
                                    payItem.Type = "Caldavex";
                                    continue;
                                }
                                if (payment.CardPaymentParameters?.PaymentEnvironment != null
                                    && payment.CardPaymentParameters.PaymentEnvironment.ContainsKey(CaldavexHelper.CaldavexGiftCardPayment)
                                    && (payment.CardPaymentParameters.PaymentEnvironment[CaldavexHelper.CaldavexGiftCardPayment] as bool? ?? false))
                                {
                                    payItem.Type = "GiftCertificate";
                                    continue;
                                }

                                if (payment.PaymentType == CashDeskPaymentType.CreditCard)
                                {
                                    payItem.Type = "Card";
                                    continue;
                                }

                                // A null device type does not equal 0, so it never yields Card. A
                                // null payment type is read as 0, which does not yield Card
                                // either.
                                if (payment.PaymentType == CashDeskPaymentType.QiwiTerminal
                                    && _profile.Parameters.GetNumberParameter(CashPvg.CashPvgIntQiwiDeviceType) == 0
                                    && (_profile.Parameters.GetNumberParameter(CashPvg.CashPvgIntQiwiPaymentType) ?? 0) == 1)
                                {
                                    payItem.Type = "Card";
                                    continue;
                                }
                                if (payment.PaymentType == CashDeskPaymentType.YandexDonation
                                    && _profile.Parameters.GetNumberParameter(CashPvg.CashPvgIntYandexDeviceType) == 0
                                    && (_profile.Parameters.GetNumberParameter(CashPvg.CashPvgIntYandexPaymentType) ?? 0) == 1)
                                {
                                    payItem.Type = "Card";
                                    continue;
                                }

                                if (payment.PaymentType == CashDeskPaymentType.GoogleDonation
                                    && _profile.Parameters.GetNumberParameter(CashPvg.CashPvgIntGoogleDeviceType) == 0
                                    && (_profile.Parameters.GetNumberParameter(CashPvg.CashPvgIntGooglePaymentType) ?? 0) == 1)
                                {
                                    payItem.Type = "Card";
                                    continue;
                                }

                                payItem.Type = "Other";
                            }
                            // One Cash item carries the summed cash less the change. Cash of
                            // 1000.00 and 500.00 with change of 12000 minor units gives 1380.00.
                            // No Cash item is sent when there was no cash payment.
                            if (cashsum > 0)
                            {
                                var payItem = rd.AddPay();
                                payItem.Type = "Cash";
                                payItem.Amount = cashsum - receipt.ChangeSum.DecimalAmount / 100m;
                                payItem.Info = _profile.Parameters.GetStringParameter(CashSPvg.CashSPvgCash);
                            }
                            // On an error code, the exception is rethrown unchanged by the first
                            // catch. IsDiscount then stays false, so the next print tries again.
                            var resp = _apiClient.SendRequest32(_login, req).DiscountResponses.GetByOperationId(opId);
                            if (resp.ErrorCode != ErrorCode.@null)
                            {
                                throw new MPCashDeskException(resp.ErrorMessage);
                            }
                            // Set right after success so a repeated print does not send the
                            // operation twice.
                            receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsDiscount] = true;

                            // ExtDiscountId is replaced by this operation's transaction id when
                            // one is returned; otherwise the value from the calculation stays.
                            if (resp.TransactionID != null)
                            {
                                receipt.ExtDiscountId = resp.TransactionID.Value.ToString("0");
                            }
                            // Messages are appended to the lists CalcDiscount created. They are
                            // not cleared here, so they add to the calculation's messages.
                            if (!string.IsNullOrEmpty(resp.CashierMessage))
                            {
                                ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCashierMessages]).Add(resp.CashierMessage);
                            }
                            if (!string.IsNullOrEmpty(resp.ChequeMessage))
                            {
                                ((List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexClientMessages]).Add(resp.ChequeMessage);
                            }
                        }
                    }
                }
                catch (MPCashDeskException)
                {
                    throw;
                }
                catch (Exception e)
                {
                    // Anything other than MPCashDeskException is wrapped with msg, and the
                    // original is kept as the inner exception.
                    throw new MPCashDeskException(msg + " " + Environment.NewLine + " " + e.Message, e);
                }
            }
        }

        /// <summary>
        /// This confirms a stored purchase at closing, whether sale, refund or annulment, once
        /// only, guarded by CaldavexIsConfirm. That key is reset to false whenever a purchase is
        /// registered.
        /// </summary>
        public void ReceiptClosing(Receipt receipt)
        {
            if (_isOpen)
            {
                try
                {
                    // Only a stored purchase is confirmed. A receipt for which CalcDiscount never
                    // registered one, or whose purchase was cancelled, closes without a request.
                    if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexPurchaseIdKey) && !((bool)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsConfirm]))
                    {
                        var purchaseId = receipt.ReceiptEnvironment[CaldavexHelper.CaldavexPurchaseIdKey] as string;
                        var opId = Guid.NewGuid().ToString("N");

                        var req = _apiClient.CreateRequest32();
                        var rd = req.AddConfirmPurchase();
                        rd.PurchaseId = purchaseId;
                        rd.OperationId = opId;
                        rd.OperationDate = DateTime.Now;
                        rd.DeviceLogicalId = _login;

                        var resp = _apiClient.SendRequest32(_login, req).ConfirmPurchaseResponses.GetByOperationId(opId);
                        if (resp.ErrorCode != ErrorCode.@null)
                        {
                            throw new MPDomainException(resp.ErrorMessage);
                        }
                        // Set only after a successful reply. A failed attempt is therefore sent
                        // again on retry, while a second closing after success sends nothing.
                        receipt.ReceiptEnvironment[CaldavexHelper.CaldavexIsConfirm] = true;
                    }
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    // A false answer from the prompt runs the confirmation again. A true one
                    // leaves the purchase unconfirmed, with IsConfirm still false.
                    if (!CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, "Продолжить работу без подтверждения чека в Caldavex? " + Environment.NewLine + "Не удалось выполнить операцию подтверждения чека в Caldavex! " + e.Message))
                    {
                        ReceiptClosing(receipt);
                    }
                }
            }
        }

        /// <summary>
        /// Always returns an empty Money; no closed-loop bonus is computed.
        /// </summary>
        public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            return new Money();
        }

        /// <summary>
        /// Handles a code entered as a client identifier. Card and phone codes are looked up with a
        /// Balance request and returned as a Client. Coupon codes are added to the receipt's coupon
        /// list, and a code that matches no mask returns null. It needs the current receipt from
        /// the slots service and throws without one.
        /// </summary>
        public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
        {
            if (_isOpen)
            {
                try
                {
                    var receipt = CashDeskDomainService.GetUniqueInstance().Slots?.CurrentReceipt;
                    if (receipt == null)
                        throw new MPDomainException("Невозможно получить доступ к чеку!");
                    var type = GetCardCodeType(discountCardCode);
                    if (type == CardCodeType.DiscountCard || type == CardCodeType.Phone)
                    {
                        // A purchase already calculated for payment is not recalculated while its
                        // id is stored, so a client registered now would not reach it.
                        if (receipt.IsOpen && receipt.IsPaymentMode)
                        {
                            throw new MPDomainException("Невозможно зарегистрировать клиента в режиме оплаты чека!");
                        }
                        var req = _apiClient.CreateRequest32();
                        var rd = req.AddBalance();
                        var opId = Guid.NewGuid().ToString("N");
                        rd.OperationDate = DateTime.Now;
                        rd.OperationId = opId;
                        rd.DeviceLogicalId = _login;
                        // The code is sent unchanged with identifier type Auto, the same type used
                        // for card codes in the other requests.
                        rd.Identifier.Value = discountCardCode;
                        rd.Identifier.Type = "Auto";

                        var resp = _apiClient.SendRequest32(_login, req).BalanceResponses.GetByOperationId(opId);
                        if (resp.ErrorCode != ErrorCode.@null)
                        {
                            throw new MPDomainException(resp.ErrorMessage);
                        }
                        // The entered code fills CardID, CardCode and CardName, also when it was
                        // matched as a phone number.
                        Client client = new Client();
                        client.CardID = discountCardCode;
                        client.CardCode = discountCardCode;
                        client.CardName = discountCardCode;
                        // IdentifierData is walked as an enumerator. The first element named
                        // Person supplies ClientName, falling back to the code when its text is
                        // empty. Without a Person element, ClientName is left unset.
                        while (resp.IdentifierData.MoveNext())
                        {
                            if (resp.IdentifierData?.Current.Name == "Person")
                            {
                                if (!string.IsNullOrEmpty(resp.IdentifierData.Current.Text))
                                    client.ClientName = resp.IdentifierData.Current.Text;
                                else
                                    client.ClientName = discountCardCode;
                                break;
                            }
                        }
                        return client;
                    }
                    else if (type == CardCodeType.Coupon)
                    {
                        // A coupon needs an open receipt with at least one item that is not in
                        // payment mode. The first check already rejects a closed receipt, so the
                        // second only matters for open ones.
                        if (!receipt.IsOpen || receipt.ReceiptItems.Length == 0)
                        {
                            throw new MPDomainException("Невозможно добавить купон в чек без товаров!");
                        }
                        if (receipt.IsOpen && receipt.IsPaymentMode)
                        {
                            throw new MPDomainException("Невозможно добавить купон в режиме оплаты чека!");
                        }
                        // The coupon list is created and stored on the receipt with the first
                        // coupon. It is the list that CalcDiscount and ReceiptPrinting later send.
                        List<string> coupons = null;
                        if (receipt.ReceiptEnvironment.ContainsKey(CaldavexHelper.CaldavexCoupons))
                        {
                            coupons = (List<string>)receipt.ReceiptEnvironment[CaldavexHelper.CaldavexCoupons];
                        }
                        else
                        {
                            coupons = new List<string>();
                            receipt.ReceiptEnvironment.Add(CaldavexHelper.CaldavexCoupons, coupons);
                        }
                        // Duplicates are found by exact string match, so adding the same code
                        // twice throws.
                        if (coupons.Contains(discountCardCode))
                        {
                            throw new MPDomainException("Купон уже добавлен в чек!");
                        }
                        coupons.Add(discountCardCode);
                        // Returns the receipt's current client, or an empty Client when there is
                        // none.
                        return receipt.ReceiptDiscount?.Client ?? new Client();
                    }
                }
                catch (MPDomainException)
                {
                    // MPDomainException goes straight to the caller without a prompt. That covers
                    // the checks above and the service's error replies.
                    throw;
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                    // An exception from the client SDK whose message contains the offline-mode
                    // text yields a Client built from the code alone, with no name, instead of a
                    // prompt.
                    if (e.Source == "Caldavex.Integration.ClientSDK" && e.Message.Contains("Режим Offline, операция невозможна"))
                    {
                        return new Client() { CardID = discountCardCode, CardCode = discountCardCode, CardName = discountCardCode };
                    }
                    // Other failures prompt the cashier. A false answer retries with the same
                    // arguments; a true one falls through to return null.
                    if (!CashDeskDomainService.GetUniqueInstance().ShowDomainMessage(MessageType.Error, "Продолжить работу без регистрации клиента в Caldavex? " + Environment.NewLine + " Не удалось зарегистрировать клиента в Caldavex! " + Environment.NewLine + " " + e.Message))
                    {
                        return GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
                    }
                }
            }
            // Null is also the result when _isOpen is false or the code matches no mask.
            return null;
        }

        /// <summary>
        /// Unknown is what GetCardCodeType returns when no regex matches; GetClient then returns
        /// null.
        /// </summary>
        private enum CardCodeType
        {
            Unknown,
            DiscountCard,
            Coupon,
            Phone
        }

        /// <summary>
        /// Tries every card regex, then every phone regex, then every coupon regex, and returns on
        /// the first match, so a code matching both a card and a coupon mask counts as a card.
        /// IsMatch finds the pattern anywhere in the code unless it is anchored, so an unanchored
        /// mask also matches longer codes.
        /// </summary>
        private CardCodeType GetCardCodeType(string discountCardCode)
        {
            foreach (var reCard in _regExCards)
            {
                if (reCard.IsMatch(discountCardCode))
                {
                    return CardCodeType.DiscountCard;
                }
            }
            foreach (var rePhone in _regExPhones)
            {
                if (rePhone.IsMatch(discountCardCode))
                {
                    return CardCodeType.Phone;
                }
            }
            foreach (var reCoupon in _regExCoupons)
            {
                if (reCoupon.IsMatch(discountCardCode))
                {
                    return CardCodeType.Coupon;
                }
            }
            return CardCodeType.Unknown;
        }
    }
}

/*
 * Applies a discount by handing every call to a child IDiscount, which is looked up lazily by this
 * class's DiscountName and cached. Around that delegation, an OnlineReceipItemHelper loads old
 * receipt items into the receipt before discount, bonus and sale-permission checks, and saves the
 * receipt once it closes. When no child is found, each method falls back to a neutral result.
 */
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Entities;
using CustomDiscount.MilkDelivery;

namespace CustomDiscount.FenneLin
{
    public class FenneLinDiscount : IDiscount
    {
        public void Init()
        {
            ChildDiscount?.Init();
        }

        public void CalcDiscount(Receipt receipt, bool isPaymentMode)
        {
            // Old items are loaded before the child calculates, so its calculation runs on the
            // loaded receipt.
            _onlineReceipItemHelper.LoadOldReceiptItems(receipt);
            ChildDiscount?.CalcDiscount(receipt, isPaymentMode);
        }

        public void CalcBonus(Receipt receipt)
        {
            _onlineReceipItemHelper.LoadOldReceiptItems(receipt);
            ChildDiscount?.CalcBonus(receipt);
        }

        public DiscManualInputValue GetDiscManualInputValue(DiscValues discValues)
        {
            // Returns null when no child discount is found.
            return ChildDiscount?.GetDiscManualInputValue(discValues);
        }

        public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            // With no child, the sale is allowed by default, but old items are still loaded first.
            var result = new CanSaleResult(true);
            _onlineReceipItemHelper.LoadOldReceiptItems(receipt);
            if (ChildDiscount == null)
            {
                return result;
            }
            return ChildDiscount.IsCanSale(receipt, receiptItem);
        }

        public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            // Without a child, this returns zero money instead of null.
            return ChildDiscount?.CalcClosedLoopBonus(bonus, closedLoopBonusData) ?? new Money(0);
        }

        public string DiscountName => "FenneLinDiscount";

        private IDiscount _childDiscount;
        private IDiscount ChildDiscount
        {
            get
            {
                // The lookup runs again on each access while GetChildDiscount returns null; a
                // non-null result is kept for the instance's lifetime.
                if (_childDiscount == null)
                {
                    _childDiscount = DiscountHelper.Instance.GetChildDiscount(DiscountName);
                }

                return _childDiscount;
            }
        }

        public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
        {
            // The literal code "ExpDate" is rejected with a domain exception before any child
            // lookup happens.
            if (discountCardCode == "ExpDate")
            {
                throw new MPDomainException("Срок действия паспорта истек!");
            }

            return ChildDiscount?.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
        }

        private readonly OnlineReceipItemHelper _onlineReceipItemHelper = new OnlineReceipItemHelper();

        public void ReceiptCanceled(Receipt receipt)
        {
            ChildDiscount?.ReceiptCanceled(receipt);
        }

        public void ReceiptPrinting(Receipt receipt)
        {
            ChildDiscount?.ReceiptPrinting(receipt);
        }

        public void ReceiptClosing(Receipt receipt)
        {
            ChildDiscount?.ReceiptClosing(receipt);

            // Saving runs only after the child's ReceiptClosing has finished.
            _onlineReceipItemHelper.SaveReceiptFromSend(receipt);
        }
    }
}

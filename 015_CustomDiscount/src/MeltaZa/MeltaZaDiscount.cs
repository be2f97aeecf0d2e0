/*
 * Decorates another discount that is looked up by name. Most members forward to that child, while
 * client lookup and receipt closing also use a MeltaZaMessager created for each instance. The
 * child is resolved lazily on first use, and every forwarding call copes with its absence by doing
 * nothing or returning a neutral value.
 */
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using QuaneRen.Globals.Units;

namespace CustomDiscount.MeltaZa
{
    /// <summary>
    /// Wraps a child discount. Client lookup goes to the MeltaZa proxy first, and receipt closing
    /// also sends data to the proxy. Every other call is passed on unchanged.
    /// </summary>
    public class MeltaZaDiscount : IDiscount
    {
        private IDiscount _childDiscount;
        private readonly MeltaZaMessager _meltaZaMessager;

        public MeltaZaDiscount()
        {
            _meltaZaMessager = new MeltaZaMessager();
        }

        /// <summary>
        /// Only a non-null result is cached, so while GetChildDiscount returns null the lookup is
        /// repeated on each access.
        /// </summary>
        private IDiscount ChildDiscount
        {
            get
            {
                if (_childDiscount == null)
                {
                    _childDiscount = DiscountHelper.Instance.GetChildDiscount(DiscountName);
                }
                return _childDiscount;
            }
        }

        public void Init()
        {
            ChildDiscount?.Init();
        }
        public void CalcDiscount(Receipt receipt, bool isPaymentMode)
        {
            ChildDiscount?.CalcDiscount(receipt, isPaymentMode);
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
            // With no child, the sale is allowed by default.
            CanSaleResult result = new CanSaleResult(true);
            if (ChildDiscount == null) return result;

            return ChildDiscount.IsCanSale(receipt, receiptItem);
        }
        public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            // A missing child and a null result from the child both give zero money.
            return ChildDiscount?.CalcClosedLoopBonus(bonus, closedLoopBonusData) ?? new Money(0);
        }
        /// <summary>
        /// Also the key passed to GetChildDiscount to find the wrapped discount.
        /// </summary>
        public string DiscountName => @"MeltaZaDiscount";
        public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
        {
            // The mask arguments matter only for the child fallback, which runs when the messager
            // returns null.
            var client = _meltaZaMessager.GetClient(discountCardCode);
            return client ?? ChildDiscount?.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
        }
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
            // The child's closing runs first and the receipt is sent afterwards, so an exception
            // from the child means nothing is sent.
            ChildDiscount?.ReceiptClosing(receipt);
            _meltaZaMessager.SendData(receipt);
        }
        
    }
}

/*
 * Wraps another discount module, fetched lazily by name from DiscountHelper, and forwards every
 * IDiscount call to it when it exists. Only GetClient adds behaviour: it asks the ESB.AcsCard
 * service for the payment group of a card code and builds a client with that group. It falls back
 * to the wrapped module when the service is missing, the code doesn't qualify, or the lookup
 * fails.
 */
using CustomDiscount;
using Garnetia.CP.EsbClient;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Entities;
using System;
using System.Dynamic;

namespace Integral
{
    public class IntegralDiscount : IDiscount
    {
        private IDiscount _childDiscount;
        private IAcsCardInfo _cardServer;
        /// <summary>
        /// Ensures the COM object is created at most once. If creation fails, _cardServer stays
        /// null and every later GetClient goes straight to the wrapped module.
        /// </summary>
        private bool isLoadServer = false;

        /// <summary>
        /// Looked up on first use and cached; a null result is looked up again on the next access.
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

        public string DiscountName
        {
            get
            {
                return "IntegralDiscount";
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

        /// <summary>
        /// Without a wrapped module, every item may be sold.
        /// </summary>
        public CanSaleResult IsCanSale(Receipt receipt, Receipt.ReceiptItem receiptItem)
        {
            CanSaleResult cangeResult = new CanSaleResult(true);
            if (ChildDiscount == null) return cangeResult;
            return ChildDiscount.IsCanSale(receipt, receiptItem);
        }

        /// <summary>
        /// Zero when there is no wrapped module or it returns null.
        /// </summary>
        public Money CalcClosedLoopBonus(Bonus bonus, ClosedLoopBonusData closedLoopBonusData)
        {
            return ChildDiscount?.CalcClosedLoopBonus(bonus, closedLoopBonusData) ?? new Money(0);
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
            ChildDiscount?.ReceiptClosing(receipt);
        }

        public Client GetClient(string discountCardCode, string discountMask, int discountMaskPrefixCount)
        {
            Client client = null;

            if (!isLoadServer)
            {
                isLoadServer = true;
                try
                {
                    object oApi = Activator.CreateInstance(ProgIdTypes.GetTypeFromProgID("ESB.AcsCard"));
                    _cardServer = (IAcsCardInfo)oApi;
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                }
            }
            
            // Only codes longer than two characters that end in '=' go to the service.
            // CardReader's Base64 output ends this way for a 4- or 5-byte id, such as PSwbCg==,
            // but not for a 3-byte one.
            if (_cardServer != null && !string.IsNullOrEmpty(discountCardCode) && 
                discountCardCode.Length > 2 && discountCardCode[discountCardCode.Length - 1] == '=')
            {
                try
                {
                    if (_cardServer.GetPaymentGroup(discountCardCode, out long groupId, out string error))
                    {
                        // The long group id is narrowed to int for ClientGroupId.
                        client = new Client
                        {
                            CardCode = discountCardCode,
                            ClientGroupId = (int) groupId,
                            IsReloadGroup = true
                        };
                    }
                    else
                    {
                        // A refused lookup is logged as information rather than as an error, and
                        // the wrapped module is then asked.
                        Log.Write(error, Log.MessageType.Information, this);
                    }
                }
                catch (Exception e)
                {
                    Log.Write(e, this);
                }
            }

            // The wrapped module is consulted only when the service produced no client; with
            // neither, the result is null.
            return client ?? ChildDiscount?.GetClient(discountCardCode, discountMask, discountMaskPrefixCount);
        }
    }
}

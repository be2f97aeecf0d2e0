using System.Collections.Generic;

namespace CustomDiscount.SymeRen
{
    /// <summary>
    /// The loyalty client loaded on a slot: its card, the coupons the proxy selected for it and the
    /// coupons the receipt uses (by barcode), to be redeemed on closing.
    /// </summary>
    public class ClientDiscountInfo
    {
        /// <summary>
        /// A client without coupons (service unreachable or none given).
        /// </summary>
        public ClientDiscountInfo(bool isMarketPlusClient)
        {
            DiscountCardCode = string.Empty;
            IsMarketPlusClient = isMarketPlusClient;
            IsNotFoundCupons = true;
            UsedCoupons = new Dictionary<string, redeemCoupon>();
        }

        public ClientDiscountInfo(string discountCardCode, selected clientCupons, bool isMarketPlusClient)
        {
            DiscountCardCode = discountCardCode;
            ClientCupons = clientCupons;
            IsMarketPlusClient = isMarketPlusClient;
            IsNotFoundCupons = clientCupons == null || clientCupons.coupons == null || clientCupons.coupons.Length == 0;
            UsedCoupons = new Dictionary<string, redeemCoupon>();
        }

        public string DiscountCardCode { get; private set; }

        public selected ClientCupons { get; private set; }

        public bool IsMarketPlusClient { get; private set; }

        public bool IsNotFoundCupons { get; private set; }

        public Dictionary<string, redeemCoupon> UsedCoupons { get; private set; }
    }
}

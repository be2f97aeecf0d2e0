/*
 * Inherits TotalSum and TitanKey from IssuingCashReqDto and adds an IsDeposit flag that is always
 * written.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class MoneyOrderReqDto : IssuingCashReqDto
    {
        public MoneyOrderReqDto() : base()
        {
        }

        [JsonProperty(PropertyName = "IsDeposit")]
        public bool IsDeposit { get; set; }
    }
}

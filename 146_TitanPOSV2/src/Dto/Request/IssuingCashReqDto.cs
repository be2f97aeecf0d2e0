/*
 * Carries a decimal TotalSum besides TitanKey. MoneyOrderReqDto extends this class, so renaming
 * TotalSum changes both request bodies.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class IssuingCashReqDto : RequestDto
    {
        public IssuingCashReqDto()
        {
        }

        [JsonProperty(PropertyName = "TotalSum")]
        public decimal TotalSum { get; set; }
    }
}

/*
 * Carries an Enabled flag, which is always written, and five count and sum pairs: one for orders
 * in general, then one each for Cancel, Closed, Correction and Moved. Each count is an int? and
 * each sum a decimal?. None of these nullable members set NullValueHandling, so an unset value is
 * written as null instead of being omitted. Every key therefore appears in the JSON whatever
 * Enabled holds.
 */
#region using

using Newtonsoft.Json;

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class SetOrdersReqDto : RequestDto
    {
        [JsonProperty(PropertyName = "Enabled")] public bool Enabled { get; set; }

        [JsonProperty(PropertyName = "OrdersCount")]
        public int? OrdersCount { get; set; }

        [JsonProperty(PropertyName = "OrdersSum")]
        public decimal? OrdersSum { get; set; }

        [JsonProperty(PropertyName = "OrdersCancelCount")]
        public int? OrdersCancelCount { get; set; }

        [JsonProperty(PropertyName = "OrdersCancelSum")]
        public decimal? OrdersCancelSum { get; set; }

        [JsonProperty(PropertyName = "OrdersClosedCount")]
        public int? OrdersClosedCount { get; set; }

        [JsonProperty(PropertyName = "OrdersClosedSum")]
        public decimal? OrdersClosedSum { get; set; }

        [JsonProperty(PropertyName = "OrdersCorrectionCount")]
        public int? OrdersCorrectionCount { get; set; }

        [JsonProperty(PropertyName = "OrdersCorrectionSum")]
        public decimal? OrdersCorrectionSum { get; set; }

        [JsonProperty(PropertyName = "OrdersMovedCount")]
        public int? OrdersMovedCount { get; set; }

        [JsonProperty(PropertyName = "OrdersMovedSum")]
        public decimal? OrdersMovedSum { get; set; }
    }
}

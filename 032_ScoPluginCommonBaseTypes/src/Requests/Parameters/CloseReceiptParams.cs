using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
    /// <summary>
    /// ReceiptType is not nullable; when unset it is Sales, value 0.
    /// </summary>
    public class CloseReceiptParams : BaseParams
    {
        /// <summary>
        /// Reciept Type. If null then Sales
        /// </summary>
        public ReceiptType ReceiptType { get; set; }
    }
}

namespace OplatiBank.Dto
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    /// <summary>
    /// JSON receipt: the receipt number, cashier name and register number, its item and payment
    /// lists, and a decimal grand total. The lists are sent as given, and this class does not check
    /// that they add up to AmountTotal.
    /// </summary>
    public class ReceiptDto
    {
        [JsonProperty("receiptNumber")]
        public string ReceiptNumber { get; set; }

        [JsonProperty("cashierName")]
        public string CashierName { get; set; }

        [JsonProperty("regNum")]
        public string RegNum { get; set; }

        [JsonProperty("items")]
        public List<ReceiptItemDto> Items { get; set; }

        [JsonProperty("payments")]
        public List<ReceiptPaymentDto> Payments { get; set; }

        [JsonProperty("amountTotal")]
        public decimal AmountTotal { get; set; }
    }
}

/*
 * Defines the JSON bodies for a code service. Newtonsoft.Json maps each property to the name in
 * its JsonProperty attribute. The request types derive from BaseDto, and the response types stand
 * alone. There are three exchanges: checking a code, reporting its use in a sale, and returning an
 * amount.
 */
using Newtonsoft.Json;

namespace CustomDiscount.MeltaZa.Dto
{
    /// <summary>
    /// Запрос проверки кода (function "validation").
    /// </summary>
    public class ValidationDto : BaseDto
    {
    }

    /// <summary>
    /// Ответ проверки кода: клиент (0 - код не действителен) и его данные для карточки.
    /// </summary>
    public class ValidationResultDto
    {
        /// <summary>
        /// Here the result arrives as text, whereas CodeWasUsedDto sends an integer under the same
        /// JSON name.
        /// </summary>
        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        /// <summary>
        /// An absent clientID leaves the property at 0. A JSON null fails deserialization, because
        /// int is not nullable.
        /// </summary>
        [JsonProperty("clientID")]
        public int ClientId { get; set; }

        [JsonProperty("cardName")]
        public string CardName { get; set; }

        [JsonProperty("clientName")]
        public string ClientName { get; set; }

        /// <summary>
        /// Kept as the raw string; no date parsing is done here.
        /// </summary>
        [JsonProperty("birthday")]
        public string Birthday { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phone")]
        public string Phone { get; set; }
    }

    /// <summary>
    /// Код использован в чеке продажи (function "codewasused").
    /// </summary>
    public class CodeWasUsedDto : BaseDto
    {
        [JsonProperty("clientID")]
        public int ClientId { get; set; }

        [JsonProperty("status")]
        public int Status { get; set; }

        [JsonProperty("result")]
        public int Result { get; set; }

        /// <summary>
        /// The close time is sent as a string in whatever format the caller produces.
        /// </summary>
        [JsonProperty("closeTime")]
        public string CloseTime { get; set; }

        /// <summary>
        /// The amounts are decimal and are written as JSON numbers.
        /// </summary>
        [JsonProperty("total")]
        public decimal Total { get; set; }

        [JsonProperty("cash")]
        public decimal Cash { get; set; }

        [JsonProperty("other")]
        public decimal Other { get; set; }

        [JsonProperty("noCash")]
        public decimal NoCash { get; set; }
    }

    /// <summary>
    /// The reply to CodeWasUsedDto carries the same result and description pair as the validation
    /// reply.
    /// </summary>
    public class CodeWasUsedResultDto
    {
        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }

    /// <summary>
    /// Возврат суммы по коду (function "cashback").
    /// </summary>
    public class CashBackDto : BaseDto
    {
        [JsonProperty("clientID")]
        public int ClientId { get; set; }

        [JsonProperty("closeTime")]
        public string CloseTime { get; set; }

        [JsonProperty("sumReduce")]
        public decimal SumReduce { get; set; }
    }
}

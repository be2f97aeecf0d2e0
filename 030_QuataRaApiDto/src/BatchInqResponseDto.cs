/*
 * BatchInq reply that adds the htmlReceipt JSON value, exposed as Receipt.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class BatchInqResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("htmlReceipt")] public string Receipt { get; set; }

        public BatchInqResponseDto()
        {
        }
    }
}

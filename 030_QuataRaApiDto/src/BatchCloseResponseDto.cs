/*
 * Batch close reply that adds the htmlReceipt JSON text as the Receipt property.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class BatchCloseResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("htmlReceipt")] public string Receipt { get; set; }

        public BatchCloseResponseDto()
        {
        }
    }
}

/*
 * Base for card operation requests: adds the operation, printFlag and printFormat JSON fields,
 * named for Newtonsoft.Json, to BaseRequestDto.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class BaseCardOperationRequestDto: BaseRequestDto
    {
        [JsonProperty("operation")] public string Operation { get; set; }
        [JsonProperty("printFlag")] public string PrintFlag { get; set; }
        [JsonProperty("printFormat")] public string PrintFormat { get; set; }



        public BaseCardOperationRequestDto()
        {
        }
    }
}

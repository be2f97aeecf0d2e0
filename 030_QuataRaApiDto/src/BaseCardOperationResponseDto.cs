/*
 * Base for card operation replies, adding statusCode and the statusDesc key, read into
 * StatusDescription, on top of the error block.
 */
using QuataRa.ApiDto;
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class BaseCardOperationResponseDto: BaseResponseDto
    {
        [JsonProperty("statusCode")] public string StatusCode { get; set; }
        [JsonProperty("statusDesc")] public string StatusDescription { get; set; }

        public BaseCardOperationResponseDto()
        {
        }
    }
}

/*
 * Echo test reply whose bank JSON key is read into BankName.
 */
using Newtonsoft.Json;

namespace QuataRa.ApiDto
{
    public class EchoTestResponseDto: BaseCardOperationResponseDto
    {
        [JsonProperty("bank")]
        public string BankName { get; set; }

        public EchoTestResponseDto()
        {
        }
    }
}

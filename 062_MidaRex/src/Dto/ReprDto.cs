/*
 * Printable form of a receipt, given as a link string.
 */
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Печатное представление
    /// </summary>
    public class ReprDto
    {
        [JsonProperty("link")]
        public string Link { get; set; }
    }
}

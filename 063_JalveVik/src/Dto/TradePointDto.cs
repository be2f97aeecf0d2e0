/*
 * Public address and name pair; the addr key maps to Addres.
 */
namespace JalveVik.Dto
{
    public class TradePointDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("addr")]
        public string Addres { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }
    }
}

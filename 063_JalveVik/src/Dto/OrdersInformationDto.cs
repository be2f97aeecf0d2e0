/*
 * Maps order entries by their JSON object keys, kept as strings.
 */
using System.Collections.Generic;

namespace JalveVik.Dto
{
    class OrdersInformationDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("orders")]
        public Dictionary<string, OrderInformationDto> Orders { get; set; }
    }
}

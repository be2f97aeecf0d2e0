/*
 * Maps a capitalised Sum key, unlike other sum keys, and a nullable bill number.
 */
namespace JalveVik.Dto
{
    class OrderInformationDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("Sum")]
        public string Sum { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("bill_number")]
        public uint? BillNumber { get; set; }
    }
}

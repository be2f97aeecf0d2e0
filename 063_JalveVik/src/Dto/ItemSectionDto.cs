/*
 * Section of an item; the code is a non-nullable uint, so it is always written, as 0 when unset.
 */
namespace JalveVik.Dto
{
    class ItemSectionDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("code")]
        public uint Code { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("name")]
        public string Name { get; set; }
    }
}

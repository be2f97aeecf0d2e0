/*
 * Reads the short header of a registered document: uid, date, number and shift number, with no
 * device or company fields.
 */
namespace JalveVik.Dto
{
    /// <summary>
    /// Заголовок зарегистрированного документа
    /// </summary>
    class ChequeHeaderDto
    {
        [Newtonsoft.Json.JsonPropertyAttribute("uid")]
        public string Uid { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("date")]
        public System.DateTime DateTime { get; set; }

        [Newtonsoft.Json.JsonPropertyAttribute("number")]
        public uint Number { get; set; }

        /// <summary>
        /// ushort, so shift numbers above 65535 fail to deserialize, while the document number is a
        /// uint.
        /// </summary>
        [Newtonsoft.Json.JsonPropertyAttribute("shift_number")]
        public ushort ShiftNumber { get; set; }
    }
}

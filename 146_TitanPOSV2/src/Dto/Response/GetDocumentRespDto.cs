/*
 * Holds the number, Position time and signature of a requested signed document; it derives from
 * ResponseDto, not from FiscalOperationRespDto.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС запроса подписанного документа
    /// </summary>
    [Serializable]
    public class GetDocumentRespDto : ResponseDto
    {
        [Newtonsoft.Json.JsonProperty("Number")]
        public int Number { get; set; }

        [Newtonsoft.Json.JsonProperty("Position")]
        public DateTime Position { get; set; }

        /// <summary>
        /// Uid here is read from the JSON key Signature, unlike FiscalOperationRespDto's UID.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Signature")]
        public string Uid { get; set; }
    }
}

/*
 * Reply for a signed check document, with the same number, Position and signature fields as
 * GetDocumentRespDto plus a Header text.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
    public class GetDocumentCheckRespDto : ResponseDto
    {
        [Newtonsoft.Json.JsonProperty("Number")]
        public int Number { get; set; }

        [Newtonsoft.Json.JsonProperty("Position")]
        public DateTime Position { get; set; }

        /// <summary>
        /// Filled from the JSON key Signature, not from a UID key.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("Signature")]
        public string Uid { get; set; }

        [Newtonsoft.Json.JsonProperty("Header")]
        public string Header { get; set; }
    }
}

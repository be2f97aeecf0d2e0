/*
 * Abstract base for fiscal-operation replies (checks, cash issuing, money orders) that adds the
 * document number, a Position date-time and the operation UID read from the JSON.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
    [Serializable]
    public abstract class FiscalOperationRespDto : ResponseDto
    {
        [Newtonsoft.Json.JsonProperty("Number")]
        public int Number { get; set; }

        [Newtonsoft.Json.JsonProperty("Position")]
        public DateTime Position { get; set; }

        [Newtonsoft.Json.JsonProperty("UID")]
        public string Uid { get; set; }
    }
}

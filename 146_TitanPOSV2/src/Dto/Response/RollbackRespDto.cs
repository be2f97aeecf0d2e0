/*
 * Check reply for a rollback that adds the number of the document it cancelled.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
    [Serializable]
    public class RollbackRespDto : CheckRespDto
    {
        [Newtonsoft.Json.JsonProperty("CanceledDocNumber")]
        public int CanceledDocNumber { get; set; }
    }
}

using System;
using Newtonsoft.Json;

namespace MidaRex.Dto
{
    /// <summary>
    /// Наиболее старый неотправленный документ
    /// </summary>
    public class OldestDocumentDto
    {
        /// <summary>
        /// Идентификатор документа
        /// </summary>
        [JsonProperty("uid")]
        public string Uid { get; set; }

        /// <summary>
        /// Системное время помещения в очередь
        /// </summary>
        [JsonProperty("date")]
        public DateTime DateTime { get; set; }
    }
}

using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС проверки исправности устройства печати
    /// </summary>
    [Serializable]
    public class PrinterReadyRespDto : ResponseDto
    {
        /// <summary>
        /// Выводятся ли строки на печать?
        /// </summary>
        [Newtonsoft.Json.JsonProperty("PrinterReady")]
        public bool PrinterReady { get; set; }
    }
}

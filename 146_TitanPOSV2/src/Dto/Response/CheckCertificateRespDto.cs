using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС проверки сертификата открытого ключа СОК
    /// </summary>
    [Serializable]
    public class CheckCertificateRespDto : ResponseDto
    {
        /// <summary>
        /// Действует ли на дату проверки сертификат открытого ключа СОК? 
        /// </summary>
        [Newtonsoft.Json.JsonProperty("CertificateState")]
        public bool CertificateState { get; set; }
    }
}

/*
 * Reply to a fiscal check that adds the electronic-check link to the number, time and UID.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
    [Serializable]
    public class CheckRespDto : FiscalOperationRespDto
    {
        /// <summary>
        /// Has no JsonProperty attribute, so Newtonsoft matches it by its property name.
        /// </summary>
        public string ElCheckUrl { get; set; }
    }
}

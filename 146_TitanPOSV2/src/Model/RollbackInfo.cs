/*
 * CheckInfo plus the number of the cancelled document, matching RollbackRespDto.
 */
using System;

namespace TitanPOS_V2.Model
{
    [Serializable]
    public class RollbackInfo:CheckInfo
    {
        public int CanceledDocNumber { get; set; }
    }
}

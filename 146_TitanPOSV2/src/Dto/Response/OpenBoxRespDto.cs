using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС открытия денежного ящика.
    /// </summary>
    [Serializable]
    public class OpenBoxRespDto : ResponseDto { }
}

using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС прерывания операции
    /// </summary>
    [Serializable]
    public class ShutdownRespDto : ResponseDto { }
}

using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС запроса инициализации
    /// </summary>
    [Serializable]
    public class InitRespDto : ResponseDto { }
}

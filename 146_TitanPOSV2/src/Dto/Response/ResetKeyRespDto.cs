using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС запроса сброса ключа доступа к командам ПО АРМ РМК
    /// </summary>
    [Serializable]
    public class ResetKeyRespDto : ResponseDto { }
}

using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС акта контроля ввиновности
    /// </summary>
    [Serializable]
    public class ControlTapeRespDto : ResponseDto { }
}

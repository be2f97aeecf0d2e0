using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС печати текста
    /// </summary>
    [Serializable]
    public class PrintTextRespDto : ResponseDto { }
}

using System;
namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС настройки заголовков электронного чека
    /// </summary>
    [Serializable]
    public class SetTextHeadersRespDto : ResponseDto { }
}

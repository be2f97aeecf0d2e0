using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС заказа
    /// </summary>
    [Serializable]
    public class OpenRespDto : ResponseDto { }
}

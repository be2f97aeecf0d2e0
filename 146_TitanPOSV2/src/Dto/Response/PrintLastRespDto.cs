using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС печати копии последнего операции
    /// </summary>
    [Serializable]
    public class PrintLastRespDto : ResponseDto { }
}

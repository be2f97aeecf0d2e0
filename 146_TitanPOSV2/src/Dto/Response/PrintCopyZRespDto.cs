using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС печати копии Z отчета
    /// </summary>
    [Serializable]
    public class PrintCopyZRespDto : ResponseDto { }
}

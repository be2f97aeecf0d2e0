using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// пКС печати копии документа
    /// </summary>
    [Serializable]
    public class PrintCopyRespDto : ResponseDto { }
}

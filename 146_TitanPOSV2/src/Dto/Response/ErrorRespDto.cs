using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС запроса сообщения по ошибке, возникшей при НЕуспешном выполнении предыдущей команды
    /// </summary>
    [Serializable]
    public class ErrorRespDto : ResponseDto { }
}

using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС открытие смены
    /// </summary>
    [Serializable]
    class OpenShiftRespDto : ResponseDto { }
}

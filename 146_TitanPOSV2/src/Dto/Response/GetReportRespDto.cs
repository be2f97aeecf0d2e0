using System;
namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС снятия отчета без гашения.
    /// </summary>
    [Serializable]
    public class GetReportRespDto : CloseShiftRespDto { }
}

using System;

namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС внесения выплаты
    /// </summary>
    [Serializable]
    public class IssuingCashRespDto : FiscalOperationRespDto
    {
    }
}

using System;
namespace TitanPOS_V2.Dto.Response
{
    /// <summary>
    /// ПКС внесения инкассации
    /// </summary>
    [Serializable]
    public class MoneyOrderRespDto : FiscalOperationRespDto
    {
    }
}

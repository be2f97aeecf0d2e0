namespace MidaRex.Dto
{
    /// <summary>
    /// Чек выдачи наличных клиенту
    /// </summary>
    public class ClientWithdrawDto : DepositDto
    {
    }
}

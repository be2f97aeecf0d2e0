/*
 * A withdrawal reuses the deposit shape unchanged and adds no fields of its own.
 */
namespace MidaRex.Dto
{
    public class WithdrawDto : DepositDto
    {
    }
}

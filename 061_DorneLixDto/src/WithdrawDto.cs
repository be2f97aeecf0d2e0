/*
 * Adds nothing to DepositDto, so a withdraw serializes with exactly the same JSON shape as a
 * deposit.
 */
namespace DorneLix.Dto
{
    public class WithdrawDto : DepositDto
    {
        
    }
}

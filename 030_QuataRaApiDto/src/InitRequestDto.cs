/*
 * Init request; it adds nothing to the card operation base.
 */
namespace QuataRa.ApiDto
{
    public class InitRequestDto: BaseCardOperationRequestDto
    {
        public InitRequestDto()
        {
        }
    }
}

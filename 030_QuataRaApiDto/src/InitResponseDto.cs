/*
 * Init reply; its status and error come only from its bases.
 */
namespace QuataRa.ApiDto
{
    public class InitResponseDto: BaseCardOperationResponseDto
    {
        public InitResponseDto()
        {
        }
    }
}

/*
 * Batch close request; it adds nothing beyond the card operation fields.
 */
namespace QuataRa.ApiDto
{
    public class BatchCloseRequestDto: BaseCardOperationRequestDto
    {
        public BatchCloseRequestDto()
        {
        }
    }
}

/*
 * BatchInq request carrying only the inherited card operation fields.
 */
namespace QuataRa.ApiDto
{
    public class BatchInqRequestDto: BaseCardOperationRequestDto
    {
        public BatchInqRequestDto()
        {
        }
    }
}

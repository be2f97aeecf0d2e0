/*
 * SendLog reply; only the inherited error block, with no card status fields.
 */
namespace QuataRa.ApiDto
{
    public class SendLogResponseDto: BaseResponseDto
    {
        public SendLogResponseDto()
        {
        }
    }
}

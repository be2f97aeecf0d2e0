/*
 * SendLog request with no fields of its own, directly on BaseRequestDto.
 */
namespace QuataRa.ApiDto
{
   public class SendLogRequestDto: BaseRequestDto
    {
        public SendLogRequestDto()
        {
        }
    }
}

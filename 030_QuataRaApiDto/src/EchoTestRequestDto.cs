/*
 * Echo test request with only the inherited card operation fields.
 */
namespace QuataRa.ApiDto
{
    public class EchoTestRequestDto: BaseCardOperationRequestDto
    {
        public EchoTestRequestDto()
        {
        }
    }
}

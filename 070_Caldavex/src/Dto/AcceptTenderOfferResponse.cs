/*
 * Response for accepting a tender offer, carrying only the shared result block.
 */
namespace Caldavex.Dto
{
    public class AcceptTenderOfferResponse : BaseResponse
    {
    }
}

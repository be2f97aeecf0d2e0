/*
 * Response to setting a card, carrying only the shared result block.
 */
namespace Caldavex.Dto
{
    public class CardSetResponse : BaseResponse { }
}

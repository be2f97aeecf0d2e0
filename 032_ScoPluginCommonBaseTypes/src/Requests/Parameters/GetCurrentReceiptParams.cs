/*
 * Parameterless request body; only its type tells it apart from other BaseParams.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class GetCurrentReceiptParams : BaseParams
   {
   }
}

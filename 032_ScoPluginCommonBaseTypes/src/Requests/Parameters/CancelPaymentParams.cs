/*
 * Has no fields of its own; the request body is just the assistant barcode.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CancelPaymentParams : BaseAssistantParams
   {
   }
}

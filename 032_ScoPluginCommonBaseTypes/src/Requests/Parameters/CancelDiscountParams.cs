/*
 * Carries only the inherited assistant barcode and declares no fields of its own.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CancelDiscountParams : BaseAssistantParams
   {

   }
}

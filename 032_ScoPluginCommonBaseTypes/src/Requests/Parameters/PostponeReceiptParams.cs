/*
 * Holds only the inherited assistant barcode and declares nothing of its own.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class PostponeReceiptParams : BaseAssistantParams
   {
       
   }
}

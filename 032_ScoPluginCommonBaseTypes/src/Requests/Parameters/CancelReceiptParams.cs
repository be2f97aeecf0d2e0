/*
 * Carries only the inherited assistant barcode, even though it imports the enum namespace.
 */
using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CancelReceiptParams : BaseAssistantParams
   {
      
   }
}

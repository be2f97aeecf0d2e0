/*
 * Sends an assistant barcode plus a request-side ReceiptItem that describes the line to modify.
 */
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class EditReceipItemParams : BaseAssistantParams
   {
      public ReceiptItem ModifiableItem { get; set; }
   }
}

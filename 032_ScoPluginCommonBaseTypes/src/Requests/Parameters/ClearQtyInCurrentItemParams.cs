/*
 * Has no fields of its own beyond the inherited assistant barcode.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class ClearQtyInCurrentItemParams : BaseAssistantParams
   {
   }
}

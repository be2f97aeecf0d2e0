/*
 * Sends only the inherited assistant barcode and adds no fields of its own.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CheckAssistantParams : BaseAssistantParams
   {

   }
}

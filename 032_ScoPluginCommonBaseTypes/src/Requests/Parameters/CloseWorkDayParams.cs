/*
 * Holds the inherited assistant barcode and nothing more.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CloseWorkDayParams : BaseAssistantParams
   {

   }
}

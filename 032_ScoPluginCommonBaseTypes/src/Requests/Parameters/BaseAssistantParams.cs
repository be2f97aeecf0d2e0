/*
 * Abstract parameter base that adds an assistant barcode to every request deriving from it.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public abstract class BaseAssistantParams : BaseParams
   {
      public string AssistantBarcode { get; set; }
   }
}

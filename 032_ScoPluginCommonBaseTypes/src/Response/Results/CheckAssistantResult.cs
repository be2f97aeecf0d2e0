namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   /// <summary>
   /// Name found for the barcode sent in CheckAssistantParams.AssistantBarcode.
   /// </summary>
   public class CheckAssistantResult : BaseResult
   {
      /// <summary>
      /// Имя найденного ассистента
      /// </summary>
      public string AssistantName { get; set; }
   }
}

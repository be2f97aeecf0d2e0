namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// FiscalReceiptNumber can be taken from GetLastRecNumberResult.
   /// </summary>
   public class VoidReceiptParams : BaseAssistantParams
   {
        /// <summary>
        /// Fiscal receipt number
        /// </summary>
        public string FiscalReceiptNumber { get; set; }
    }
}

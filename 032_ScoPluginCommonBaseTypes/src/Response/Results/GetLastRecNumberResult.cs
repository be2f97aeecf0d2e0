namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   /// <summary>
   /// Same string form that CopyReceiptParams and VoidReceiptParams take as FiscalReceiptNumber.
   /// </summary>
   public class GetLastRecNumberResult : BaseResult
   {
      /// <summary>
      /// Fiscal receipt identifier. The receipt number is printed on the fiscal receipt.
      /// </summary>
      public string FiscalReceiptNumber { get; set; }
   }
}

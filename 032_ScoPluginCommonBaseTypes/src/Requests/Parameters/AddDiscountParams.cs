namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Add discount
   /// </summary>
   public class AddDiscountParams : BaseParams
   {
      /// <summary>
      /// Barcode discount
      /// </summary>
      public string DiscountBarcode { get; set; }
   }
}

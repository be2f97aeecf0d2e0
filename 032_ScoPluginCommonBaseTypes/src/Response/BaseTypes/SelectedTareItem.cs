/*
 * Extends the key and name option with a barcode, price, image bytes and a nullable tare weight.
 */
namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   public class SelectedTareItem : SelectedItem
   {
      public string BarCode { get; set; }

      public decimal Price { get; set; }

      public byte[] Image { get; set; }

      public decimal? WeightTare { get; set; }
   }
}

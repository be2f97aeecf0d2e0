/*
 * Adds a barcode string to the key and name inherited from SelectedItem.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.BaseTypes
{
   public class SelectedTareItem : SelectedItem
   {
      public string BarCode { get; set; }
   }
}

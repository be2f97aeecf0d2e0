namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Derives from BaseParams, so unlike EditReceipItemParams it sends no assistant barcode.
   /// </summary>
   public class EditQtyInCurrentReceipItemParams : BaseParams
   {
      /// <summary>
      /// Код позиции в чеке (нумерация с 1)
      /// </summary>
      public int Index { get; set; }

      /// <summary>
      /// Новое количество
      /// </summary>
      public decimal NewQty { get; set; }
   }
}

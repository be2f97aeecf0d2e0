namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Строки для возврата товара
   /// </summary>
   public class SelectedRefundItem
   {
      /// <summary>
      /// Индекс строки
      /// </summary>
      public int Index { get; set; }

      /// <summary>
      /// Кол-во которое хотят вернуть 
      /// </summary>
      public decimal Qty { get; set; }

      /// <summary>
      /// For marked goods, alongside RefundReceiptItem.IsMarking and MaskMarking.
      /// </summary>
      public string MarkCode { get; set; }
   }
}

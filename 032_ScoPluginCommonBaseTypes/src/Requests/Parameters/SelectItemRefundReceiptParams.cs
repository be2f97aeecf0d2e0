using System.Collections.Generic;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Аргументы для добавления позиции в чек возрата
   /// </summary>
   public class SelectItemRefundReceiptParams : BaseAssistantParams
   {
      /// <summary>
      /// Строки для возрата
      /// </summary>
      public List<SelectedRefundItem> Items { get; set; }
   }

   /// <summary>
   /// Same Items as the base class, sent to check marking codes before the lines are added.
   /// </summary>
   public class ValidationMarkingCodeRefundParams : SelectItemRefundReceiptParams
   {

   }
}

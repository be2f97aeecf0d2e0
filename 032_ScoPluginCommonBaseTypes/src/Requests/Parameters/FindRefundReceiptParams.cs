using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Assistant-gated search; results arrive as FindRefundReceiptResult.Receipts, each with its
   /// CashDeskId.
   /// </summary>
   public class FindRefundReceiptParams : BaseAssistantParams
   {
      /// <summary>
      /// Код кассового местра чека возврата (если 0 то все)
      /// </summary>
      public int CashDeslId { get; set; }

      /// <summary>
      /// Номер фискального чека
      /// </summary>
      public string FRecNum { get; set; }
   }
}

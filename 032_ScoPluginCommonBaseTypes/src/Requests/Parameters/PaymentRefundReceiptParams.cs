using System;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Has no Sum field, unlike PaymentParams.
   /// </summary>
   public class PaymentRefundReceiptParams : BaseAssistantParams
   {
      /// <summary>
      /// Код способа оплаты (сервиса)
      /// </summary>
      public int PaymentId { get; set; }

      /// <summary>
      /// Идентификатор
      /// </summary>
      public Guid PaymentKey { get; set; }
   }
}

using System;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Starts a payment; reuse PaymentKey in GetPaymentParams to poll its result.
   /// </summary>
   public class PaymentParams : BaseParams
   {
      /// <summary>
      /// Код способа оплаты (сервиса)
      /// </summary>
      public int PaymentId { get; set; }

      /// <summary>
      /// Сумма
      /// </summary>
      public decimal Sum { get; set; }

      /// <summary>
      /// Идентификатор
      /// </summary>
      public Guid PaymentKey { get; set; }
   }
}

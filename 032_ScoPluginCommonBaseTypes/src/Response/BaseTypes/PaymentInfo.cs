using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Payment method offered to the client; PaymentId is what PaymentParams and
   /// PaymentRefundReceiptParams send back. A TimeOut of 30000 means 30 seconds.
   /// </summary>
   public class PaymentInfo
   {
      /// <summary>
      /// Код способа оплаты (сервиса)
      /// </summary>
      public int PaymentId { get; set; }

      /// <summary>
      /// Имя способа погашения
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Вид оплаты
      /// </summary>
      public PaymentType PaymetType { get; set; }

      /// <summary>
      /// Время ожидания отмены операции (в миллисекундах) если null в остается в ожидании 
      /// </summary>
      public int? TimeOut { get; set; }

      /// <summary>
      /// true - возможность отмены выбранного способа оплаты для клиента
      /// </summary>
      public bool IsCancelable { get; set; }

      /// <summary>
      /// true - если нужно закрывать чек ассистентом
      /// </summary>
      public bool IsConfirmaAssistant { get; set; }
   }
}

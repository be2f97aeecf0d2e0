using ScoPlugin.Common.BaseTypes.Enums;
using System;
using System.Collections.Generic;


namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Sales receipt state. For example, Sum 100.00 with PaymentSum 60.00 leaves NeedPaymentSum
   /// 40.00; IsClose marks the receipt as closed.
   /// </summary>
   public class Receipt
   {
      /// <summary>
      /// GUID чека
      /// </summary>
      public String Id { get; set; }

      /// <summary>
      /// Позиция
      /// </summary>
      public List<ReceiptItem> Items { get; set; }

      /// <summary>
      /// Возможно будем отображать информацию о клиенте 
      /// </summary>
      public Client Client { get; set; }

      /// <summary>
      /// Доступно для оплаты
      /// </summary>
      public List<PaymentInfo> AvailablePayments { get; set; }

      /// <summary>
      /// Дополнительные параметры выводимые под корзиной. 
      /// </summary>
      public List<AddParamArt> AddGroupParameters { get; set; }

      /// <summary>
      /// Payments already applied, each with its PaymentType and Sum.
      /// </summary>
      public List<Payment> Payments { get; set; }

      /// <summary>
      /// Сумма скидки
      /// </summary>
      public decimal Discount { get; set; }

      /// <summary>
      /// Сумма чека
      /// </summary>
      public decimal Sum { get; set; }

      /// <summary>
      /// Ранее оплачено
      /// </summary>
      public decimal PaymentSum { get; set; }

      /// <summary>
      /// Осталось оплатить
      /// </summary>
      public decimal NeedPaymentSum { get; set; }

      /// <summary>
      /// Признак закрытия чека
      /// </summary>
      public bool IsClose { get; set; }

      /// <summary>
      /// Сообщение 
      /// </summary>
      public String Message { get; set; }

      /// <summary>
      /// Кол-во бонусов для списания
      /// </summary>
      public decimal BonusToSpend { get; set; }

      /// <summary>
      /// Defaults to Paper, value 0, when not set.
      /// </summary>
      public PrintReceiptType PrintReceiptType { get; set; }
   }
}

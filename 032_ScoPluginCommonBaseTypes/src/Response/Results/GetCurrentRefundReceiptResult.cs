/*
 * Describes a refund receipt as a slimmer form of Receipt, with a string Id, Sum and
 * NeedPaymentSum totals, the payment methods available and already made, item lines and a closed
 * flag. Each RefundReceiptItem mirrors a sale line and adds ReturnQty beside Qty, plus marking
 * data.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using System;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetCurrentRefundReceiptResult : BaseResult
   {
      public RefundReceipt Receipt { get; set; }
   }

   /// <summary>
   /// Unlike Receipt, it has no client, discount, bonus, message or print settings.
   /// </summary>
   public class RefundReceipt
   {
      public string Id { get; set; }
      public decimal Sum { get; set; }

      public decimal NeedPaymentSum { get; set; }

      public List<PaymentInfo> AvailablePayments { get; set; }

      public List<Payment> Payments { get; set; }

      public List<RefundReceiptItem> Items { get; set; }


      /// <summary>
      /// IsClose is the only completion flag, and no PaymentSum is kept here.
      /// </summary>
      public bool IsClose { get; set; }
   }

   public class RefundReceiptItem
   {
      public int Index { get; set; }
      public int PackId { get; set; }

      public int ArtCode { get; set; }

      public string Barcode { get; set; }

      public decimal Price { get; set; }

      public decimal Qty { get; set; }

      public decimal ReturnQty { get; set; }
      public string Name { get; set; }

      public decimal Discount { get; set; }

      public decimal Sum { get; set; }

      public decimal PartialMask { get; set; }

      /// <summary>
      /// Признак маркированного товара. Если Истина - возможно сканирование маркировки
      /// </summary>
      public bool IsMarking { get; set; }

      /// <summary>
      /// Маска для маркированного товара
      /// </summary>
      public List<string> MaskMarking { get; set; }

      /// <summary>
      /// Код маркировки для выбранной позиции
      /// </summary>
      public string MarkingCode { get; set; }
   }
}

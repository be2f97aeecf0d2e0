namespace ScoPlugin.Common.BaseTypes.Requests.BaseTypes
{
   /// <summary>
   /// Request copy of a receipt line, a subset of the response ReceiptItem without marking, weight
   /// or image fields. Index counts from 1.
   /// </summary>
   public class ReceiptItem
   {

      /// <summary>
      /// Код позиции в чеке (нумерация с 1)
      /// </summary>
      public int Index { get; set; }
      /// <summary>
      /// Код пакета
      /// </summary>
      public int PackId { get; set; }

      /// <summary>
      /// Артикул (если null, то не найден, отображаем ошибку)
      /// </summary>
      public int ArtCode { get; set; }

      /// <summary>
      /// ШтриКод (если 125 бит EAN-128 если 13 бит - EAN-13)
      /// </summary>
      public string Barcode { get; set; }

      /// <summary>
      /// Цена
      /// </summary>
      public decimal Price { get; set; }

      /// <summary>
      /// Введенное количество или вес
      /// </summary>
      public decimal Qty { get; set; }

      /// <summary>
      /// Наименование
      /// </summary>
      public string Name { get; set; }

      public decimal Discount { get; set; }

      /// <summary>
      /// Сумма по строке со скидкой
      /// </summary>
      public decimal Sum { get; set; }

      /// <summary>
      /// Позиция отменена
      /// </summary>
      public bool IsCancel { get; set; }
   }
}

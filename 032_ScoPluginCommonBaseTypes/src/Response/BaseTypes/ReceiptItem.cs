using ScoPlugin.Common.BaseTypes.Enums;



namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Line of the sales receipt. Index starts at 1 and is the value
   /// EditQtyInCurrentReceipItemParams.Index addresses. When CurrentQty is null, the line is fully
   /// read; otherwise it holds the quantity still left.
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
      /// Оставшиеся количество (Для отмены частичной продажи). Если null значит позиция полностью считана 
      /// </summary>
      public decimal? CurrentQty { get; set; }

      /// <summary>
      /// Количество или вес который нужно считать с весового контроля
      /// </summary>
      public decimal PartialMask { get; set; }

      /// <summary>
      /// Наименование
      /// </summary>
      public string Name { get; set; }

      /// <summary>
      /// Изображение
      /// </summary>
      public byte[] Image { get; set; }

       /// <summary>
       /// Line-level amount; Receipt.Discount holds the receipt-wide figure.
       /// </summary>
       public decimal Discount { get; set; }
      /// <summary>
      /// Сумма по строке со скидкой
      /// </summary>
      public decimal Sum { get; set; }

      /// <summary>
      /// Позиция отменена
      /// </summary>
      public bool IsCancel { get; set; }

      /// <summary>
      /// По позиции требуется ввод веса
      /// </summary>
      public bool IsWeight { get; set; }

      /// <summary>
      /// Текущая позиция
      /// </summary>
      public bool IsCurrent { get; set; }

      /// <summary>
      /// Последняя позиция
      /// </summary>
      public bool IsLast { get; set; }
      
      /// <summary>
      /// Акционный товар
      /// </summary>
      public bool IsPromotion { get; set; }

    /// <summary>
    /// Ограничение по возрасту
    /// </summary>
    public int? AgeLimit { get; set; }

    /// <summary>
    /// Легкий ли товар
    /// </summary>
    public bool IsLightArt { get; set; }

    /// <summary>
    /// Товар не контролируется весами
    /// </summary>
    public bool IsNotArtControlScale { get; set; }

    /// <summary>
    /// Неточный контрольный вес
    /// </summary>
    public bool IsInaccurateControlWeight { get; set; }

    public bool IsPakages { get; set; }

    /// <summary>
    /// Tells an article line from a package line.
    /// </summary>
    public ArtType Type { get; set; }

    /// <summary>
    /// IsMark and MarkCode carry the marking flag and code, as IsMarking and MarkingCode do on
    /// RefundReceiptItem.
    /// </summary>
    public bool IsMark { get; set; }

    public string MarkCode { get; set; }
  }
}

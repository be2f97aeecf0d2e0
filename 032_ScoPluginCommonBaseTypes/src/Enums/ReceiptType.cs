namespace ScoPlugin.Common.BaseTypes.Enums
{
   /// <summary>
   /// Тип чека
   /// </summary>
   public enum ReceiptType
   {
      /// <summary>
      /// Обычная продажа
      /// </summary>
      Sales = 0,

      /// <summary>
      /// Возврат товара
      /// </summary>
      Return = 1,

      /// <summary>
      /// Сторнировать чек
      /// </summary>
      Void = 2
   }

}

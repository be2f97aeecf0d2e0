namespace ScoPlugin.Common.BaseTypes.Enums
{
   /// <summary>
   /// Тип печати чека
   /// </summary>
   public enum PrintReceiptType
   {
      /// <summary>
      /// На бумажном чеке
      /// </summary>
      Paper = 0,

      /// <summary>
      /// По Email
      /// </summary>
      Email = 1,

      /// <summary>
      /// Ссылку на чек 
      /// </summary>
      QrLink = 2,
      /// <summary>
      /// Не печатать
      /// </summary>
      NotPrinted = 3,
      /// <summary>
      /// По Email или ссылкой на чек
      /// </summary>
      EmailOrQrLink = 4
   }
}

namespace ScoPlugin.Common.BaseTypes.Enums
{
   /// <summary>
   /// Вид операции
   /// </summary>
   public enum PaymentType
   {
      /// <summary>
      /// Наличными
      /// </summary>
      Cash = 0,

      /// <summary>
      /// Типе банковской карты
      /// </summary>
      Card = 1,

      /// <summary>
      /// Бонусами 
      /// </summary>
      Bonus = 2,

      /// <summary>
      /// Средствами подарочного сертификата 
      /// </summary>
      GiftCertificate = 3,

      /// <summary>
      /// Средствами QR телефона
      /// </summary>
      QrPhone = 4,

      /// <summary>
      /// Средствами QR кассовой ленты
      /// </summary>
      QrCashDesk = 5,
      /// <summary>
      /// Отложенная оплата (чек сохраняется)
      /// </summary>
      Postponed = 6
   }
}

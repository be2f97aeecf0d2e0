namespace ScoPlugin.Common.BaseTypes.Enums
{
   /// <summary>
   /// Тип поиска определяет то что ищем (товар или дисконт карту)
   /// </summary>
   public enum FindType
   {
      /// <summary>
      /// Все
      /// </summary>
      All = 0,
      /// <summary>
      /// Товар
      /// </summary>
      Art = 1,
      /// <summary>
      /// Дисконт карта
      /// </summary>
      Discount = 2,
      /// <summary>
      /// Подарочный сертификат
      /// </summary>
      GiftCertificate = 3,
      /// <summary>
      /// Скидка на товар
      /// </summary>
      GetDiscountArtInfo = 4
   }
}

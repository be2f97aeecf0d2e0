namespace ScoPlugin.Common.BaseTypes.Enums
{
   /// <summary>
   /// Explicit values; keep the existing numbers when adding members.
   /// </summary>
   public enum AddParameterType
   {
      AgeLimit = 0,
      Weight = 1,
      AntiTheftProtection = 2,
      DivisibleMask = 3,
      Quantity = 4,
      IsPrintingReceipt = 5,
      IsSelectedPakages = 6,
      IsMark = 7,
      /// <summary>
      /// Товар можно добавить несколько раз
      /// </summary>
      MultiArt = 8,
      /// <summary>
      /// Ввод суммы
      /// </summary>
      EnterSumm = 9,
      /// <summary>
      /// Срок годности
      /// </summary>
      ExpiryDate = 10,
      /// <summary>
      /// Печать этикетки
      /// </summary>
      PrintLabel = 11
   }
}

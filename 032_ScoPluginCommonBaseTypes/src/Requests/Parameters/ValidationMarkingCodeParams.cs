using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Параметры для сканирования марьировки
   /// </summary>
   public class ValidationMarkingCodeParams : BaseParams
   {
      /// <summary>
      /// Товар
      /// </summary>
      public Art Art { get; set; }

      /// <summary>
      /// Марькировка
      /// </summary>
      public string MarkingCode { get; set; }
   }
}

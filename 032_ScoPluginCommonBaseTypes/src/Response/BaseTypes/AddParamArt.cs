using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Доп параметры для задания параметров для сохранения в чек или в кассира
   /// </summary>
   public class AddParamArt
   {
      /// <summary>
      /// Параметр
      /// </summary>
      public AddParameterType Type { get; set; }

      /// <summary>
      /// Дополнительный параметры
      /// </summary>
      public object Option { get; set; }

      /// <summary>
      /// true - добавлено самим пользователем. false - пользователем добавлено пользователем
      /// </summary>
      public bool IsUser { get; set; }
   }
}

using ScoPlugin.Common.BaseTypes.Enums;


namespace ScoPlugin.Common.BaseTypes.Requests.BaseTypes
{
    /// <summary>
    /// Uses Value where the response AddParamArt uses Option, and has no IsUser.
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
      public object Value { get; set; }
   }
}

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class WorkDayStateResult : BaseResult
   {
      /// <summary>
      /// IsOpen is the quick flag; WorkDayStatus holds the full state as JSON.
      /// </summary>
      public bool IsOpen { get; set; }

      /// <summary>
      /// Состояние смены в виде json строки
      /// </summary>
      public string WorkDayStatus { get; set; }
   }
}

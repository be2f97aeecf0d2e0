/*
 * Returns key and name options plus a message, using the Response.BaseTypes SelectedItem rather
 * than the request-side one.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class OperationBankTerminalResult : BaseResult
   {
      /// <summary>
      /// Елементы отчёта
      /// </summary>
      public List<SelectedItem> Items { get; set; }

      /// <summary>
      /// Сообщение
      /// </summary>
      public string Message { get; set; }
   }
}

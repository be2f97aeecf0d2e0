using ScoPlugin.Common.BaseTypes.Enums;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Barcodes is a list, so one call can look up several codes; FindType defaults to All.
   /// </summary>
   public class GetInfoParams : BaseParams
   {
      /// <summary>
      /// Тип штрих кода
      /// </summary>
      public FindType FindType { get; set; }

      /// <summary>
      /// Штрих код
      /// </summary>
      public List<string> Barcodes { get; set; }
   }
}

using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
using System.Collections.Generic;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Задаём параметры которые добавляються в корзину
   /// </summary>
   public class SetArtGroupParams : BaseParams
   {
      /// <summary>
      /// Дополнительные параметры
      /// </summary>
      public List<AddParamArt> ArtGroupAddParameters { get; set; }
   }
}

using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
using System.Collections.Generic;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   /// <summary>
   /// Arts keep their list order; ArtGroupAddParameters apply alongside each Art.AddParameters.
   /// </summary>
   public class AddArtsParams : BaseParams
   {
        /// <summary>
        /// Items from QuickSearch sort by order
        /// </summary>
        public List<Art> Arts { get; set; }

      /// <summary>
      /// Дополнительные параметры
      /// </summary>
      public List<AddParamArt> ArtGroupAddParameters { get; set; }
    }
}

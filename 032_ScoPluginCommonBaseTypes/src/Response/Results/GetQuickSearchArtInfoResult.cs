/*
 * Returns a list of QuickSearchArtsInfo, each pairing one ArtInfo with its own AddParamArt
 * parameters, where ArtsInfo uses one shared list.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetQuickSearchArtInfoResult : BaseResult
   {
      public List<QuickSearchArtsInfo> ArtsInfo { get; set; }
   }

   public class QuickSearchArtsInfo
   {
      public ArtInfo ArtInfo { get; set; }

      public List<AddParamArt> AddGroupParameters { get; set; }
   }
}

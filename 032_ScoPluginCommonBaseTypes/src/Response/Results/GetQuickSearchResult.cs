/*
 * Returns the root ArtGroupInfo, a tree whose nodes hold child groups and quick-search items.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetQuickSearchResult : BaseResult
   {
      /// <summary>
      /// Рутовая группа
      /// </summary>
      public ArtGroupInfo RootGroup { get; set; }
   }
}

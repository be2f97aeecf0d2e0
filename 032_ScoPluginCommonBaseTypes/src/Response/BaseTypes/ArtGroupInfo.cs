using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   /// <summary>
   /// Recursive node: ChildGroups repeat this type, so the whole tree hangs from
   /// GetQuickSearchResult.RootGroup.
   /// </summary>
   public class ArtGroupInfo
   {
      /// <summary>
      /// Код группы
      /// </summary>
      public int Key { get; set; }
      /// <summary>
      /// Название группы
      /// </summary>
      public string Name { get; set; }
      /// <summary>
      /// Изображений
      /// </summary>
      public byte[] Image { get; set; }
      /// <summary>
      /// Под группы
      /// </summary>
      public List<ArtGroupInfo> ChildGroups { get; set; }
      /// <summary>
      /// Товары
      /// </summary>
      public List<ArtQuickSearchInfo> Arts { get; set; }
   }
}

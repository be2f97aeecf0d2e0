/*
 * Lists PackageInfo entries, which add nothing to BaseArtInfo, so each package carries the full
 * set of item fields.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class GetPackagesResult : BaseResult
   {
      /// <summary>
      /// Пакеты избранных товаров
      /// </summary>
      public List<PackageInfo> Packages { get; set; }
   }
}

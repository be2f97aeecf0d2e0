/*
 * Sends a list of ArtQuickSearchParams, each naming an item by article code, barcode and package
 * id; unlike Art, none of these are nullable.
 */
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;
using System.Collections.Generic;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class GetQuickSearchArtInfoParams : BaseParams
   {
      public List<ArtQuickSearchParams> Arts { get; set; }
   }

   public class ArtQuickSearchParams
   {
      public int ArtCode { get; set; }

      public string Barcode { get; set; }

      public int PackId { get; set; }
   }

}

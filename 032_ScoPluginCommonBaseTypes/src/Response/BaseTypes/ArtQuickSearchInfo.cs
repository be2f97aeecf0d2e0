/*
 * Quick-search leaf item holding an article code, package id, barcode and display name, listed
 * under ArtGroupInfo.Arts.
 */
namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   public class ArtQuickSearchInfo
   {
      public int ArtCode { get; set; }
      public int PackId { get; set; }

      public string Barcode { get; set; }

      public string Name { get; set; }
   }
}

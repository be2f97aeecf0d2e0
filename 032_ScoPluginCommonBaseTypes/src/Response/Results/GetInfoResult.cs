using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   /// <summary>
   /// One section per FindType: articles, discount card and gift certificate.
   /// </summary>
   public class GetInfoResult : BaseResult
   {
      /// <summary>
      /// Price and description into group
      /// </summary>
      public ArtsInfo ArtsInfo { get; set; }

      /// <summary>
      /// Current discount summa, bonus, name, type client
      /// </summary>
      public DiscountInfo DiscountInfo { get; set; }

      /// <summary>
      /// Info about gift certificate
      /// </summary>
      public GiftCertificateInfo GiftCertificateInfo { get; set; }
   }
}

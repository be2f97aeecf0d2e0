/*
 * Response-side key and name pair, returned through GetPaymentResult.AddParameter.
 */
namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   public class AddParam
   {
      public int Key { get; set; }
      public string Name { get; set; }
   }
}

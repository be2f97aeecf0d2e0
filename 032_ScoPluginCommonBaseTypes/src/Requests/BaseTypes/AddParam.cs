/*
 * Pairs an integer key with a string value; GetPaymentParams carries one as its AddParameter.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.BaseTypes
{
   public class AddParam
   {
      public int Key { get; set; }
      public string Value { get; set; }
   }
}

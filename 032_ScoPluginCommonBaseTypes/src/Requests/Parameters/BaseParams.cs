/*
 * Empty root of all request parameters; Request<TParameters> requires TParameters to derive from
 * it.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class BaseParams
   {
       
   }
}

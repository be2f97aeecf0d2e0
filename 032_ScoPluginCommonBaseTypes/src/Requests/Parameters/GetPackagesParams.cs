/*
 * Empty request body; it derives from BaseParams and adds no members.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class GetPackagesParams : BaseParams
   {

   }
}

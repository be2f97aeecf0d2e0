/*
 * Empty request body that derives from BaseParams and declares no members.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class GetQuickSearchParams : BaseParams
   {
   }
}

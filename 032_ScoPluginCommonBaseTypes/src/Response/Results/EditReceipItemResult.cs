/*
 * A status-only result whose single member is the inherited ResultType.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class EditReceipItemResult : BaseResult
   {
   }
}

/*
 * Adds nothing to BaseResult; callers read the outcome from ResultType.
 */
namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class CloseWorkDayResult : BaseResult
   {
   }
}

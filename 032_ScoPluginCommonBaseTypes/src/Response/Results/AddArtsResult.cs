/*
 * Adds nothing to BaseResult; ValidationMarkingCodeResult derives from it.
 */
using ScoPlugin.Common.BaseTypes.Response.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class AddArtsResult : BaseResult
   {
   }
}

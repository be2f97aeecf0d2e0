/*
 * Empty subclass of AddArtsResult, so it can be assigned wherever AddArtsResult is expected.
 */
using ScoPlugin.Common.BaseTypes.Enums;

namespace ScoPlugin.Common.BaseTypes.Response.Results
{
   public class ValidationMarkingCodeResult : AddArtsResult
   {

   }
}

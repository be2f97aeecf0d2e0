/*
 * Empty request body; the parameter type alone identifies the call.
 */
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;


namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class CashDeskSettingsParams : BaseParams
   {
   }
}

/*
 * Carries a chosen SelectedItem key and name pair together with the assistant barcode.
 */
using ScoPlugin.Common.BaseTypes.Requests.BaseTypes;

namespace ScoPlugin.Common.BaseTypes.Requests.Parameters
{
   public class OperationBankTerminalParams : BaseAssistantParams
   {
      public SelectedItem SelectedItem { get; set; }
   }
}

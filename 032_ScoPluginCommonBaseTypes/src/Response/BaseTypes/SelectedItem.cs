/*
 * A key and name option, listed in OperationBankTerminalResult.Items.
 */
namespace ScoPlugin.Common.BaseTypes.Response.BaseTypes
{
   public class SelectedItem
   {
      public int Key { get; set; }
      public string Name { get; set; }
   }
}

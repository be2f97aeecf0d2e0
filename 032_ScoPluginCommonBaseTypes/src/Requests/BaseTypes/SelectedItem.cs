/*
 * A key and name pair that OperationBankTerminalParams carries as its SelectedItem.
 */
namespace ScoPlugin.Common.BaseTypes.Requests.BaseTypes
{
   public class SelectedItem
   {
      public int Key { get; set; }
      public string Name { get; set; }
   }
}

/*
 * Gives the terminal class a blank-string test: null, empty and all-whitespace strings count as
 * blank.
 */
namespace DorsaLor
{
	public partial class IxterenBankTerminal
	{
		private static bool IsNullOrWhiteSpace(string value)
		{
			return value == null || value.Trim().Length == 0;
		}
	}
}

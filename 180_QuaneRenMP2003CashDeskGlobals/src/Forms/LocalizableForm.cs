using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.Forms
{
	/// <summary>
	/// Форма кассы, берущая тексты из CashDeskStings.
	/// </summary>
	public class LocalizableForm : Form
	{
		protected string GetString(string key)
		{
			return CashDeskStings.GetString(key);
		}

		protected string GetString(int key)
		{
			return CashDeskStings.GetString(key);
		}
	}
}

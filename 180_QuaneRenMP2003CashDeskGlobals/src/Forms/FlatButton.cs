using System.Windows.Forms;

namespace QuaneRen.MP2003.CashDesk.Globals.Forms
{
	/// <summary>
	/// Плоская кнопка экранов кассы.
	/// </summary>
	public class FlatButton : Button
	{
		public FlatButton()
		{
			FlatStyle = FlatStyle.Flat;
			UseVisualStyleBackColor = false;
		}
	}
}

/*
 * Declares modal display of forms with their dialog result, and closing all modal forms at once.
 */
using System.Windows.Forms;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.GUISupport
{
	public interface IModalFormController
	{
		DialogResult ShowModalForm(Form form);
		void CloseAllModalForms();
	}
}

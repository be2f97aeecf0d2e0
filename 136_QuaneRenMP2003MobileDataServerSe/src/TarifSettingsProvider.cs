/*
 * Shows the tariff settings form and returns its dialog result. The overload without a database
 * opens its own MPBaseMediator for the dialog and closes it in finally, even if the form throws.
 */
using System.Windows.Forms;

using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	class TarifSettingsProvider : IServiceSettingsProvider
	{
		#region IServiceSettings Members

		public DialogResult ShowSettingsDialog(IMPDataBase dataBase, bool isReadonly)
		{
			SettingsForm form = new SettingsForm();
			DialogResult dr = form.Execute(isReadonly);

			return dr;
		}

		public DialogResult ShowSettingsDialog(bool isReadonly)
		{
			MPBaseMediator db = new MPBaseMediator();
			try
			{
				db.Open(null, false, false);
				return this.ShowSettingsDialog(db, isReadonly);
			}
			finally
			{
				db.Close();
			}
		}

		#endregion
	}
}

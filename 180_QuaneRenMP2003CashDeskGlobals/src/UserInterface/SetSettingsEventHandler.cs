using System;

namespace QuaneRen.MP2003.CashDesk.Globals.UserInterface
{
	public delegate void SetSettingsEventHandler(object sender, SetSettingsEventArgs e);

	/// <summary>
	/// Вызов настроек из интерфейса; Restart - настройки сохранены, нужен перезапуск.
	/// </summary>
	public class SetSettingsEventArgs : EventArgs
	{
		private bool restart = false;

		public bool Restart
		{
			get { return restart; }
			set { restart = value; }
		}
	}
}

using System;
using System.Windows.Forms;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.CashDesk.CashDeskSys.MessageService;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.UserInterface;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskGUI
{
	/// <summary>
	/// Простой интерфейс кассы: одно окно продажи (SaleForm), команды на клавишах.
	/// Локальный профиль называет его GUIName "Simple".
	/// </summary>
	public class SimpleUserInterface : IUserInterface
	{
		public const string Name = "Simple";

		private SaleForm form;

		public event GUIClosedEventHandler GUIClosed;

		public event SetSettingsEventHandler SetSettings;

		public string GUIName
		{
			get { return Name; }
		}

		/// <summary>
		/// Подключает локальную БД (по файлу настроек программы), открывает устройства профиля и
		/// отдаёт окно продажи домену кассы.
		/// </summary>
		public void InitGUI()
		{
			CashProfile profile = CashProfile.GetUniqueInstance();
			DataHolder holder = DataHolder.GetUniqueInstance();
			holder.Connect();
			DeviceManager.GetUniqueInstance().Init(profile);
			// сервис сообщений: клиенты из папки программы, их сообщения - из базы кассы
			MessageCenter.Start(new CashDeskMessageClientParamLoader(holder.LocalDB));

			form = new SaleForm(holder);
			form.SettingsRequested += new EventHandler(form_SettingsRequested);
			form.FormClosed += new FormClosedEventHandler(form_FormClosed);
			CashDeskDomainService.GetUniqueInstance().SetDomainCommon(form, holder);
		}

		public void Start()
		{
			form.Start();
		}

		public Form MainGUIForm
		{
			get { return form; }
		}

		public void SetDataSyncInfo(DataSyncInfo info)
		{
			form.SetDataSyncInfo(info);
		}

		public void SetSknoSyncInfo(bool isConnected)
		{
			form.SetSknoSyncInfo(isConnected);
		}

		private void form_SettingsRequested(object sender, EventArgs e)
		{
			SetSettingsEventArgs args = new SetSettingsEventArgs();
			SetSettingsEventHandler handler = SetSettings;
			if (handler != null)
			{
				handler(this, args);
			}
			// настройки сохранены: программа закрывается и запускается заново
			if (args.Restart)
			{
				LocalCompManagment.RestartApplication = true;
				form.Close();
			}
		}

		private void form_FormClosed(object sender, FormClosedEventArgs e)
		{
			CashDeskDomainService.GetUniqueInstance().Logout();
			MessageCenter.Stop();
			DeviceManager.GetUniqueInstance().Close();
			DataHolder.GetUniqueInstance().Disconnect();

			GUIClosedEventHandler handler = GUIClosed;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
	}
}

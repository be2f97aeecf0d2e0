using System;
using System.Threading;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIForms;
using QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers;
using QuaneRen.MP2003.ProcessingCashDesk.Controllers.MainForm;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.Services;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.App
{
	/// <summary>
	/// Запуск процессинговой кассы.
	/// </summary>
	public static class Program
	{
		[STAThread]
		static void Main()
		{
			try
			{
				Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);

				//файл настроек приложения (<программа>.xml рядом с программой)
				FileSettingsService.Execute();

				MainFormView mainForm = Start();
				Application.Run(mainForm);
				Stop();

				// Перезапуск после закрытия главной формы (перезапуск из окна выхода или после правки профиля).
				if (LocalCompManagment.RestartApplication)
				{
					Application.Restart();
				}
			}
			catch (MPCashDeskAbortException ex)
			{
				// Кассир отказался продолжать запуск (профиль, устройства).
				Log.Write(ex, null);
			}
			catch (Exception err)
			{
				ExitAfterException(err);
			}
		}

		/// <summary>
		/// Главная форма, сессия до входа кассира и запуск кассы (MainFormController.Run): база, профиль, обмен
		/// данными, устройства, рабочий день, вход кассира. Отдаёт показанную главную форму.
		/// </summary>
		public static MainFormView Start()
		{
			MainFormView mainForm = new MainFormView();
			// Представления контроллеров строятся с главной формой.
			ControllerEnvironment.MainForm = mainForm;
			// Шлюзам сессии нужна база кассы; до входа кассира работает гостевая сессия.
			DataBaseService.GetUniqueInstance().Execute();
			ISession session = SessionManager.Instance.OpenGuestSession();
			new MainFormController(session).Run();
			return mainForm;
		}

		/// <summary>
		/// После закрытия главной формы: устройства и сессия закрываются.
		/// </summary>
		public static void Stop()
		{
			DeviceManager.GetUniqueInstance().CloseDevices();
			SessionManager.Instance.CloseSession();
			DataBaseService.GetUniqueInstance().Close();
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			ExitAfterException(e.Exception);
			Application.Exit();
		}

		//Сообщение о критической ошибке
		private static void ExitAfterException(Exception err)
		{
			Log.Write(err, null);
			MessageForm msgForm = new MessageForm();
			msgForm.Profile = PCashProfile.UniqueInstance ?? PCashProfile.GetDefaultProfile();
			msgForm.ShowError(err.Message);
			msgForm.Close();
		}
	}
}

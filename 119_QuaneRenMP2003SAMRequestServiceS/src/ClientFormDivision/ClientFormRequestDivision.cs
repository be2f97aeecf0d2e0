using System;
using System.Windows.Forms;
using System.Collections.Generic;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using QuaneRen.MP2003.SAMRequestService.RequestEntities;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ServerOperating;
using QuaneRen.Globals.Forms;

namespace QuaneRen.MP2003.SAMRequestService.SAMRequestServicePlugin.ClientFormDivision
{
	/// <summary>
	/// Раздел проблемных заявок на клиентские анкеты.
	/// </summary>
	internal class ClientFormRequestDivision : Division
	{
		private ClientFormProblemControl problemDivisionControl;
		private RemoteServerController remoteServerController;
		private bool isConnected;
		private IShellInterface shellInterface;

		/// <summary>
		/// Конструктор
		/// </summary>
		public ClientFormRequestDivision(RemoteServerController remoteServerController)
			: base(CultureStrings.ProblemClientRequestDivisionName, CultureStrings.ProblemClientRequestDivisionName, Images.ProblemRequestsDivision, true)
		{
			if (remoteServerController == null)
				throw new ArgumentNullException("remoteServerController");

			this.remoteServerController = remoteServerController;
		}

		/// <summary>
		/// Установка интерфейса, предостовляемого оболочкой
		/// </summary>
		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
				throw new ArgumentNullException("shellInterface");

			this.shellInterface = shellInterface;
			// This handler is removed in Dispose. That works with a new delegate instance, since
			// delegates compare equal by target and method.
			shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
		}

		private void shellInterface_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.F5)
				problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
		}

		/// <summary>
		/// Возвращает элемент, который будет выполнять роль формы раздела
		/// </summary>
		protected override Control GetControl()
		{
			// Each call builds a new control and the field keeps only the latest one. The F5,
			// connect and disconnect paths all act on that one.
			problemDivisionControl = new ClientFormProblemControl(this);
			return problemDivisionControl;
		}

		/// <summary>
		/// Установлено ли сетевое соединение.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return isConnected;
			}
		}

		/// <summary>
		/// Получает проблемные пакеты
		/// </summary>
		public IEnumerable<SAMClientFormProblemRequest> LoadProblemRequests()
		{
			try
			{
				// Both catch branches report the error here and return an empty list. Callers
				// always get a list and never see the exception.
				return remoteServerController.GetClientFormProblemRequests();
			}
			catch (RemoteServerTimeoutException)
			{
				// A timeout gets its own fixed message instead of the exception text.
				MPMessage.ShowError(CultureStrings.RemoteServerTimeout);
				return new List<SAMClientFormProblemRequest>();
			}
			catch (Exception e)
			{
				// The dialog is owned by the section's form, so it stays on top of it.
				MPMessage.ShowErrorEx(problemDivisionControl.ParentForm, e.Message, e);
				return new List<SAMClientFormProblemRequest>();
			}
		}

		/// <summary>
		/// Показывает дополнительную информацию об анкете
		/// </summary>
		public void ShowRequestinfo(SAMClientFormProblemRequest request)
		{
			if (request == null)
				throw new ArgumentNullException("request");

			ProblemRequestItemInfo form = new ProblemRequestItemInfo(request);
			shellInterface.ShowDialog(form);
		}

		/// <summary>
		/// Перевод НФ в состояние "Соединение установлено"
		/// </summary>
		public void SetConnectedState()
		{
			isConnected = true;
			// The control's state is switched before the refresh, so the list reloads in connected
			// mode.
			problemDivisionControl.SetState(isConnected);
			problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
		}

		/// <summary>
		/// Перевод НФ в состояние "Соединение отсутствует"
		/// </summary>
		public void SetDisconnectedState()
		{
			isConnected = false;
			problemDivisionControl.SetState(isConnected);
		}


		/// <summary>
		/// Вызывается оболочкой при выборе раздела в списке разделов модуля
		/// </summary>
		/// <returns>Всегда значение true</returns>
		public override bool EnterMode()
		{
			// With no connection the old list stays as it is and no server call is made.
			if (isConnected)
				problemDivisionControl.RefreshEventsList(this, EventArgs.Empty);
			return true;
		}

		/// <summary>
		/// Выполняет действия по освобождению ресурсов
		/// </summary>
		public override void Dispose()
		{
			// This unsubscribes the shell handler so the shell no longer calls into this disposed
			// section.
			shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
			shellInterface = null;
			remoteServerController = null;
			shellInterface = null;
			problemDivisionControl.Dispose();
			problemDivisionControl = null;
			remoteServerController = null;
		}
	}
}

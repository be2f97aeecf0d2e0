using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Drawing = System.Drawing;

using DivisionSupport = QuaneRen.MP2003.ProcessingCenter.ServicePluginBase.DivisionSupport;
using mpMsg = QuaneRen.Globals.Forms.MPMessage;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.TSServerPlugin.ServerInteract;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin.JournalDivisionUnits
{
	/// <summary>
	/// Внутрнний дивизион расположения журнала получения событий.
	/// </summary>
	internal class JounalDivision : DivisionSupport.Division
	{
		/// <summary>
		/// Создает новый экземпляр класса JournalDivision.
		/// </summary>
		/// <param name="deviceStorage">Хранилище устройств, с которым работает внутренний дивизион журнала.</param>
		/// <exception cref="ArgumentNullException">Параметр deviceStorage равен null.</exception>
		public JounalDivision(RemoteServerDeviceStorage deviceStorage)
			: base(CultureStrings.JournalDivisionName, CultureStrings.JournalDivisionName,
				Images.Journal16x16, true)
		{
			if (deviceStorage == null)
				throw new ArgumentNullException("deviceStorage");
			this.deviceStorage = deviceStorage;
		}

		/// <summary>
		/// Выполняет установку интерфейсного объекта родительского приложения.
		/// </summary>
		/// <param name="shellInterface">Интерфейсный объект родительского приложения.</param>
		/// <exception cref="ArgumentNullException">Параметр shellInterface равен null.</exception>
		public void SetShellInterface(IShellInterface shellInterface)
		{
			if (shellInterface == null)
				throw new ArgumentNullException("shellInterface");
			this.shellInterface = shellInterface;
			shellInterface.KeyDown += new KeyEventHandler(shellInterface_KeyDown);
		}

		#region
		/// <summary>
		/// Only F5 is acted on. e.Handled is never set, so the key still reaches other KeyDown
		/// subscribers.
		/// </summary>
		void shellInterface_KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.F5:
					{
						// journalControl is assigned only in GetControl, so F5 depends on the
						// control having been created first.
						journalControl.RefreshEventsList(this, EventArgs.Empty);
						break;
					}
				default:
					break;
			}
		}
		#endregion

		/// <summary>
		/// При переопределении в производном классе обеспечивает создание элемента управления,
		/// независимо от переданного параметра, и возвращает его вызывающему объекту.
		/// </summary>
		/// <returns>Элемент управления, основанный на Control.</returns>
		protected override Control GetControl()
		{
			// Each call builds a new control, and the field keeps only the latest one.
			this.journalControl = new JournalControl(this);
			return this.journalControl;
		}

		/// <summary>
		/// Значение true, если фильтруемый диспетчер успешно сконнектился к серверу, иначе false.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return this.isConnected;
			}
		}

		/// <summary>
		/// Выполняет загрузку событий системного журнала, удовлетворяющих указанному фильтру.
		/// </summary>
		/// <param name="filter">Фильтр системных событий.</param>
		/// <returns>Коллекцию системных событий, удовлетворяющих указанному фильтру.</returns>
		/// <exception cref="ArgumentNullException">Параметр filter равен null.</exception>
		public ICollection<SystemEvent> LoadLogEvents(SystemEventFilter filter)
		{
			if (filter == null)
				throw new ArgumentNullException("filter");
			try
			{
				return deviceStorage.GetJournalEvents(filter);
			}
			catch (RemoteServerTimeoutException)
			{
				// This catch must stay above the general Exception catch, since C# rejects a
				// broader catch placed before a narrower one.
				mpMsg.ShowError(shellInterface.TopControl, CultureStrings.RemoteServerTimeout);
			}
			catch (Exception exc)
			{
				mpMsg.ShowErrorEx(shellInterface.TopControl, exc.Message, exc);
			}
			// Reached only after an error has been shown. Returning an empty list, never null,
			// lets callers fill the view without a null check.
			return new List<SystemEvent>();
		}

		/// <summary>
		/// Выполняет установку состояния "Connected" внутреннего диспетчера дивизиона. 
		/// Состояние "Connected" указывает на то, что диспетчер выполнил коннект к
		/// серверу и в дальнейшем возможна фильтрация и получение актуальных  событий системного журнала.
		/// </summary>
		public void SetConnectedState()
		{
			// The flag is set before SetState so the control gets the new value, and the list is
			// reloaded right after connecting.
			this.isConnected = true;
			journalControl.SetState(isConnected);
			journalControl.RefreshEventsList(this, EventArgs.Empty);
		}

		/// <summary>
		/// Выполняет установку состояния "Disconnected" внутреннего диспетчера дивизиона.
		/// Состояние "Disconnected" указывает на то, что диспетчер не подключен к
		/// серверу и получение событий системного журнала невозможно.
		/// </summary>
		public void SetDisconnectedState()
		{
			this.isConnected = false;
			journalControl.SetState(isConnected);
		}

		/// <summary>
		/// Выполняет обработку входа в связанный с дивизионом режим.
		/// </summary>
		/// <returns>Возвращет значение true, если удалось
		/// войти в элемент управления; значение false - в противном
		/// случае.</returns>
		public override bool EnterMode()
		{
			// While disconnected the list is left unchanged. The method always returns true, so
			// entering the mode is never refused.
			if (this.isConnected)
				journalControl.RefreshEventsList(this, EventArgs.Empty);
			return true;
		}

		#region IDisposable Members
		/// <summary>
		/// Выполняет освобождение всех ресурсов, занятых объектом.
		/// </summary>
		public override void Dispose()
		{
			// Removal works with a new delegate instance because delegates compare equal when
			// their target and method match.
			this.shellInterface.KeyDown -= new KeyEventHandler(shellInterface_KeyDown);
			this.shellInterface = null;
			this.deviceStorage = null;
			this.shellInterface = null;

			this.journalControl.Dispose();
			this.journalControl = null;
			this.deviceStorage = null;
		}
		#endregion

		#region Fields
		private JournalControl journalControl;
		private RemoteServerDeviceStorage deviceStorage;
		private bool isConnected;
		private IShellInterface shellInterface;
		#endregion
	}
}

using System;
using System.Drawing;
using QuaneRen.MP2003.CommonUnits.ImplementationManagment;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;
using QuaneRen.MP2003.ProcessingCashDesk.OnlineServices;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers
{
	/// <summary>
	/// Действие, выполняемое под окном ожидания.
	/// </summary>
	public delegate void WaitMethodInvoker();

	/// <summary>
	/// Представление контроллера: окно ожидания и сообщения.
	/// </summary>
	public interface IPresenter
	{
		void ShowWait(string message);

		void ShowWaitAsync(string message);

		void HideWait();

		void SetWaitText(string message);

		string WaitText { get; }

		/// <summary>
		/// Выполняет method под окном ожидания с текстом message.
		/// </summary>
		void ShowWait(string message, WaitMethodInvoker method);

		IMessageService MessageService { get; }
	}

	/// <summary>
	/// Представление контроллера без своего окна.
	/// </summary>
	public interface ICommonPresenter : IPresenter
	{
	}

	/// <summary>
	/// Касса как приложение: то, что контроллеры просят у главного контроллера (MainFormController).
	/// </summary>
	public interface IApplicationController
	{
		void Login();

		void Exit(bool confirm);

		void Restart(bool confirm);

		void Block();

		SharedDataService SharedData { get; }

		/// <summary>
		/// Модуль скидок профиля (нет - null).
		/// </summary>
		QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.IDiscount DiscountLib { get; }
	}

	/// <summary>
	/// Описание контроллера для меню и заголовка окна.
	/// </summary>
	public class ControllerInfo
	{
		public string Name { get; set; }

		public string Description { get; set; }

		public Image Picture { get; set; }

		public Image SmallPicture { get; set; }

		public FastKey FastKey { get; set; }
	}

	/// <summary>
	/// Результат окна дочернего контроллера.
	/// </summary>
	public class FormResultEventArgs : EventArgs
	{
		private readonly FormResult formResult;

		public FormResultEventArgs(FormResult formResult)
		{
			this.formResult = formResult;
		}

		public FormResult FormResult
		{
			get { return formResult; }
		}
	}

	/// <summary>
	/// Общее окружение контроллеров: главная форма, с которой строятся представления, и главный контроллер.
	/// </summary>
	public static class ControllerEnvironment
	{
		private static object mainForm;
		private static IApplicationController applicationController;

		/// <summary>
		/// Главная форма кассы (MainFormView); представления строятся с ней и своим контроллером.
		/// </summary>
		public static object MainForm
		{
			get { return mainForm; }
			set { mainForm = value; }
		}

		public static IApplicationController ApplicationController
		{
			get { return applicationController; }
			set { applicationController = value; }
		}
	}

	/// <summary>
	/// Контроллер: сессия кассира, шлюзы, профиль, устройства и представление, которое находит
	/// ImplementationManager по интерфейсу TPresenter.
	/// </summary>
	public abstract class Controller<TPresenter> where TPresenter : IPresenter
	{
		private ISession session;
		private TPresenter presenter;

		protected Controller(ISession session)
		{
			this.session = session;
			IApplicationController application = this as IApplicationController;
			if (application != null)
			{
				ControllerEnvironment.ApplicationController = application;
			}
		}

		public ISession Session
		{
			get
			{
				// Вход кассира (ApplicationConroller.Login) открывает новую сессию и закрывает прежнюю:
				// контроллер, созданный до входа, переходит на текущую сессию.
				if (session != null && session.IsClosed && SessionManager.Instance.CurrentSession != null)
				{
					session = SessionManager.Instance.CurrentSession;
				}
				return session;
			}
			set { session = value; }
		}

		/// <summary>
		/// Представление; создаётся при первом обращении.
		/// </summary>
		public TPresenter Presenter
		{
			get
			{
				if (presenter == null)
				{
					presenter = ImplementationManager.CreatePresenter<TPresenter>(ControllerEnvironment.MainForm, this);
				}
				return presenter;
			}
		}

		public T GetGateway<T>() where T : class
		{
			return Session.GetGateway<T>();
		}

		public PCashProfile Profile
		{
			get { return PCashProfile.UniqueInstance; }
		}

		public DeviceManager DeviceManager
		{
			get { return DeviceManager.GetUniqueInstance(); }
		}

		public OnlineServiceManager OnlineServiceManager
		{
			get { return OnlineServiceManager.GetUniqueInstance(); }
		}

		public IMessageService MessageService
		{
			get { return Presenter.MessageService; }
		}

		/// <summary>
		/// Главный контроллер кассы (MainFormController.Instance).
		/// </summary>
		protected IApplicationController ApplicationConroller
		{
			get { return ControllerEnvironment.ApplicationController; }
		}
	}

	/// <summary>
	/// Контроллер без своего окна (окно ожидания и сообщения - общие).
	/// </summary>
	public class CommonController : Controller<ICommonPresenter>
	{
		public CommonController(ISession session)
			: base(session)
		{
		}
	}

	/// <summary>
	/// Контроллер окна: показ, скрытие, результат окна.
	/// </summary>
	public abstract class GuiController<TPresenter> : Controller<TPresenter>, IGuiController
		where TPresenter : IGuiPresenter
	{
		private FormResult formResult = FormResult.Unknown;

		protected GuiController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Окно скрыто.
		/// </summary>
		public event EventHandler ControllerHide;

		public virtual void Show()
		{
			formResult = FormResult.Unknown;
			Presenter.Show();
		}

		public virtual void ShowModal()
		{
			formResult = FormResult.Unknown;
			Presenter.ShowModal();
		}

		public virtual void Hide()
		{
			Presenter.Hide();
			EventHandler handler = ControllerHide;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}

		public ControllerInfo ControllerInfo
		{
			get { return Presenter.ControllerInfo; }
		}

		public FormResult FormResult
		{
			get { return formResult; }
			set { formResult = value; }
		}

		/// <summary>
		/// Экранные клавиатуры окна.
		/// </summary>
		public IKeyboardService KeyboardService
		{
			get { return new Keyboards.KeyboardService(Session); }
		}
	}

	/// <summary>
	/// Контроллер окна-меню: кнопки меню - дочерние контроллеры.
	/// </summary>
	public abstract class MenuController<TPresenter> : GuiController<TPresenter>
		where TPresenter : IGuiPresenter
	{
		protected MenuController(ISession session)
			: base(session)
		{
		}

		public abstract IGuiController[] MenuControllers { get; }
	}
}

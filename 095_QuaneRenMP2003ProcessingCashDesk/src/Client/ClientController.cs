using System;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.Client
{
	using Entities = QuaneRen.MP2003.Entities;

	/// <summary>
	/// Раздел «Клиенты»: поиск клиента (FindClientController), затем его данные (ClientFormController),
	/// карты (FindCardController -> CardFormController) и анкеты (FormListController).
	/// </summary>
	public class ClientController : GuiController<IClientPresenter>
	{
		private Entities.Client currentClient;
		private FindClientController findClientController;
		private FindCardController findCardController;

		public ClientController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Выбранный клиент; null, пока клиент не найден.
		/// </summary>
		public Entities.Client CurrentClient
		{
			get { return currentClient; }
			set
			{
				currentClient = value;
				Presenter.ShowClient(value);
			}
		}

		/// <summary>
		/// Открывает поиск клиента; выбранный клиент становится текущим.
		/// </summary>
		public void FindClient()
		{
			FindClientController.Show();
		}

		/// <summary>
		/// Данные текущего клиента.
		/// </summary>
		public void EditClient()
		{
			if (currentClient == null)
			{
				FindClient();
				return;
			}
			new ClientFormController(Session).Show(currentClient);
		}

		/// <summary>
		/// Карты текущего клиента: выбранная карта открывается на редактирование.
		/// </summary>
		public void ShowCards()
		{
			if (currentClient == null)
			{
				FindClient();
				return;
			}
			FindCardController.Show(currentClient);
		}

		/// <summary>
		/// Анкеты текущего клиента.
		/// </summary>
		public void ShowForms()
		{
			if (currentClient == null)
			{
				FindClient();
				return;
			}
			new FormListController(Session).Show(currentClient);
		}

		private FindClientController FindClientController
		{
			get
			{
				if (findClientController == null)
				{
					findClientController = new FindClientController(Session);
					findClientController.ControllerHide += FindClientController_ControllerHide;
				}
				return findClientController;
			}
		}

		private FindCardController FindCardController
		{
			get
			{
				if (findCardController == null)
				{
					findCardController = new FindCardController(Session);
					findCardController.ControllerHide += FindCardController_ControllerHide;
				}
				return findCardController;
			}
		}

		private void FindClientController_ControllerHide(object sender, EventArgs e)
		{
			// Поиск без выбора оставляет текущего клиента.
			if (findClientController.SelectedClient != null)
			{
				CurrentClient = findClientController.SelectedClient;
			}
		}

		private void FindCardController_ControllerHide(object sender, EventArgs e)
		{
			DCard card = findCardController.SelectedCard;
			if (card != null && currentClient != null)
			{
				new CardFormController(Session).Show(card, currentClient);
			}
		}
	}
}

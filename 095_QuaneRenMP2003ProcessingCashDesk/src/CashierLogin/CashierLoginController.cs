using System;
using System.Collections.Generic;
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.CommonUnits.SessionManagement;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.SessionManagement;

namespace QuaneRen.MP2003.ProcessingCashDesk.Controllers.CashierLogin
{
	/// <summary>
	/// Вход кассира: окно держится, пока кассир не введёт свой пароль (CASHIERKEY) или не приложит ключ;
	/// кассир проверяется по локальной БД кассы (181 Cashier: отключён, группа, торговая точка), затем
	/// открывается его сессия (SessionManager.CurrentSession).
	/// </summary>
	public class CashierLoginController : GuiController<ICashierLoginPresenter>
	{
		private bool loggedIn;

		public CashierLoginController(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Вошёл ли кассир за последний показ окна.
		/// </summary>
		public bool LoggedIn
		{
			get { return loggedIn; }
		}

		/// <summary>
		/// Показывает окно и ждёт входа кассира.
		/// </summary>
		public override void Show()
		{
			loggedIn = false;
			FormResult = FormResult.Unknown;
			Presenter.ShowModal();
		}

		/// <summary>
		/// Вход по паролю или коду ключа. Неверный пароль показывается кассиру, окно остаётся.
		/// </summary>
		public bool Login(string password)
		{
			QuaneRen.MP2003.Entities.Cashier cashier;
			try
			{
				DataBaseGateway.DataHolder dataHolder = DataBaseGateway.DataHolder.GetUniqueInstance();
				QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Cashier found =
					new QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Cashier(dataHolder, password, Profile.SareaId);
				cashier = ToEntity(found);
			}
			catch (MPDomainException ex)
			{
				MessageService.ShowError(ex.Message);
				return false;
			}

			// Шлюзы сессии (рабочий день) берут торговую точку и кассу профиля.
			SessionManager.Instance.SAreaID = Profile.SareaId;
			SessionManager.Instance.SystemID = Profile.CashDeskId;
			Session = SessionManager.Instance.OpenSession(cashier, null);
			Log.Write(String.Format("Вход кассира {0} ({1}).", cashier.CashierName, cashier.CashierID), Log.MessageType.Information, this);

			loggedIn = true;
			FormResult = FormResult.Ok;
			Hide();
			return true;
		}

		/// <summary>
		/// Кассир сессии: права его группы переносятся с проверенного кассира 181.
		/// </summary>
		private static QuaneRen.MP2003.Entities.Cashier ToEntity(QuaneRen.MP2003.CashDesk.CashDeskSys.Domain.Cashier found)
		{
			Dictionary<CashierPermissions, bool> permissions = new Dictionary<CashierPermissions, bool>();
			foreach (CashierPermissions permission in Enum.GetValues(typeof(CashierPermissions)))
			{
				if (found.ChekPermission(permission))
				{
					permissions[permission] = true;
				}
			}
			QuaneRen.MP2003.Entities.CashierGroup group =
				new QuaneRen.MP2003.Entities.CashierGroup(found.CashierGroupId, String.Empty, false, permissions);
			return new QuaneRen.MP2003.Entities.Cashier(found.CashierId, found.CashierName, false, false, null,
				new int[0], group);
		}
	}
}

using System.Collections;
using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.Globals.CashDesk;
using DataHolder = QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway.DataHolder;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	/// <summary>
	/// Доменная служба кассы: текущий профиль кассы, который читают драйверы и модули, и вошедший кассир.
	/// </summary>
	public class CashDeskDomainService
	{
		private static readonly CashDeskDomainService uniqueInstance = new CashDeskDomainService();

		private Cashier currentCashier;

		public static CashDeskDomainService GetUniqueInstance()
		{
			return uniqueInstance;
		}

		/// <summary>
		/// Профиль кассы, загруженный из локальной БД (CashProfile.LoadSettings).
		/// </summary>
		public CashProfile CurrentCashProfile
		{
			get { return CashProfile.GetUniqueInstance(); }
		}

		/// <summary>
		/// Вошедший кассир (null - никто не вошёл).
		/// </summary>
		public Cashier CurrentCashier
		{
			get { return currentCashier; }
		}

		/// <summary>
		/// Вход кассира по паролю на торговой точке профиля (device - устройство, с которого введён пароль).
		/// Неверный пароль или кассир без допуска - MPDomainException и событие LoginFailed.
		/// </summary>
		public void Login(string password, CashProfile.Device device)
		{
			Cashier cashier;
			try
			{
				cashier = new Cashier(DataHolder.GetUniqueInstance(), password, CurrentCashProfile.SareaId);
			}
			catch (MPDomainException ex)
			{
				Hashtable failed = new Hashtable();
				failed.Add(CashDeskEventInfo.ErrorMessage, ex.Message);
				if (device != null)
				{
					failed.Add(CashDeskEventInfo.Device, device);
				}
				EventCenter.SendEvent(CashDeskEvents.LoginFailed, failed);
				throw;
			}
			currentCashier = cashier;
			Hashtable parameters = new Hashtable();
			parameters.Add(CashDeskEventInfo.Cashier, cashier);
			EventCenter.SendEvent(CashDeskEvents.APP_CashierLogin, parameters);
		}

		/// <summary>
		/// Выход кассира.
		/// </summary>
		public void Logout()
		{
			Cashier cashier = currentCashier;
			currentCashier = null;
			if (cashier != null)
			{
				Hashtable parameters = new Hashtable();
				parameters.Add(CashDeskEventInfo.Cashier, cashier);
				EventCenter.SendEvent(CashDeskEvents.APP_CashierLogout, parameters);
			}
		}

		/// <summary>
		/// Право вошедшего кассира (никто не вошёл - прав нет).
		/// </summary>
		public bool CheckPermission(CashierPermissions permission)
		{
			Cashier cashier = currentCashier;
			return cashier != null && cashier.ChekPermission(permission);
		}
	}
}

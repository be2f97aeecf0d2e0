using QuaneRen.MP2003.CashDesk.Globals;

namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	public partial class CashDeskDomainService
	{
		/// <summary>Ожидание в интерфейсе кассы (долгая операция устройства).</summary>
		public void ShowWait(string message)
		{
			if (domainCommon != null)
			{
				domainCommon.ShowWait(message);
			}
		}

		public void HideWait()
		{
			if (domainCommon != null)
			{
				domainCommon.HideWait();
			}
		}

		/// <summary>Действие интерфейса кассы (как RunAction).</summary>
		public object[] RunDomainAction(DomainActions action)
		{
			return RunAction(action, null);
		}

		/// <summary>
		/// Банковский терминал кассы: первый из открытых терминалов профиля (нет - null).
		/// </summary>
		public DeviceManager.BankTerminal GetBankTerminal()
		{
			DeviceManager devices = domainCommon != null && domainCommon.DeviceManager != null ? domainCommon.DeviceManager : DeviceManager.GetUniqueInstance();
			DeviceManager.BankTerminal[] terminals = devices.BankTerminalHolder.BankTerminals;
			return terminals.Length > 0 ? terminals[0] : null;
		}
	}
}

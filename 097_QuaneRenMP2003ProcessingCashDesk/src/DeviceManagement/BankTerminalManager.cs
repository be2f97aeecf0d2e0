using System.Collections.Generic;
using QuaneRen.Devices.BankTerminals;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.DeviceManagement
{
	/// <summary>
	/// Банковские терминалы профиля кассы: их драйверы и записи в профиле. Терминалы не открываются здесь:
	/// операцию проводит бэк-офис (см. ReceiptController.BankTerminalPayment).
	/// </summary>
	public class BankTerminalManager
	{
		private readonly List<IBankTerminal> bankTerminals = new List<IBankTerminal>();
		private readonly Dictionary<IBankTerminal, Device> devices = new Dictionary<IBankTerminal, Device>();
		private PCashProfile profile;

		public void Init(PCashProfile profile)
		{
			this.profile = profile;
		}

		public void Clear()
		{
			bankTerminals.Clear();
			devices.Clear();
		}

		public void AddBankTerminal(IBankTerminal bankTerminal, Device device)
		{
			if (!bankTerminals.Contains(bankTerminal))
			{
				bankTerminals.Add(bankTerminal);
			}
			devices[bankTerminal] = device;
		}
	}
}

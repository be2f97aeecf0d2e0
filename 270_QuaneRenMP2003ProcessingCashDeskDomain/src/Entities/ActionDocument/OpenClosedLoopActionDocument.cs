using System;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.Entities;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.ActionDocument
{
	/// <summary>
	/// Открытие счетов клиента (основной, бонусный, залоговый), сохраняемое в ячейке кассы после каждого шага,
	/// чтобы прерванное открытие продолжилось после перезапуска.
	/// </summary>
	[Serializable]
	public abstract class OpenClosedLoopActionDocument
	{
		private Client client;

		/// <summary>
		/// Клиент, которому открываются счета.
		/// </summary>
		public Client Client
		{
			get { return client; }
			set { client = value; }
		}

		/// <summary>
		/// Начальная сумма основного счёта.
		/// </summary>
		public Money Summa { get; set; }

		public Money BonusSum { get; set; }

		public Money PawningSum { get; set; }

		public string Comment { get; set; }

		public bool BasicAccountOpened { get; set; }

		public bool BonusAccountOpened { get; set; }

		public bool PawningAccountOpened { get; set; }

		/// <summary>
		/// Документ сохранён в ячейке кассы.
		/// </summary>
		public bool DocumentSaved { get; set; }

		/// <summary>
		/// Открытие ещё можно отменить (ни один счёт не открыт).
		/// </summary>
		public bool IsCanCancel { get; set; }

		protected OpenClosedLoopActionDocument()
		{
			Summa = new Money(0);
			BonusSum = new Money(0);
			PawningSum = new Money(0);
			Comment = string.Empty;
			IsCanCancel = true;
		}

		/// <summary>
		/// После чтения из ячейки: клиент снова получает загрузчик (он не сериализуется).
		/// </summary>
		public void InitAfterDeserialization(IClientLoader clientLoader)
		{
			if (client == null)
			{
				return;
			}
			Client restored = new Client(client.ClientID, client.ClientGroupID, client.CompanyId, client.ClientName,
				client.ClientBirthday, client.Locked, client.UpdateNumber, client.Email, client.Phone, clientLoader);
			restored.IsNew = client.IsNew;
			client = restored;
		}
	}

	/// <summary>
	/// Открытие депозитных счетов.
	/// </summary>
	[Serializable]
	public class OpenDepositActionDocument : OpenClosedLoopActionDocument
	{
	}

	/// <summary>
	/// Открытие кредитных счетов.
	/// </summary>
	[Serializable]
	public class OpenCreditActionDocument : OpenClosedLoopActionDocument
	{
	}
}

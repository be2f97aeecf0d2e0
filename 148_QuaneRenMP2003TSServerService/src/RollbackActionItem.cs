using System;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Операция отката.
	/// </summary>
	internal class RollbackActionItem
	{
		/// <summary>
		/// Код операции в БД.
		/// </summary>
		private readonly int transLogID;
		/// <summary>
		/// Виртуальное устройство.
		/// </summary>
		private readonly VirtualDevice virtualDevice;
		/// <summary>
		/// Параметры платежа.
		/// </summary>
		private readonly PaymentParameters paymentParameters;
		/// <summary>
		/// Признак, что информация о платеже сохранена в базу.
		/// </summary>
		private bool isSaved;
		/// <summary>
		/// Время последней операции с элементом.
		/// </summary>
		private DateTime? lastUtcActionTime;

		/// <summary>
		/// The key is reserved before the item is written to the database; isSaved tells whether
		/// that row already exists.
		/// </summary>
		public RollbackActionItem(int transLogID, VirtualDevice virtualDevice, PaymentParameters paymentParameters, bool isSaved)
		{
			if (virtualDevice == null)
				throw new ArgumentNullException("virtualDevice");
			if (paymentParameters == null)
				throw new ArgumentNullException("paymentParameters");

			this.transLogID = transLogID;
			this.virtualDevice = virtualDevice;
			this.paymentParameters = paymentParameters;
			this.isSaved = isSaved;
		}

		/// <summary>
		/// New items are not saved yet; the rollback thread writes them when the first cancel
		/// fails.
		/// </summary>
		public RollbackActionItem(int transLogID, VirtualDevice virtualDevice, PaymentParameters paymentParameters)
			: this(transLogID, virtualDevice, paymentParameters, false)
		{
		}

		public int TransLogID
		{
			get { return transLogID; }
		}

		public VirtualDevice VirtualDevice
		{
			get { return virtualDevice; }
		}

		public PaymentParameters PaymentParameters
		{
			get { return paymentParameters; }
		}

		public bool IsSaved
		{
			get { return isSaved; }
			set { isSaved = value; }
		}

		/// <summary>
		/// Null until the first attempt; afterwards used to space out retries.
		/// </summary>
		public DateTime? LastUtcActionTime
		{
			get { return lastUtcActionTime; }
			set { lastUtcActionTime = value; }
		}
	}
}

/*
 * Immutable record of an opened gate: the virtual device, the UTC time it should close, and the
 * paid receipt with its payment parameters. The gate thread compares UtcCloseTime with
 * DateTime.UtcNow, and once the time is due or on stop it copies the device, receipt and
 * parameters into a PaymentItem for printing.
 */
using System;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Открытый турникет, ожидающий закрытия, с оплаченным чеком.
	/// </summary>
	internal class GateActionItem
	{
		/// <summary>
		/// paymentParameters may be null and is passed on unchecked; only the device and the
		/// receipt are required.
		/// </summary>
		public GateActionItem(VirtualDevice virtualDevice, DateTime utcCloseTime, SafeReceipt receipt, PaymentParameters paymentParameters)
		{
			if (virtualDevice == null)
				throw new ArgumentNullException("virtualDevice");
			if (receipt == null)
				throw new ArgumentNullException("receipt");

			this.virtualDevice = virtualDevice;
			this.utcCloseTime = utcCloseTime;
			this.receipt = receipt;
			this.paymentParameters = paymentParameters;
		}

		public VirtualDevice VirtualDevice
		{
			get { return virtualDevice; }
		}

		public DateTime UtcCloseTime
		{
			get { return utcCloseTime; }
		}

		public SafeReceipt Receipt
		{
			get { return receipt; }
		}

		public PaymentParameters PaymentParameters
		{
			get { return paymentParameters; }
		}

		private readonly VirtualDevice virtualDevice;
		private readonly DateTime utcCloseTime;
		private readonly SafeReceipt receipt;
		private readonly PaymentParameters paymentParameters;
	}
}

/*
 * Immutable record of a receipt waiting for payment. The gate thread builds it from a due
 * GateActionItem and enqueues it. A printer thread then dequeues it, calls Receipt.Payment with
 * PaymentParameters, and wraps it in a FailedPaymentItem when that returns false. Device and
 * receipt must be non-null, while the parameters are not checked.
 */
using System;
using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Чек прохода, который нужно закрыть оплатой (очередь печати).
	/// </summary>
	internal class PaymentItem
	{
		public PaymentItem(VirtualDevice virtualDevice, SafeReceipt receipt, PaymentParameters paymentParameters)
		{
			if (virtualDevice == null)
				throw new ArgumentNullException("virtualDevice");
			if (receipt == null)
				throw new ArgumentNullException("receipt");

			this.virtualDevice = virtualDevice;
			this.receipt = receipt;
			this.paymentParameters = paymentParameters;
		}

		public VirtualDevice VirtualDevice
		{
			get { return virtualDevice; }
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
		private readonly SafeReceipt receipt;
		private readonly PaymentParameters paymentParameters;
	}
}

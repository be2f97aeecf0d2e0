/*
 * Wraps a PaymentItem and exposes its device, receipt and payment parameters read-only. It adds a
 * nullable UTC action time that stays null until a caller sets it.
 */
using System;

using QuaneRen.Devices.BankTerminals;

namespace QuaneRen.MP2003.TSServer.Service
{
	internal class FailedPaymentItem
	{
		public FailedPaymentItem(PaymentItem paymentItem)
		{
			this.paymentItem = paymentItem;
		}

		public VirtualDevice VirtualDevice
		{
			get
			{
				return paymentItem.VirtualDevice;
			}
		}

		public SafeReceipt Receipt
		{
			get
			{
				return paymentItem.Receipt;
			}
		}

		public PaymentParameters PaymentParameters
		{
			get
			{
				return paymentItem.PaymentParameters;
			}
		}

		public DateTime? LastUtcActionTime
		{
			get {return lastUtcActionTime;}
			set {lastUtcActionTime = value;}
		}

		#region Private data

		private PaymentItem paymentItem;
		private DateTime? lastUtcActionTime;

		#endregion
	}
}

/*
 * Receipt wrapper that binds to one of the market's receipts, chosen by receipt type, and
 * subscribes to domain messages. The overridden Receipt property returns that bound receipt until
 * SetReceiptToNull clears it.
 */
using QuaneRen.Globals;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals;

namespace ScoPlugin.ReceiptWrapper
{
	#region ReceiptWrapper

	public sealed class SimpleReceipt : ReceiptWrapperBase
	{
		#region Fields

		private Receipt _receipt;
        private bool _isStartTransaction;

		#endregion

		#region Life time

		public SimpleReceipt(SystemType systemType, DomainCommon domainCommon, Receipt.ReceiptType receiptType)
			: base(null, systemType, domainCommon)
		{
            var domain = CashDeskDomainService.GetUniqueInstance();

			Receipt receipt;

			// Refund and Nulabel map to their dedicated market receipts, and every other type
			// falls through to the current receipt.
			if (receiptType == Receipt.ReceiptType.Refund)
			{
				receipt = domain.Market.RefundReceipt;
			}
			else if (receiptType == Receipt.ReceiptType.Nulabel)
			{
				receipt = domain.Market.NulabelReceipt;
			}
			else
			{
				receipt = domain.Market.CurrentReceipt;
				// Only the current-receipt case resets the market's slot number to 0; Refund and
				// Nulabel receipts leave it unchanged.
				domain.Market.CurrentSlotNumber = 0;
			}

			DomainCommon = domainCommon;
			DomainCommon.MessageEvent += OnDomainMessageEvent;
            _receipt = receipt;
		}

		#endregion

		#region Overrides

		protected override Receipt Receipt
		{
            get
            {
                return _receipt;
            }
		}

		protected override void SetReceiptToNull()
		{
			_receipt = null;
		}

		#endregion
	}

	#endregion	
}

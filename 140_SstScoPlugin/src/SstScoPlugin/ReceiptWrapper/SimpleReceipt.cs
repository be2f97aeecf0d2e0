/*
 * Wraps one of the market's receipts, chosen by receipt type, for the base wrapper, and hooks the
 * wrapper to the domain's message events. The chosen receipt is kept in a private field that the
 * base class reads through the Receipt property and clears through SetReceiptToNull.
 */
using System;
using QuaneRen.MP2003.CashDesk.CashDeskSys.Domain;
using QuaneRen.MP2003.Globals;

namespace SstScoPlugin.ReceiptWrapper
{
    public sealed class SimpleReceipt : ReceiptWrapperBase
    {
        private Receipt _receipt;

        public SimpleReceipt(SystemType systemType, DomainCommon domainCommon, Receipt.ReceiptType receiptType)
            : base(null, systemType, domainCommon)
        {
            Receipt receipt;
            // Refund and Nulabel map to the market's matching receipts; any other type uses the
            // current receipt and also resets the current slot number to 0.
            switch (receiptType)
            {
                case Receipt.ReceiptType.Refund:
                    {
                        receipt = CashDeskDomainService.GetUniqueInstance().Market.RefundReceipt;
                    }
                    break;

                case Receipt.ReceiptType.Nulabel:
                    {
                        receipt = CashDeskDomainService.GetUniqueInstance().Market.NulabelReceipt;
                    }
                    break;

                default:
                    {
                        receipt = CashDeskDomainService.GetUniqueInstance().Market.CurrentReceipt;
                        CashDeskDomainService.GetUniqueInstance().Market.CurrentSlotNumber = 0;
                    }
                    break;
            }

            DomainCommon = domainCommon;
            // Routes messages raised by domainCommon to the OnDomainMessageEvent handler.
            DomainCommon.MessageEvent += OnDomainMessageEvent;

            _receipt = receipt;
        }

        protected override Receipt Receipt
        {
            get { return _receipt; }
        }

        public DateTime? ClientBirthdate { get; set; }

        protected override void SetReceiptToNull()
        {
            _receipt = null;
        }

        private bool _isStartTransaction;
        public bool IsStartTransaction
        {
            get { return _isStartTransaction; }
            // The flag is stored before the check, so it keeps the new value even when the setter
            // throws MPException because receipt opening is blocked.
            set
            {
                _isStartTransaction = value;
                if (CashDeskDomainService.GetUniqueInstance().IsBlockReceiptOpening)
                    throw new MPException("Нужно закрыть смену!");
            }
        }
    }
}

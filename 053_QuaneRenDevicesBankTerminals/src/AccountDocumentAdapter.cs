/*
 * Turns terminal transaction data into payment, refund and cancel documents and hands each one to
 * an account service. Each document is stamped with the configured area, system and currency IDs
 * and the document source. With the single-argument constructor those IDs start at zero and are
 * filled in later through the properties. Every document is processed with the same false flag,
 * and account and currency lookups pass straight through to the service.
 */
using System;

using QuaneRen.Globals;
using QuaneRen.Globals.Units;
using QuaneRen.MP2003.ProcessingCenter;
using QuaneRen.MP2003.ProcessingCenter.AccountManagement;
using QuaneRen.MP2003.Entities;
using Service = QuaneRen.MP2003.ProcessingCenter.Service;

namespace QuaneRen.Devices.BankTerminals
{
    internal class AccountDocumentAdapter
    {
        private int sareaID;
        private int systemID;
        private int currencyID;

        private AccountDocSource docSource = AccountDocSource.CreditCardPlus;
        private Service.IAccountService accountService;

        /// <summary>
        /// Leaves the area, system and currency IDs at zero until the properties set them.
        /// </summary>
        public AccountDocumentAdapter(Service.IAccountService accountService)
            : this(accountService, 0, 0, 0)
        {
        }

        public AccountDocumentAdapter(Service.IAccountService accountService, int sareaID, int systemID, int currencyID)
        {
            // Every method below calls the service, so a null service fails here rather than at
            // the first document.
            if (accountService == null)
                throw new ArgumentNullException("AccountService");

            this.accountService = accountService;

            this.sareaID = sareaID;
            this.systemID = systemID;
            this.currencyID = currencyID;
        }

        public Service.IAccountService AccountService
        {
            get { return this.accountService; }
        }

        public int SareaID
        {
            get { return this.sareaID; }
            set { this.sareaID = value; }
        }

        public int SystemID
        {
            get { return this.systemID; }
            set { this.systemID = value; }
        }

        public int CurrencyID
        {
            get { return this.currencyID; }
            set { this.currencyID = value; }
        }

        public AccountDocSource DocSource
        {
            get { return docSource; }
            set { this.docSource = value; }
        }

        public void PaymentSum(TransactionInfo transactionInfo)
        {
            // Only payment documents carry the card code, PIN, payment schema and the adapter's
            // currency; the amount goes in as the decimal taken from Sum.
            PaymentDocument paymentDoc = new PaymentDocument(this.DocSource, transactionInfo.TransactionID, transactionInfo.PaymentSchemaID, this.CurrencyID, transactionInfo.DCardCode, transactionInfo.Sum.DecimalAmount);
            paymentDoc.SAreaID = this.SareaID;
            paymentDoc.SystemID = this.SystemID;
            paymentDoc.PinCode = transactionInfo.PINCode;

            accountService.ProcessDocument(paymentDoc, false);
        }

        public void RefundSum(TransactionInfo transactionInfo)
        {
            // A refund names the new transaction, the one being refunded and the amount, with no
            // card code or PIN.
            PaymentRefundDocument refundDoc = new PaymentRefundDocument(this.DocSource, transactionInfo.TransactionID, transactionInfo.TransactionIDToRefund, transactionInfo.Sum.DecimalAmount);
            refundDoc.SAreaID = this.SareaID;
            refundDoc.SystemID = this.SystemID;

            accountService.ProcessDocument(refundDoc, false);
        }

        public void CancelTransaction(TransactionInfo transactionInfo)
        {
            // A cancel carries only the new transaction ID and the one to cancel, with no amount.
            CancelDocument cancelDoc = new CancelDocument(this.DocSource, transactionInfo.TransactionID, transactionInfo.TransactionIDToCancel);

            cancelDoc.SAreaID = this.SareaID;
            cancelDoc.SystemID = this.SystemID;

            accountService.ProcessDocument(cancelDoc, false);
        }

        public Account[] LoadAccounts(string dcardCode, int paymentSchemeID)
        {
            return this.accountService.LoadAccounts(dcardCode, paymentSchemeID, true);
        }

        public Currency LoadCurrency()
        {
            return this.accountService.LoadCurrency(this.currencyID);
        }

        /// <summary>
        /// Each operation reads only its own fields and leaves the rest at their defaults.
        /// PaymentSum reads Sum, DCardCode, PINCode and PaymentSchemaID. RefundSum reads
        /// TransactionIDToRefund and Sum. CancelTransaction reads TransactionIDToCancel.
        /// </summary>
        public struct TransactionInfo
        {
            public Guid TransactionID;
            public Money Sum;
            public string DCardCode;
            public string PINCode;
            public int PaymentSchemaID;

            public Guid TransactionIDToCancel;
            public Guid TransactionIDToRefund;
        }
    }
}

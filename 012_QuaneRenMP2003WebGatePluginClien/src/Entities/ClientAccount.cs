using System;
using QuaneRen.Globals;
using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities
{
    /// <summary>
    /// This class is a read-only view of an account, rebuilt from a data table row by
    /// ClientAccountMapper.CreateFromRow.
    /// </summary>
    public sealed class ClientAccount
    {
        /// <summary>
        /// Time values come in as strings in the format DateTimeHelper produces. A null close time
        /// leaves CloseTime null, while an empty open time string still goes to LogToDate.
        /// </summary>
        public ClientAccount(string guidString, string accountNumber,
                             string currencyName, decimal accountSum,
                             decimal maxCredit, bool isBlocked,
                             bool isLocal, bool isClosed, string openTimeString,
                             string closeTimeString, string comment,
                             string accountTypeName,
                             string accountTypeDescription,
                             string acountKindDescription)
        {
            // The Guid constructor throws if guidString is not a valid GUID, so a malformed row
            // fails here.
            accountID = new Guid(guidString);
            this.accountNumber = accountNumber;
            this.currencyName = currencyName;
            this.accountSum = new Money(accountSum);
            this.maxCredit = new Money(maxCredit);
            this.isBlocked = isBlocked;
            this.isLocal = isLocal;
            this.isClosed = isClosed;
            openTime = DateTimeHelper.LogToDate(openTimeString);
            if (closeTimeString != null)
            {
                closeTime = DateTimeHelper.LogToDate(closeTimeString);
            }
            this.comment = comment;
            this.accountTypeName = accountTypeName;
            this.accountTypeDescription = accountTypeDescription;
            this.acountKindDescription = acountKindDescription;
        }
        /// <summary>
        /// GUID счёта.
        /// </summary>
        public Guid AccountID
        {
            get { return accountID; }
        }

        /// <summary>
        /// Номер счёта.
        /// </summary>
        public string AccountNumber
        {
            get { return accountNumber; }
        }

        /// <summary>
        /// Наименование валюты счёта.
        /// </summary>
        public string CurrencyName
        {
            get { return currencyName; }
        }

        /// <summary>
        /// Сумма на счёте.
        /// </summary>
        public Money AccountSum
        {
            get { return accountSum; }
        }

        /// <summary>
        /// Максимальная сумма кредита.
        /// </summary>
        public Money MaxCredit
        {
            get { return maxCredit; }
        }

        /// <summary>
        /// Признак блокировки счёта.
        /// </summary>
        public bool IsBlocked
        {
            get { return isBlocked; }
        }

        /// <summary>
        /// Признак того, что счёт локальный.
        /// </summary>
        public bool IsLocal
        {
            get { return isLocal; }
        }

        /// <summary>
        /// Признак закрытия счёта.
        /// </summary>
        public bool IsClosed
        {
            get { return isClosed; }
        }

        /// <summary>
        /// Дата открытия счёта.
        /// </summary>
        public DateTime OpenTime
        {
            get { return openTime; }
        }

        /// <summary>
        /// Дата закрытия счёта.
        /// </summary>
        public DateTime? CloseTime
        {
            get
            {
                return closeTime;
            }
        }

        /// <summary>
        /// Комментарий.
        /// </summary>
        public string Comment
        {
            get { return comment; }
        }

        /// <summary>
        /// Наименование типа счёта.
        /// </summary>
        public string AccountTypeName
        {
            get
            {
                return accountTypeName;
            }
        }

        /// <summary>
        /// Описание типа счёта.
        /// </summary>
        public string AccountTypeDescription
        {
            get
            {
                return accountTypeDescription;
            }
        }

        /// <summary>
        /// Описание вида счёта.
        /// </summary>
        public string AcountKindDescription
        {
            get
            {
                return acountKindDescription;
            }
        }

        /// <summary>
        /// GUID счёта.
        /// </summary>
        private Guid accountID;

        /// <summary>
        /// Номер счёта.
        /// </summary>
        private string accountNumber;

        /// <summary>
        /// Наименование валюты счёта.
        /// </summary>
        private string currencyName;

        /// <summary>
        /// Сумма на счёте.
        /// </summary>
        private Money accountSum = new Money(0);

        /// <summary>
        /// Максимальная сумма кредита.
        /// </summary>
        private Money maxCredit = new Money(0);

        /// <summary>
        /// Признак блокировки счёта.
        /// </summary>
        private bool isBlocked;

        /// <summary>
        /// Признак того, что счёт локальный.
        /// </summary>
        private bool isLocal;

        /// <summary>
        /// Признак закрытия счёта.
        /// </summary>
        private bool isClosed;

        /// <summary>
        /// Дата открытия счёта.
        /// </summary>
        private DateTime openTime;

        /// <summary>
        /// Дата закрытия счёта.
        /// </summary>
        private DateTime? closeTime;

        /// <summary>
        /// Комментарий.
        /// </summary>
        private string comment = string.Empty;

        /// <summary>
        /// Наименование типа счёта.
        /// </summary>
        private string accountTypeName;

        /// <summary>
        /// Описание типа счёта.
        /// </summary>
        private string accountTypeDescription;

        /// <summary>
        /// Описание вида счёта.
        /// </summary>
        private string acountKindDescription;
    }
}

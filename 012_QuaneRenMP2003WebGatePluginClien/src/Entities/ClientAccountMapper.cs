using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;
using QuaneRen.MP2003.Entities;
using System.Linq;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities
{
    public static class ClientAccountMapper
    {
        #region Static fields

        /// <summary>
        /// Таблица для работы со списком счетов.
        /// </summary>
        private static DataTable accountsTable;

        /// <summary>
        /// Колонка guid счёта.
        /// </summary>
        private static DataColumn accountGuidColumn;

        /// <summary>
        /// Колонка номера счёта.
        /// </summary>
        private static DataColumn accountNumberColumn;

        /// <summary>
        /// Колонка валюты счета.
        /// </summary>
        private static DataColumn currencyNameColumn;

        /// <summary>
        /// Колонка суммы на счёте.
        /// </summary>
        private static DataColumn accountSummColumn;

        /// <summary>
        /// Колонка максимального размера кредита.
        /// </summary>
        private static DataColumn maxCreditColumn;

        /// <summary>
        /// Колонка признака блокировки счёта.
        /// </summary>
        private static DataColumn isBlockedColumn;

        /// <summary>
        /// Колонка признака того, что счёт локальный.
        /// </summary>
        private static DataColumn isLocalColumn;

        /// <summary>
        /// Колонка признака того, что счёт закрыт.
        /// </summary>
        private static DataColumn isClosedColumn;

        /// <summary>
        /// Колонка даты открытия счёта.
        /// </summary>
        private static DataColumn openTimeColumn;

        /// <summary>
        /// Колонка даты закрытия счёта.
        /// </summary>
        private static DataColumn closeTimeColumn;

        /// <summary>
        /// Колонка комментария.
        /// </summary>
        private static DataColumn commentColumn;

        /// <summary>
        /// Колонка наименования типа счёта.
        /// </summary>
        private static DataColumn accountTypeNameColumn;

        /// <summary>
        /// Колонка описания типа счёта.
        /// </summary>
        private static DataColumn accountTypeDescriptionColumn;

        /// <summary>
        /// Колонка описания вида счёта.
        /// </summary>
        private static DataColumn accountKindDescriptionColumn;

        /// <summary>
        /// Имя таблицы счетов.
        /// </summary>
        private static readonly string accountsTableName;

        /// <summary>
        /// Имя колонки guid счёта.
        /// </summary>
        private static readonly string accountGuidColumnName;

        /// <summary>
        /// Имя колонки номера счёта.
        /// </summary>
        private static readonly string accountNumberColumnName;

        /// <summary>
        /// Имя колонки валюты счёта.
        /// </summary>
        private static readonly string currencyNameColumnName;

        /// <summary>
        /// Имя колонки суммы на счёте.
        /// </summary>
        private static readonly string accountSummColumnName;

        /// <summary>
        /// Имя колонки максимального размера кредита.
        /// </summary>
        private static readonly string maxCreditColumnName;

        /// <summary>
        /// Имя колонки признака блокировки счёта.
        /// </summary>
        private static readonly string isBlockedColumnName;

        /// <summary>
        /// Имя колонки признака того, что счёт локальный.
        /// </summary>
        private static readonly string isLocalColumnName;

        /// <summary>
        /// Имя колонки признака закрытия счёта.
        /// </summary>
        private static readonly string isClosedColumnName;

        /// <summary>
        /// Имя колонки даты открытия счёта.
        /// </summary>
        private static readonly string openTimeColumnName;

        /// <summary>
        /// Имя колонки даты закрытия счёта.
        /// </summary>
        public static readonly string closeTimeColumnName;

        /// <summary>
        /// Имя колонки комментария.
        /// </summary>
        private static readonly string commentColumnName;

        /// <summary>
        /// Имя колонки наименования типа счёта.
        /// </summary>
        private static readonly string accountTypeNameColumnName;

        /// <summary>
        /// Имя колонки описания типа счёта.
        /// </summary>
        private static readonly string accountTypeDescriptionColumnName;

        /// <summary>
        /// Имя колонки наименования вида счёта.
        /// </summary>
        private static readonly string accountKindDescriptionColumnName;

        #endregion

        #region Constructors

        /// <summary>
        /// Инициализирует таблицы для работы со счетами.
        /// </summary>
        static ClientAccountMapper()
        {
            accountsTableName = "AccountTable";
            accountGuidColumnName = "AccountGuid";
            accountNumberColumnName = "AccountNumber";
            currencyNameColumnName = "CurrencyName";
            accountSummColumnName = "AccountSum";
            maxCreditColumnName = "MaxCredit";
            isBlockedColumnName = "IsBlocked";
            isLocalColumnName = "IsLocal";
            isClosedColumnName = "IsClosed";
            openTimeColumnName = "OpenTime";
            closeTimeColumnName = "CloseTime";
            commentColumnName = "Comment";
            // This column name starts with a lower-case letter, unlike the others. Anything that
            // reads the table by name must use this exact spelling.
            accountTypeNameColumnName = "accountTypeName";
            accountTypeDescriptionColumnName = "AccountTypeDescription";
            accountKindDescriptionColumnName = "AccountKindDescription";

            accountGuidColumn = new DataColumn(accountGuidColumnName, typeof(string));
            accountNumberColumn = new DataColumn(accountNumberColumnName, typeof(string));
            currencyNameColumn = new DataColumn(currencyNameColumnName, typeof(string));
            accountSummColumn = new DataColumn(accountSummColumnName, typeof(decimal));
            maxCreditColumn = new DataColumn(maxCreditColumnName, typeof(decimal));
            isBlockedColumn = new DataColumn(isBlockedColumnName, typeof(int));
            isLocalColumn = new DataColumn(isLocalColumnName, typeof(int));
            isClosedColumn = new DataColumn(isClosedColumnName, typeof(int));
            openTimeColumn = new DataColumn(openTimeColumnName, typeof(string));
            closeTimeColumn = new DataColumn(closeTimeColumnName, typeof(string));
            commentColumn = new DataColumn(commentColumnName, typeof(string));
            accountTypeNameColumn = new DataColumn(accountTypeNameColumnName, typeof(string));
            accountTypeDescriptionColumn = new DataColumn(accountTypeDescriptionColumnName, typeof(string));
            accountKindDescriptionColumn = new DataColumn(accountKindDescriptionColumnName, typeof(string));

            // The columns are added in the order of the ClientAccount constructor arguments. The
            // static table only serves as a template and is never filled.
            accountsTable = new DataTable(accountsTableName);
            accountsTable.Columns.Add(accountGuidColumn);
            accountsTable.Columns.Add(accountNumberColumn);
            accountsTable.Columns.Add(currencyNameColumn);
            accountsTable.Columns.Add(accountSummColumn);
            accountsTable.Columns.Add(maxCreditColumn);
            accountsTable.Columns.Add(isBlockedColumn);
            accountsTable.Columns.Add(isLocalColumn);
            accountsTable.Columns.Add(isClosedColumn);
            accountsTable.Columns.Add(openTimeColumn);
            accountsTable.Columns.Add(closeTimeColumn);
            accountsTable.Columns.Add(commentColumn);
            accountsTable.Columns.Add(accountTypeNameColumn);
            accountsTable.Columns.Add(accountTypeDescriptionColumn);
            accountsTable.Columns.Add(accountKindDescriptionColumn);
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Создаёт таблицу из списка счетов.
        /// </summary>
        /// <param name="accounts">Список счетов.</param>
        /// <returns>Таблица.</returns>
        public static DataTable CreateTable(IEnumerable<Account> accounts)
        {
            if (accounts == null)
            {
                throw new ArgumentNullException("accounts");
            }

            // Copy gives each call its own table with the shared schema, so rows added here never
            // reach the static template.
            DataTable resultTable = accountsTable.Copy();
            foreach (Account currentAccount in accounts)
            {
                DataRow newAccountRow = resultTable.NewRow();
                newAccountRow[accountGuidColumnName] = currentAccount.AccountID.ToString();
                newAccountRow[accountNumberColumnName] = currentAccount.AccountNumber;
                newAccountRow[currencyNameColumnName] = currentAccount.CurrencyName;
                newAccountRow[accountSummColumnName] = currentAccount.AccountSum.DecimalAmount;
                newAccountRow[maxCreditColumnName] = currentAccount.MaxCredit.DecimalAmount;
                // Flags are stored as 1 or 0 because the columns are typed int; CreateFromRow
                // turns only the value 1 back into true.
                newAccountRow[isBlockedColumnName] = currentAccount.IsBlocked ? 1 : 0;
                newAccountRow[isLocalColumnName] = currentAccount.IsLocal ? 1 : 0;
                newAccountRow[isClosedColumnName] = currentAccount.IsClosed ? 1 : 0;
                newAccountRow[openTimeColumnName] = DateTimeHelper.ToLogDate(currentAccount.OpenTime);
                // A missing close time is written as DBNull so that CreateFromRow can tell it
                // apart from a real date and read it back as null.
                if (currentAccount.CloseTime.HasValue)
                {
                    newAccountRow[closeTimeColumnName] = DateTimeHelper.ToLogDate(currentAccount.CloseTime.Value);
                }
                else
                {
                    newAccountRow[closeTimeColumnName] = System.DBNull.Value;
                }
                newAccountRow[commentColumnName] = currentAccount.Comment;
                // The type name is read from the nested AccountType, while the two descriptions
                // come straight from the account.
                newAccountRow[accountTypeNameColumnName] = currentAccount.AccountType.AccountTypeName;
                newAccountRow[accountTypeDescriptionColumnName] = currentAccount.AccountTypeDescription;
                newAccountRow[accountKindDescriptionColumnName] = currentAccount.AccountKindDescription;
                resultTable.Rows.Add(newAccountRow);
            }

            return resultTable;
        }

        /// <summary>
        /// Создаёт список счетов из таблицы. Таблица должна быть создана методом CreateTable.
        /// </summary>
        /// <param name="table">Таблица.</param>
        /// <returns>Список счетов.</returns>
        /// <exception cref="ArgumentNullException">Выбрасывается, если table == null.</exception>
        public static IEnumerable<ClientAccount> CreateFromTable(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }
            
            // The list is given the row count as its capacity, so an empty table yields an empty
            // list rather than null.
            List<ClientAccount> result = new List<ClientAccount>(table.Rows.Count);
            foreach (DataRow currentRow in table.Rows)
            {
                result.Add(CreateFromRow(currentRow));
            }

            return result;
        }

        /// <summary>
        /// Builds one ClientAccount from a row shaped like the one CreateTable writes. Column
        /// lookups are by name, so a table with the same column names in another order still reads
        /// correctly.
        /// </summary>
        public static ClientAccount CreateFromRow(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            string guid = row[accountGuidColumnName].ToString();
            string accountNumber = row[accountNumberColumnName].ToString();
            string currencyName = row[currencyNameColumnName].ToString();
            decimal accountSumm = Convert.ToDecimal(row[accountSummColumnName]);
            decimal maxCredit = Convert.ToDecimal(row[maxCreditColumnName]);
            // Only exactly 1 means true here, so any other integer, such as 2 or -1, reads as
            // false.
            bool isBlocked = Convert.ToInt32(row[isBlockedColumnName]) == 1;
            bool isLocal = Convert.ToInt32(row[isLocalColumnName]) == 1;
            bool isClosed = Convert.ToInt32(row[isClosedColumnName]) == 1;
            string openTime = row[openTimeColumnName].ToString();
            // A DBNull close time becomes null, which the ClientAccount constructor reads as "not
            // closed" and leaves CloseTime empty.
            string closeTime = (row[closeTimeColumnName] != System.DBNull.Value) ? row[closeTimeColumnName].ToString() : null;
            string comment = row[commentColumnName].ToString();
            string accountTypeName = row[accountTypeNameColumnName].ToString();
            string accountTypeDescription = row[accountTypeDescriptionColumnName].ToString();
            string accountKindDescription = row[accountKindDescriptionColumnName].ToString();

            return new ClientAccount(
                guid,
                accountNumber,
                currencyName,
                accountSumm,
                maxCredit,
                isBlocked,
                isLocal,
                isClosed,
                openTime,
                closeTime,
                comment,
                accountTypeName,
                accountTypeDescription,
                accountKindDescription);
        }

        #endregion
    }
}

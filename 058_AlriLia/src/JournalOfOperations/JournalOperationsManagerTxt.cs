/*
 * Keeps the bank operations journal as a plain text file, JournalOfBankOperations.txt in the given
 * folder, one record per line with its fields joined by "|". AddJournalItem appends one line
 * without reading the file, GetListOperation parses every line back into JournalItem objects, and
 * ClearJournal deletes the file and recreates it empty. The receipt-line and currency helpers
 * repeat those of the XML journal manager and work on strings only.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace AlriLia.JournalOfOperations
{
    /// <summary>
    /// ОБъект управления журналом операций
    /// </summary>
    public class JournalOperationsManagerTxt
    {
        #region private

        /// <summary>
        /// Путь к журналу операций
        /// </summary>
        private readonly string _journalPath;

        /// <summary>
        /// Field separator; a value that itself contains "|" adds a field and shifts every later
        /// field when the line is read back.
        /// </summary>
        string separator = "|";

        #endregion

        #region internal methods

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="journalFolderPath">Путь к папке журнала операций в формате F:\JournalOfOperations\</param>
        internal JournalOperationsManagerTxt(string journalFolderPath)
        {
            if (string.IsNullOrEmpty(journalFolderPath))
            {
                throw new ArgumentException(@"journalFolderPath is not correct!");
            }
            // The name is appended with no separator added, so journalFolderPath must already end
            // with one.
            _journalPath = journalFolderPath + @"JournalOfBankOperations.txt";
            CreateOrNothing();
        }

        /// <summary>
        /// Добавить элемент в журнал операций
        /// </summary>
        /// <param name="item">элемент журнала операций</param>
        internal void AddJournalItem(JournalItem item)
        {
            try
            {
                // Field order on the line is Time, UN, RRN, amount, currency, type, PAN,
                // FlagCancel, and GetListOperation reads fields by these positions.
                string txtLine = string.Empty;

                //Задаём данные для добавления в журнал
                txtLine = txtLine + item.Time + separator;
                txtLine = txtLine + item.Un + separator;
                txtLine = txtLine + item.Rrn + separator;
                // The current culture sets the decimal separator, so a comma-formatted 12,50
                // parses back only under a culture that uses commas.
                txtLine = txtLine + item.TransactionAmount.ToString(CultureInfo.CurrentCulture) + separator;
                txtLine = txtLine + item.Currency + separator;
                txtLine = txtLine + item.Type.ToString(CultureInfo.CurrentCulture) + separator;
                txtLine = txtLine + item.Pan + separator;
                txtLine = txtLine + item.FlagCancel.ToString(CultureInfo.CurrentCulture) + Environment.NewLine;
                
                // AppendAllText creates the file if it is missing and adds at the end, so earlier
                // records are never rewritten.
                File.AppendAllText(_journalPath, txtLine);
            }
            catch (Exception ex)
            {
                throw new Exception(@"Ошибка! Невозможно добавить запись в журнал операций" + "\n" + ex.Message);
            }
        }

        /// <summary>
        /// Получить список элементов журнала операций
        /// </summary>
        /// <returns></returns>
        internal List<JournalItem> GetListOperation()
        {
            try
            {
                var operationsList = new List<JournalItem>();
                // ReadAllLines gives no empty entry after the final newline, but a blank line
                // elsewhere has one field and makes pars[1] throw.
                string[] lines = File.ReadAllLines(_journalPath);
                foreach (string line in lines)
                {
                    // StringSplitOptions.None keeps empty fields, so an empty RRN or PAN still
                    // holds its position.
                    string[] pars = line.Split(new string[] { this.separator }, StringSplitOptions.None);
                    JournalItem item = new JournalItem();

                    item.Time = pars[0];
                    item.Un = pars[1];
                    item.Rrn = pars[2];
                    item.TransactionAmount = decimal.Parse(pars[3]);
                    item.Currency = pars[4];
                    // byte.Parse accepts only 0-255, and bool.Parse below needs True or False.
                    item.Type = byte.Parse(pars[5]);
                    item.Pan = pars[6];
                    item.FlagCancel = bool.Parse(pars[7]);
                    // Same coin rule as the XML journal: without DoNotShowCoins, a stored 1250
                    // becomes 12.5.
                    if (!QuaneRen.Globals.Units.Money.DoNotShowCoins)
                        item.TransactionAmount = item.TransactionAmount / 100;
                    operationsList.Add(item);
                }

                return operationsList;
            }
            catch (Exception ex)
            {
                // One bad line aborts the whole read; its cause survives only as message text.
                throw new Exception(@"Ошибка при чтении Журнала операций! " + ex.Message);
            }
        }

        /// <summary>
        /// Очистить журнал операций
        /// </summary>
        internal void ClearJournal()
        {
            try
            {
                // File.Delete does not throw for an absent file, so this always ends with a fresh
                // empty journal unless creation fails.
                File.Delete(_journalPath);
                CreateOrNothing();
            }
            catch (Exception)
            {
                throw new Exception(@"Не удаётся очисть журнал операций");
            }
        }

        #endregion

        #region Statics helpers

        /// <summary>
        /// Создать строку дял печати чека
        /// </summary>
        /// <param name="leftString">элемент левой стороны</param>
        /// <param name="rightString">элемент правой стороны</param>
        /// <param name="lineLength">Длина строки</param>
        /// <returns></returns>
        internal static string CreateFullLine(string leftString, string rightString, int lineLength)
        {
            // Same padding as the XML helper: 5 + 5 characters at length 16 get 6 spaces between
            // them, then \x001A.
            int split = lineLength - leftString.Length - rightString.Length;
            if (split > -1)
            {
                return leftString + new string(' ', split) + rightString + "\x001A";
            }
            return (leftString + rightString).Substring(0, lineLength) + "\x001A";
        }

        /// <summary>
        /// Создать строку дял печати чека
        /// </summary>
        /// <param name="midString">Строка текста которая будет расположена по центру</param>
        /// <param name="lineLength">Длина строки</param>
        /// <returns></returns>
        internal static string CreateMidLine(string midString, int lineLength)
        {
            // (lineLength - length) / 2 spaces go on each side: "NOTE" at length 12 gives 4 + 4 +
            // 4 = 12 characters, but at length 11 only 10.
            int split = (lineLength - midString.Length) / 2;
            if (midString.Length < lineLength)
            {
                return new string(' ', split) + midString + new string(' ', split) + '\x001A';
            }
            return midString.Substring(0, lineLength) + '\x001A';
        }

        /// <summary>
        /// Получить буквенный код валюты по коду цифровому
        /// </summary>
        /// <param name="strCurrencyCode">Цифровой код валюты</param>
        /// <returns></returns>
        internal static string GetCurrencyName(string strCurrencyCode)
        {
            // Known codes return a space and the letter code, so "840" gives " USD"; unknown or
            // null codes get the generic suffix.
            switch (strCurrencyCode)
            {
                case @"974":
                    return @" BYR";

                case @"933":
                    return @" BYN";

                case @"840":
                    return @" USD";

                case @"643":
                    return @" RUB";

                case @"980":
                    return @" UAH";

                case @"978":
                    return @" EUR";

                default:
                    return @" ден.ед.";
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// Проверить - если файл журнала, не существует создать его
        /// </summary>
        private void CreateOrNothing()
        {
            // An empty file is created only when none exists, with no header line, so a new
            // journal reads as an empty list.
            if (!File.Exists(_journalPath))
            {
                File.Create(_journalPath).Close();
            }
        }

        #endregion
    }
}

/*
 * Stores bank operations in an XML file, journalOfBankOperations.xml in a given folder, whose
 * BankJournal root holds one Item element per operation. Every method reloads the file from disk,
 * so nothing is cached between calls and each write rewrites the whole document. AddJournalItem
 * appends records, the two GetItemByRrn lookups search them by RRN and type code, GetListOperation
 * returns all of them, and ClearJournal resets the file to an empty root. The static helpers
 * format fixed-width receipt lines and currency suffixes and do not touch the file.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace AlriLia.JournalOfOperations
{
    /// <summary>
    /// ОБъект управления журналом операций
    /// </summary>
    internal class JournalOperationsManager
    {
        #region private

        /// <summary>
        /// Путь к журналу операций
        /// </summary>
        private readonly string _journalPath;

        #endregion

        #region internal methods

        /// <summary>
        /// конструктор
        /// </summary>
        /// <param name="journalFolderPath">Путь к папке журнала операций в формате F:\JournalOfOperations\</param>
        internal JournalOperationsManager(string journalFolderPath)
        {
            // A null or empty folder is rejected before any file access.
            if (string.IsNullOrEmpty(journalFolderPath))
            {
                throw new ArgumentException(@"journalFolderPath is not correct!");
            }
            // The file name is appended with no separator added, so the folder "C:\Logs" would
            // give "C:\LogsjournalOfBankOperations.xml".
            _journalPath = journalFolderPath + @"journalOfBankOperations.xml";
            // Creating the file here means later Load calls find at least a root element.
            CreateOrNothing();
        }

        /// <summary>
        /// Получить элемент журнала операций по рефернсному номеру
        /// </summary>
        /// <param name="rrn">Референсный номер</param>
        /// <returns>null если такой транзакции не найдено</returns>
        internal JournalItem GetItemByRrnSale(string rrn)
        {
            // Any failure, such as a missing file, malformed XML or a bad number, gives null, the
            // same result as no match.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(_journalPath);
                if (xmlDocument.DocumentElement != null)
                {
                    // Scans Item elements in file order and returns the first one whose RRN
                    // matches and whose type code is 0, the numeric value of
                    // BankOperationTypeEnum.Sale.
                    foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
                    {
                        XmlElement rrnElement = node["RRN"];
                        // string.Equals here is an ordinal, case-sensitive comparison.
                        if (rrnElement != null && rrnElement.InnerText.Equals(rrn))
                        {
                            XmlElement unElement = node["UN"];
                            XmlElement timeElement = node["Time"];
                            XmlElement currencyElement = node["Currency"];
                            XmlElement stateElement = node["FlagCancel"];//флаг отмены
                            XmlElement typeElement = node["Type"];
                            XmlElement panElement = node["PAN"];
                            XmlElement transactionAmountEelement = node["TransactionAmount"];
                            // Only these four elements are checked; a missing Time, UN, FlagCancel
                            // or PAN throws NullReferenceException, which the catch turns into
                            // null, ending the whole search instead of skipping that node.
                            if (currencyElement != null && rrnElement != null && transactionAmountEelement != null && typeElement != null)
                            {
                                // bool.Parse accepts the True or False text AddJournalItem writes,
                                // and decimal.Parse uses the current culture, as the amount was
                                // written.
                                JournalItem item = new JournalItem
                                {
                                    Time = timeElement.InnerText,
                                    Un = unElement.InnerText,
                                    Rrn = rrnElement.InnerText,
                                    FlagCancel = bool.Parse(stateElement.InnerText),
                                    Type = byte.Parse(typeElement.InnerText),
                                    TransactionAmount = decimal.Parse(transactionAmountEelement.InnerText),
                                    Currency = currencyElement.InnerText,
                                    Pan = panElement.InnerText,
                                };
                                // A record with this RRN but another type code is skipped and the
                                // scan goes on.
                                if (item.Type == 0)
                                {
                                    return item;
                                }
                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Получить элемент журнала операций по рефернсному номеру
        /// </summary>
        /// <param name="rrn">Референсный номер</param>
        /// <returns>null если такой транзакции не найдено</returns>
        internal JournalItem GetItemByRrnReversal(string rrn)
        {
            // Same search as GetItemByRrnSale, but it returns the first record with this RRN and
            // type code 4, the numeric value of BankOperationTypeEnum.Reversal; errors give null
            // here too.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(_journalPath);
                if (xmlDocument.DocumentElement != null)
                {
                    foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
                    {
                        XmlElement rrnElement = node["RRN"];
                        if (rrnElement != null && rrnElement.InnerText.Equals(rrn))
                        {
                            XmlElement unElement = node["UN"];
                            XmlElement timeElement = node["Time"];
                            XmlElement currencyElement = node["Currency"];
                            XmlElement rrnReversalElement = node["RRN"];
                            XmlElement stateElement = node["FlagCancel"];//флаг отмены
                            XmlElement typeElement = node["Type"];
                            XmlElement panElement = node["PAN"];
                            XmlElement transactionAmountEelement = node["TransactionAmount"];
                            if (currencyElement != null && rrnReversalElement != null && transactionAmountEelement != null && typeElement != null)
                            {
                                JournalItem item = new JournalItem
                                {
                                    Time = timeElement.InnerText,
                                    Un = unElement.InnerText,
                                    Rrn = rrnReversalElement.InnerText,
                                    FlagCancel = bool.Parse(stateElement.InnerText),
                                    Type = byte.Parse(typeElement.InnerText),
                                    TransactionAmount = decimal.Parse(transactionAmountEelement.InnerText),
                                    Currency = currencyElement.InnerText,
                                    Pan = panElement.InnerText,
                                };
                                if (item.Type == 4)
                                {
                                    return item;
                                }
                            }
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Добавить элемент в журнал операций
        /// </summary>
        /// <param name="item">элемент журнала операций</param>
        internal void AddJournalItem(JournalItem item)
        {
            // Read-modify-write of the whole file: load it, append one Item, then save over the
            // same path.
            try
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(_journalPath);
                //Задаём данные для добавления в зур
                XmlElement journalRecord = xmlDocument.CreateElement("Item");
                // Child order in a written record is Time, UN, RRN, Type, TransactionAmount,
                // Currency, FlagCancel, PAN; readers look elements up by name, so the order does
                // not affect them.
                XmlElement time = xmlDocument.CreateElement("Time");
                time.InnerText = item.Time;
                XmlElement un = xmlDocument.CreateElement("UN");
                un.InnerText = item.Un;
                XmlElement rrn = xmlDocument.CreateElement("RRN");
                rrn.InnerText = item.Rrn;
                XmlElement amount = xmlDocument.CreateElement("TransactionAmount");
                // Current-culture formatting may write a comma decimal separator, as in 12,50;
                // readers parse with the current culture, so the journal reads back correctly only
                // under matching settings.
                amount.InnerText = item.TransactionAmount.ToString(CultureInfo.CurrentCulture);
                XmlElement currency = xmlDocument.CreateElement("Currency");
                currency.InnerText = item.Currency;
                XmlElement type = xmlDocument.CreateElement("Type");
                type.InnerText = item.Type.ToString(CultureInfo.CurrentCulture);
                XmlElement pan = xmlDocument.CreateElement("PAN");
                pan.InnerText = item.Pan;
                XmlElement flagCancel = xmlDocument.CreateElement("FlagCancel");
                // bool.ToString gives True or False whatever the culture.
                flagCancel.InnerText = item.FlagCancel.ToString(CultureInfo.CurrentCulture);
                journalRecord.AppendChild(time);
                journalRecord.AppendChild(un);
                journalRecord.AppendChild(rrn);
                journalRecord.AppendChild(type);
                journalRecord.AppendChild(amount);
                journalRecord.AppendChild(currency);
                journalRecord.AppendChild(flagCancel);
                journalRecord.AppendChild(pan);
                // With no root element the new record is dropped and the file is saved without it.
                if (xmlDocument.DocumentElement != null)
                {
                    xmlDocument.DocumentElement.AppendChild(journalRecord);
                }
                // With a null encoding, XmlTextWriter writes UTF-8; Indented puts each element on
                // its own line.
                XmlTextWriter writer = new XmlTextWriter(_journalPath, null) { Formatting = Formatting.Indented };
                xmlDocument.Save(writer);
                writer.Close();
            }
            catch (Exception ex)
            {
                // Only the message of the original failure is kept, not its type or stack trace.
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
                // The queue keeps file order and is copied into the returned list, so the first
                // item is the earliest record appended.
                Queue<JournalItem> items = new Queue<JournalItem>();
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(_journalPath);
                if (xmlDocument.DocumentElement == null)
                {
                    // This is caught below and replaced by the generic read error.
                    throw new Exception("Не удалось прочитать журнал кассы:");
                }
                foreach (XmlNode node in xmlDocument.DocumentElement.ChildNodes)
                {
                    // Each Item must contain all seven elements read here; a missing one throws
                    // and the whole read fails.
                    JournalItem item = new JournalItem();
                    XmlElement panElement = node["PAN"];
                    XmlElement timeElement = node["Time"];
                    XmlElement amountElement = node["TransactionAmount"];
                    XmlElement currencyElement = node["Currency"];
                    XmlElement rrnElement = node["RRN"];
                    XmlElement typeElement = node["Type"];
                    XmlElement unElement = node["UN"];
                    item.Pan = panElement.InnerText;
                    item.Time = timeElement.InnerText;
                    item.TransactionAmount = decimal.Parse(amountElement.InnerText);
                    item.Currency = currencyElement.InnerText;
                    item.Rrn = rrnElement.InnerText;
                    item.Type = byte.Parse(typeElement.InnerText);
                    item.Un = unElement.InnerText;
                    // Unless the global DoNotShowCoins flag is set, the stored amount is divided
                    // by 100, so a stored 1250 becomes 12.5.
                    if (!QuaneRen.Globals.Units.Money.DoNotShowCoins)
                        item.TransactionAmount = item.TransactionAmount / 100;
                    items.Enqueue(item);
                }
                return new List<JournalItem>(items);
            }
            catch (Exception)
            {
                // Any failure, including a missing element or a parse error, surfaces as this one
                // message with its cause dropped.
                throw new Exception(@"Ошибка при чтении Журнала операций");
            }
        }

        /// <summary>
        /// Очистить журнал операций
        /// </summary>
        internal void ClearJournal()
        {
            try
            {
                // File.Delete does not throw for an absent file, so clearing a missing journal
                // just creates a new empty one.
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
            // Pads between the two parts to exactly lineLength characters before the \x001A
            // terminator: "TOTAL" (5) and "10.00" (5) at length 16 give split 6 and a 16-character
            // line.
            int split = lineLength - leftString.Length - rightString.Length;
            if (split > -1)
            {
                return leftString + new string(' ', split) + rightString + "\x001A";
            }
            // When the parts do not fit, the joined text is cut to lineLength: 10 + 10 characters
            // at length 16 keep the first 16, losing the end of the right part.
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
            // Integer division drops an odd leftover space: "NOTE" (4) at length 11 gives split 3
            // and a 10-character line.
            int split = (lineLength - midString.Length) / 2;
            if (midString.Length < lineLength)
            {
                return new string(' ', split) + midString + new string(' ', split) + '\x001A';
            }
            // Text as long as lineLength or longer is returned cut to lineLength, with no padding.
            return midString.Substring(0, lineLength) + '\x001A';
        }

        /// <summary>
        /// Получить буквенный код валюты по коду цифровому
        /// </summary>
        /// <param name="strCurrencyCode">Цифровой код валюты</param>
        /// <returns></returns>
        internal static string GetCurrencyName(string strCurrencyCode)
        {
            // Maps ISO 4217 numeric codes to a letter code with a leading space so it can follow
            // an amount directly; any other code, null included, gets the generic money-unit
            // suffix.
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
            // Only a missing file is set up; an existing one is left as it is, even if empty or
            // invalid.
            if (!File.Exists(_journalPath))
            {
                // An empty file is created first and then overwritten with a document whose only
                // content is the BankJournal root.
                File.Create(_journalPath).Close();
                XmlDocument doc = new XmlDocument();
                doc.CreateXmlDeclaration("1.0", "utf-8", null);
                XmlElement root = doc.CreateElement("BankJournal");
                doc.AppendChild(root);
                XmlTextWriter writer = new XmlTextWriter(_journalPath, null) { Formatting = Formatting.Indented };
                doc.Save(writer);
                writer.Close();
            }
        }

        #endregion
    }
}

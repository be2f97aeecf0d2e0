/*
 * Labels for money, quantity and date values that the cash desk fills from digit keys. MoneyLabel
 * clamps to an optional maximum and can add the currency symbol. QuantityLabel appends digits and
 * clamps to a length and a maximum. DateLabel appends up to eight digits, inserts the dots itself
 * and keeps DateValue only once the text forms a valid date.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

using QuaneRen.Globals.Units;

namespace QuaneRen.MP2003.ProcessingCashDesk.CashDeskGUI.GUIControlls
{
    /// <summary>
    /// Поле суммы: показывает MoneyValue, не больше MaxMoneyValue (если задана).
    /// </summary>
    public class MoneyLabel : Label
    {
        private Money moneyValue;
        private Money maxMoneyValue;
        private bool showCurrencyName = true;

        public Money MoneyValue
        {
            get { return moneyValue; }
            set
            {
                // The clamp applies only when the maximum is above zero. For example, with a
                // maximum of 100, a value of 150 is stored as 100. With a maximum of 0 any value
                // is kept.
                moneyValue = (maxMoneyValue.DecimalAmount > 0 && value.DecimalAmount > maxMoneyValue.DecimalAmount) ? maxMoneyValue : value;
                UpdateText();
            }
        }

        /// <summary>
        /// Показывать после суммы знак валюты.
        /// </summary>
        public bool ShowCurrencyName
        {
            get { return showCurrencyName; }
            set
            {
                showCurrencyName = value;
                UpdateText();
            }
        }

        private void UpdateText()
        {
            // The currency symbol comes from the current culture, not from the Money value.
            Text = showCurrencyName ? moneyValue.ToString() + " " + NumberFormatInfo.CurrentInfo.CurrencySymbol : moneyValue.ToString();
        }

        /// <summary>
        /// Changing the maximum does not re-clamp the value already shown; it applies from the next
        /// MoneyValue set.
        /// </summary>
        public Money MaxMoneyValue
        {
            get { return maxMoneyValue; }
            set { maxMoneyValue = value; }
        }
    }

    /// <summary>
    /// Поле количества, набираемого цифрами (не длиннее MaxLength, не больше MaxQuantity, если задано).
    /// </summary>
    public class QuantityLabel : Label
    {
        private Quantity quantityValue;
        private Quantity maxQuantity;
        /// <summary>
        /// This is the number of digits AddString will accept, not a character limit on Text.
        /// </summary>
        private uint maxLength = 100;

        public Quantity QuantityValue
        {
            get { return quantityValue; }
            set
            {
                quantityValue = value;
                Text = quantityValue.Amount.ToString();
            }
        }

        public Quantity MaxQuantity
        {
            get { return maxQuantity; }
            set { maxQuantity = value; }
        }

        public uint MaxLength
        {
            get { return maxLength; }
            set { maxLength = value; }
        }

        /// <summary>
        /// Дописывает цифры к количеству (clearText - начать заново); лишнее и не цифры отбрасываются.
        /// </summary>
        public void AddString(string data, bool clearText)
        {
            // A shown 0 is treated as empty, so the first digit typed replaces it instead of being
            // appended after it.
            string text = clearText ? string.Empty : quantityValue.Amount.ToString();
            if (text == "0")
                text = string.Empty;
            foreach (char c in data ?? string.Empty)
            {
                // Non-digits are skipped, and digits past maxLength are dropped. For example,
                // value 12 with data "3a4" becomes "1234".
                if (char.IsDigit(c) && text.Length < maxLength)
                    text += c;
            }
            int amount;
            // Empty text, or more digits than an int can hold, fails the parse and gives 0.
            if (!int.TryParse(text, out amount))
                amount = 0;
            // A positive maximum clamps the result. For example, "1234" with a maximum of 500
            // becomes 500. A maximum of 0 means no limit.
            if (maxQuantity.Amount > 0 && amount > maxQuantity.Amount)
                amount = maxQuantity.Amount;
            // The quantity type is carried over from the previous value; only the amount changes.
            QuantityValue = new Quantity(amount, quantityValue.Type);
        }
    }

    /// <summary>
    /// Поле даты (дд.мм.гггг), набираемой цифрами; IsCommitDate - набранный текст - верная дата.
    /// </summary>
    public class DateLabel : Label
    {
        private const string Format = "dd.MM.yyyy";
        /// <summary>
        /// The label starts with today's date and counts it as committed.
        /// </summary>
        private DateTime dateValue = DateTime.Today;
        /// <summary>
        /// True when the text is a valid date equal to DateValue. False while a partial or invalid
        /// entry is shown.
        /// </summary>
        private bool isCommitDate = true;

        public DateTime DateValue
        {
            get { return dateValue; }
            set
            {
                dateValue = value;
                isCommitDate = true;
                Text = dateValue.ToString(Format);
            }
        }

        public bool IsCommitDate
        {
            get { return isCommitDate; }
        }

        /// <summary>
        /// Дописывает цифру к набираемой дате; точки ставятся сами.
        /// </summary>
        public void AddString(string data)
        {
            // After a committed date, typing starts a new date from scratch. Otherwise it
            // continues from the shown text with its dots removed.
            string digits = isCommitDate ? string.Empty : Text.Replace(".", string.Empty);
            foreach (char c in data ?? string.Empty)
            {
                if (char.IsDigit(c) && digits.Length < 8)
                    digits += c;
            }
            string text = digits;
            // The dot at 4 is inserted before the one at 2, so both positions still count raw
            // digits. For example, "123" becomes "12.3" and "12345678" becomes "12.34.5678".
            if (text.Length > 4)
                text = text.Insert(4, ".");
            if (text.Length > 2)
                text = text.Insert(2, ".");
            SetDate(text);
        }

        /// <summary>
        /// Ставит текст даты; верная дата становится DateValue.
        /// </summary>
        public void SetDate(string data)
        {
            DateTime date;
            // The text must match dd.MM.yyyy exactly under invariant culture. A wrong day or
            // month, such as "12.34.5678", fails.
            if (DateTime.TryParseExact(data, Format, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
            {
                DateValue = date;
            }
            else
            {
                // A failed parse keeps the typed text and leaves DateValue unchanged, so the next
                // AddString continues from it.
                isCommitDate = false;
                Text = data;
            }
        }
    }
}

using System;

namespace QuaneRen.MP2003.MobileDataServer.Service.Integration
{
    /// <summary>
    /// Вспомогательный класс для получения и преобразования конкретного параметра настроек
    /// </summary>
    public class SettingsValue
    {
        string value;
        int intValue;
        bool boolValue;
        bool isIntValue;
        bool isBoolValue;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="value">Значение параметра</param>
        public SettingsValue(string value)
        {
            // Both conversions are tried, so one value can be valid as both types or as neither.
            this.value = value;
            convertToInt();
            convertToBool();
        }
        /// <summary>
        /// Значение параметра
        /// </summary>
        public string Value
        {
            get { return value;}
        }
        /// <summary>
        /// Целочисленное значение параметра
        /// </summary>
        public int IntValue
        {
            get { return intValue; }
        }
        /// <summary>
        /// Булевское значение параметра
        /// </summary>
        public bool BoolValue
        {
            get { return boolValue; }
        }
        /// <summary>
        /// Значение параметра приводимо к типу int
        /// </summary>
        public bool IsIntValue
        {
            get { return isIntValue; }
        }
        /// <summary>
        /// Значение параметра приводимо к типу bool
        /// </summary>
        public bool IsBoolValue
        {
            get { return isBoolValue; }
        }

        /// <summary>
        /// Метод перевода строкового значения параметра в целочисленное. В случае успешного выполнения резульат находиться
        /// в свойстве IntValue, а значение свойтства IsIntValue равно true 
        /// </summary>
        private void convertToInt()
        {
            try
            {
                // A null string converts to 0 and counts as a valid int; the current culture is
                // used, and values out of range fail.
                intValue = Convert.ToInt32(value);
                isIntValue = true;
            }
            catch (Exception)
            {
                isIntValue = false;
            } 
        }
        /// <summary>
        /// Метод перевода строкового значения параметра в булевское. В случае успешного выполнения резульат находиться
        /// в свойстве BoolValue, а значение свойтства IsBoolValue равно true 
        /// </summary>
        private void convertToBool()
        {
            try
            {
                // Accepts only "True"/"False" in any case; "1" or "0" fail. A null string gives
                // false and counts as valid.
                boolValue = Convert.ToBoolean(value);
                isBoolValue = true;
            }
            catch (Exception)
            {
                isBoolValue = false;
            } 
        }
    }
}

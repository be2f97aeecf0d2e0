/*
 * Holds the program-wide settings: run at startup, the remote object's port, the print task
 * lifetime and the culture name. The setters reject out-of-range values before storing them.
 * Equals and GetHashCode compare all four fields, and Clone/CloneTo copy them field by field.
 */
using System;
using System.Globalization;
using QuaneRen.MP2003.PrintServer;

namespace QuaneRen.MP2003.PrintServer.Settings
{
    /// <summary>
    ///		Общие настройки программы.
    /// </summary>
    [Serializable()]
    public class CommonSettings : ICloneable
    {
        #region constructor
        public CommonSettings()
        { }
        #endregion

        #region data

        /// <summary>
        ///		Запуск программы при запуске ОС.
        /// </summary>
        public bool RunOnStartup
        {
            get
            { return runOnStartup; }
            set
            { runOnStartup = value; }
        }

        /// <summary>
        ///		Номер порта, используемый удаленным объектом.
        /// </summary>
        public int PortNumber
        {
            get
            { return portNumber; }
            set
            {
                // Only values below 1 are rejected, so 0 throws while 2009 is accepted. No upper
                // limit is checked here.
                if (value < 1)
                    throw new ArgumentOutOfRangeException (CultureStrings.ArgumentOutOfRangeMaessage);

                portNumber = value;
            }
        }

        /// <summary>
        ///		Время жизни задачи печати в минутах.
        /// </summary>
        public int TaskLifetimeMinutes
        {
            get
            { return taskLifetimeMinutes; }
            set 
            {
                // Zero minutes is allowed and only negative values throw.
                if (value < 0)
                    throw new ArgumentOutOfRangeException(CultureStrings.ArgumentOutOfRangeMaessage);
                
                taskLifetimeMinutes = value; 
            }
        }

        /// <summary>
        ///		Имя информации о культуре по умолчанию.
        /// </summary>
        public string CultureInfoName
        {
            get
            { return cultureInfoName; }
            set
            {
                // Null and empty names are rejected before any culture lookup is tried.
                if (value == null || value == String.Empty)
                    throw new ArgumentException(CultureStrings.ArgumentOutOfRangeMaessage);

                try
                {
                    // The CultureInfo is built only to prove that the name is known and is then
                    // discarded. Any failure from its constructor is turned into an
                    // ArgumentException with the shared message, and the field stays unchanged.
                    System.Globalization.CultureInfo info = new CultureInfo(value);
                }
                catch
                {
                    throw new ArgumentException(CultureStrings.ArgumentOutOfRangeMaessage);
                }
                
                this.cultureInfoName = value;
            }
        }
	
        /// <summary>
        ///		Информация о текущей культуре.
        /// </summary>
        public System.Globalization.CultureInfo CultureInfo
        {
            // A new CultureInfo is created from the stored name on each read.
            get
            { return new CultureInfo(this.cultureInfoName); }
        }
        #endregion
        #region overrides

        public override bool Equals(object obj)
        {
            CommonSettings target = obj as CommonSettings;

            // Null and objects of any other type are never equal.
            if (target == null)
                return false;

            return this.runOnStartup == target.runOnStartup &&
                this.portNumber == target.portNumber &&
                this.taskLifetimeMinutes == target.taskLifetimeMinutes &&
                this.cultureInfoName == target.cultureInfoName;
        }

        public override int GetHashCode()
        {
            // The hashes are combined with bitwise OR, which keeps equal settings hashing alike.
            // For the defaults the integer part is false(0) | 2009 | 60 = 2045, before the culture
            // name's hash is ORed in.
            return this.runOnStartup.GetHashCode() | this.portNumber.GetHashCode() | this.taskLifetimeMinutes.GetHashCode() |
                this.cultureInfoName.GetHashCode();
        }

        #endregion
        #region ICloneable Members

        /// <summary>
        ///		Клонирование объекта в новый экземпляр.
        /// </summary>
        public object Clone()
        {
            CommonSettings newObject = new CommonSettings();

            this.CloneTo(newObject);
            return newObject;
        }

        /// <summary>
        ///		Клонирование объекта в заданный экземпляр.
        /// </summary>
        public void CloneTo(CommonSettings target)
        {
            if (target == null)
                throw new ArgumentNullException("target");

            // Fields are copied directly, bypassing the setters, so the target takes the source's
            // values without a second validation.
            target.runOnStartup             = this.runOnStartup;
            target.portNumber               = this.portNumber;
            target.taskLifetimeMinutes      = this.taskLifetimeMinutes;
            target.cultureInfoName          = this.cultureInfoName;
        }
        #endregion
        #region private data

        private bool runOnStartup;
        /// <summary>
        /// Defaults used when nothing is loaded: port 2009, 60 minutes and the "ru-RU" culture.
        /// SettingsMapper overrides each one only when its key is present.
        /// </summary>
        private int portNumber = 2009;
        private int taskLifetimeMinutes = 60;
        //  Установка языка по умолчанию - Русский
        private string cultureInfoName = "ru-RU";
        #endregion
    }
}

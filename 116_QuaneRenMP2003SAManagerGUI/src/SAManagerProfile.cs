using System;
using System.Collections.Generic;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.SAManager.GUI
{
    /// <summary>
    /// Признаки работы программы (профиль), из файла настроек: ключ — имя признака.
    /// </summary>
    public enum ApplicationFlags
    {
        AllowWhitespaces, AllowDublicateRows, CaseSensitivity, EmailRequired, NotCheckArtNameUniqueness
    }

    /// <summary>
    /// Числовые параметры программы (профиль), из файла настроек: ключ — имя параметра.
    /// </summary>
    public enum ApplicationNumbers
    {
        ClientPortionRecords, CompanyId, ComputerNumber, CoreFunctionsNumber, DefSareaClntGrp, EnterpriseNumber,
        FiltredClnt, LoadedRecordsLimit, MaxAmountRows, NumbersPerRequest, PrOffLoadCount, RECORDSTOLOAD,
        RecordsLimitationNumber, shopNumber
    }

    /// <summary>
    /// Профиль программы: признаки и числа из файла настроек, прочитанные LoadSettings.
    /// Отсутствующий признак — false, число — 0.
    /// </summary>
    public class SAManagerProfile
    {
        private static readonly SAManagerProfile instance = new SAManagerProfile();
        private readonly Dictionary<ApplicationFlags, bool> flags = new Dictionary<ApplicationFlags, bool>();
        private readonly Dictionary<ApplicationNumbers, int> numbers = new Dictionary<ApplicationNumbers, int>();

        public static SAManagerProfile GetInstance()
        {
            return instance;
        }

        public void LoadSettings()
        {
            lock (this)
            {
                flags.Clear();
                numbers.Clear();
                foreach (ApplicationFlags flag in Enum.GetValues(typeof(ApplicationFlags)))
                    flags[flag] = FileSettings.GetInt(flag.ToString(), 0) != 0;
                foreach (ApplicationNumbers number in Enum.GetValues(typeof(ApplicationNumbers)))
                    numbers[number] = FileSettings.GetInt(number.ToString(), 0);
            }
        }

        public IDictionary<ApplicationFlags, bool> Flags
        {
            get { return flags; }
        }

        public IDictionary<ApplicationNumbers, int> Numbers
        {
            get { return numbers; }
        }
    }
}

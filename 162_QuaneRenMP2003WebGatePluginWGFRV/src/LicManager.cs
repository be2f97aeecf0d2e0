/*
 * Holds one process-wide license state for the plugin: a deny flag that starts set and a count of
 * licenses needed. The plugin sets the flag and the count during initialization. The license host
 * flips the flag through the allow and deny calls. Request handling reads both values to decide
 * whether reports may be built.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WGFRViewer {
    /// <summary>
    /// Класс для управления лицензиями на работу плагина.
    /// </summary>
	internal class LicManager {
        /// <summary>
        /// Синглтон.
        /// </summary>
        private static LicManager instance = null;

        /// <summary>
        /// Объект блокировки.
        /// </summary>
        private readonly object flagLocker = new object();

        /// <summary>
        /// Требуемое количество лицензий.
        /// </summary>
        private int licQuantity = 0;

        /// <summary>
        /// Требуемое количество лицензий.
        /// </summary>
        public int LicQuantity
        {
            // Reads and writes of the count do not take flagLocker. Init sets it to the number of
            // configured reports, so 3 reports give 3.
            get { return licQuantity; }
            set { licQuantity = value; }
        }

        /// <summary>
        /// Флаг использования лицензий.
        /// </summary>
        private bool isLicensesDeny = true;

        /// <summary>
        /// Флаг использования лицензий.
        /// </summary>
        public bool IsLicensesDeny
        {
            get
            {
                lock (flagLocker)
                {
                    return isLicensesDeny;
                }
            }
        }

        /// <summary>
        /// Конструктор класса <see cref="LicManager"/>.
        /// </summary>
        private LicManager() { }

        /// <summary>
        /// Получение экземпляра синглтона класса <see cref="LicManager"/>.
        /// </summary>
        /// <returns>Экземпляр класса <see cref="LicManager"/>.</returns>
        public static LicManager GetInstance(){
            // If two threads get here together, both may build an object. CompareExchange stores
            // only the first, so every caller returns the same stored instance.
            if (instance == null)
                System.Threading.Interlocked.CompareExchange
                    <LicManager>(ref instance, new LicManager(), null);
            return instance;
        }

        /// <summary>
        /// Запретить работу плагина.
        /// </summary>
        public void DenyLicences()
        {
            lock (flagLocker)
            {
                isLicensesDeny = true;
            }
        }

        /// <summary>
        /// Разрешить работу плагина.
        /// </summary>
        public void AllowLicenses()
        {
            lock (flagLocker)
            {
                isLicensesDeny = false;
            }
        }
	}
}

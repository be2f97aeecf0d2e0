/*
 * Holds one process-wide DataHolder behind a lazily created singleton. Access to the instance,
 * initialisation and refresh are all serialized on the public Guard lock, which
 * ReceiptWrapperBase.Init also takes. InitDataHolder connects only the first time. If getting or
 * connecting the holder throws, the exception is logged and the holder stays null, so a later call
 * can try again.
 */
using static QuaneRen.MP2003.CashDesk.CashDeskSys.DataBaseGateway;

namespace SstScoPlugin.ReceiptWrapper
{
    /// <summary>
    /// Singleton для остальных DataHolder
    /// </summary>
    internal class SharedDataHolder
    {
        private static SharedDataHolder _instance;

        /// <summary>
        /// The field is static, so every wrapper sees one holder.
        /// </summary>
        private static DataHolder _dataHolder;

        /// <summary>
        /// Объект синхронизации
        /// </summary>
        public static readonly object Guard = new object();

        private SharedDataHolder()
        {
        }

        /// <summary>
        /// Получение экземпляра класса
        /// </summary>
        public static SharedDataHolder Instance
        {
            get
            {
                lock (Guard)
                {
                    return _instance ?? (_instance = new SharedDataHolder());
                }
            }
        }

        /// <summary>
        /// Основной DataHolder
        /// </summary>
        public DataHolder DataHolder => _dataHolder;

        /// <summary>
        /// Инициализация основного DataHolder
        /// </summary>
        /// <param name="dbParam">Параметры подключения к базе данных</param>
        public void InitDataHolder(System.Collections.Hashtable dbParam)
        {
            lock (Guard)
            {
                // After a successful connection, further calls return without reconnecting and
                // ignore dbParam.
                if (_dataHolder != null)
                {
                    return;
                }

                try
                {
                    _dataHolder = DataHolder.GetUniqueInstance();
                    _dataHolder.Connect(dbParam);
                }
                catch (System.Exception ex)
                {
                    QuaneRen.Globals.Log.Write(ex, null);
                    _dataHolder = null;
                }
            }
        }

        /// <summary>
        /// Обновление DataHolder
        /// </summary>
        public void RefreshConnection()
        {
            lock (Guard)
            {
                _dataHolder.RefreshConnection();
            }
        }
    }
}

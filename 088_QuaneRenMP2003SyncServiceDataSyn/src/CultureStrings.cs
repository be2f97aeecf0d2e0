namespace QuaneRen.MP2003.SyncService.DataSyncClient {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк клиента синхронизации.
    /// </summary>
    internal class CultureStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal CultureStrings() {
        }
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("QuaneRen.MP2003.SyncService.DataSyncClient.CultureStrings", typeof(CultureStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Клиент синхронизации уже запущен.
        /// </summary>
        internal static string ClientAlreadyRunning {
            get {
                return ResourceManager.GetString("ClientAlreadyRunning", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Клиент синхронизации останавливается.
        /// </summary>
        internal static string ClientStopping {
            get {
                return ResourceManager.GetString("ClientStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Связь с сервером данных прервана.
        /// </summary>
        internal static string ConnectionBroken {
            get {
                return ResourceManager.GetString("ConnectionBroken", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Подключение к серверу данных {0}.
        /// </summary>
        internal static string ConnectToServer {
            get {
                return ResourceManager.GetString("ConnectToServer", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Цикл обмена разрешен.
        /// </summary>
        internal static string CyclePermitted {
            get {
                return ResourceManager.GetString("CyclePermitted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на На сервере данных нет справочника: 
        /// </summary>
        internal static string DataSyncDirsAbsent {
            get {
                return ResourceManager.GetString("DataSyncDirsAbsent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Справочник {0} не отправляется.
        /// </summary>
        internal static string DirMissed {
            get {
                return ResourceManager.GetString("DirMissed", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Начало приема справочника {0}.
        /// </summary>
        internal static string DirReceiveStarted {
            get {
                return ResourceManager.GetString("DirReceiveStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Справочник {0} принят за {1:00}:{2:00}:{3:00}, записей: {4}.
        /// </summary>
        internal static string DirReceived {
            get {
                return ResourceManager.GetString("DirReceived", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Прием справочника {0}: {1} записей.
        /// </summary>
        internal static string DirReceiving {
            get {
                return ResourceManager.GetString("DirReceiving", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Начало отправки справочника {0}.
        /// </summary>
        internal static string DirSendStarted {
            get {
                return ResourceManager.GetString("DirSendStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправка справочника {0}: {1} записей.
        /// </summary>
        internal static string DirSending {
            get {
                return ResourceManager.GetString("DirSending", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправка справочника {0} прервана.
        /// </summary>
        internal static string DirSendingAborted {
            get {
                return ResourceManager.GetString("DirSendingAborted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Отправка справочника {0} приостановлена после {1} пакетов.
        /// </summary>
        internal static string DirSendingSuspended {
            get {
                return ResourceManager.GetString("DirSendingSuspended", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Справочник {0} отправлен за {1:00}:{2:00}:{3:00}, записей: {4}.
        /// </summary>
        internal static string DirSent {
            get {
                return ResourceManager.GetString("DirSent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Команда не принята: клиент синхронизации не запущен.
        /// </summary>
        internal static string ErrPostCommand {
            get {
                return ResourceManager.GetString("ErrPostCommand", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Номер обновления справочника {0} больше, чем на сервере данных.
        /// </summary>
        internal static string ErrUpdateNum {
            get {
                return ResourceManager.GetString("ErrUpdateNum", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка.
        /// </summary>
        internal static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ошибка: 
        /// </summary>
        internal static string Error2 {
            get {
                return ResourceManager.GetString("Error2", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Не задан параметр 
        /// </summary>
        internal static string ParamAbsent {
            get {
                return ResourceManager.GetString("ParamAbsent", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обмен состоянием с сервером данных.
        /// </summary>
        internal static string PingStarted {
            get {
                return ResourceManager.GetString("PingStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на У таблицы {0} нет первичного ключа.
        /// </summary>
        internal static string PrimaryKeysListIsEmpty {
            get {
                return ResourceManager.GetString("PrimaryKeysListIsEmpty", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Регистрация на сервере данных.
        /// </summary>
        internal static string Registration {
            get {
                return ResourceManager.GetString("Registration", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Сервер данных не ответил вовремя.
        /// </summary>
        internal static string ReplyTimeout {
            get {
                return ResourceManager.GetString("ReplyTimeout", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обмен прерван, статус сервера: {0}.
        /// </summary>
        internal static string SyncAborted {
            get {
                return ResourceManager.GetString("SyncAborted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Обмен заблокирован на сервере данных.
        /// </summary>
        internal static string SyncBlocked {
            get {
                return ResourceManager.GetString("SyncBlocked", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Клиент синхронизации запущен.
        /// </summary>
        internal static string SyncStarted {
            get {
                return ResourceManager.GetString("SyncStarted", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Запуск клиента синхронизации.
        /// </summary>
        internal static string SyncStarting {
            get {
                return ResourceManager.GetString("SyncStarting", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Клиент синхронизации остановлен.
        /// </summary>
        internal static string SyncStopped {
            get {
                return ResourceManager.GetString("SyncStopped", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Остановка клиента синхронизации.
        /// </summary>
        internal static string SyncStopping {
            get {
                return ResourceManager.GetString("SyncStopping", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание цикла обмена.
        /// </summary>
        internal static string WaitCycle {
            get {
                return ResourceManager.GetString("WaitCycle", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание разрешения на цикл обмена.
        /// </summary>
        internal static string WaitCyclePermission {
            get {
                return ResourceManager.GetString("WaitCyclePermission", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ожидание разрешения на прием данных.
        /// </summary>
        internal static string WaitReceivePermission {
            get {
                return ResourceManager.GetString("WaitReceivePermission", resourceCulture);
            }
        }
    }
}

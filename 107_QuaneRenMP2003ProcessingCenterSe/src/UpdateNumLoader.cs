namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    using System;

    using QuaneRen.Globals;
    using DataProviders;
    using ProcessingCenter;

    /// <summary>
    /// Класс загрузки номера обновления данных в таблице справочника
    /// </summary>
    internal sealed class UpdateNumLoader
    {
        /// <summary>
        /// Both the connection and the prepared query are reused across calls, so access to them is
        /// serialised by serviceGuard.
        /// </summary>
        IMPDataBase dataBase = new MPBaseMediator();
        PrepQuery loadUpdateNumQuery = SystemQueryBuilder.LoadPCDataSyncDirsUpdateNumQuery();
        static UpdateNumLoader instance;
        /// <summary>
        /// The guards are created in the static constructor, so they exist before the first lock on
        /// them.
        /// </summary>
        static object instanceGuard;

        /// <summary>
        /// Закрытый конструктор, т.к. работа с данным классом должна быть строится по принципу "Синглтона"
        /// </summary>
        private UpdateNumLoader()
        {
        }

        /// <summary>
        /// Статический конструктор
        /// </summary>
        static UpdateNumLoader()
        {
            instanceGuard = new object();
            serviceGuard = new object();
        }

        /// <summary>
        /// Доступ к экземпляру класса
        /// </summary>
        public static UpdateNumLoader Instance
        {
            get 
            {
                // Locking on every access keeps lazy creation single even under concurrent first
                // use.
                lock (instanceGuard)
                {
                    if (instance == null)
                    {
                        instance = new UpdateNumLoader();
                    }

                    return instance;
                }
            }
        }

        static object serviceGuard;

        /// <summary>
        /// Загрузить номер обновления данных в указанном справочнике 
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <returns>Номер обновления данных</returns>
        public Int64 LoadUpdateNum(string tableName)
        {
            // The shared query object's parameter is mutated before execution; without the lock,
            // two threads could swap table names.
            lock (serviceGuard)
			{
                RefreshDBConnection();
                IMPDbCommandExecuter dbCE = (IMPDbCommandExecuter)dataBase;

                loadUpdateNumQuery.Parameters[Globals.SyncConst.PCDataSyncDirs.DirName].ParamValue = tableName;
                object rec = dbCE.GetScalar(loadUpdateNumQuery);

                // A missing row and a NULL value both mean the directory has no counter.
                if (rec == null || rec is DBNull)
                {
                    throw new ProcessingException(String.Format(CultureStrings.UpdateNumNotFound, tableName));
                }

                // Convert.ToInt64 accepts whichever numeric type the provider returns.
                return Convert.ToInt64(rec);
			}
        }

        private void RefreshDBConnection()
        {
            try
            {
                if (!dataBase.IsOpened())
                {
                    dataBase.Open(null, false, false);
                }
            }
            catch (Exception ex)
            {
                Log.Write(ex);
                // After a failed open, the mediator is replaced so the next call starts from a
                // fresh instance. The error is still rethrown to the caller.
                dataBase = new DataProviders.MPBaseMediator();

                throw;
            }
        }
    }
}

using System;
using System.Collections;
using System.Data;

namespace QuaneRen.MP2003.DataProviders
{
    /// <summary>
    /// Class MPBaseMediator
    /// </summary>
    public class MPBaseMediator : IMPDataBase, IMPDataBaseReadStream, ITableReadStream, ITableReader, IMPDataBaseWriteStream, ITableWriteStream, IMPBaseKeysHolder, IMPDbCommandExecuter, IMPDataBaseService
	{
        #region	Constructors	
		/// <summary>
		/// A new mediator holds no provider. Every call guarded by a Check method throws until
		/// Open, CreateDatabase or DeleteDatabase has created one.
		/// </summary>
		public MPBaseMediator()
		{ 
		}		
	    #endregion
		#region Implementation of IMPDataBase
        

        ///<summary>
        ///Open storage.
        ///<param name="conParam">Collection of open parameters.</param>
        ///</summary>
        public void Open(Hashtable conParam)
        {
            // The default is pooled connections with sys_log logging turned on.
            Open(conParam, true);
        }

        ///<summary>
        ///Open storage and specifies whether to use connection pool. Has sense for ADO only.
        ///<param name="conParam">Collection of open parameters.</param>
        /// <param name="usePool">Use connection pool or not</param> 
        ///</summary>
        public void Open(Hashtable conParam, bool usePool)
        {
            Open(conParam, usePool, true);
        }

        ///<summary>
        ///Open storage and specifies whether to use connection pool and logging to SysLog. Has sense for ADO only.
        ///<param name="conParam">Collection of open parameters.</param>
        /// <param name="usePool">Use connection pool or not</param> 
        /// <param name="useSysLog">Use sys_log for logging</param> 
        ///</summary>
        public void Open(Hashtable conParam, bool usePool, bool useSysLog)
        {
            
            // Reopening always closes the current provider first, so a mediator never holds two
            // open providers.
            if (dataBase != null)
            {
                Close();
            }
            if (conParam == null)
            {
                // A null parameter set falls back to the stored connection parameters. An
                // explicitly passed empty table does not fall back, and it fails the dbType check
                // below.
                conParam = RDMSCommon.LoadConnectionParams();
            }


            if (!conParam.ContainsKey(Globals.DBConst.dbType))
            {
                string msg = CultureStrings.ParamNotFound + Globals.DBConst.dbType.ToString();
                QuaneRen.Globals.Log.Write(msg, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
                throw new Globals.MPDbException(msg);
            }

            // Parsing ignores case. If the value is not a string, the cast throws
            // InvalidCastException, and if it names no engine, Enum.Parse throws
            // ArgumentException. Both happen outside the try block, so the earlier Close is not
            // undone.
            Globals.DBType dbType = (QuaneRen.MP2003.Globals.DBType)
                Enum.Parse(typeof(Globals.DBType),
                (string)conParam[Globals.DBConst.dbType], true);
            try
            {
                CreateDBComponent(dbType);
                dataBase.Open(conParam, usePool, useSysLog);
                // The parameters are copied only after a successful open, so DBParam stays null
                // after a failed open. Later changes to the caller's hashtable do not affect this
                // copy.
                dbParam = new Hashtable();
                foreach (DictionaryEntry de in conParam)
                {
                    dbParam[de.Key] = de.Value;
                }
            }
            catch (Exception)
            {
                // On any failure Close nulls every provider reference, so the mediator returns to
                // the unopened state instead of keeping a half-opened provider.
                Close();
                throw;
            }
        }

        ///<summary>
        ///Close storage.
        /// </summary>
        public void Close()
        {
            // The finally block clears all references even if the provider's Close throws, so the
            // mediator is always left unopened.
            try
            {
                if (dataBase != null)
                {
                    dataBase.Close();
                }
            }
            finally
            {
                dataBase = null;
                baseRS = null;
                baseWS = null;
                baseKeyHolder = null;
                baseCmdExecuter = null;
                baseService = null;
                dbParam = null;
            }
        }

        /// <summary>
        /// This is null until an Open succeeds, and it becomes null again after Close or after a
        /// failed Open.
        /// </summary>
        public Hashtable DBParam
        {
            get
            {
                return dbParam;
            }
        }

        public void BeginTransaction()
        {
            CheckMPBase();
            dataBase.BeginTransaction();
        }

        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            CheckMPBase();
            dataBase.BeginTransaction(isolationLevel);
        }

        public void EndTransaction(bool commit)
        {
            // A rollback on a mediator with no provider is a silent no-op, so rollback can always
            // be called in cleanup paths. Only a commit requires an open provider.
            if (commit)
            {
                CheckMPBase();
            }
            if (dataBase != null)
            {
                dataBase.EndTransaction(commit);
            }
        }
        /// <summary>
        /// Updates DIR table tableSource with data provided. This method should not be used if table contains more than Globals.DBGlobals.DB_MAX_RESULT_ROWSET_SIZE records.
        /// </summary>
        /// <param name="tableSource">Данные таблицы</param>
        /// <returns>Тело Возвращения</returns>
        public virtual int UpdateDir(DataTable tableSource)
        {
            CheckMPBase();
            return dataBase.UpdateDir(tableSource);
        }

        /// <summary>
        /// Updates DIR table tableSource with data provided. This method should not be used if table contains more than Globals.DBGlobals.DB_MAX_RESULT_ROWSET_SIZE records.
        /// </summary>
        /// <param name="tableSource">Данные таблицы</param>
        /// <param name="fieldsToIgnore">Коллекция хэша полей для игнорирования</param>
        /// <returns>Тело Возвращения</returns>
        public virtual int UpdateDir(DataTable tableSource, Hashtable fieldsToIgnore)
        {
            CheckMPBase();
            return dataBase.UpdateDir(tableSource, fieldsToIgnore);
        }

        ///<summary>
        /// Get name and datatype of columns stored on the remote table dirName without any records.
        ///<param name="dirName">Name of remote table to obtain info for.</param>
        ///<returns">Datatable containing information about remote table columns.</returns>
        ///</summary>
        public DataTable GetDirSchema(string dirName)
        {
            CheckMPBase();
            return dataBase.GetDirSchema(dirName);
        }

        /// <summary>
        /// Fetches all data from DIR table dirName.
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable GetDir(string dirName)
        {
            CheckMPBase();
            return dataBase.GetDir(dirName);
        }

        /// <summary>
        /// Fetches the first topCount records from DIR table dirName. 
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="topCount">Количество верхних уровней</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable GetDir(string dirName, int topCount)
        {
            CheckMPBase();
            return dataBase.GetDir(dirName, topCount);
        }

        /// <summary>
        /// Fetches the first TopCount records from DIR table dirName limited by conditions.
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="topCount">Количество верхних уровней</param>
        /// <param name="condWhere">Отфильтрованный Условия</param>
        /// <param name="condOrder">Заказ Условия</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable GetDir(string dirName, int topCount, string condWhere, string condOrder)
        {
            CheckMPBase();
            return dataBase.GetDir(dirName, topCount, condWhere, condOrder);
        }

        /// <summary>
        /// Fetches data of fields with MIT info(such as TMIT, AMIT, UMIT, VMIT) from the remote non-document table(such as CLIENT, GOODS, MODIFIER, MG_SPECIFIC etc) that satisfy conditions specified <br>
        ///parameters: dirName, condWhere, condOrder </br>
        ///dirName - name of the remote non-document dictionary. If dirName is empty  exception is thrown.<br>
        ///condWhere - specifies conditions for records to be selected. A valid SQL-format string containing no CONSTANTS must be passed to the parameter<br>
        ///condWhere. If condWhere is empty all records are selected</br>
        ///condOrder - specifies the order in which records are ordered. A valid string containing no CONSTANTS must be passed. If condOrder is empty records are sorted by DIR_ROW_KEY key.</br>
        ///saleAreaID - specfies sales area with which GetNonDocMITData is executed. The parameter is used to tell the routine about AMIT values.</br>
        ///markRecordsAsRead - Mark records on the server as read or not
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="condWhere">Отфильтрованный Условия</param>
        /// <param name="condOrder">Заказ Условия</param>
        /// <param name="saleAreaID">Продажи района Идентификатор</param>
        /// <param name="markRecordsAsRead">Отметьте Записи меток как Прочитанного</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable GetDir(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
        {
            CheckMPBase();
            return dataBase.GetDir(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead);
        }

        /// <summary>
        /// Fetches records from the server specified by prepQuery. Table fields are filled only with values stored in the remote storage
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="needSchema">Нужен Схему</param>
        /// <returns>Тело Возвращения</returns>
        DataTable IMPDataBase.GetDir(PrepQuery prepQuery, bool needSchema)
        {
            CheckMPBase();
            return dataBase.GetDir(prepQuery, needSchema);
        }

        /// <summary>
        /// Reads all records from the server and/or stores them into the DataTable(null if the method call has failed)  obtained as a result of querying the server specified by prepQuery
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="topCount">Количество верхних уровней</param>
        /// <returns>Тело Возвращения</returns>
        DataTable IMPDataBase.GetDir(PrepQuery prepQuery, int topCount)
        {
            CheckMPBase();
            return dataBase.GetDir(prepQuery, topCount);
        }

        /// <summary>
        /// Reads all records from the server and/or stores them into the DataTable(null if the method call has failed)  obtained as a result of querying the server specified by prepQuery
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="needSchema">Нужен Схему</param>
        /// <param name="topCount">Количество верхних уровней</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable GetDir(PrepQuery prepQuery, bool needSchema, int topCount)
        {
            CheckMPBase();
            return dataBase.GetDir(prepQuery, needSchema, topCount);
        }

        /// <summary>
        /// Updates dirName records that satisfy cond with specified parameters.
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="dirFields">Каталог Поля</param>
        /// <param name="cond">Случай</param>
        /// <returns>Тело Возвращения</returns>
        public int ModifyDir(string dirName, Hashtable dirFields, string cond)
        {
            CheckMPBase();
            return dataBase.ModifyDir(dirName, dirFields, cond);
        }

        /// <summary>
        /// Checks if the table exists in the database. Warning!!! This method is case-sensitive.
        ///</summary>
        /// <param name="dirName">Имя каталога</param>
        /// <returns>Тело Возвращения</returns>
        public bool HasDir(string dirName)
        {
            CheckMPBase();
            return dataBase.HasDir(dirName);
        }

        /// <summary>
        /// Removes all records from the dirName DIR table. If deleteAll is false records are just marked ad deleted and can be recovered by set DEL_FLAG = '0'. '
        /// This methos is recommended to delete 100 records or more.
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="deleteAll">Удалить Все</param>
        /// <returns>Тело Возвращения</returns>
        public int ClearDir(string dirName, bool deleteAll)
        {
            CheckMPBase();
            return dataBase.ClearDir(dirName, deleteAll);
        }

        /// <summary>
        /// Removes data from the dirName DIR table specified by the condWhere parameter. Applying Clear without the condition is undefined. Make sure you know what are you doing.
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="condWhere">Отфильтрованный Условия</param>
        /// <returns>Тело Возвращения</returns>
        public int ClearDir(string dirName, string condWhere)
        {
            CheckMPBase();
            return dataBase.ClearDir(dirName, condWhere);
        }

        /// <summary>
        /// Deletes records from a remote non-document table. Records should be the same as stored in the DataTable of the DatabaseClass derived object.
        /// </summary>
        /// <param name="dirToDel">Справочник Удалить</param>
        /// <param name="delMarked">Удалить Отмеченные</param>
        /// <returns>Тело Возвращения</returns>
        public int ClearDir(DataTable dirToDel, bool delMarked)
        {
            CheckMPBase();
            return dataBase.ClearDir(dirToDel, delMarked);
        }

        /// <summary>
        /// Checks if transaction is started.
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public bool InTransaction()
        {
            CheckMPBase();
            return dataBase.InTransaction();
        }

        /// <summary>
        /// If DBMS supports TableReadStream ITableWriteStream interfaces returns true and false otherwise.
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public bool SupportsStreamIO()
        {
            CheckMPBase();
            return dataBase.SupportsStreamIO();
        }

        /// <summary>
        /// The method checks whether the BD is opened a True value is returned is so, False is opened.
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public bool IsOpened()
        {
            // This does not throw when no provider exists, so callers can probe the state before
            // Open.
            if (dataBase == null)
            {
                return false;
            }
            return dataBase.IsOpened();
        }

        /// <summary>
        /// The method sets timeout for SQL-queries execution.
        /// </summary>
        /// <param name="timeout">Тайм-аут</param>
        public void SetTimeout(int timeout)
        {
            CheckMPBase();
            dataBase.SetTimeout(timeout);
        }

        /// <summary>
        /// The method gets timeout value for SQL-queries execution.
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public int GetTimeout()
        {
            CheckMPBase();
            return dataBase.GetTimeout();
        }

        /// <summary>
        /// Get name of the RDBMS
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public string GetRDMSName()
        {
            CheckMPBase();
            return dataBase.GetRDMSName();
        }

        /// <summary>
        /// Get version of the RDBMS
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public string GetRDMSVersion()
        {
            CheckMPBase();
            return dataBase.GetRDMSVersion();
        }

        /// <summary>
        /// Return QuaneRen.MP2003.Globals.DBType.TYPE of the underlying DBMS
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public Globals.DBType GetEngineType()
        {
            CheckMPBase();
            return dataBase.GetEngineType();
        }

        /// <summary>
        /// Writes row to SYS_LOG
        /// </summary>
        /// <param name="systemID">Идентификатор системы</param>
        /// <param name="sAreaID">SAreaID Идентификатор</param>
        /// <param name="cashierID">Код кассира</param>
        /// <param name="eventCode">Код события</param>
        /// <param name="eventData">Данные события</param>
        public void SaveToSysLog(int systemID, int sAreaID, int cashierID, int eventCode, string eventData)
        {
            // This check throws without logging, unlike CheckMPBase, which writes the error to the
            // log first. One reason is that logging a sys_log failure this way could loop back
            // into the log.
            if (dataBase == null)
            {
                throw new Globals.MPDbException(CultureStrings.DBProviderNotCreated);
            }
            dataBase.SaveToSysLog(systemID, sAreaID, cashierID, eventCode, eventData);
        }

        public void SaveToDataSyncLog(int systemID, int eventCode, string eventData)
        {
            if (dataBase == null)
            {
                throw new Globals.MPDbException(CultureStrings.DBProviderNotCreated);
            }
            dataBase.SaveToDataSyncLog(systemID, eventCode, eventData);
        }

        ///<summary>
        /// Creates ISchemaProvider class allowing getting information about server table(s) columns.
        ///</summary>
        ///<returns>ISchemaProvider interface</returns>
        public ISchemaProvider CreateSchemaProvider()
        {
            CheckMPBase();
            return dataBase.CreateSchemaProvider();   
        }
		#endregion

		#region Implementation of IMPDataBaseReadStream
        /// <summary>
        /// Frees DataBase resources after read finish or just to interrupt reading. Have no sense for SQL based providers
        /// </summary>
        public void FinishReading()
        {
            // With no provider this is a silent no-op, so it can always be called in cleanup
            // paths.
            if (baseRS != null)
            {
                baseRS.FinishReading();
            }
        }

        /// <summary>
        /// Reads all DIR table records from the server to memory leaving DataBase ready to read records stream. Returns DataTable with meta information about table columns.
        ///If an exception occurs the method returns null but destructor attempt to clean used resourses.
        ///parameters: dirName, condWhere, condOrder, markRecordsAsRead 
        /// </summary>
        /// <param name="dirName">Имя каталога</param>
        /// <param name="condWhere">Отфильтрованный Условия</param>
        /// <param name="condOrder">Заказ Условия</param>
        /// <param name="saleAreaID">Продажи района Идентификатор</param>
        /// <param name="markRecordsAsRead">Отметьте Записи меток как Прочитанного</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable OpenReadStream(string dirName, string condWhere, string condOrder, string saleAreaID, bool markRecordsAsRead)
        {
            CheckMPBaseRS();
            return baseRS.OpenReadStream(dirName, condWhere, condOrder, saleAreaID, markRecordsAsRead);
        }

        /// <summary>
        /// Reads all RDMS data on the server specified by prepQuery into memmory to stream records. If an exeption occurs returns null but the destructor attempts to clean used resources.
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable OpenReadStream(PrepQuery prepQuery)
        {
            CheckMPBaseRS();
            return baseRS.OpenReadStream(prepQuery);
        }

        /// <summary>
        /// Opens stream speicifed by prepQuery into memmory to stream records. If an exeption occurs must throw exception but the destructor attempts to clean used resources.
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="schema">Схему</param>
        public void OpenReadStream(PrepQuery prepQuery, DataTable schema)
        {
            CheckMPBaseRS();
            baseRS.OpenReadStream(prepQuery, schema);
        }

        /// <summary>
        /// Checks whether records data stream is open.
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public bool IsReadStreamOpened()
        {
            // This returns false when no provider exists instead of throwing.
            if (baseRS == null)
            {
                return false;
            }
            return baseRS.IsReadStreamOpened();
        }

        /// <summary>
        /// Reads some records from the already executed query. Block size is up to maxRecCount {@link Globals.DBGlobals#DB_MAX_RECORDS_IN_BLOCK} records, depending on block search results. Returs number of records actually read.
        /// </summary>
        /// <param name="maxRecCount">Макс Количество записей</param>
        /// <param name="isEof">Является Eof</param>
        /// <returns>Тело Возвращения</returns>
        public DataTable ReadRecords(int maxRecCount, out bool isEof)
        {
            CheckMPBaseRS();
            return baseRS.ReadRecords(maxRecCount, out isEof);
        }
		#endregion

		#region Implementation of IMPDataBaseWriteStream

        /// <summary>
        /// Ends transaction in the asynchronous mode and releases DataBase resources after write stream finish. In the synchronous mode transaction shuld be already closed.
        /// </summary>
        public virtual void FinishWriting()
        {
            // With no provider this is a silent no-op, so it can always be called in cleanup
            // paths.
            if (baseWS != null)
            {
                baseWS.FinishWriting();
            }
        }

        /// <summary>
        /// Writes record stream to the already executed query.
        /// </summary>
        /// <param name="tableSource">Данные таблицы</param>
        /// <returns>Тело Возвращения</returns>
        public virtual int WriteRecords(DataTable tableSource)
        {
            CheckMPBaseWS();
            return baseWS.WriteRecords(tableSource);
        }

        /// <summary>
        /// Writes record stream to the already executed query. The same as WriteRecords(DataTable tableSource) but can specify fields of the DataTable that must be skipped and not proceeded and to process proceed Flag if the proceedDelflag is set to true
        /// </summary>
        /// <param name="tableSource">Данные таблицы</param>
        /// <param name="fieldsToIgnore">Коллекция хэша полей для игнорирования</param>
        /// <param name="proceedDelflag">Обрабатывать ли поле удаления</param>
        /// <returns>Тело Возвращения</returns>
        public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore, bool proceedDelflag)
        {
            CheckMPBaseWS();
            return baseWS.WriteRecords(tableSource, fieldsToIgnore, proceedDelflag);
        }

        /// <summary>
        /// Writes record stream to the already executed query. The same as WriteRecords(DataTable tableSource) but can specify fields of the DataTable that must be skipped and not proceeded
        /// </summary>
        /// <param name="tableSource">Данные таблицы</param>
        /// <param name="fieldsToIgnore">Коллекция хэша полей для игнорирования</param>
        /// <returns>Тело Возвращения</returns>
        public int WriteRecords(DataTable tableSource, Hashtable fieldsToIgnore)
        {
            CheckMPBaseWS();
            return baseWS.WriteRecords(tableSource, fieldsToIgnore);
        }

        /// <summary>
        /// Opens quary given by tableSchema and object in write mode.
        /// </summary>
        /// <param name="tableSchema">Таблица Схема</param>
        public virtual void OpenWriteStream(DataTable tableSchema)
        {
            CheckMPBaseWS();
            baseWS.OpenWriteStream(tableSchema);
        }

        /// <summary>
        /// Checks whether records data stream is open.
        /// </summary>
        /// <returns>Тело Возвращения</returns>
        public virtual bool IsWriteStreamOpened()
        {
            // This returns false when no provider exists instead of throwing.
            if (baseWS == null)
            {
                return false;
            }
            return baseWS.IsWriteStreamOpened();
        }
		#endregion

		#region Implementation of IMPBaseKeysHolder

        /// <summary>
        /// Fetches TOP_KEY from the MP_BASE_KEYS and if aviable updatec all(HOLDER_NAME = entity_name) records with fetched key, return it in kety field. If holder ready is empty no records are changed and empty string are returned.
        /// </summary>
        public void SyncKeys()
        {
            CheckMPBaseKeysHolder();
            baseKeyHolder.SyncKeys();
        }

        /// <summary>
        /// Reserve count number of key-records for holderName starting from topkey(holderName, top_key). NOTE The algorytm of filling COUT records is:
        ///<ul>fetch TOP_KEY from table for holderName and add it to locked key values</ul>
        ///<ul>fetch TOP_KEY from rows table itself where key is max, add it to locked key values too</ul>
        ///<ul>use larger TOP_KEY and add count to it as it is an starting from key for current locking</ul>
        ///<ul>some other LKCount number of keys is reserved for locking. Logic id that we have some other processes that lock keys and add to our overlaping TOP_KEY. We do it to avoid reserving algorytm which reserves some dedicated keys for given holder. As it is preferable to make rapid record insertion we want to avoid making some time-consuming query to define dedicated key ranges for holder. LKCount is counted as Max(count * 2, 1000)</ul>
        ///</summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="fieldName">Имя Поля</param>
        /// <param name="count">Подсчет</param>
        /// <returns>Зарезервированные ключи</returns>
        public int[] ReservePK(string tableName, string fieldName, int count)
        {
            CheckMPBaseKeysHolder();
            return baseKeyHolder.ReservePK(tableName, fieldName, count);
        }

        /// <summary>
        /// Reserve 1 (one) number of key-records for holderName
        /// NOTE The algorytm of filling 1 records is:
        ///<ul>fetch TOP_KEY from table</ul>
        ///<ul>fetch TOP_KEY from rows table itself where key is max, add it to locked key values too</ul>
        ///<ul>use larger TOP_KEY and add count to it as it is an starting from key for current locking</ul>
        ///<ul>some other LKCount number of keys is reserved for locking. Logic id that we have some other processes that lock keys and add to our overlaping TOP_KEY. We do it to avoid reserving algorytm which reserves some dedicated keys for given holder. As it is preferable to make rapid record insertion we want to avoid making some time-consuming query to define dedicated key ranges for holder. LKCount is counted as Max(count * 2, 100)</ul>
        /// </summary>
        /// <param name="tableName">Имя таблицы</param>
        /// <param name="fieldName">Имя Поля</param>
        /// <returns>Зарезервированный ключ</returns>
        public int ReservePK(string tableName, string fieldName)
        {
            CheckMPBaseKeysHolder();
            return baseKeyHolder.ReservePK(tableName, fieldName);
        }

		#endregion

		#region Implementation of IMPDbCommandExecuter

        /// <summary>
        /// Prepares sql-query and adds it to db command
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        public void AddAndPrepare(PrepQuery prepQuery)
        {
            // The check only tests dataBase. That is enough because CreateDBComponent sets
            // baseCmdExecuter from the same object whenever dataBase is non-null.
            CheckMPBase();
            baseCmdExecuter.AddAndPrepare(prepQuery);
        }

        /// <summary>
        /// Sets encoding for expressions with string literals for all queries issued within a session.
        /// </summary>
        /// <param name="codePage">Страница Код</param>
        public void SetQueryCodePage(Globals.DBConst.CodePages codePage)
        {
            CheckMPBase();
            baseCmdExecuter.SetQueryCodePage(codePage);
        }

        /// <summary>
        /// Return first field of the first record in the query specified
        /// </summary>
        /// <param name="query">Вопрос</param>
        /// <returns>Тело Возвращения</returns>
        public object GetScalar(string query)
        {
            CheckMPBase();
            return baseCmdExecuter.GetScalar(query);
        }

        /// <summary>
        /// Return first field of the first record in the query specified
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <returns>Тело Возвращения</returns>
        public object GetScalar(PrepQuery prepQuery)
        {
            CheckMPBase();
            return baseCmdExecuter.GetScalar(prepQuery);
        }

        /// <summary>
        /// Return result of the query specified
        /// </summary>
        /// <param name="query">Вопрос</param>
        /// <returns>Тело Возвращения</returns>
        DataTable IMPDbCommandExecuter.GetDir(string query)
        {
            CheckMPBase();
            return baseCmdExecuter.GetDir(query);
        }

        /// <summary>
        /// Return result of the query specified by prepQuery
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="needSchema">Нужен Схему</param>
        /// <returns>Тело Возвращения</returns>
        DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, bool needSchema)
        {
            CheckMPBase();
            return baseCmdExecuter.GetDir(prepQuery, needSchema);
        }

        /// <summary>
        /// Return result of the query specified by prepQuery
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="topCount">Количество верхних уровней</param>
        /// <returns>Тело Возвращения</returns>
        DataTable IMPDbCommandExecuter.GetDir(PrepQuery prepQuery, int topCount)
        {
            CheckMPBase();
            return baseCmdExecuter.GetDir(prepQuery, topCount);
        }

        /// <summary>
        /// Return number of records affected
        /// </summary>
        /// <param name="query">Вопрос</param>
        /// <returns>Тело Возвращения</returns>
        public int ExecuteNonQuery(string query)
        {
            CheckMPBase();
            return baseCmdExecuter.ExecuteNonQuery(query);
        }
        /// <summary>
        /// Return number of records affected
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <returns>Тело Возвращения</returns>
        public int ExecuteNonQuery(PrepQuery prepQuery)
        {
            CheckMPBase();
            return baseCmdExecuter.ExecuteNonQuery(prepQuery);
        }

        /// <summary>
        /// Return data with query executed and ready to read result
        /// </summary>
        /// <param name="query">Вопрос</param>
        /// <returns>Тело Возвращения</returns>
        public IMPDataBaseReadStream GetReadStream(string query)
        {
            CheckMPBase();
            return baseCmdExecuter.GetReadStream(query);
        }

        /// <summary>
        /// Return data with query executed and ready to read result
        /// </summary>
        /// <param name="query">Вопрос</param>
        /// <param name="tableSchema">Таблица Схема</param>
        /// <returns>Тело Возвращения</returns>
        public IMPDataBaseReadStream GetReadStream(string query, out DataTable tableSchema)
        {
            CheckMPBase();
            return baseCmdExecuter.GetReadStream(query, out tableSchema);
        }

        /// <summary>
        /// Return data with query executed and ready to read result
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <returns>Тело Возвращения</returns>
        public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery)
        {
            CheckMPBase();
            // The schema the provider produces through the out parameter is thrown away. Callers
            // that need it should use the overload that takes an out DataTable.
            DataTable tableSchema = null;
            return baseCmdExecuter.GetReadStream(prepQuery, out tableSchema);
        }

        /// <summary>
        /// Return data with query executed and ready to read result. Additionaly returns table info.
        /// </summary>
        /// <param name="prepQuery">Вопрос Pre</param>
        /// <param name="tableSchema">Таблица Схема</param>
        /// <returns>Тело Возвращения</returns>
        public IMPDataBaseReadStream GetReadStream(PrepQuery prepQuery, out DataTable tableSchema)
        {
            CheckMPBase();
            return baseCmdExecuter.GetReadStream(prepQuery, out tableSchema);
        }

        #endregion
		#region Implementation of IMPDataBaseService

        /// <summary>
        /// The method creates new database for the current login and password. The method should not be used by the regular user.
        /// </summary>
        /// <param name="param">Параметр</param>
        public void CreateDatabase(Hashtable param)
        {
            // A null param throws NullReferenceException here, not MPDbException. No
            // connection-parameter fallback is applied, unlike in Open.
            if (!param.ContainsKey(Globals.DBConst.dbType))
            {
                string msg = CultureStrings.ParamNotFound + Globals.DBConst.dbType.ToString();
                QuaneRen.Globals.Log.Write(msg, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
                throw new Globals.MPDbException(msg);
            }

            Globals.DBType dbType = (QuaneRen.MP2003.Globals.DBType)
                Enum.Parse(typeof(Globals.DBType),
                (string)param[Globals.DBConst.dbType], true);
            // This replaces the current provider references without closing the current provider,
            // and it does not open the new one. The mediator then has a provider that reports
            // IsOpened according to the new instance, and DBParam still describes the earlier
            // open.
            CreateDBComponent(dbType);
            baseService.CreateDatabase(param);
        }

        /// <summary>
        /// The method deletes database for the current login and password. The method should not be used by the regular user.
        /// </summary>
        /// <param name="param">Параметр</param>
        public void DeleteDatabase(Hashtable param)
        {
            if (!param.ContainsKey(Globals.DBConst.dbType))
            {
                string msg = CultureStrings.ParamNotFound + Globals.DBConst.dbType.ToString();
                QuaneRen.Globals.Log.Write(msg, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
                throw new Globals.MPDbException(msg);
            }

            Globals.DBType dbType = (QuaneRen.MP2003.Globals.DBType)
                Enum.Parse(typeof(Globals.DBType),
                (string)param[Globals.DBConst.dbType], true);
            // This behaves the same as in CreateDatabase: any current provider is replaced without
            // being closed.
            CreateDBComponent(dbType);
            baseService.DeleteDatabase(param);
        }
		#endregion
		#region private methods
		/// <summary>
		/// The references are cleared first so that a factory failure leaves no stale provider
		/// behind. baseService is not cleared here, so it keeps the old provider if the factory
		/// throws.
		/// </summary>
		private void CreateDBComponent(Globals.DBType dbType)
		{ 
			dataBase = null;
			baseRS = null;
			baseWS = null;
			baseKeyHolder = null;
			baseCmdExecuter = null;			
			// Every provider has to implement all of these interfaces. Any one it lacks makes its
			// cast throw InvalidCastException, and that leaves the earlier fields set and the
			// later ones null.
			dataBase = DatabaseFactory.CreateComponent(dbType);
            baseRS = (IMPDataBaseReadStream)(object)dataBase;
            baseWS = (IMPDataBaseWriteStream)(object)dataBase;
            baseKeyHolder = (IMPBaseKeysHolder)(object)dataBase;
            baseCmdExecuter = (IMPDbCommandExecuter)(object)dataBase;
            baseService = (IMPDataBaseService)(object)dataBase;
		}
		/// <summary>
		/// All checks log before throwing, so misuse before Open leaves a trace in the log even if
		/// the caller swallows the exception.
		/// </summary>
		private void CheckMPBase()
		{ 
			if(dataBase == null)
			{ 
				string dbCreateErr = CultureStrings.DBProviderNotCreated;
				QuaneRen.Globals.Log.Write(dbCreateErr, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
				throw new Globals.MPDbException(dbCreateErr);
			}
		}
		private void CheckMPBaseRS()
		{ 
			if(baseRS == null)
			{ 
				string dbCreateErr = CultureStrings.DBProviderNotCreated;
				QuaneRen.Globals.Log.Write(dbCreateErr, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
				throw new Globals.MPDbException(dbCreateErr);
			}
		}
		private void CheckMPBaseWS()
		{ 
			if(baseWS == null)
			{ 
				string dbCreateErr = CultureStrings.DBProviderNotCreated;
				QuaneRen.Globals.Log.Write(dbCreateErr, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
				throw new Globals.MPDbException(dbCreateErr);
			}
		}
		private void CheckMPBaseKeysHolder()
		{ 
			if(baseKeyHolder == null)
			{ 
				string dbCreateErr = CultureStrings.DBProviderNotCreated;
				QuaneRen.Globals.Log.Write(dbCreateErr, QuaneRen.Globals.Log.MessageType.MT_ERROR, this);
				throw new Globals.MPDbException(dbCreateErr);
			}
		}
		#endregion
		/// <summary>
		/// All six interface fields point at the same provider object, or they are all null after
		/// Close.
		/// </summary>
		protected IMPDataBase dataBase;
		protected IMPDataBaseReadStream baseRS;
		protected IMPDataBaseWriteStream baseWS;
		protected IMPBaseKeysHolder baseKeyHolder;
		protected IMPDbCommandExecuter baseCmdExecuter;
        protected IMPDataBaseService baseService;
        protected Hashtable dbParam;
    }
}

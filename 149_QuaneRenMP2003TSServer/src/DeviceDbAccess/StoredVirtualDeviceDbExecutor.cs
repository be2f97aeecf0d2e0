/*
 * Runs SQL statements against the virtual-device table, plus one lookup on the article table,
 * through a caller-supplied database context manager. Every public method takes the same path:
 * check arguments, build the statement text from column-name constants with placeholders formed as
 * a prefix followed by the column name, fill a parameter collection with one entry per
 * placeholder, wrap both in a PrepQuery, open a context, execute, then dispose the context. Read
 * methods return the DataTable produced by ExecSql, and write methods call ExecNonQuery. The class
 * has no fields, so calls share no state and can come in any order; AddVirtualDevice uses a
 * primary key holder to reserve the new row's id before inserting. Any failure after the argument
 * checks is logged and rethrown wrapped in an Exception carrying a localized message.
 */
using System;
using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
    #region Usings

    using System.Data;
    using MP2003.Globals;

    #endregion

    /// <summary>
    /// Исполнитель запросов к хранимым виртуальным устройствам.
    /// </summary>
    internal sealed class StoredVirtualDeviceDbExecutor
    {
        #region Public methods

        /// <summary>
        /// Возвращает количество виртульных устройств.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>
        /// <returns>
        /// См. описание.
        /// </returns>
        public DataTable GetVirtualDeviceCount(IDbContextManager contextManager)
        {
            // The null check sits before the try block, so the ArgumentNullException reaches the
            // caller directly, without being wrapped or logged by the catch below.
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");                
            }
            // Everything from building the query to executing it is guarded, so an error in
            // formatting, in creating the context or in the database call ends up in the same
            // catch.
            try
            {
                // COUNT over a single column counts only the rows where that column is not NULL.
                // Without GROUP BY the aggregate yields exactly one row, so the result is a
                // one-row, one-column table and never an integer; an empty table gives a cell
                // holding 0.
                string query = string.Format("SELECT COUNT({0}) FROM {1}",
                                             SyncConst.TSVirtualDevice.DeviceID,
                                             SyncConst.TSVirtualDevice.TableName);
                // The statement has no placeholders, so an empty parameter collection goes into
                // the PrepQuery.
                var parameters = new QueryParamCollection();
                var prepQuery = new PrepQuery(query, parameters);
                // The using block disposes the context as soon as ExecSql returns or throws, so
                // each call opens and releases its own context and none is kept between calls.
                using (var context = contextManager.CreateContext())
                {
                    // The table is returned from inside the using block, which means the caller
                    // receives it after the context that produced it has already been disposed.
                    return context.ExecSql(prepQuery);
                }
            }
            catch (Exception ex)
            {
                // The original exception is kept as InnerException, so the caller sees the
                // localized message on top and has to look at the inner exception for the database
                // error itself.
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                // Logging happens here, before rethrowing, so callers that log again will record
                // the same failure twice.
                QuaneRen.Globals.Log.Write(err, this);
                // Throwing the new wrapper, not the caught exception, means the caller's catch
                // blocks see the type Exception no matter what failed underneath.
                throw err;
            }
        }

        /// <summary>
        /// Загружает данные виртуального устройства.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>        
        /// <returns>
        /// См. описание.
        /// </returns>
        public DataTable LoadVirtualDeviceTable(IDbContextManager contextManager)
        {
            // As in the other methods, a null manager is rejected before the try block and is not
            // logged.
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");                
            }
            try
            {
                // There is no WHERE clause, so every row and every column of the virtual-device
                // table is returned; an empty table gives a DataTable with no rows.
                string query = string.Format("SELECT * FROM {0}", SyncConst.TSVirtualDevice.TableName);
                // There are no placeholders in this statement, so the collection stays empty.
                var parameters = new QueryParamCollection();
                var prepQuery = new PrepQuery(query, parameters);
                using (var context = contextManager.CreateContext())
                {
                    // The column set of the returned table follows the database table, because the
                    // query selects every column instead of listing them.
                    return context.ExecSql(prepQuery);
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Загружает данные виртуального устройства.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>
        /// <param name="deviceId">
        /// Код устройства.
        /// </param>
        /// <returns>
        /// См. описание.
        /// </returns>
        public DataTable LoadVirtualDeviceTable(IDbContextManager contextManager, int deviceId)
        {
            // This overload differs from the one above only by filtering on a single device id;
            // the null check and error handling are the same.
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");                
            }
            try
            {
                // Index {2} is the placeholder prefix and {1} the id column, so "{2}{1}" yields
                // the placeholder named after the column. With a column C and prefix P the text
                // reads "WHERE C = PC". An id with no row gives an empty table, not an error.
                string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}{1}",
                                             SyncConst.TSVirtualDevice.TableName,
                                             SyncConst.TSVirtualDevice.DeviceID,
                                             QueryParam.ParamsPref);
                var parameters = new QueryParamCollection();
                // The parameter is named after the same column constant the query text uses, which
                // is how it lines up with the "{2}{1}" placeholder; renaming one without the other
                // would leave the placeholder unbound.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              deviceId));
                var prepQuery = new PrepQuery(query, parameters);
                using (var context = contextManager.CreateContext())
                {
                    // At most the rows whose device id equals deviceId come back; how many depends
                    // on the table's keys, which this method does not check.
                    return context.ExecSql(prepQuery);
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Загружает используемые устройства.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>
        /// <param name="deviceDbId">
        /// Код устройства.
        /// </param>
        /// <returns>
        /// См. описание.
        /// </returns>
        public DataTable LoadVirtualDeviceUsedDevice(IDbContextManager contextManager, int deviceDbId)
        {
            // Finds the virtual devices that refer to a given physical device in any of their six
            // role columns.
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");                
            }
            try
            {
                // Here {1} is the prefix and {2} to {7} are the six role columns, each compared to
                // its own placeholder, with the comparisons joined by OR. A row matches if the id
                // appears in at least one role; a row using the id in two roles is still returned
                // once.
                string query = string.Format("SELECT * FROM {0} WHERE " +
                                             "{2} = {1}{2} OR {3} = {1}{3} OR {4} = {1}{4} OR {5} = {1}{5} OR " +
                                             "{6} = {1}{6} OR {7} = {1}{7}",
                                             SyncConst.TSVirtualDevice.TableName,
                                             QueryParam.ParamsPref,
                                             SyncConst.TSVirtualDevice.MessageDeviceID,
                                             SyncConst.TSVirtualDevice.DisplayDeviceID,
                                             SyncConst.TSVirtualDevice.ActionDeviceID,
                                             SyncConst.TSVirtualDevice.PaymentDeviceID,
                                             SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                             SyncConst.TSVirtualDevice.TicketDeviceID);
                // Six parameters are needed, one per placeholder, even though they all carry the
                // same deviceDbId. They are added in the same order the columns appear in the
                // query.
                var parameters = new QueryParamCollection();
                // Each parameter takes its name from the role column it compares, so the message,
                // display, action, payment, receipt and ticket placeholders each get a value.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.MessageDeviceID,
                                              SyncConst.TSVirtualDevice.MessageDeviceID,
                                              deviceDbId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DisplayDeviceID,
                                              SyncConst.TSVirtualDevice.DisplayDeviceID,
                                              deviceDbId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.ActionDeviceID,
                                              SyncConst.TSVirtualDevice.ActionDeviceID,
                                              deviceDbId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PaymentDeviceID,
                                              SyncConst.TSVirtualDevice.PaymentDeviceID,
                                              deviceDbId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                              SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                              deviceDbId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.TicketDeviceID,
                                              SyncConst.TSVirtualDevice.TicketDeviceID,
                                              deviceDbId));
                var prepQuery = new PrepQuery(query, parameters);
                using (var context = contextManager.CreateContext())
                {
                    // An empty table means no virtual device refers to deviceDbId in any of its
                    // roles.
                    return context.ExecSql(prepQuery);
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Загружает статью.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>
        /// <param name="artId">
        /// Код статьи.
        /// </param>
        /// <returns>
        /// См. описание.
        /// </returns>       
        public DataTable LoadArticle(IDbContextManager contextManager, int artId)
        {
            // Reads from the article table rather than the virtual-device table, using the same
            // check, build, execute and wrap steps as the other methods.
            if (contextManager == null)
            {
                throw new ArgumentNullException("contextManager");                
            }
            try
            {
                // The filter is built the same way as the device lookup: the prefix followed by
                // the article id column forms the single placeholder.
                string query = string.Format("SELECT * FROM {0} WHERE {1} = {2}{1}",
                                             SyncConst.ART.TableName,
                                             SyncConst.ART.ArtID, QueryParam.ParamsPref);
                var parameters = new QueryParamCollection();
                // The only parameter is named after the article id column so that it matches the
                // placeholder; an id with no article gives an empty table.
                parameters.Add(new QueryParam(SyncConst.ART.TableName,
                                              SyncConst.ART.ArtID,
                                              SyncConst.ART.ArtID,
                                              artId));
                var prepQuery = new PrepQuery(query, parameters);
                using (var context = contextManager.CreateContext())
                {
                    return context.ExecSql(prepQuery);
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Добавит новое виртуальное устройство в базу.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>
        /// <param name="primaryKeyHolder">
        /// Менеджер первичных ключей.
        /// </param>
        /// <param name="name">
        /// Наименоие устройства.
        /// </param>
        /// <param name="packId">
        /// Код пака, которому принадлежит виртуального устройство.
        /// </param>
        /// <param name="isActive">
        /// Признак активности устройства.
        /// </param>
        /// <param name="messagedeviceId">
        /// Id Message-устройства.
        /// </param>
        /// <param name="displayDeviceId">
        /// Id Display-устройства.
        /// </param>
        /// <param name="actionDeviceId">
        /// Id Action-устройства.
        /// </param>
        /// <param name="paymentdeviceId">
        /// Id Payment-устройства.
        /// </param> 
        /// <param name="receiptDeviceId">
        /// Id Receipt-устройства.
        /// </param>
        /// <param name="ticketDeviceId">
        /// Id Ticket-устройства.
        /// </param>
        /// <param name="paymentType">
        /// Тип инициации платежа.
        /// </param>
        /// <param name="blockingTime">
        /// Время блокировки после приема средств (в секундах).
        /// </param>        
        /// <returns>
        /// Id сохраненного виртуального устройства.
        /// </returns>
        public int AddVirtualDevice(IDbContextManager contextManager,
                                    IPrimaryKeyHolder primaryKeyHolder,
                                    string name, int packId, bool isActive,
                                    int messagedeviceId,
                                    int displayDeviceId,
                                    int actionDeviceId,
                                    int paymentdeviceId,
                                    int receiptDeviceId,
                                    int ticketDeviceId,
                                    CashDeskPaymentType paymentType,
                                    int blockingTime)
        {
            // The checks run in this order, so when several arguments are null the exception names
            // primaryKeyHolder first, then contextManager, then name. All three come before the
            // try block and are not logged.
            if (primaryKeyHolder == null)
                throw new ArgumentNullException("primaryKeyHolder");
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            // Only null is rejected; an empty name passes through and is stored as it is.
            if (name == null)
                throw new ArgumentNullException("name");
            try
            {
                // The id is reserved before the statement is built, and reserving it is inside the
                // try block, so a failure to reserve is wrapped and logged like a database error.
                var id = primaryKeyHolder.ReservePK(SyncConst.TSVirtualDevice.TableName, SyncConst.TSVirtualDevice.DeviceID);
                // Index {11} is the placeholder prefix, so the column list jumps from {10} to {12}
                // and {13} for the payment type and block time. The VALUES list uses the same
                // twelve columns in the same order, each as the prefix followed by the column
                // name.
                string query = string.Format("INSERT INTO {0} " +
                                             "({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {12}, {13}) VALUES " +
                                             "({11}{1}, {11}{2}, {11}{3}, {11}{4}, {11}{5}, {11}{6}, {11}{7}, " +
                                             "{11}{8}, {11}{9}, {11}{10}, {11}{12}, {11}{13})",
                                             SyncConst.TSVirtualDevice.TableName,
                                             SyncConst.TSVirtualDevice.DeviceID,
                                             SyncConst.TSVirtualDevice.DeviceName,
                                             SyncConst.TSVirtualDevice.PackID,
                                             SyncConst.TSVirtualDevice.IsActive,
                                             SyncConst.TSVirtualDevice.MessageDeviceID,
                                             SyncConst.TSVirtualDevice.DisplayDeviceID,
                                             SyncConst.TSVirtualDevice.ActionDeviceID,
                                             SyncConst.TSVirtualDevice.PaymentDeviceID,
                                             SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                             SyncConst.TSVirtualDevice.TicketDeviceID,
                                             QueryParam.ParamsPref,
                                             SyncConst.TSVirtualDevice.PaymentType,
                                             SyncConst.TSVirtualDevice.EventBlockTime);
                var parameters = new QueryParamCollection();
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              id));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DeviceName,
                                              SyncConst.TSVirtualDevice.DeviceName,
                                              name));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PackID,
                                              SyncConst.TSVirtualDevice.PackID,
                                              packId));
                // The boolean is stored as an integer flag: true becomes 1 and false becomes 0.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.IsActive,
                                              SyncConst.TSVirtualDevice.IsActive,
                                              isActive ? 1 : 0));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.MessageDeviceID,
                                              SyncConst.TSVirtualDevice.MessageDeviceID,
                                              messagedeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DisplayDeviceID,
                                              SyncConst.TSVirtualDevice.DisplayDeviceID,
                                              displayDeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.ActionDeviceID,
                                              SyncConst.TSVirtualDevice.ActionDeviceID,
                                              actionDeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PaymentDeviceID,
                                              SyncConst.TSVirtualDevice.PaymentDeviceID,
                                              paymentdeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                              SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                              receiptDeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.TicketDeviceID,
                                              SyncConst.TSVirtualDevice.TicketDeviceID,
                                              ticketDeviceId));
                // The enum is stored as its integer value, so adding or renumbering
                // CashDeskPaymentType members changes what existing rows mean.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PaymentType,
                                              SyncConst.TSVirtualDevice.PaymentType,
                                              (int) paymentType));
                // blockingTime is passed through unchecked, so zero or negative values are written
                // as they are.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.EventBlockTime,
                                              SyncConst.TSVirtualDevice.EventBlockTime,
                                              blockingTime));
                var prepQuery = new PrepQuery(query, parameters);
                // The insert runs in a context of its own and is not part of a wider transaction
                // visible here.
                using (var context = contextManager.CreateContext())
                {
                    context.ExecNonQuery(prepQuery);
                }
                // The reserved id is returned only after ExecNonQuery completes without throwing;
                // on failure the wrapped exception is thrown instead and the caller never receives
                // the id.
                return id;
            }
            catch (Exception ex)
            {
                // Whether the insert failed or the key reservation did, the caller gets the same
                // localized wrapper with the cause as InnerException.
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        /// <summary>
        /// Cохранит информацию о виртуальном устройстве в базе.
        /// </summary>
        /// <param name="contextManager">
        /// Менеджер контекста БД.
        /// </param>
        /// <param name="primaryKeyHolder">
        /// Менеджер первичных ключей.
        /// </param>
        /// <param name="dbId">
        /// Уникальный код виртуального устройства.
        /// </param>
        /// <param name="name">
        /// Наименоие устройства.
        /// </param>
        /// <param name="packId">
        /// Код пака, которому принадлежит виртуального устройство.
        /// </param>
        /// <param name="isActive">
        /// Признак активности устройства.
        /// </param>
        /// <param name="messagedeviceId">
        /// Id Message-устройства.
        /// </param>
        /// <param name="displayDeviceId">
        /// Id Display-устройства.
        /// </param>
        /// <param name="actionDeviceId">
        /// Id Action-устройства.
        /// </param>
        /// <param name="paymentdeviceId">
        /// Id Payment-устройства.
        /// </param> 
        /// <param name="receiptDeviceId">
        /// Id Receipt-устройства.
        /// </param>
        /// <param name="ticketDeviceId">
        /// Id Ticket-устройства.
        /// </param>
        /// <param name="paymentType">
        /// Тип инициации платежа.
        /// </param>
        /// <param name="blockingTime">
        /// Время блокировки после приема средств (в секундах).
        /// </param>  
        public void SaveVirtualDevice(IDbContextManager contextManager,
                                      IPrimaryKeyHolder primaryKeyHolder,
                                      int dbId, string name, int packId, bool isActive,
                                      int messagedeviceId,
                                      int displayDeviceId,
                                      int actionDeviceId,
                                      int paymentdeviceId,
                                      int receiptDeviceId,
                                      int ticketDeviceId,
                                      CashDeskPaymentType paymentType,
                                      int blockingTime)
        {
            // The same three null checks as in AddVirtualDevice, in the same order and outside the
            // try block.
            if (primaryKeyHolder == null)
                throw new ArgumentNullException("primaryKeyHolder");
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            // A null name is rejected because it is written into the name column; an empty string
            // is accepted.
            if (name == null)
                throw new ArgumentNullException("name");
            try
            {
                // Index {1} is the prefix and {11} the device id column used in WHERE; every other
                // column listed is overwritten. Columns {12} and {13} follow {10} because {11} is
                // taken by the id, so a device with id 7 gets all eleven columns replaced in the
                // row whose id placeholder holds 7.
                string query = string.Format("UPDATE {0} SET {2} = {1}{2}, {3} = {1}{3}, {4} = {1}{4}, {5} = {1}{5}, " +
                                             "{6} = {1}{6}, {7} = {1}{7}, {8} = {1}{8}, {9} = {1}{9}, {10} = {1}{10}, " +
                                             "{12} = {1}{12}, {13} = {1}{13} "+
                                             "WHERE {11} = {1}{11}",
                                             SyncConst.TSVirtualDevice.TableName,
                                             QueryParam.ParamsPref,
                                             SyncConst.TSVirtualDevice.DeviceName,
                                             SyncConst.TSVirtualDevice.PackID,
                                             SyncConst.TSVirtualDevice.IsActive,
                                             SyncConst.TSVirtualDevice.MessageDeviceID,
                                             SyncConst.TSVirtualDevice.DisplayDeviceID,
                                             SyncConst.TSVirtualDevice.ActionDeviceID,
                                             SyncConst.TSVirtualDevice.PaymentDeviceID,
                                             SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                             SyncConst.TSVirtualDevice.TicketDeviceID,
                                             SyncConst.TSVirtualDevice.DeviceID,
                                             SyncConst.TSVirtualDevice.PaymentType,
                                             SyncConst.TSVirtualDevice.EventBlockTime);
                var parameters = new QueryParamCollection();
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DeviceName,
                                              SyncConst.TSVirtualDevice.DeviceName,
                                              name));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PackID,
                                              SyncConst.TSVirtualDevice.PackID,
                                              packId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.IsActive,
                                              SyncConst.TSVirtualDevice.IsActive,
                                              isActive ? 1 : 0));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.MessageDeviceID,
                                              SyncConst.TSVirtualDevice.MessageDeviceID,
                                              messagedeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DisplayDeviceID,
                                              SyncConst.TSVirtualDevice.DisplayDeviceID,
                                              displayDeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.ActionDeviceID,
                                              SyncConst.TSVirtualDevice.ActionDeviceID,
                                              actionDeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PaymentDeviceID,
                                              SyncConst.TSVirtualDevice.PaymentDeviceID,
                                              paymentdeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                              SyncConst.TSVirtualDevice.ReceiptDeviceID,
                                              receiptDeviceId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.TicketDeviceID,
                                              SyncConst.TSVirtualDevice.TicketDeviceID,
                                              ticketDeviceId));
                // The id goes into the parameter list under the id column name, matching the
                // placeholder in the WHERE clause rather than any SET entry.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              dbId));
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.PaymentType,
                                              SyncConst.TSVirtualDevice.PaymentType,
                                              (int)paymentType));
                // The block time is added last, under its own column name, for the {13}
                // placeholder in the SET list.
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.EventBlockTime,
                                              SyncConst.TSVirtualDevice.EventBlockTime,
                                              blockingTime));
                var prepQuery = new PrepQuery(query, parameters);
                using (var context = contextManager.CreateContext())
                {
                    // The method does not look at how many rows changed, so an id that matches no
                    // row raises nothing here.
                    context.ExecNonQuery(prepQuery);
                }
            }
            catch (Exception ex)
            {
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }
        
        /// <summary>
        /// Удалит виртуальное устройство из базы.
        /// </summary>
        /// <param name="deviceDbId">
        /// Код виртуального устройства.
        /// </param>
        /// <param name="contextManager">
        /// Менеджер контекста подключения к БД.
        /// </param>
        public void DeleteVirtualDevice(int deviceDbId, IDbContextManager contextManager)
        {
            // Unlike the other methods, the id comes before the context manager in the parameter
            // list; only the manager is checked for null.
            if (contextManager == null)
                throw new ArgumentNullException("contextManager");
            
            try
            {
                // Only rows with a matching device id are removed. Rows elsewhere that name this
                // device in a role column are not touched by this statement.
                string query = string.Format("DELETE FROM {0} WHERE {1} = {2}{1}",
                                             SyncConst.TSVirtualDevice.TableName,
                                             SyncConst.TSVirtualDevice.DeviceID,
                                             QueryParam.ParamsPref);
                var parameters = new QueryParamCollection();
                parameters.Add(new QueryParam(SyncConst.TSVirtualDevice.TableName,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              SyncConst.TSVirtualDevice.DeviceID,
                                              deviceDbId));
                var prepQuery = new PrepQuery(query, parameters);
                using (var context = contextManager.CreateContext())
                {
                    // The number of deleted rows is not checked, so deleting an id that does not
                    // exist passes silently unless the database call itself throws.
                    context.ExecNonQuery(prepQuery);
                }
            }
            catch (Exception ex)
            {
                // A failed delete is reported the same way as every other failure in this class:
                // logged, then wrapped with the original as InnerException.
                var err = new Exception(CultureStrings.DbQueryExecutingError, ex);
                QuaneRen.Globals.Log.Write(err, this);
                throw err;
            }
        }

        #endregion
    }
}

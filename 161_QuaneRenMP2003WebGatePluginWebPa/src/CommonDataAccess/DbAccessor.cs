/*
 * Abstract base that runs commands over one connection and tracks at most one open transaction.
 * Subclasses supply the connection, the data adapter, the parameter-name prefix and parameter
 * typing; the constructor fetches the connection and prefix once. Every public operation checks
 * its arguments and wraps any provider exception in DataAccessException with class and method
 * names, so callers handle a single exception type. While a transaction is open, each execute
 * method attaches it to the command before running it.
 */
using System;
using System.Data;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    /// <summary>
    /// This is implementation of IDbAccessor interface.
    /// It has been made using "Template" design pattern.
    /// </summary>

    public abstract class DbAccessor: IDbAccessor
    {
        #region Members
        // Connection to data source
        protected IDbConnection connection;

        // Prefix to parameter name convention used in RDBMS, managed
        // by particular class.
        protected String parameterPrefix;

        // Transaction in which RDBMS operates. NONE (NULL), BEGIN_TRANSACTION(NOT NULL)
        protected IDbTransaction currentTransaction;
        #endregion

        #region Things, Needed To Be Inherited
        /// <summary>
        /// Called from the base constructor, together with GetParameterPrefix, before the subclass
        /// constructor body runs. Overrides may rely on subclass field initializers, but not on
        /// fields that the subclass constructor sets.
        /// </summary>
        protected abstract IDbConnection InitializeConnection();

        /// <summary>
        /// SelectSQL calls this with a command that already carries the current transaction when
        /// one is open.
        /// </summary>
        protected abstract IDataAdapter CreateDataAdapter(IDbCommand command);

        protected abstract String GetParameterPrefix();

        public abstract void SetParameter(IDbDataParameter parameter, object dbType);
        #endregion

        #region Public interface

        // Constructor
        public DbAccessor()
        {
            connection = InitializeConnection();
            parameterPrefix = GetParameterPrefix();
        }

        public String ParameterPrefix
        {
            get { return parameterPrefix; }
        }

        /// <summary>
        /// Any exception from the provider's Open is rethrown as DataAccessException with the
        /// original inside.
        /// </summary>
        public virtual void Open()
        {
            try
            {
                connection.Open();
            }
            catch (Exception unableToOpenConnectionException)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.UnableToOpenConnection,
                        "DbAccessor",
                        "public virtual void Open()",
                        unableToOpenConnectionException
                    );
            }
        }

        /// <summary>
        /// Close errors are wrapped the same way as Open errors.
        /// </summary>
        public virtual void Close()
        {
            try
            {
                connection.Close();
            }
            catch (Exception exception)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.ConnectionClosingError,
                        "DbAccessor",
                        "public virtual void Close()",
                        exception
                    );
            }
        }

        #region ITransactionManagement methods

        /// <summary>
        /// Only one transaction per accessor. A second call before Commit or Rollback throws, and
        /// if the provider throws, currentTransaction stays null so a later call may try again.
        /// </summary>
        public void BeginTransaction()
        {
            if (currentTransaction != null)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.TransactionIsAlreadyOpened,
                        "DbAccessor",
                        "public void BeginTransaction()"
                    );
            }

            try
            {
                currentTransaction = connection.BeginTransaction();
            }
            catch (Exception exception)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.UnexpectedException,
                        "DbAccessor",
                        "public void BeginTransaction()",
                        exception
                    );
            }
            
        }


        public void Commit()
        {
            if (currentTransaction == null)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.TransactionIsNotOpened,
                        "DbAccessor",
                        "public void Commit()"
                    );
            }
            else
            {
                try
                {
                    // The field is cleared only after a successful commit. If Commit throws,
                    // InTransaction stays true with the same transaction object.
                    currentTransaction.Commit();
                    currentTransaction = null;
                }
                catch (Exception exception)
                {
                    throw new DataAccessException(
                            CommonDataAccessStrings.UnexpectedException,
                            "DbAccessor",
                            "public void Commit()",
                            exception
                        );
                }
            }
        }

        public void Rollback()
        {
            if (currentTransaction == null)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.TransactionIsNotOpened,
                        "DbAccessor",
                        "public void Rollback()"
                    );
            }
            else
            {
                try
                {
                    // As with Commit, the field is cleared only when Rollback succeeds.
                    currentTransaction.Rollback();
                    currentTransaction = null;
                }
                catch (Exception exception)
                {
                    throw new DataAccessException(
                            CommonDataAccessStrings.UnexpectedException,
                            "DbAccessor",
                            "public void Rollback()",
                            exception
                        );
                }
            }
        }

        /// <summary>
        /// Binds the open transaction to a command, for example the one DbAccessContext copies
        /// before preparing. Unlike the execute methods, which skip the binding when no transaction
        /// is open, this throws when none is open.
        /// </summary>
        public void SetTransaction(IDbCommand command)
        {
            if (command == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "command"),
                        "DbAccessor",
                        "public void SetTransaction(IDbCommand command)"
                    );
            }

            if (currentTransaction == null)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.TransactionIsNotOpened,
                        "DbAccessor",
                        "public void SetTransaction(IDbCommand command)"
                    );
            }
            else
            {
                try
                {
                    command.Transaction = currentTransaction;
                }
                catch (Exception exception)
                {
                    throw new DataAccessException(
                            CommonDataAccessStrings.UnexpectedException,
                            "DbAccessor",
                            "public void SetTransaction(IDbCommand command)",
                            exception
                        );
                }
            }
        }

        /// <summary>
        /// True from a successful BeginTransaction until a successful Commit or Rollback.
        /// </summary>
        public bool InTransaction
        {
            get
            {
                return currentTransaction != null;
            }
        }

        #endregion

        #region IDbFacade methods


        public virtual IDbCommand CreateCommand()
        {
            try
            {
                IDbCommand dbCommand = connection.CreateCommand();
                
                return dbCommand;
            }
            catch (Exception exception)
            {
                throw new DataAccessException(
                        "Unknown error occurred in data access layer!",
                        "DbAccessor",
                        "public virtual IDbCommand CreateCommand()",
                        exception
                    );
            }
        }

        /// <summary>
        /// The name is used as given with no prefix added, unlike DbAccessContext's copies. An
        /// empty name passes the null check, and the value is handed to the provider unchanged.
        /// </summary>
        public virtual IDbDataParameter AddParameterToCommand(
                IDbCommand dbCommand, 
                String name, 
                DbType type, 
                int size, 
                object value
            )
        {
            if (dbCommand == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "dbCommand"),
                        "DbAccessor",
                        "public virtual IDbDataParameter AddParameterToCommand(IDbCommand dbCommand, string name, DbType type, int size, object value)"
                    );
            }

            if (name == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "name"),
                        "DbAccessor",
                        "public virtual IDbDataParameter AddParameterToCommand(IDbCommand command, string name, DbType type, int size, object value)"
                    );
            }

            try
            {
                IDbDataParameter dbDataParameter = dbCommand.CreateParameter();
                dbDataParameter.ParameterName = name;
                dbDataParameter.DbType = type;
                dbDataParameter.Size = size;
                dbDataParameter.Value = value;

                dbCommand.Parameters.Add(dbDataParameter);

                return dbDataParameter;
            }
            catch (Exception eException)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.UnexpectedException,
                        "DbAccessor",
                        "public virtual IDbDataParameter AddParameterToCommand(IDbCommand command, string name, DbType type, int size, object value)", 
                        eException
                    );
            }
        }

        // Constraints:
        // dbCommand must be not null
        // dbCommand parameters should be set
        public DataTable SelectSQL(IDbCommand dbCommand)
        {
            if (dbCommand == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "dbCommandParameter"),
                        "DbAccessor",
                        "public DataTable SelectSQL(IDbCommand dbCommand)"
                    );

            }

            try
            {
                // Obtain data set from database
                if (currentTransaction != null)
                {
                    // Assigning here replaces any transaction the command already held.
                    dbCommand.Transaction = currentTransaction;
                }

                // The adapter fills a fresh DataSet, and only its first table is returned; further
                // result sets are dropped. A command with no result set makes Tables[0] throw,
                // which surfaces below as DataAccessException naming the command text.
                IDataAdapter dataAdapter = this.CreateDataAdapter(dbCommand);
                DataSet dataSet = new DataSet("TempDataSet");
                dataAdapter.Fill(dataSet);

                return dataSet.Tables[0];
            }
            catch (Exception eException)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.SelectCommandExecutingError, dbCommand.CommandText),
                        "DBAccessor",
                        "SelectSQL(DbCommand command, DbTransaction transaction)",
                        eException
                    );
            }
        }

        public int ExecuteNonQuery(IDbCommand dbCommand)
        {
            if (dbCommand == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "dbCommandParameter"),
                        "DbAccessor",
                        "public int ExecuteNonQuery(IDbCommand dbCommand)"
                    );
            }

            try
            {
                if (currentTransaction != null)
                {
                    dbCommand.Transaction = currentTransaction;
                }

                // Returns the affected-row count reported by the provider.
                return dbCommand.ExecuteNonQuery();
            }
            catch (Exception eException)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.NonQueryCommandExecutingError, dbCommand.CommandText),
                        "DBAccessor",
                        "public int ExecuteNonQuery(IDbCommand dbCommand)",
                        eException
                    );
            }
        }

        public object ExecuteScalar(IDbCommand dbCommand)
        {
            if (dbCommand == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "dbCommandParameter"),
                        "DbAccessor",
                        "public object ExecuteScalar(IDbCommand dbCommand)"
                    );
            }

            try
            {
                if (currentTransaction != null)
                {
                    dbCommand.Transaction = currentTransaction;
                }

                // Returns the provider's scalar result, the first column of the first row.
                return dbCommand.ExecuteScalar();
            }
            catch (Exception e)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ScalarExecutingError, dbCommand.CommandText),
                        "DBAccessor",
                        "public object ExecuteScalar(IDbCommand dbCommand)",
                        e
                    );
            }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Closes and then disposes the connection. An open transaction is neither committed nor
        /// rolled back here, and currentTransaction is left unchanged.
        /// </summary>
        public void Dispose()
        {
            if (connection != null)
            {
                connection.Close();
                connection.Dispose();
            }
        }
        #endregion

        #endregion

    }
}

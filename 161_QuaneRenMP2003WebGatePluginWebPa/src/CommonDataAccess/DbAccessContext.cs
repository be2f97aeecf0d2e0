/*
 * Wraps another IDbAccessor and caches one prepared copy per command text, so repeated runs of the
 * same SQL reuse a command that has already been prepared. Select, non-query and scalar calls
 * share one path. GetPreparedCommand finds or builds the cached copy and loads the caller's
 * parameter values into it. The wrapped accessor then runs that copy, and CopyOutputValues writes
 * non-input values back to the caller's command. Transaction, factory and connection calls pass
 * straight through, and Dispose releases both the cache and the wrapped accessor.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.CommonDataAccess
{
    public class DbAccessContext: IDbAccessor
    {
        /// <summary>
        /// Never null after construction; the constructor rejects null.
        /// </summary>
        private IDbAccessor dbAccessor;

        /// <summary>
        /// Keyed by command text, and the caller's own command is never executed. Two commands with
        /// the same text share one entry, so the parameter list of the first one seen defines the
        /// cached copy.
        /// </summary>
        private Dictionary<String, IDbCommand> preparedCommands = new Dictionary<String, IDbCommand>();

        public DbAccessContext(IDbAccessor eDbAccessor)
        {
            if (eDbAccessor == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "eDbAccessor"),
                        "DbAccessContext",
                        "public DbAccessContext(IDbAccessor eDbAccessor)"
                    );
            }

            dbAccessor = eDbAccessor;
        }

        // The single way to copy command
        private IDbCommand CopyCommand(IDbCommand dbCommand)
        {
            // Builds the copy on the wrapped accessor's connection through CreateCommand, copying
            // text, timeout, type, transaction and parameters.
            if (dbCommand == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "dbCommand"),
                        "DbAccessContext",
                        "private IDbCommand CopyCommand(IDbCommand dbCommand)"
                    );
            }

            // Copy qery
            try
            {
                IDbCommand copyDBCommand = this.CreateCommand();
                copyDBCommand.CommandText = dbCommand.CommandText;
                copyDBCommand.CommandTimeout = dbCommand.CommandTimeout;
                copyDBCommand.CommandType = dbCommand.CommandType;
                // The transaction is copied only when one is set. On a cache miss inside a
                // transaction, GetPreparedCommand sets it on the caller's command before calling
                // here.
                if (dbCommand.Transaction != null)
                {
                    copyDBCommand.Transaction = dbCommand.Transaction;
                }
                copyDBCommand.UpdatedRowSource = dbCommand.UpdatedRowSource;

                // Copy parameters
                foreach (IDbDataParameter parameter in dbCommand.Parameters)
                {
                    IDbDataParameter cloneParameter = copyDBCommand.CreateParameter();
                    // Each copied parameter gets the prefix in front of its name. For example,
                    // prefix "@" turns caller parameter "Id" into "@Id". GetPreparedCommand and
                    // CopyOutputValues strip prefix-length characters to map back, so this naming
                    // is what links the two commands.
                    cloneParameter.ParameterName = dbAccessor.ParameterPrefix + parameter.ParameterName;
                    cloneParameter.DbType = parameter.DbType;
                    cloneParameter.Direction = parameter.Direction;
                    cloneParameter.Precision = parameter.Precision;
                    cloneParameter.Scale = parameter.Scale;
                    cloneParameter.Size = parameter.Size;
                    cloneParameter.SourceColumn = parameter.SourceColumn;
                    cloneParameter.SourceVersion = parameter.SourceVersion;
                    cloneParameter.Value = parameter.Value;

                    copyDBCommand.Parameters.Add(cloneParameter);
                }

                return copyDBCommand;
            }
            catch (Exception eException)
            {
                // Any failure while copying is rethrown with the original as inner exception.
                throw new DataAccessException(
                        CommonDataAccessStrings.UnexpectedException,
                        "DbAccessContext", 
                        "private IDbCommand CopyCommand(IDbCommand dbCommand)", 
                        eException
                    );
            }
        }

        // The single way to obtain prepared command
        private IDbCommand GetPreparedCommand(IDbCommand dbCommand)
        {
            if (dbCommand == null)
            {
                throw new DataAccessException(
                        String.Format(CommonDataAccessStrings.ParameterCouldNotBeNull, "dbCommand"),
                        "DbAccessContext",
                        "private IDbCommand GetPreparedCommand(IDbCommand dbCommand)"
                    );
            }

            // Try to find prepared command and assign parameters
            try
            {
                IDbCommand preparedCommand;
                // On a hit only parameter values are refreshed. For example, with prefix "@" and
                // cached "@Id", Substring(1) yields "Id", which names the caller's parameter to
                // read. The transaction is not reassigned here; DbAccessor's execute methods
                // attach the current one themselves.
                if (preparedCommands.TryGetValue(dbCommand.CommandText, out preparedCommand))
                {
                    foreach (IDbDataParameter parameter in preparedCommand.Parameters)
                    {
                        String dbCommandParameterName = parameter.ParameterName.Substring(dbAccessor.ParameterPrefix.Length);
                        parameter.Value = (dbCommand.Parameters[dbCommandParameterName] as IDbDataParameter).Value;
                    }

                    return preparedCommand;
                }
                else
                {
                    // On a miss inside a transaction, the caller's command is bound to the
                    // transaction first, so CopyCommand carries it into the copy before Prepare.
                    if (dbAccessor.InTransaction)
                    {
                        dbAccessor.SetTransaction(dbCommand);
                    }

                    preparedCommand = CopyCommand(dbCommand);
                    // Prepare runs once per distinct command text; later calls with that text take
                    // the hit branch.
                    preparedCommand.Prepare();

                    // The copy's text equals the caller's, because CopyCommand copies CommandText.
                    // This matches the lookup key used above.
                    preparedCommands.Add(preparedCommand.CommandText, preparedCommand);

                    return preparedCommand;
                }
            }
            catch (Exception eException)
            {
                throw new DataAccessException(
                        CommonDataAccessStrings.UnexpectedException,
                        "DbAccessContext",
                        "private IDbCommand GetPreparedCommand(IDbCommand dbCommand)",
                        eException
                    );
            }
        }

        // Copies output and return values from the prepared command back to the caller's command
        private void CopyOutputValues(IDbCommand preparedCommand, IDbCommand dbCommand)
        {
            // Runs after execution and copies every parameter whose direction is not Input:
            // Output, InputOutput and ReturnValue. Caller names are found by stripping the prefix.
            foreach (IDbDataParameter parameter in preparedCommand.Parameters)
            {
                if (parameter.Direction != ParameterDirection.Input)
                {
                    String dbCommandParameterName = parameter.ParameterName.Substring(dbAccessor.ParameterPrefix.Length);
                    (dbCommand.Parameters[dbCommandParameterName] as IDbDataParameter).Value = parameter.Value;
                }
            }
        }

        #region ITransactionManagement Members

        public void BeginTransaction()
        {
            dbAccessor.BeginTransaction();
        }

        public void Commit()
        {
            dbAccessor.Commit();
        }

        public void Rollback()
        {
            dbAccessor.Rollback();
        }

        public void SetTransaction(IDbCommand dbCommand)
        {
            dbAccessor.SetTransaction(dbCommand);
        }

        public bool InTransaction
        {
            get
            {
                return dbAccessor.InTransaction;
            }
        }

        #endregion

        #region IDbFacade Members

        public IDbCommand CreateCommand()
        {
            return dbAccessor.CreateCommand();
        }

        public IDbDataParameter AddParameterToCommand(IDbCommand dbCommand, String name, DbType type, int size, object value)
        {
            return dbAccessor.AddParameterToCommand(dbCommand, name, type, size, value);
        }

        public void SetParameter(IDbDataParameter parameter, object dbType)
        {
            dbAccessor.SetParameter(parameter, dbType);
        }

        public DataTable SelectSQL(IDbCommand dbCommand)
        {
            // All three execute methods follow this order. If execution throws, no output values
            // are copied back to the caller's command.
            IDbCommand preparedCommand = GetPreparedCommand(dbCommand);
            DataTable result = dbAccessor.SelectSQL(preparedCommand);
            CopyOutputValues(preparedCommand, dbCommand);
            return result;
        }

        public int ExecuteNonQuery(IDbCommand dbCommand)
        {
            IDbCommand preparedCommand = GetPreparedCommand(dbCommand);
            int result = dbAccessor.ExecuteNonQuery(preparedCommand);
            CopyOutputValues(preparedCommand, dbCommand);
            return result;
        }

        public object ExecuteScalar(IDbCommand dbCommand)
        {
            IDbCommand preparedCommand = GetPreparedCommand(dbCommand);
            object result = dbAccessor.ExecuteScalar(preparedCommand);
            CopyOutputValues(preparedCommand, dbCommand);
            return result;
        }

        public string ParameterPrefix
        {
            get { return dbAccessor.ParameterPrefix; }
        }

        #endregion

        #region IDbAccessor Members

        public void Open()
        {
            dbAccessor.Open();
        }

        public void Close()
        {
            dbAccessor.Close();
        }

        /// <summary>
        /// The cached commands were created on the wrapped accessor's connection. They are disposed
        /// first, and then the wrapped accessor is disposed, so this context owns it.
        /// </summary>
        public virtual void Dispose()
        {
            foreach (IDbCommand command in preparedCommands.Values)
            {
                command.Dispose();
            }

            preparedCommands.Clear();

            if (dbAccessor != null)
            {
                dbAccessor.Dispose();
            }
        }
        #endregion
    }
}

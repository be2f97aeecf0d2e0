/*
 * Implements the local certificate transaction store once for any ADO.NET provider. Subclasses
 * supply the SQL text for each operation and the connection factory, while this class handles
 * connections, parameter binding and row mapping. Each public method opens its own connection and
 * runs the create-table command before its single operation, so the table exists first. The
 * connection is closed on dispose. Queries that return rows must select eleven columns in the
 * order GetCertificateTransaction reads them. Unsynced rows can be read and later marked as synced
 * by their system ids.
 */
using DorsaLor.Enums;
using DorsaLor.Models;
using System;
using System.Collections.Generic;
using System.Data;

namespace DorsaLor.Services.Storage
{
    internal abstract class CertificateTransactionStorageBase : ICertificateTransactionStorage
    {
        private readonly string _connectionString;

        /// <summary>
        /// Must be harmless to run repeatedly, because every public method executes it before its
        /// own statement.
        /// </summary>
        protected abstract string CreateTableIfNotExistsCommand { get; }

        protected abstract string SelectUnsyncedTransactionsQuery { get; }
        protected abstract string IsCertificateActivatedQuery { get; }
        protected abstract string SelectReceiptTransactionsQuery { get; }
        protected abstract string InsertTransactionCommand { get; }
        protected abstract string SyncTransactionCommand { get; }

        /// <summary>
        /// Called anew for each operation; the base class opens the connection and disposes it when
        /// done.
        /// </summary>
        protected abstract IDbConnection CreateConnection(string connectionString);

        protected CertificateTransactionStorageBase(string connectionString)
        {
            _connectionString = connectionString;
        }

        public IList<CertificateTransaction> GetUnsyncedTransactions()
        {
            using (var connection = CreateConnection(_connectionString))
            {
                connection.Open();
                CreateTableIfNeed(connection);
                return SelectUnsyncedTransactions(connection);
            }
        }

        /// <summary>
        /// True when the query returns any non-null scalar for an activation of this number; with
        /// no matching row the result is null and the method returns false.
        /// </summary>
        public bool IsCertificateActivated(string certificateNumber)
        {
            using (var connection = CreateConnection(_connectionString))
            {
                connection.Open();
                CreateTableIfNeed(connection);
                using (var command = CreateCommand(IsCertificateActivatedQuery, connection))
                {
                    BindParameter(command, "Type", CertificateTransactionType.Activation);
                    BindParameter(command, "CertNumber", certificateNumber);
                    return command.ExecuteScalar() != null;
                }
            }
        }

        /// <summary>
        /// Binds the receipt number, system number, store, cash desk, shift and type; how the Any
        /// value is matched is decided by the subclass query.
        /// </summary>
        public IList<CertificateTransaction> GetReceiptTransactions(ReceiptEntity receipt, CertificateTransactionType transactionType = CertificateTransactionType.Any)
        {
            using (var connection = CreateConnection(_connectionString))
            {
                connection.Open();
                CreateTableIfNeed(connection);
                return SelectReceiptTransactions(connection, receipt, transactionType);
            }
        }

        public bool AddTransaction(CertificateTransaction transaction)
        {
            // The null check comes before any connection is opened.
            if (transaction == null)
                throw new ArgumentNullException(nameof(transaction));

            using (var connection = CreateConnection(_connectionString))
            {
                connection.Open();
                CreateTableIfNeed(connection);
                return InsertTransaction(connection, transaction);
            }
        }

        /// <summary>
        /// An empty list still opens a connection and creates the table if needed, then returns
        /// true, since 0 affected rows meets a count of 0.
        /// </summary>
        public bool SyncTransactions(IList<Guid> transactionIds)
        {
            if (transactionIds == null)
                throw new ArgumentNullException(nameof(transactionIds));

            using (var connection = CreateConnection(_connectionString))
            {
                connection.Open();
                CreateTableIfNeed(connection);
                return SyncTransactions(connection, transactionIds);
            }
        }

        private void CreateTableIfNeed(IDbConnection connection)
        {
            using (var command = CreateCommand(CreateTableIfNotExistsCommand, connection))
            {
                command.ExecuteNonQuery();
            }
        }

        private List<CertificateTransaction> SelectUnsyncedTransactions(IDbConnection connection)
        {
            var result = new List<CertificateTransaction>();
            using (var command = CreateCommand(SelectUnsyncedTransactionsQuery, connection))
            using (var reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    result.Add(GetCertificateTransaction(reader));
                }
            }
            return result;
        }

        private List<CertificateTransaction> SelectReceiptTransactions(IDbConnection connection, ReceiptEntity receipt, CertificateTransactionType transactionType)
        {
            var transactions = new List<CertificateTransaction>();
            using (var command = CreateCommand(SelectReceiptTransactionsQuery, connection))
            {
                BindParameter(command, "ReceiptNum", receipt.ReceiptNum);
                BindParameter(command, "ReceiptSysNum", receipt.ReceiptSysNum);
                BindParameter(command, "StoreId", receipt.StoreId);
                BindParameter(command, "CashDeskId", receipt.CashDeskId);
                BindParameter(command, "ShiftId", receipt.ShiftId);
                BindParameter(command, "Type", transactionType);
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        transactions.Add(GetCertificateTransaction(reader));
                    }
                }
            }
            return transactions;
        }

        private bool InsertTransaction(IDbConnection connection, CertificateTransaction certTransaction)
        {
            using (var command = CreateCommand(InsertTransactionCommand, connection))
            {
                BindParameter(command, "SystemId", certTransaction.SystemId);
                BindParameter(command, "Type", certTransaction.Type);
                BindParameter(command, "ParentSystemId", certTransaction.ParentSystemId);
                BindParameter(command, "CertNumber", certTransaction.CertNumber);
                BindParameter(command, "ReceiptNum", certTransaction.ReceiptNum);
                BindParameter(command, "ReceiptSysNum", certTransaction.ReceiptSysNum);
                BindParameter(command, "StoreId", certTransaction.StoreId);
                BindParameter(command, "CashDeskId", certTransaction.CashDeskId);
                BindParameter(command, "ShiftId", certTransaction.ShiftId);
                BindParameter(command, "SaleTime", certTransaction.SaleTime);
                BindParameter(command, "SyncState", certTransaction.SyncState);
                // True when at least one row was inserted.
                return command.ExecuteNonQuery() > 0;
            }
        }

        private bool SyncTransactions(IDbConnection connection, IList<Guid> transactionSystemIds)
        {
            int affectedRow = 0;
            foreach (var id in transactionSystemIds)
            {
                // Each id gets its own command with its own parameter, all on the same open
                // connection.
                using (var command = CreateCommand(SyncTransactionCommand, connection))
                {
                    BindParameter(command, "SystemId", id);
                    var count = command.ExecuteNonQuery();
                    affectedRow += count;
                }
            }

            // Succeeds when the total of affected rows reaches the id count. For ids A, B and C
            // that update 1, 0 and 1 rows, the sum 2 is below 3 and the result is false. Only the
            // total is compared, so one id updating two rows can offset an id that matched none.
            return affectedRow >= transactionSystemIds.Count;
        }

        /// <summary>
        /// Column ordinals 0 to 10 fix the order that every row query must select: system id, type
        /// as integer, nullable parent id, certificate number, receipt number, receipt system
        /// number, store, cash desk, shift, sale time and sync flag. Only column 2 is checked for
        /// null.
        /// </summary>
        private static CertificateTransaction GetCertificateTransaction(IDataReader reader)
        {
            return new CertificateTransaction
            {
                SystemId = reader.GetGuid(0),
                Type = (CertificateTransactionType)reader.GetInt32(1),
                ParentSystemId = reader.IsDBNull(2) ? (Guid?)null : reader.GetGuid(2),
                CertNumber = reader.GetString(3),
                ReceiptNum = reader.GetString(4),
                ReceiptSysNum = reader.GetInt32(5),
                StoreId = reader.GetInt32(6),
                CashDeskId = reader.GetInt32(7),
                ShiftId = reader.GetInt32(8),
                SaleTime = reader.GetDateTime(9),
                SyncState = reader.GetBoolean(10)
            };
        }

        private static IDbCommand CreateCommand(string query, IDbConnection connection)
        {
            var command = connection.CreateCommand();
            command.CommandText = query;
            return command;
        }

        private static void BindParameter(IDbCommand command, string paramName, object paramValue)
        {
            var queryParam = command.CreateParameter();
            // The '@' prefix is added here, so callers pass bare names and the subclass SQL must
            // use '@' plus the same name.
            queryParam.ParameterName = "@" + paramName;
            // A null value becomes DBNull so that it is stored as SQL NULL, for example a
            // transaction without ParentSystemId.
            queryParam.Value = paramValue ?? DBNull.Value;
            command.Parameters.Add(queryParam);
        }
    }
}

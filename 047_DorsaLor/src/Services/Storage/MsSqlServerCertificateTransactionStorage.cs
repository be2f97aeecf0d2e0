/*
 * Supplies SQL Server text and a SqlConnection to CertificateTransactionStorageBase for the same
 * transaction table as the Firebird storage, using bracketed names. Ids are stored as
 * UNIQUEIDENTIFIER and the sync flag as BIT. Each select aliases its columns to the
 * CertificateTransaction property names, so rows carry the model's field names.
 */
namespace DorsaLor.Services.Storage
{
    internal class MsSqlServerCertificateTransactionStorage : CertificateTransactionStorageBase
    {
        /// <summary>
        /// Mirrors the select lists below, without any filter.
        /// </summary>
        private const string BaseSelectQuery = @"
        SELECT [SYSID] AS [SystemId],
               [TYPE] AS [Type],
               [PARENTSYSID] AS [ParentSystemId],
               [CERTNUM] AS [CertNumber],
               [RECEIPTNUM] AS [ReceiptNum],
               [RECEIPTSYSNUM] AS [ReceiptSysNum],
               [SAREAID] AS [StoreId],
               [CASHDESKID] AS [CashDeskId],
               [SHIFTID] AS [ShiftId],
               [SALETIME] AS [SaleTime],
               [SYNCSTATE] AS [SyncState]
        FROM [BKSCERTTRANSACTION]";

        public MsSqlServerCertificateTransactionStorage(string connectionString) 
            : base(connectionString)
        {
        }

        protected override System.Data.IDbConnection CreateConnection(string connectionString)
        {
            return new System.Data.SqlClient.SqlConnection(connectionString);
        }

        protected override string CreateTableIfNotExistsCommand
        {
            get
            {
                // OBJECT_ID with type 'U' finds only a user table named dbo.BKSCERTTRANSACTION.
                // The index check is separate, so a rerun changes nothing, and a table that lacks
                // the index gets it. The NEWID() default on SYSID applies only when no value is
                // given, and the insert below always supplies one. DATETIME stores time in steps
                // of about 3.33 ms, so SaleTime may come back rounded.
                return @"
        IF OBJECT_ID('dbo.BKSCERTTRANSACTION', 'U') IS NULL
        BEGIN
            CREATE TABLE [BKSCERTTRANSACTION]
            (
                [SYSID] UNIQUEIDENTIFIER NOT NULL DEFAULT (NEWID()),
                [TYPE] INT NOT NULL,
                [PARENTSYSID] UNIQUEIDENTIFIER NULL,
                [CERTNUM] NVARCHAR(50) NOT NULL,
                [RECEIPTNUM] NVARCHAR(50) NOT NULL,
                [RECEIPTSYSNUM] INT NOT NULL,
                [SAREAID] INT NOT NULL,
                [CASHDESKID] INT NOT NULL,
                [SHIFTID] INT NOT NULL,
                [SALETIME] DATETIME NOT NULL,
                [SYNCSTATE] BIT NOT NULL DEFAULT(0),

                CONSTRAINT [PK_BKSCERTTRANSACTION] PRIMARY KEY ([SYSID]),
                CONSTRAINT [FK_BKSCERTTRANSACTION_PARENT] FOREIGN KEY ([PARENTSYSID]) REFERENCES [BKSCERTTRANSACTION]([SYSID]),
                CONSTRAINT [FK_BKSCERTTRANSACTION_SAREA] FOREIGN KEY ([SAREAID]) REFERENCES [SAREA]([SAREAID])
            );
        END

        IF NOT EXISTS (SELECT 1 FROM sys.indexes 
                       WHERE object_id = OBJECT_ID('dbo.BKSCERTTRANSACTION') 
                       AND name = 'IX_BKSCERTTRANSACTION_RECEIPT')
        BEGIN
            CREATE INDEX [IX_BKSCERTTRANSACTION_RECEIPT] 
            ON [BKSCERTTRANSACTION] ([RECEIPTNUM], [RECEIPTSYSNUM], [SAREAID], [CASHDESKID], [SHIFTID]);
        END;";
            }
        }

        protected override string SelectUnsyncedTransactionsQuery
        {
            get
            {
                // BIT 0 marks the unsynced state, and SqlClient reads the flag back as a bool for
                // SyncState.
                return @"
        SELECT [SYSID] AS [SystemId],
               [TYPE] AS [Type],
               [PARENTSYSID] AS [ParentSystemId],
               [CERTNUM] AS [CertNumber],
               [RECEIPTNUM] AS [ReceiptNum],
               [RECEIPTSYSNUM] AS [ReceiptSysNum],
               [SAREAID] AS [StoreId],
               [CASHDESKID] AS [CashDeskId],
               [SHIFTID] AS [ShiftId],
               [SALETIME] AS [SaleTime],
               [SYNCSTATE] AS [SyncState]
        FROM [BKSCERTTRANSACTION]
        WHERE [SYNCSTATE] = 0";
            }
        }

        protected override string IsCertificateActivatedQuery
        {
            get
            {
                // This is an existence check: any returned row means a transaction of @Type
                // already exists for @CertNumber.
                return @"
        SELECT 1 
        FROM [BKSCERTTRANSACTION] 
        WHERE [TYPE] = @Type AND [CERTNUM] = @CertNumber";
            }
        }

        protected override string SelectReceiptTransactionsQuery
        {
            get
            {
                // The five equality tests follow the receipt index columns. @Type = -1 turns the
                // type filter off, while a value such as 2 keeps only rows with TYPE 2.
                return @"
        SELECT [SYSID] AS [SystemId],
               [TYPE] AS [Type],
               [PARENTSYSID] AS [ParentSystemId],
               [CERTNUM] AS [CertNumber],
               [RECEIPTNUM] AS [ReceiptNum],
               [RECEIPTSYSNUM] AS [ReceiptSysNum],
               [SAREAID] AS [StoreId],
               [CASHDESKID] AS [CashDeskId],
               [SHIFTID] AS [ShiftId],
               [SALETIME] AS [SaleTime],
               [SYNCSTATE] AS [SyncState]
        FROM [BKSCERTTRANSACTION]
        WHERE [RECEIPTNUM] = @ReceiptNum 
          AND [RECEIPTSYSNUM] = @ReceiptSysNum 
          AND [SAREAID] = @StoreId 
          AND [CASHDESKID] = @CashDeskId 
          AND [SHIFTID] = @ShiftId
          AND (@Type = -1 OR [TYPE] = @Type)";
            }
        }

        protected override string InsertTransactionCommand
        {
            get
            {
                // Values are positional and match the CREATE TABLE column order from SYSID to
                // SYNCSTATE, so reordering either side would put values into the wrong columns.
                return @"
        INSERT INTO [BKSCERTTRANSACTION]
        VALUES
        (
            @SystemId,
            @Type,
            @ParentSystemId,
            @CertNumber,
            @ReceiptNum,
            @ReceiptSysNum,
            @StoreId,
            @CashDeskId,
            @ShiftId,
            @SaleTime,
            @SyncState
        )";
            }
        }

        protected override string SyncTransactionCommand
        {
            get
            {
                // Sets the flag for a single id per execution, which removes that row from the
                // unsynced query's results.
                return @"
        UPDATE [BKSCERTTRANSACTION] 
        SET [SYNCSTATE] = 1 
        WHERE [SYSID] = @SystemId";
            }
        }
    }
}

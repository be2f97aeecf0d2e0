/*
 * Supplies Firebird SQL text and an FbConnection to CertificateTransactionStorageBase. One table
 * holds the transactions, keyed by a 16-byte id and indexed on the five receipt fields. Every
 * select aliases its columns to the CertificateTransaction property names. Rows move from
 * SYNCSTATE 0 to 1 once the remote service accepts them.
 */
namespace DorsaLor.Services.Storage
{
    internal class FirebirdCertificateTransactionStorage : CertificateTransactionStorageBase
    {
        /// <summary>
        /// Uses the same column list and aliases as the selects below, without a WHERE clause.
        /// </summary>
        private const string BaseSelectQuery = @"
        SELECT SYSID AS SystemId,
               TYPE AS Type,
               PARENTSYSID AS ParentSystemId,
               CERTNUM AS CertNumber,
               RECEIPTNUM AS ReceiptNum,
               RECEIPTSYSNUM AS ReceiptSysNum,
               SAREAID AS StoreId,
               CASHDESKID AS CashDeskId,
               SHIFTID AS ShiftId,
               SALETIME AS SaleTime,
               SYNCSTATE AS SyncState
        FROM BKSCERTTRANSACTION";

        public FirebirdCertificateTransactionStorage(string connectionString) 
            : base(connectionString)
        {
        }

        protected override System.Data.IDbConnection CreateConnection(string connectionString)
        {
            // The connection string is handed to FbConnection as given.
            return new FirebirdSql.Data.FirebirdClient.FbConnection(connectionString);
        }

        protected override string CreateTableIfNotExistsCommand
        {
            get
            {
                // DDL cannot appear directly in a PSQL block, so each statement runs through
                // EXECUTE STATEMENT. The table check and the index check are separate, so a rerun
                // does nothing once both exist, and a table found without its index gets the
                // index. SYSID and PARENTSYSID are CHAR(16) OCTETS, the 16 raw bytes of a Guid.
                // The parent foreign key requires the parent row to exist before its child is
                // inserted, and SAREAID must name an existing SAREA row.
                return @"
        EXECUTE BLOCK
        AS
        BEGIN
            IF (NOT EXISTS(SELECT 1 FROM RDB$RELATIONS WHERE RDB$RELATION_NAME = 'BKSCERTTRANSACTION')) THEN
            BEGIN
                EXECUTE STATEMENT '
                    CREATE TABLE BKSCERTTRANSACTION
                    (
                        SYSID CHAR(16) CHARACTER SET OCTETS NOT NULL,
                        TYPE INTEGER NOT NULL,
                        PARENTSYSID CHAR(16) CHARACTER SET OCTETS,
                        CERTNUM VARCHAR(50) NOT NULL,
                        RECEIPTNUM VARCHAR(50) NOT NULL,
                        RECEIPTSYSNUM INTEGER NOT NULL,
                        SAREAID INTEGER NOT NULL,
                        CASHDESKID INTEGER NOT NULL,
                        SHIFTID INTEGER NOT NULL,
                        SALETIME TIMESTAMP NOT NULL,
                        SYNCSTATE SMALLINT DEFAULT 0 NOT NULL,
                        
                        CONSTRAINT PK_BKSCERTTRANSACTION PRIMARY KEY (SYSID),
                        CONSTRAINT FK_BKSCERTTRANSACTION_PARENT FOREIGN KEY (PARENTSYSID) REFERENCES BKSCERTTRANSACTION(SYSID),
                        CONSTRAINT FK_BKSCERTTRANSACTION_SAREA FOREIGN KEY (SAREAID) REFERENCES SAREA(SAREAID)
                    )';
            END

            IF (NOT EXISTS(SELECT 1 FROM RDB$INDICES WHERE RDB$RELATION_NAME = 'BKSCERTTRANSACTION' 
                                                     AND RDB$INDEX_NAME = 'IDX_BKSCERTTRANSACTION_RECEIPT')) THEN
            BEGIN
                EXECUTE STATEMENT '
                    CREATE INDEX IDX_BKSCERTTRANSACTION_RECEIPT 
                    ON BKSCERTTRANSACTION (RECEIPTNUM, RECEIPTSYSNUM, SAREAID, CASHDESKID, SHIFTID)';
            END
        END;";
            }
        }

        protected override string SelectUnsyncedTransactionsQuery
        {
            get
            {
                // Returns every row not yet accepted remotely, with no ORDER BY or row limit, so
                // the whole backlog comes back in no defined order.
                return @"
        SELECT SYSID AS SystemId,
               TYPE AS Type,
               PARENTSYSID AS ParentSystemId,
               CERTNUM AS CertNumber,
               RECEIPTNUM AS ReceiptNum,
               RECEIPTSYSNUM AS ReceiptSysNum,
               SAREAID AS StoreId,
               CASHDESKID AS CashDeskId,
               SHIFTID AS ShiftId,
               SALETIME AS SaleTime,
               SYNCSTATE AS SyncState
        FROM BKSCERTTRANSACTION
        WHERE SYNCSTATE = 0";
            }
        }

        protected override string IsCertificateActivatedQuery
        {
            get
            {
                // Yields one row for each transaction of the given type for the certificate
                // number, so an empty result means none exists.
                return @"
        SELECT 1 
        FROM BKSCERTTRANSACTION 
        WHERE TYPE = @Type AND CERTNUM = @CertNumber";
            }
        }

        protected override string SelectReceiptTransactionsQuery
        {
            get
            {
                // The five receipt fields match the receipt index, so this lookup is served by it;
                // TYPE then narrows the result to one kind of operation, unless it is Any (-1).
                return @"
        SELECT SYSID AS SystemId,
               TYPE AS Type,
               PARENTSYSID AS ParentSystemId,
               CERTNUM AS CertNumber,
               RECEIPTNUM AS ReceiptNum,
               RECEIPTSYSNUM AS ReceiptSysNum,
               SAREAID AS StoreId,
               CASHDESKID AS CashDeskId,
               SHIFTID AS ShiftId,
               SALETIME AS SaleTime,
               SYNCSTATE AS SyncState
        FROM BKSCERTTRANSACTION
        WHERE RECEIPTNUM = @ReceiptNum 
          AND RECEIPTSYSNUM = @ReceiptSysNum 
          AND SAREAID = @StoreId 
          AND CASHDESKID = @CashDeskId 
          AND SHIFTID = @ShiftId
          AND (@Type = -1 OR TYPE = @Type)";
            }
        }

        protected override string InsertTransactionCommand
        {
            get
            {
                // No column list is given, so the parameters must follow the table's column order
                // exactly, with SYSID first and SYNCSTATE last.
                return @"
        INSERT INTO BKSCERTTRANSACTION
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
                // Marks one transaction per execution; a row set to 1 no longer matches the
                // unsynced query.
                return @"
        UPDATE BKSCERTTRANSACTION 
        SET SYNCSTATE = 1 
        WHERE SYSID = @SystemId";
            }
        }
    }
}

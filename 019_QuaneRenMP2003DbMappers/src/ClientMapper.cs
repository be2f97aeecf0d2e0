/*
 * Converts clients between database rows and entity objects in both directions. CreateFromRow
 * reads a row into a Client bound to the supplied loader, treating NULL or empty text as absent
 * for optional columns. CreateTable goes the other way: it copies a row-less schema that the
 * static constructor builds once, fills a single row, and writes DBNull for each absent optional
 * value plus the caller's deletion flag.
 */
using System;
using System.Data;

using QuaneRen.Globals;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class ClientMapper
    {
        /// <summary>
        /// Schema template shared by all calls; it is only copied, never filled, so it stays empty
        /// and each CreateTable result is independent of the others.
        /// </summary>
        static DataTable clientTable;

        static ClientMapper()
        {
            clientTable = new DataTable(SyncConst.Clnt.TableName);
            clientTable.Columns.Add(SyncConst.Clnt.ClntID, typeof(int));
            clientTable.Columns.Add(SyncConst.Clnt.ClntGrpID, typeof(int));
            clientTable.Columns.Add(SyncConst.Clnt.CompanyID, typeof(int));
            clientTable.Columns.Add(SyncConst.Clnt.ClntName, typeof(string));
            clientTable.Columns.Add(SyncConst.Clnt.ClntBirthday, typeof(string));
            clientTable.Columns.Add(SyncConst.Clnt.IsLocked, typeof(int));
            clientTable.Columns.Add(SyncConst.Clnt.PropertyGrpId, typeof(int));
            clientTable.Columns.Add(SyncConst.Clnt.PrimaryEmail, typeof(string));
            clientTable.Columns.Add(SyncConst.Clnt.PrimaryPhone, typeof(string));
            clientTable.Columns.Add(SyncConst.DelFlagField, typeof(int));
            clientTable.Columns.Add(SyncConst.UpdateNumField, typeof(int));
        }

        public static Client CreateFromRow(DataRow clientRow, IClientLoader clientLoader)
        {
            // The id and group id go through Convert.ToInt32, which throws on DBNull, so both
            // columns are required; the loader is handed to the entity as is.
            Client currentClient = new Client(Convert.ToInt32(clientRow[SyncConst.Clnt.ClntID])
                                        , Convert.ToInt32(clientRow[SyncConst.Clnt.ClntGrpID])
                                        , clientLoader);

            currentClient.ClientName = clientRow[SyncConst.Clnt.ClntName].ToString();
            // On write, CreateTable stores this flag as 1 or 0 in an int column.
            currentClient.Locked = DataMapperHelper.DbDataToBool(clientRow[SyncConst.Clnt.IsLocked]);
            currentClient.UpdateNumber = Convert.ToInt32(clientRow[SyncConst.UpdateNumField]);

            // Optional columns need both checks: DBNull and an empty string each leave the
            // property unset, e.g. a CompanyID of "" would otherwise make Convert.ToInt32 throw a
            // FormatException.
            if (!Convert.IsDBNull(clientRow[SyncConst.Clnt.CompanyID]) && clientRow[SyncConst.Clnt.CompanyID].ToString() != string.Empty)
            {
                currentClient.CompanyId = Convert.ToInt32(clientRow[SyncConst.Clnt.CompanyID]);
            }

            if (!Convert.IsDBNull(clientRow[SyncConst.Clnt.ClntBirthday]) && clientRow[SyncConst.Clnt.ClntBirthday].ToString() != string.Empty)
            {
                string dateTime = clientRow[SyncConst.Clnt.ClntBirthday].ToString();
                // A birthday whose text fails the format check is dropped without an exception,
                // leaving ClientBirthday without a value.
                if (DateTimeHelper.IsFormatCorrect(dateTime))
                {
                    currentClient.ClientBirthday = DateTimeHelper.LogToDate(dateTime);
                }
            }

            if (!Convert.IsDBNull(clientRow[SyncConst.Clnt.PrimaryEmail]) && clientRow[SyncConst.Clnt.PrimaryEmail].ToString() != string.Empty)
            {
                currentClient.Email = Convert.ToString(clientRow[SyncConst.Clnt.PrimaryEmail]);
            }
            if (!Convert.IsDBNull(clientRow[SyncConst.Clnt.PrimaryPhone]) && clientRow[SyncConst.Clnt.PrimaryPhone].ToString() != string.Empty)
            {
                currentClient.Phone = Convert.ToString(clientRow[SyncConst.Clnt.PrimaryPhone]);
            }

            return currentClient;
        }

        public static DataTable CreateTable(Client client, int delflagValue)
        {
            // The guard comes before any table work so a null client never yields a partly built
            // table.
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }
            
            // Copy duplicates the template's columns and its zero rows, giving the caller a fresh
            // table it may modify or pass on.
            DataTable currentTable = clientTable.Copy();
            DataRow newRow = currentTable.NewRow();

            newRow[SyncConst.Clnt.ClntID] = client.ClientID;
            newRow[SyncConst.Clnt.ClntGrpID] = client.ClientGroupID;

            if (client.CompanyId.HasValue)
            {
                newRow[SyncConst.Clnt.CompanyID] = client.CompanyId.Value;
            }
            else
            {
                newRow[SyncConst.Clnt.CompanyID] = DBNull.Value;
            }

            newRow[SyncConst.Clnt.ClntName] = client.ClientName;

            if (client.ClientBirthday.HasValue)
            {
                // The birthday is written as text because the column is typed string.
                newRow[SyncConst.Clnt.ClntBirthday] = DateTimeHelper.ToLogDate(client.ClientBirthday.Value);
            }
            else
            {
                newRow[SyncConst.Clnt.ClntBirthday] = DBNull.Value;
            }

            if (client.Email != null)
            {
                newRow[SyncConst.Clnt.PrimaryEmail] = client.Email;
            }
            else
            {
                newRow[SyncConst.Clnt.PrimaryEmail] = DBNull.Value;
            }

            if (client.Phone != null)
            {
                newRow[SyncConst.Clnt.PrimaryPhone] = client.Phone;
            }
            else
            {
                newRow[SyncConst.Clnt.PrimaryPhone] = DBNull.Value;
            }

            // Locked becomes 1 or 0 to match the int column; delflagValue comes from the caller
            // and is stored unchanged.
            newRow[SyncConst.Clnt.IsLocked] = client.Locked ? 1 : 0;
            newRow[SyncConst.DelFlagField] = delflagValue;
            newRow[SyncConst.UpdateNumField] = client.UpdateNumber;

            currentTable.Rows.Add(newRow);
            return currentTable;
        }
    }
}

/*
 * Turns DataTables from the virtual-device queries into objects: a count from a single cell,
 * StoredVirtualDevice instances from rows with the SyncConst.TSVirtualDevice columns, and
 * BaseArticle instances from the SyncConst.ART columns. Every integer column goes through
 * Convert.ToInt32, so a DBNull cell throws InvalidCastException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.TSServer.DeviceSupport;

namespace QuaneRen.MP2003.TSServer.DeviceDbAccess
{
    /// <summary>
    /// Маппер таблиц для виртуальных устройств
    /// </summary>
    internal sealed class StoredVirtualDeviceMapper
    {
        #region Конструкторы

        public StoredVirtualDeviceMapper()
        {
        }

        #endregion

        public int GetVirtualDeviceCount(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            // A table with no rows or no columns has no first cell to read. Example: a single row
            // holding 12 returns 12.
            if (table.Rows.Count == 0 || table.Columns.Count == 0)
            {
                throw new ArgumentException("table");
            }

            return Convert.ToInt32(table.Rows[0][0]);
        }

        /// <summary>
        /// Maps every row in table order; an empty table gives an empty list, not null.
        /// </summary>
        public IEnumerable<StoredVirtualDevice> CreateFromTable(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            List<StoredVirtualDevice> result = new List<StoredVirtualDevice>(table.Rows.Count);

            foreach (DataRow row in table.Rows)
            {
                result.Add(CreateFromRow(row));
            }

            return result;
        }

        /// <summary>
        /// Column values are passed by position to the twelve-parameter StoredVirtualDevice
        /// constructor, so the argument order must match its parameter list exactly.
        /// </summary>
        public StoredVirtualDevice CreateFromRow(DataRow row)
        {
            int dbId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.DeviceID]);
            string name = row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.DeviceName].ToString();
            // The integer is cast to CashDeskPaymentType without checking that it names a defined
            // member.
            CashDeskPaymentType paymentType = (CashDeskPaymentType)Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.PaymentType]);
            int blockingTime = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.EventBlockTime]);
            // Any non-zero value counts as active: 1 or 2 give true, and 0 gives false.
            bool isActive = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.IsActive]) != 0;

            int packId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.PackID]);
            // The MessageDeviceID column feeds the input slot and DisplayDeviceID feeds the output
            // slot; ReceiptDeviceID below feeds the receipt printer slot.
            int inputDeviceId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.MessageDeviceID]);
            int outputDeviceId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.DisplayDeviceID]);
            int actionDeviceId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.ActionDeviceID]);
            int paymentDeviceId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.PaymentDeviceID]);
            int receiptPrinterId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.ReceiptDeviceID]);
            int ticketDeviceId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.TSVirtualDevice.TicketDeviceID]);

            return new StoredVirtualDevice(dbId, name, paymentType, blockingTime, isActive, packId,
                inputDeviceId, outputDeviceId, actionDeviceId, paymentDeviceId, 
                receiptPrinterId, ticketDeviceId);
        }

        /// <summary>
        /// Unlike CreateFromRow, this rejects a null row up front; name and short name come from
        /// ToString of their cells.
        /// </summary>
        public BaseArticle CreateBaseArticleFromRow(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            int dbId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ART.ArtID]);
            string name = row[QuaneRen.MP2003.Globals.SyncConst.ART.ArtName].ToString();
            string sName = row[QuaneRen.MP2003.Globals.SyncConst.ART.ArtSName].ToString();
            int groupId = Convert.ToInt32(row[QuaneRen.MP2003.Globals.SyncConst.ART.GrpID]);

            return new BaseArticle(dbId, name, sName, groupId);
        }
    }
}

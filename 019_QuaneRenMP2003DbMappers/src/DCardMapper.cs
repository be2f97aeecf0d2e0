/*
 * Converts discount cards between DataRow or DataTable form and DCard objects, in both directions.
 * Reading goes row by row through CreateFromRow, which CreateFromTable calls once for each row.
 * Writing goes through CreateTable, which copies a schema built once in the static constructor and
 * adds a single row for one card. All calls share the static template, but they only copy it and
 * never fill it, so each returned table is independent and starts empty before its row is added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CommonUnits.DataAccess;
using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;
using SC = QuaneRen.MP2003.Globals.SyncConst.DCard;

namespace QuaneRen.MP2003.DbMappers
{
    /// <summary>
    /// Класс для преобразования дисконтных карт из DataRow или из таблицы
    /// </summary>
    public static class DCardMapper
    {
        /// <summary>
        /// Schema template for the outgoing table. It is built once, when the class is first used,
        /// and is read only through Copy, so it never holds rows.
        /// </summary>
        static DataTable cardTable;

        static DCardMapper()
        {
            // Flags are stored in Int32 columns, so CreateTable writes booleans as 1 or 0. The
            // update number and delete flag columns take shared names from SyncConst rather than
            // the DCard group.
            cardTable = new DataTable(SC.TableName);
            cardTable.Columns.Add(SC.DCardID, typeof(String));
            cardTable.Columns.Add(SC.ClntID, typeof(Int32));
            cardTable.Columns.Add(SC.DCardCode, typeof(String));
            cardTable.Columns.Add(SC.DCardName, typeof(String));
            cardTable.Columns.Add(SC.PINCode, typeof(String));
            cardTable.Columns.Add(SC.IsPayment, typeof(Int32));
            cardTable.Columns.Add(SC.Locked, typeof(Int32));
            cardTable.Columns.Add(SyncConst.UpdateNumField, typeof(Int32));
            cardTable.Columns.Add(SyncConst.DelFlagField, typeof(Int32));
        }

        #region Преобразование в дисконтную карту

        /// <summary>
        /// Создает дисконтную карту по таблице данных
        /// </summary>
        /// <param name="table">таблица данных</param>
        /// <returns>дисконтную карту</returns>
        public static IEnumerable<DCard> CreateFromTable(DataTable table)
        {
            if (table == null)
                throw new ArgumentNullException("table");
            // Capacity is preset to the row count. An empty table gives an empty list, and a row
            // that fails to convert ends the whole call with the exception from CreateFromRow.
            List<DCard> cards = new List<DCard>(table.Rows.Count);
            foreach (DataRow row in table.Rows)
                cards.Add(CreateFromRow(row));
            return cards;
        }

        /// <summary>
        /// Создает дисконтную карту по строке данных
        /// </summary>
        /// <param name="cardRow">строка данных</param>
        /// <returns>дисконтную карту</returns>
        public static DCard CreateFromRow(DataRow cardRow)
        {
            // ClntID must hold a number, because Convert.ToInt32 throws on DBNull. Text columns go
            // through ToString, so a DBNull name or PIN comes back as an empty string rather than
            // null, although CreateTable writes null as DBNull.
            return new DCard(cardRow[SC.DCardID].ToString())
                       {
                           CardName = cardRow[SC.DCardName].ToString(),
                           CardCode = cardRow[SC.DCardCode].ToString(),
                           ClientID = Convert.ToInt32(cardRow[SC.ClntID]),
                           PinCode = cardRow[SC.PINCode].ToString(),
                           IsPayment = DataMapperHelper.DbDataToBool(cardRow[SC.IsPayment]),
                           Locked = DataMapperHelper.DbDataToBool(cardRow[SC.Locked])
                       };
        }

        #endregion

        #region Преобразование из дисконтной карты

        /// <summary>
        /// Создает таблицы данных из дисконтной карты
        /// </summary>
        /// <param name="card">карта</param>
        /// <param name="delflag">флаг удаленной сущности</param>
        /// <returns>таблица данных</returns>
        public static DataTable CreateTable(DCard card, int delflag)
        {
            // A card equal to default(DCard) is rejected before the template is copied.
            if (card == default(DCard))
                throw new ArgumentNullException("carde");

            // Copy gives a fresh table with the template's columns and no rows, so callers can
            // change or fill the result without touching the shared template.
            DataTable ret = cardTable.Copy();
            DataRow row = ret.NewRow();
            row[SC.DCardID] = card.CardID;
            row[SC.ClntID] = card.ClientID;
            row[SC.DCardCode] = card.CardCode;
            // A null name or PIN is written as DBNull.Value, so the column holds a database null.
            if (card.CardName != null)
                row[SC.DCardName] = card.CardName;
            else
                row[SC.DCardName] = DBNull.Value;

            if (card.PinCode != null)
                row[SC.PINCode] = card.PinCode;
            else
                row[SC.PINCode] = DBNull.Value;

            // Booleans become 1 or 0 to fit the Int32 columns. For example, a locked card that is
            // not a payment card writes IsPayment 0 and Locked 1.
            row[SC.IsPayment] = card.IsPayment ? 1 : 0;
            row[SC.Locked] = card.Locked ? 1 : 0;
            row[SyncConst.UpdateNumField] = card.UpdateNumber;
            // The delete flag comes from the caller, not from the card, so the same card can be
            // sent either as live or as deleted.
            row[SyncConst.DelFlagField] = delflag;
            // A row from NewRow is not part of the table until this Add; without it the returned
            // table would be empty.
            ret.Rows.Add(row);
            return ret;
        }

        #endregion
    }
}

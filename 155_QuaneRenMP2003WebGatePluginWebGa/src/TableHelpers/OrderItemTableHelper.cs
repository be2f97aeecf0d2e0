/*
 * Builds the order-items DataTable exchanged with the client. A static constructor defines a
 * 28-column template once, and CreateOrderItemsTable hands out empty copies of it. AddItem
 * flattens one SimpleReceiptItem into a row of such a copy. Money values are reduced to their
 * Amount and enums to ints. Each of the three quantities (count, view count and rest count) is
 * split into amount, partial type and type columns, so the client can rebuild it from plain ints.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
    #region Using Directives

    using System;
    using System.Data;

    using QuaneRen.MP2003.Wrappers;

    #endregion

    /// <summary>
    /// Special class for creation Order Items table.
    /// </summary>
    class OrderItemTableHelper
    {
        #region Static Fields

        /// <summary>
        /// Schema template; CreateOrderItemsTable returns copies of it, and no rows are added to it
        /// here.
        /// </summary>
        public static DataTable orderItemsTable;

        #endregion

        #region Construction

        static OrderItemTableHelper()
        {
            orderItemsTable = new DataTable();

            DataColumn colBarCode = new DataColumn(OrderedItemsConstants.BarCode, typeof(string));
            DataColumn colArticleCode = new DataColumn(OrderedItemsConstants.ArticleCode, typeof(System.Int32));
            DataColumn colPackID = new DataColumn(OrderedItemsConstants.PackID, typeof(System.Int32));
            DataColumn colArticleName = new DataColumn(OrderedItemsConstants.ArticleName, typeof(string));
            DataColumn colShortArticleName = new DataColumn(OrderedItemsConstants.ShortArticleName, typeof(string));
            // Price and the other money columns are ints, because AddItem writes only the Amount
            // of each Money value into them.
            DataColumn colPrice = new DataColumn(OrderedItemsConstants.Price, typeof(System.Int32));
            DataColumn colUnitName = new DataColumn(OrderedItemsConstants.UnitName, typeof(string));
            DataColumn colTotalDiscountSum = new DataColumn(OrderedItemsConstants.TotalDiscountSum, typeof(System.Int32));
            DataColumn colTotalCost = new DataColumn(OrderedItemsConstants.TotalCost, typeof(System.Int32));
            DataColumn colCount = new DataColumn(OrderedItemsConstants.Count, typeof(System.Int32));
            DataColumn colIsCanceled = new DataColumn(OrderedItemsConstants.IsCanceled, typeof(System.Int32));
            DataColumn colIsModificator = new DataColumn(OrderedItemsConstants.IsModificator, typeof(System.Int32));
            DataColumn colIsTariffication = new DataColumn(OrderedItemsConstants.IsTariffication, typeof(System.Int32));
            DataColumn colIsParentModificator = new DataColumn(OrderedItemsConstants.IsParentModificator, typeof(System.Int32));
            DataColumn colItemWasServedUp = new DataColumn(OrderedItemsConstants.ItemWasServedUp, typeof(System.Int32));
            DataColumn colItemID = new DataColumn(OrderedItemsConstants.ItemID, typeof(System.Int32));
            // These two columns, with Count, describe the item quantity as amount, partial type
            // and type.
            DataColumn colQuantityPartialType = new DataColumn(OrderedItemsConstants.QuantityPartialTypeField, typeof(System.Int32));
            DataColumn colQuantityType = new DataColumn(OrderedItemsConstants.QuantityTypeField, typeof(System.Int32));
            DataColumn colIsSaved = new DataColumn(OrderedItemsConstants.IsSaved, typeof(System.Int32));
            DataColumn colIsFirstSaved = new DataColumn(OrderedItemsConstants.IsFirstSaved, typeof(System.Int32));
            DataColumn colParentItemID = new DataColumn(OrderedItemsConstants.ParentItemId, typeof(System.Int32));
            // The view quantity gets its own amount, partial type and type columns, in the same
            // shape as the main quantity.
            DataColumn colViewCountAmount = new DataColumn(OrderedItemsConstants.ViewCountAmountField, typeof(System.Int32));
            DataColumn colViewCountQuantityPartialType = new DataColumn(OrderedItemsConstants.ViewCountQuantityPartialTypeField, typeof(System.Int32));
            DataColumn colViewCountQuantityType = new DataColumn(OrderedItemsConstants.ViewCountQuantityTypeField, typeof(System.Int32));

            DataColumn colTarifficationStatus =
                new DataColumn(OrderedItemsConstants.TarifficationStatus, typeof(int));

            // The rest quantity for canceled items follows the same three-column split: amount,
            // partial type and type.
            DataColumn colRestCountAmount = 
                new DataColumn(OrderedItemsConstants.RestCountAmountField, typeof(int));
            DataColumn colRestCountQuantityPartialType = 
                new DataColumn(OrderedItemsConstants.RestCountQuantityPartialTypeField, typeof(int));
            DataColumn colRestCountQuantityType = 
                new DataColumn(OrderedItemsConstants.RestCountQuantityTypeField, typeof(int));

            // The order of the Add calls fixes the column ordinals of every copy, for anyone who
            // reads columns by index instead of by name.
            orderItemsTable.Columns.Add(colBarCode);
            orderItemsTable.Columns.Add(colArticleCode);
            orderItemsTable.Columns.Add(colPackID);
            orderItemsTable.Columns.Add(colArticleName);
            orderItemsTable.Columns.Add(colShortArticleName);
            orderItemsTable.Columns.Add(colPrice);
            orderItemsTable.Columns.Add(colUnitName);
            orderItemsTable.Columns.Add(colTotalDiscountSum);
            orderItemsTable.Columns.Add(colTotalCost);
            orderItemsTable.Columns.Add(colCount);
            orderItemsTable.Columns.Add(colIsCanceled);
            orderItemsTable.Columns.Add(colIsModificator);
            orderItemsTable.Columns.Add(colIsTariffication);
            orderItemsTable.Columns.Add(colIsParentModificator);
            orderItemsTable.Columns.Add(colItemWasServedUp);
            orderItemsTable.Columns.Add(colItemID);
            orderItemsTable.Columns.Add(colQuantityPartialType);
            orderItemsTable.Columns.Add(colQuantityType);
            orderItemsTable.Columns.Add(colIsSaved);
            orderItemsTable.Columns.Add(colIsFirstSaved);
            orderItemsTable.Columns.Add(colParentItemID);
            orderItemsTable.Columns.Add(colViewCountAmount);
            orderItemsTable.Columns.Add(colViewCountQuantityPartialType);
            orderItemsTable.Columns.Add(colViewCountQuantityType);
            orderItemsTable.Columns.Add(colTarifficationStatus);
            orderItemsTable.Columns.Add(colRestCountAmount);
            orderItemsTable.Columns.Add(colRestCountQuantityPartialType);
            orderItemsTable.Columns.Add(colRestCountQuantityType);
        }

        #endregion

        #region Instance Methods

        public OrderItemTableHelper()
        { }

        /// <summary>
        /// Creates the table that is used for data exchange with client.
        /// </summary>        
        public DataTable CreateOrderItemsTable()
        {
            // Copying leaves the shared template unchanged and gives each caller a table it can
            // fill on its own.
            return orderItemsTable.Copy();
        }

        /// <summary>
        /// Adds new row in existing <c>table</c> in accordance with table schema and with data from <c>item</c>.
        /// </summary>
        /// <param name="table">
        /// Existing instance of <see cref="DataTable"/> class should be provided.
        /// </param> 
        public void AddItem(DataTable table, SimpleReceiptItem item)
        {
            // Both arguments are checked before NewRow, so a null never leaves a half-built row or
            // a changed table.
            if (table == null)
                throw new ArgumentNullException("table");

            if (item == null)
                throw new ArgumentNullException("item");

            // The row takes the table's schema, so the table should come from
            // CreateOrderItemsTable or the named assignments throw ArgumentException.
            DataRow row = table.NewRow();

            row[OrderedItemsConstants.BarCode] = item.BarCode;
            row[OrderedItemsConstants.ArticleCode] = item.ArticleCode;
            row[OrderedItemsConstants.PackID] = item.PackID;
            row[OrderedItemsConstants.ArticleName] = item.ArticleName;
            row[OrderedItemsConstants.ShortArticleName] = item.ShortArticleName;
            // Only the numeric Amount of each Money value is stored, matching the int column
            // types.
            row[OrderedItemsConstants.Price] = item.Price.Amount;
            row[OrderedItemsConstants.UnitName] = item.UnitName;
            row[OrderedItemsConstants.TotalDiscountSum] = item.TotalDiscountSum.Amount;
            row[OrderedItemsConstants.TotalCost] = item.TotalCost.Amount;
            // The Count column holds only the quantity amount; its PartialType and Type are
            // written to their own columns further down.
            row[OrderedItemsConstants.Count] = item.Quantity.Amount;
            row[OrderedItemsConstants.IsCanceled] = item.IsCanceled;
            row[OrderedItemsConstants.IsModificator] = item.IsModificator;
            row[OrderedItemsConstants.IsTariffication] = item.IsTariffication;
            row[OrderedItemsConstants.IsParentModificator] = item.IsParentModificator;
            row[OrderedItemsConstants.ItemWasServedUp] = item.ItemWasServedUp;
            row[OrderedItemsConstants.ItemID] = item.ItemID;
            // Enum values are cast to int so they fit the int-typed columns and reach the client
            // as plain numbers.
            row[OrderedItemsConstants.QuantityPartialTypeField] = (int)item.Quantity.PartialType;
            row[OrderedItemsConstants.QuantityTypeField] = (int)item.Quantity.Type;
            row[OrderedItemsConstants.IsSaved] = item.IsSaved;
            row[OrderedItemsConstants.IsFirstSaved] = item.IsFirstSaved;

            // A missing parent id is stored as DBNull.Value, the DataTable marker for no value, so
            // the column stays empty instead of holding a number.
            if (item.ParentItemID != null)
                row[OrderedItemsConstants.ParentItemId] = item.ParentItemID;
            else
                row[OrderedItemsConstants.ParentItemId] = DBNull.Value;

            row[OrderedItemsConstants.ViewCountAmountField] = item.CountView.Amount;
            row[OrderedItemsConstants.ViewCountQuantityPartialTypeField] =
                (int)item.CountView.PartialType;
            row[OrderedItemsConstants.ViewCountQuantityTypeField] =
                (int)item.CountView.Type;

            // The tariffication status enum is stored as its int value.
            row[OrderedItemsConstants.TarifficationStatus] =
                (int)item.TarifficationStatus;

            row[OrderedItemsConstants.RestCountAmountField] =
                item.RestForCanceledItemCount.Amount;
            row[OrderedItemsConstants.RestCountQuantityPartialTypeField] =
                (int)item.RestForCanceledItemCount.PartialType;
            row[OrderedItemsConstants.RestCountQuantityTypeField] =
                (int)item.RestForCanceledItemCount.Type;

            // The row only becomes part of the table here; any exception thrown by an earlier
            // assignment leaves the table unchanged.
            table.Rows.Add(row);
        } 

        #endregion
    }
}

using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.WebGate.Plugin.ClientFormsPluginConstants.Entities
{
    /// <summary>
    /// This mapper converts form fields to and from two table shapes. The full table has seven
    /// columns, and the base table has only the four shared ones.
    /// </summary>
    public static class ClientFormItemMapper
    {
        #region Constructors

        /// <summary>
        /// Инициализирует внутренние таблицы.
        /// </summary>
        static ClientFormItemMapper()
        {
            clientFormIdColumn = new DataColumn(ClientFormIdColumnName, typeof(int));
            clientFormItemIdColumn = new DataColumn(ClientFormItemIdColumnName, typeof(int));
            clientIdColumn = new DataColumn(ClientIdColumnName, typeof(int));
            formItemColumn = new DataColumn(FormItemColumnName, typeof(string));
            isMandatoryColumn = new DataColumn(IsMandatoryColumnName, typeof(int));
            orderNumColumn = new DataColumn(OrderNumColumnName, typeof(int));
            valueColumn = new DataColumn(ValueColumnName, typeof(string));

            clientFormItemsTable = new DataTable(ClientFormItemsTableName);
            clientFormItemsTable.Columns.Add(clientFormIdColumn);
            clientFormItemsTable.Columns.Add(clientFormItemIdColumn);
            clientFormItemsTable.Columns.Add(clientIdColumn);
            clientFormItemsTable.Columns.Add(formItemColumn);
            clientFormItemsTable.Columns.Add(isMandatoryColumn);
            clientFormItemsTable.Columns.Add(orderNumColumn);
            clientFormItemsTable.Columns.Add(valueColumn);

            // The base table needs its own DataColumn objects because a column can belong to only
            // one table, even though the names match the full table.
            clientFormBaseIdColumn = new DataColumn(ClientFormIdColumnName, typeof(int));
            clientFormItemBaseIdColumn = new DataColumn(ClientFormItemIdColumnName, typeof(int));
            clientBaseIdColumn = new DataColumn(ClientIdColumnName, typeof(int));
            valueBaseColumn = new DataColumn(ValueColumnName, typeof(string));

            clientFormItemBaseTable = new DataTable(ClientFormItemBaseTableName);
            clientFormItemBaseTable.Columns.Add(clientFormBaseIdColumn);
            clientFormItemBaseTable.Columns.Add(clientFormItemBaseIdColumn);
            clientFormItemBaseTable.Columns.Add(clientBaseIdColumn);
            clientFormItemBaseTable.Columns.Add(valueBaseColumn);
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Создает таблицу ClientFormItemsTable из объектов ClientFormItem.
        /// </summary>
        /// <param name="items">Список элементов формы клиента.</param>
        /// <returns>Заполненная таблица.</returns>
        public static DataTable CreateClientFormItemTable(IEnumerable<ClientFormItem> items)
        {
            DataTable resultTable = clientFormItemsTable.Copy();
            // The items argument is not checked for null here, so a null argument throws when the
            // loop tries to enumerate it.
            foreach (ClientFormItem currentItem in items)
            {
                DataRow newRow = resultTable.NewRow();
                // The base setter fills the four shared columns. It does not check item for null,
                // so a null element in items fails when its properties are read.
                SetClietnFormBaseRow(newRow, currentItem);
                newRow[FormItemColumnName] = currentItem.FormItem;
                newRow[IsMandatoryColumnName] = currentItem.IsMandatory ? 1 : 0;
                newRow[OrderNumColumnName] = currentItem.OrderNum;
                resultTable.Rows.Add(newRow);
            }

            return resultTable;
        }

        /// <summary>
        /// Создаёт таблицу ClientFormItemsBaseTable из объектов ClientFormItemBase.
        /// </summary>
        /// <param name="items">Список обобщённых сведений о полях формы клиентов.</param>
        /// <returns>Заполненная таблица.</returns>
        public static DataTable CreateClientFormItemBaseTable(IEnumerable<ClientFormItem> items)
        {
            DataTable resultTable = clientFormItemBaseTable.Copy();
            // Only the base columns are written; the FormItem, IsMandatory and OrderNum values of
            // each item are dropped.
            foreach (ClientFormItem currentItem in items)
            {
                DataRow newRow = resultTable.NewRow();
                SetClietnFormBaseRow(newRow, currentItem);
                resultTable.Rows.Add(newRow);
            }

            return resultTable;
        }

        private static void SetClietnFormBaseRow(DataRow row, ClientFormItemBase item)
        {
            if (row == null)
            {
                throw new System.ArgumentNullException("row");
            }

            row[ClientFormIdColumnName] = item.ClientFormId;
            row[ClientFormItemIdColumnName] = item.ClientFormItemId;
            row[ClientIdColumnName] = item.ClientId;
            row[ValueColumnName] = item.Value;
        }

        /// <summary>
        /// Создаёт список полей форм клиента из таблицы ClientFormItemsTable.
        /// </summary>
        /// <param name="table">Таблица.</param>
        /// <returns>Список элементов формы клиента.</returns>
        /// <exception cref="ArgumentNullException">Выбрасывается, если table == null.</exception>
        public static IEnumerable<ClientFormItem> CreateItemsFromTable(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            List<ClientFormItem> result = new List<ClientFormItem>(table.Rows.Count);
            foreach (DataRow currentRow in table.Rows)
            {
                result.Add(CreateItemFromRow(currentRow));
            }

            return result;
        }

        /// <summary>
        /// Создаёт список обобщённых сведений полей форм клиента из таблицы ClientFormItemsBaseTable.
        /// </summary>
        /// <param name="table">Таблица.</param>
        /// <returns>Список полей форм клиента.</returns>
        /// <exception cref="ArgumentNullException">Выбрасывается, если table == null.</exception>
        public static IEnumerable<ClientFormItemBase> CreateBaseItemsFromTable(DataTable table)
        {
            if (table == null)
            {
                throw new ArgumentNullException("table");
            }

            List<ClientFormItemBase> result = new List<ClientFormItemBase>(table.Rows.Count);
            foreach (DataRow currentRow in table.Rows)
            {
                result.Add(CreateBaseItemFromRow(currentRow));
            }

            return result;
        }

        /// <summary>
        /// Создаёт элемент формы клиента из строки таблицы.
        /// </summary>
        /// <param name="row">Строка таблицы.</param>
        /// <returns>Элемент формы клиента.</returns>
        /// <exception cref="ArgumentException">Выбрасывается, если row.RowState == DataRowState.Detached.</exception>
        /// <exception cref="ArgumentNullException">Выбрасывается, если row == null.</exception>
        public static ClientFormItem CreateItemFromRow(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            ClientFormItemBase baseItem = CreateBaseItemFromRow(row);
            string formItem = row[FormItemColumnName].ToString();
            // Any positive value counts as mandatory. This is looser than the account mapper,
            // which accepts only 1.
            bool isMandatory = Convert.ToInt32(row[IsMandatoryColumnName]) > 0;
            int orderNum = Convert.ToInt32(row[OrderNumColumnName]);

            return new ClientFormItem(
                baseItem,
                orderNum,
                formItem,
                isMandatory);
        }

        /// <summary>
        /// Создаёт обобщённую информацию об элементах формы клиента из строки таблицы.
        /// </summary>
        /// <param name="row">Строка таблицы.</param>
        /// <returns>Обобщённые свединия об элементах формы клиента.</returns>
        /// <exception cref="ArgumentException">Выбрасывается, если row.RowState == DataRowState.Detached.</exception>
        /// <exception cref="ArgumentNullException">Выбрасывается, если row == null.</exception>
        public static ClientFormItemBase CreateBaseItemFromRow(DataRow row)
        {
            if (row == null)
            {
                throw new ArgumentNullException("row");
            }

            int clientFormId = Convert.ToInt32(row[ClientFormIdColumnName]);
            int clientFormItemId = Convert.ToInt32(row[ClientFormItemIdColumnName]);
            int clientId = Convert.ToInt32(row[ClientIdColumnName]);
            // A DBNull value becomes an empty string through ToString, so a null Value does not
            // survive a round trip.
            string value = row[ValueColumnName].ToString();

            return new ClientFormItemBase(
                clientId,
                clientFormId,
                clientFormItemId,
                value);
        }

        #endregion

        #region Properties

        public static DataTable ClientFormItemsTable
        {
            // Each read returns a fresh copy, so callers can add rows without changing the shared
            // template.
            get { return clientFormItemsTable.Copy(); }
        }

        public static DataTable ClientFormItemsBaseTable
        {
            get { return clientFormItemBaseTable.Copy(); }
        }

        #endregion

        #region Static Fields

        /// <summary>
        /// Таблица элементов формы клиента.
        /// </summary>
        private static DataTable clientFormItemsTable;

        /// <summary>
        /// Таблица обобщённых сведений о полях формы клиентов.
        /// </summary>
        private static DataTable clientFormItemBaseTable;

        /// <summary>
        /// Колонка идентификатора формы.
        /// </summary>
        private static DataColumn clientFormIdColumn;

        /// <summary>
        /// Колонка идентификатора поля формы.
        /// </summary>
        private static DataColumn clientFormItemIdColumn;

        /// <summary>
        /// Колонка идентификатора клиента.
        /// </summary>
        private static DataColumn clientIdColumn;

        /// <summary>
        /// Колонка свойства поля формы.
        /// </summary>
        private static DataColumn formItemColumn;

        /// <summary>
        /// Колонка признака обязательности ввода данных в полу формы.
        /// </summary>
        private static DataColumn isMandatoryColumn;

        /// <summary>
        /// Колонка очередности выведения поля формы на экран.
        /// </summary>
        private static DataColumn orderNumColumn;

        /// <summary>
        /// Колонка значения поля.
        /// </summary>
        private static DataColumn valueColumn;

        /// <summary>
        /// Колонка идентификатора формы клиента.
        /// </summary>
        private static DataColumn clientFormBaseIdColumn;

        /// <summary>
        /// Колонка идентификатора поля формы.
        /// </summary>
        private static DataColumn clientFormItemBaseIdColumn;

        /// <summary>
        /// Колонка идентификатора клиента.
        /// </summary>
        private static DataColumn clientBaseIdColumn;

        /// <summary>
        /// Колонка значения поля для таблицы обобщённых сведений о поле.
        /// </summary>
        private static DataColumn valueBaseColumn;

        /// <summary>
        /// Имя таблицы элементов формы клиента.
        /// </summary>
        private static readonly string ClientFormItemsTableName = "ClientFormItemsTable";

        /// <summary>
        /// Имя колонки идентификатора формы.
        /// </summary>
        private static readonly string ClientFormIdColumnName = "ClientFormId";

        /// <summary>
        /// Имя колонки идентификатора поля формы.
        /// </summary>
        private static readonly string ClientFormItemIdColumnName = "ClientFormItemId";

        /// <summary>
        /// Имя колонки идентификатора клиента.
        /// </summary>
        private static readonly string ClientIdColumnName = "ClientId";

        /// <summary>
        /// Имя колонки свойства поля формы.
        /// </summary>
        private static readonly string FormItemColumnName = "FormItem";

        /// <summary>
        /// Имя колонки признака обязательности ввода данных в полу формы.
        /// </summary>
        private static readonly string IsMandatoryColumnName = "IsMandatory";

        /// <summary>
        /// Имя колонки очередности выведения поля формы на экран.
        /// </summary>
        private static readonly string OrderNumColumnName = "OrderNum";

        /// <summary>
        /// Имя колонки значения поля.
        /// </summary>
        private static readonly string ValueColumnName = "Value";

        /// <summary>
        /// Имя таблицы обобщённых сведений о полях формы клиентов.
        /// </summary>
        private static readonly string ClientFormItemBaseTableName = "ClientFormItemBaseTable";

        #endregion
    }
}

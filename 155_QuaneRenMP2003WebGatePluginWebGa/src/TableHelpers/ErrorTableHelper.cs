/*
 * Turns an OperationException into a one-column, one-row DataTable named ErrorTable, so its
 * message can be returned to the client like any other table.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
    #region Using Directives

    using System.Data;

    using QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SupportEntities;

    #endregion

    class ErrorTableHelper
    {
        #region Static Fields

        /// <summary>
        /// Template holding only the Message column; PrepareErrorTable copies it instead of filling
        /// it.
        /// </summary>
        private static DataTable resultTable;
        private static readonly string messageColumnName;

        #endregion

        #region Construction

        static ErrorTableHelper()
        {
            messageColumnName = "Message";

            resultTable = new DataTable("ErrorTable");
            DataColumn errorColumn = new DataColumn(messageColumnName, typeof(string));

            resultTable.Columns.Add(errorColumn);
        }

        #endregion

        #region Instance Methods

        public ErrorTableHelper()
        { }

        /// <summary>
        /// Prepares special table form exceptions to provide it on the client side.
        /// </summary>
        /// <param name="exception"><see cref="OperationException"/> instance.</param>
        /// <returns>New instance of <see cref="DataTable"/> class.</returns>
        public DataTable PrepareErrorTable(OperationException exception)
        {
            // The local variable shadows the static field, which is why the template is reached
            // through the class name. Copying keeps each error table separate from the others.
            DataTable resultTable = ErrorTableHelper.resultTable.Copy();

            DataRow row = resultTable.NewRow();
            // exception is dereferenced without a null check, so a null argument fails here.
            row[messageColumnName] = exception.Message;

            resultTable.Rows.Add(row);
            return resultTable;
        }

        #endregion
    }
}

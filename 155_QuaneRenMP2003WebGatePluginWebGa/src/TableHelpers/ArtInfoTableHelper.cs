/*
 * Builds DataTables for article info. A static constructor defines a four-column template once per
 * AppDomain. CreateArtInfoTable hands out an empty copy of that template, and AddArtInfoRow
 * appends one row per ArtInfoWrapper to such a copy. Callers create the table first and then add
 * rows, because the column names AddArtInfoRow writes to exist only in tables made from the
 * template.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
    #region Using Directives

    using System.Data;

    using QuaneRen.MP2003.Wrappers;

    #endregion

    /// <summary>
    /// Helper for working with <c>getArtInfo</c> response data.
    /// </summary>
    class ArtInfoTableHelper
    {
        #region Static Fields

        /// <summary>
        /// Schema-only template that no code here adds rows to, so every copy taken from it starts
        /// empty.
        /// </summary>
        private static DataTable table;

        #endregion

        #region Construction

        static ArtInfoTableHelper()
        {
            table = new DataTable();

            DataColumn colArticleCode = 
                new DataColumn(ArtInfoConstants.ArtCodeField, typeof(int));
            DataColumn colArticleName = 
                new DataColumn(ArtInfoConstants.ArtNameField, typeof(string));
            DataColumn colGroupId = 
                new DataColumn(ArtInfoConstants.GroupIdField, typeof(int));
            DataColumn colPackId = 
                new DataColumn(ArtInfoConstants.PackIdField, typeof(int));

            table.Columns.Add(colArticleCode);
            table.Columns.Add(colArticleName);
            table.Columns.Add(colGroupId);
            table.Columns.Add(colPackId);
        }

        #endregion

        #region Instance methods

        public ArtInfoTableHelper()
        { }

        /// <summary>
        /// Creates table with schema of <c>getArtInfo</c> response data.
        /// </summary>
        /// <returns>Instance of <see cref="DataTable"/> class.</returns>
        public DataTable CreateArtInfoTable()
        {
            // Copy clones the columns and any rows into an independent table, so rows a caller
            // adds never reach the shared template.
            DataTable resultTable = table.Copy();

            return resultTable;
        }

        /// <summary>
        /// Adds new row in <c>artInfoTable</c> in accordance with table schema.
        /// </summary>
        /// <param name="artInfo"><see cref="ArtInfoWrapper"/> instance.</param>
        public void AddArtInfoRow(ArtInfoWrapper artInfo, DataTable artInfoTable)
        {
            // NewRow takes the schema of artInfoTable, and the named assignments below throw
            // ArgumentException if that table lacks a column. The row stays detached until
            // Rows.Add.
            DataRow artInfoRow = artInfoTable.NewRow();
            artInfoRow[ArtInfoConstants.ArtCodeField] = artInfo.ArtCode;
            artInfoRow[ArtInfoConstants.ArtNameField] = artInfo.ArticleName;
            artInfoRow[ArtInfoConstants.GroupIdField] = artInfo.GrpId;
            artInfoRow[ArtInfoConstants.PackIdField] = artInfo.PackId;

            artInfoTable.Rows.Add(artInfoRow);
        }

        #endregion
    }
}

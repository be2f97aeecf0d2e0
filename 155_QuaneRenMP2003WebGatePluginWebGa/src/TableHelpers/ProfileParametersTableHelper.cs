/*
 * Builds a one-row DataTable carrying two profile flags, UseAlternativeGroups and
 * EditQuantityForPartialTypes, with each bool stored as an int. A static template defines the two
 * columns once and every call works on a fresh copy of it.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.TableHelpers
{
    #region Using Directives

    using System.Data;


    #endregion

    /// <summary>
    /// Class-helper for encapsulating table operations for profile parameters table.
    /// </summary>
    class ProfileParametersTableHelper
    {
        #region Static Fields

        /// <summary>
        /// Column-only template; it is never filled, so each copy starts without rows.
        /// </summary>
        private static DataTable table;

        #endregion

        #region Construction

        static ProfileParametersTableHelper()
        {
            table = new DataTable();

            DataColumn colUseAlternativeGroups =
                new DataColumn(ProfileParametersConstants.UseAlternativeGroupsField, 
                    typeof(int));

            DataColumn colEditQuantityForPartialTypes =
                new DataColumn(ProfileParametersConstants.EditQuantityForPartialTypesField,
                    typeof(int));

            table.Columns.Add(colUseAlternativeGroups);
            table.Columns.Add(colEditQuantityForPartialTypes);
        }

        #endregion
        
        #region Instance Methods

        /// <summary>
        /// Create new table for storing profile parameters.
        /// </summary>
        /// <param name="useAlternativeGroups"><see cref="IBillOfOrderPolicy.UseAlternativeGroups"/></param>
        /// <param name="editQuantityForPartialTypes"><see cref="IBillOfOrderPolicy.EditQuantityForPartialTypes"/></param>
        /// <returns>New table with a single row of profile parameters.</returns>
        public DataTable CreateProfileParametersTable(
            bool useAlternativeGroups,
            bool editQuantityForPartialTypes)
        {
            // Each call copies the template, so repeated calls return separate tables that each
            // hold exactly one row.
            DataTable resultTable = table.Copy();

            DataRow row = resultTable.NewRow();
            // Flags are written as ints; for example, arguments (true, false) produce a row of 1
            // and 0.
            row[ProfileParametersConstants.UseAlternativeGroupsField] = 
                useAlternativeGroups ? 1 : 0;
            row[ProfileParametersConstants.EditQuantityForPartialTypesField] =
                editQuantityForPartialTypes ? 1 : 0;

            resultTable.Rows.Add(row);
            return resultTable;
        }

        #endregion
    }
}

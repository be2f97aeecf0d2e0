/*
 * Produces a one-row DataTable describing a Company for writing to the database. A static
 * constructor builds the column schema once; each CreateTable call copies that empty schema, fills
 * one row from the entity and the caller's deletion flag, and returns it. Each optional reference
 * or nullable field is written as DBNull.Value when absent.
 */
using System;
using System.Data;

using QuaneRen.MP2003.Entities;
using QuaneRen.MP2003.Globals;


namespace QuaneRen.MP2003.DbMappers
{
    public static class CompanyDataMapper
    {
        /// <summary>
        /// Column template with no rows; it is copied per call, so callers never share or alter it.
        /// </summary>
        static DataTable companyTable;

        /// <summary>
        /// Runs once before first use, so this column list fixes the layout of every table
        /// CreateTable returns; a new entity field needs a column added here and a row assignment
        /// below.
        /// </summary>
        static CompanyDataMapper()
        {
            companyTable = new DataTable(SyncConst.Company.TableName);
            companyTable.Columns.Add(SyncConst.Company.CompanyID, typeof(int));
            companyTable.Columns.Add(SyncConst.Company.CompanyGrpID, typeof(int));
            companyTable.Columns.Add(SyncConst.Company.PurchPrcLevelID, typeof(int));
            companyTable.Columns.Add(SyncConst.Company.CompanyName, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.CompanySName, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.CertificateNum, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.MailAddr, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.JuridicalAddr, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.Phones, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.RegistryNum, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.TaxIdentNum, typeof(string));
            companyTable.Columns.Add(SyncConst.Company.PayVAT, typeof(int));
            companyTable.Columns.Add(SyncConst.UpdateNumField, typeof(int));
            companyTable.Columns.Add(SyncConst.DelFlagField, typeof(int));
        }

        public static DataTable CreateTable(
            Company company,
            int delflag)
        {
            if (company == null)
            {
                // Throwing before the copy means no table is built for a missing entity.
                throw new ArgumentNullException("company");
            }
            DataTable currentTable = companyTable.Copy();
            DataRow newRow = currentTable.NewRow();

            // DbId and GroupId are written without a null branch.
            newRow[SyncConst.Company.CompanyID] = company.DbId;
            newRow[SyncConst.Company.CompanyGrpID] = company.GroupId;

            if (company.PurchPrcLevel.HasValue)
            {
                // The nullable is boxed, so a present value lands in the int column as a plain
                // int, e.g. a PurchPrcLevel of 3 stores 3.
                newRow[SyncConst.Company.PurchPrcLevelID] = company.PurchPrcLevel;
            }
            else
            {
                newRow[SyncConst.Company.PurchPrcLevelID] = DBNull.Value;
            }

            newRow[SyncConst.Company.CompanyName] = company.Name;
            // Each text field follows the same pattern: a non-null string is stored as is, an
            // empty string included, while null becomes DBNull.
            if (company.SName != null)
            {
                newRow[SyncConst.Company.CompanySName] = company.SName;
            }
            else
            {
                newRow[SyncConst.Company.CompanySName] = DBNull.Value;
            }
            if (company.CertificateNumber != null)
            {
                newRow[SyncConst.Company.CertificateNum] = company.CertificateNumber;
            }
            else
            {
                newRow[SyncConst.Company.CertificateNum] = DBNull.Value;
            }
            if (company.MailAddress != null)
            {
                newRow[SyncConst.Company.MailAddr] = company.MailAddress;
            }
            else
            {
                newRow[SyncConst.Company.MailAddr] = DBNull.Value;
            }
            if (company.JuridicalAddress != null)
            {
                newRow[SyncConst.Company.JuridicalAddr] = company.JuridicalAddress;
            }
            else
            {
                newRow[SyncConst.Company.JuridicalAddr] = DBNull.Value;
            }
            if (company.Phones != null)
            {
                newRow[SyncConst.Company.Phones] = company.Phones;
            }
            else
            {
                newRow[SyncConst.Company.Phones] = DBNull.Value;
            }
            if (company.RegistryNumber != null)
            {
                newRow[SyncConst.Company.RegistryNum] = company.RegistryNumber;
            }
            else
            {
                newRow[SyncConst.Company.RegistryNum] = DBNull.Value;
            }
            if (company.TaxNumber != null)
            {
                newRow[SyncConst.Company.TaxIdentNum] = company.TaxNumber;
            }
            else
            {
                newRow[SyncConst.Company.TaxIdentNum] = DBNull.Value;
            }

            // PayVAT is written as 1 or 0 because the column is typed int.
            newRow[SyncConst.Company.PayVAT] = company.PayVAT ? 1 : 0;
            newRow[SyncConst.UpdateNumField] = company.UpdateNumber;
            // The deletion flag is the caller's value, not a property of the company.
            newRow[SyncConst.DelFlagField] = delflag;

            currentTable.Rows.Add(newRow);
            return currentTable;
        }
    }
}

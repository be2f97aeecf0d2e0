/*
 * Reads and writes the counterparties of one group, with soft deletion through DELFLAG. The list
 * method maps each row to a Company that points at the group object passed in. Add, Modify, Delete
 * and Restore each demand their right first, then write the row and set IsDeleted to match what
 * was written. Each then reports the company through CompanyModified. Values builds the parameter
 * array shared by the INSERT and the UPDATE; Update appends DELFLAG to it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Контрагенты (COMPANY) группы: списки действующих и удалённых, добавление, изменение,
	/// удаление и восстановление.
	/// </summary>
	public class CompanyGate
	{
		private const string Table = "COMPANY";
		/// <summary>
		/// This one column list serves both the SELECT and the INSERT, so its order must match the
		/// VALUES placeholders in Add, where the last one, DELFLAG, is the literal 0.
		/// </summary>
		private const string Fields =
			"COMPANYID, COMPANYGRPID, COMPANYNAME, COMPANYSNAME, CERTIFICATENUM, JURIDICALADDR, MAILADDR, PAYVAT, PHONES, " +
			"PURCHPRCLEVELID, REGISTRYNUM, TAXIDENTNUM, DELFLAG";

		public List<Company> GetCompanyObjects(CompanyGrp companyGrp, bool deleted)
		{
			// The deleted flag selects DELFLAG 1 or 0, so one call returns only removed or only
			// active companies. Sorting by name and then id keeps equal names in a stable order.
			DataTable table = SADataBase.Select(
				"SELECT " + Fields + " FROM COMPANY WHERE COMPANYGRPID = :COMPANYGRPID AND DELFLAG = :DELFLAG ORDER BY COMPANYNAME, COMPANYID",
				SADataBase.P(Table, "COMPANYGRPID", companyGrp.Id),
				SADataBase.P(Table, "DELFLAG", deleted ? 1 : 0));
			List<Company> result = new List<Company>();
			foreach (DataRow row in table.Rows)
			{
				Company company = new Company();
				company.Id = SADataBase.ToInt(row["COMPANYID"]);
				company.Name = SADataBase.ToStr(row["COMPANYNAME"]);
				company.ShortName = SADataBase.ToStr(row["COMPANYSNAME"]);
				company.CertificateNumber = SADataBase.ToStr(row["CERTIFICATENUM"]);
				company.JuridicalAddress = SADataBase.ToStr(row["JURIDICALADDR"]);
				company.MailAddress = SADataBase.ToStr(row["MAILADDR"]);
				// Any nonzero PAYVAT value counts as true.
				company.PayVat = SADataBase.ToInt(row["PAYVAT"]) != 0;
				company.Phones = SADataBase.ToStr(row["PHONES"]);
				// PURCHPRCLEVELID may be null and is kept as an empty nullable int rather than 0.
				company.PurchasePriceLevel = SADataBase.ToNullableInt(row["PURCHPRCLEVELID"]);
				company.RegistryNumber = SADataBase.ToStr(row["REGISTRYNUM"]);
				company.TaxIdentNumber = SADataBase.ToStr(row["TAXIDENTNUM"]);
				company.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				// Every returned company shares the caller's group instance rather than a new
				// copy.
				company.ParentGroup = companyGrp;
				result.Add(company);
			}
			return result;
		}

		public void Add(Company company)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Company, Permission.Create);
			// The group check runs before NewId, so a company without a group gets no Id and
			// nothing is written.
			if (company.ParentGroup == null)
				throw new ServerPolicyException("Контрагент должен входить в группу.");
			// The new key from NewId overwrites whatever Id the caller had set; Values then reads
			// it for the INSERT.
			company.Id = SADataBase.NewId(Table, "COMPANYID");
			SADataBase.Execute(
				"INSERT INTO COMPANY (" + Fields + ") VALUES (:COMPANYID, :COMPANYGRPID, :COMPANYNAME, :COMPANYSNAME, :CERTIFICATENUM, " +
				":JURIDICALADDR, :MAILADDR, :PAYVAT, :PHONES, :PURCHPRCLEVELID, :REGISTRYNUM, :TAXIDENTNUM, 0)",
				Values(company));
			company.IsDeleted = false;
			ModificationManager.CompanyModified(company);
		}

		public void Modify(Company company)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Company, Permission.Modify);
			Update(company, 0);
		}

		public void Delete(Company company)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Company, Permission.Delete);
			// Only DELFLAG changes, and every other column stays, which is what lets Restore bring
			// the row back.
			SADataBase.Execute("UPDATE COMPANY SET DELFLAG = 1 WHERE COMPANYID = :COMPANYID",
				SADataBase.P(Table, "COMPANYID", company.Id));
			company.IsDeleted = true;
			ModificationManager.CompanyModified(company);
		}

		/// <summary>Восстанавливает контрагента со значениями окна восстановления.</summary>
		public void Restore(Company company)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.Company, Permission.Delete);
			// Restore runs the same full UPDATE as Modify with flag 0, so it writes every field
			// from the restore window and clears DELFLAG. It requires the Delete right rather than
			// Modify.
			Update(company, 0);
		}

		private void Update(Company company, int delFlag)
		{
			// The array from Values is copied into a list so that DELFLAG can be appended before
			// the UPDATE.
			List<DataProviders.QueryParam> values = new List<DataProviders.QueryParam>(Values(company));
			values.Add(SADataBase.P(Table, "DELFLAG", delFlag));
			SADataBase.Execute(
				"UPDATE COMPANY SET COMPANYGRPID = :COMPANYGRPID, COMPANYNAME = :COMPANYNAME, COMPANYSNAME = :COMPANYSNAME, " +
				"CERTIFICATENUM = :CERTIFICATENUM, JURIDICALADDR = :JURIDICALADDR, MAILADDR = :MAILADDR, PAYVAT = :PAYVAT, " +
				"PHONES = :PHONES, PURCHPRCLEVELID = :PURCHPRCLEVELID, REGISTRYNUM = :REGISTRYNUM, TAXIDENTNUM = :TAXIDENTNUM, " +
				"DELFLAG = :DELFLAG WHERE COMPANYID = :COMPANYID",
				values.ToArray());
			company.IsDeleted = delFlag != 0;
			ModificationManager.CompanyModified(company);
		}

		private static DataProviders.QueryParam[] Values(Company company)
		{
			return new DataProviders.QueryParam[]
			{
				SADataBase.P(Table, "COMPANYID", company.Id),
				SADataBase.P(Table, "COMPANYGRPID", company.ParentGroup == null ? null : (object)company.ParentGroup.Id),
				SADataBase.P(Table, "COMPANYNAME", company.Name),
				SADataBase.P(Table, "COMPANYSNAME", company.ShortName),
				SADataBase.P(Table, "CERTIFICATENUM", company.CertificateNumber),
				SADataBase.P(Table, "JURIDICALADDR", company.JuridicalAddress),
				SADataBase.P(Table, "MAILADDR", company.MailAddress),
				SADataBase.P(Table, "PAYVAT", company.PayVat ? 1 : 0),
				SADataBase.P(Table, "PHONES", company.Phones),
				SADataBase.P(Table, "PURCHPRCLEVELID", SADataBase.Db(company.PurchasePriceLevel)),
				SADataBase.P(Table, "REGISTRYNUM", company.RegistryNumber),
				SADataBase.P(Table, "TAXIDENTNUM", company.TaxIdentNumber)
			};
		}
	}
}

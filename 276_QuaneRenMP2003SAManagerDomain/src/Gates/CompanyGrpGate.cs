/*
 * Manages the tree of counterparty groups with soft deletion. The list method returns every group,
 * including deleted ones, and links each one to its parent object in two passes. Modify and
 * Restore reject a parent chain that leads back to the group itself. Delete refuses while active
 * companies or subgroups remain. Every write reports the change through CompanyGrpModified.
 */
using System;
using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Группы контрагентов (COMPANYGRP): дерево групп, добавление, изменение, удаление и
	/// восстановление.
	/// </summary>
	public class CompanyGrpGate
	{
		private const string Table = "COMPANYGRP";

		/// <summary>Все группы, удалённые тоже (с признаком IsDeleted), с родителями.</summary>
		public List<CompanyGrp> GetCompanyGrpObjects()
		{
			DataTable table = SADataBase.Select(
				"SELECT COMPANYGRPID, COMPANYGRPNAME, PARENTCOMPANYGRPID, DELFLAG FROM COMPANYGRP ORDER BY COMPANYGRPNAME, COMPANYGRPID");
			// Groups are indexed by id so that the second pass can link parents no matter where
			// they fall in the name-sorted order.
			Dictionary<int, CompanyGrp> groups = new Dictionary<int, CompanyGrp>();
			List<CompanyGrp> result = new List<CompanyGrp>();
			foreach (DataRow row in table.Rows)
			{
				CompanyGrp grp = new CompanyGrp();
				grp.Id = SADataBase.ToInt(row["COMPANYGRPID"]);
				grp.Name = SADataBase.ToStr(row["COMPANYGRPNAME"]);
				grp.IsDeleted = SADataBase.ToInt(row["DELFLAG"]) != 0;
				groups[grp.Id] = grp;
				result.Add(grp);
			}
			// Second pass: for a row with id 5 and parent 2, both objects already exist, so group
			// 5 gets the same instance as group 2 in the result. A parent id not found among the
			// rows leaves ParentGroup null.
			foreach (DataRow row in table.Rows)
			{
				int? parentId = SADataBase.ToNullableInt(row["PARENTCOMPANYGRPID"]);
				CompanyGrp parent;
				if (parentId.HasValue && groups.TryGetValue(parentId.Value, out parent))
					groups[SADataBase.ToInt(row["COMPANYGRPID"])].ParentGroup = parent;
			}
			return result;
		}

		public void Add(CompanyGrp companyGrp)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.CompanyGrp, Permission.Create);
			// The new key from NewId replaces the caller's Id before the INSERT; new groups always
			// start with DELFLAG 0.
			companyGrp.Id = SADataBase.NewId(Table, "COMPANYGRPID");
			SADataBase.Execute(
				"INSERT INTO COMPANYGRP (COMPANYGRPID, COMPANYGRPNAME, PARENTCOMPANYGRPID, DELFLAG) VALUES (:COMPANYGRPID, :COMPANYGRPNAME, :PARENTCOMPANYGRPID, 0)",
				SADataBase.P(Table, "COMPANYGRPID", companyGrp.Id),
				SADataBase.P(Table, "COMPANYGRPNAME", companyGrp.Name),
				SADataBase.P(Table, "PARENTCOMPANYGRPID", ParentId(companyGrp)));
			ModificationManager.CompanyGrpModified();
		}

		public void Modify(CompanyGrp companyGrp)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.CompanyGrp, Permission.Modify);
			// The cycle check runs before the UPDATE, so a bad parent throws and nothing is
			// written.
			CheckParent(companyGrp);
			SADataBase.Execute(
				"UPDATE COMPANYGRP SET COMPANYGRPNAME = :COMPANYGRPNAME, PARENTCOMPANYGRPID = :PARENTCOMPANYGRPID WHERE COMPANYGRPID = :COMPANYGRPID",
				SADataBase.P(Table, "COMPANYGRPNAME", companyGrp.Name),
				SADataBase.P(Table, "PARENTCOMPANYGRPID", ParentId(companyGrp)),
				SADataBase.P(Table, "COMPANYGRPID", companyGrp.Id));
			ModificationManager.CompanyGrpModified();
		}

		/// <summary>
		/// Группа с действующими контрагентами или подгруппами не удаляется.
		/// </summary>
		public void Delete(CompanyGrp companyGrp)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.CompanyGrp, Permission.Delete);
			// Only rows with DELFLAG 0 are counted, so deleted companies and subgroups never block
			// deletion.
			int companies = SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM COMPANY WHERE COMPANYGRPID = :COMPANYGRPID AND DELFLAG = 0",
				SADataBase.P("COMPANY", "COMPANYGRPID", companyGrp.Id)));
			int groups = SADataBase.ToInt(SADataBase.Scalar(
				"SELECT COUNT(*) FROM COMPANYGRP WHERE PARENTCOMPANYGRPID = :PARENTCOMPANYGRPID AND DELFLAG = 0",
				SADataBase.P(Table, "PARENTCOMPANYGRPID", companyGrp.Id)));
			// For example, a group with 0 active companies and 1 active subgroup throws, and its
			// DELFLAG stays 0.
			if (companies > 0 || groups > 0)
				throw new ServerPolicyException("Группа содержит действующих контрагентов или подгруппы и не может быть удалена.");
			SetDelFlag(companyGrp, 1);
		}

		public void Restore(CompanyGrp companyGrp)
		{
			CurrentSAUser.Instance.Demand(PermissionObject.CompanyGrp, Permission.Delete);
			CheckParent(companyGrp);
			// Restore writes the name, the parent and DELFLAG 0 in one statement, so the group
			// comes back under whatever parent the restore window chose.
			SADataBase.Execute(
				"UPDATE COMPANYGRP SET COMPANYGRPNAME = :COMPANYGRPNAME, PARENTCOMPANYGRPID = :PARENTCOMPANYGRPID, DELFLAG = 0 WHERE COMPANYGRPID = :COMPANYGRPID",
				SADataBase.P(Table, "COMPANYGRPNAME", companyGrp.Name),
				SADataBase.P(Table, "PARENTCOMPANYGRPID", ParentId(companyGrp)),
				SADataBase.P(Table, "COMPANYGRPID", companyGrp.Id));
			companyGrp.IsDeleted = false;
			ModificationManager.CompanyGrpModified();
		}

		private void SetDelFlag(CompanyGrp companyGrp, int delFlag)
		{
			SADataBase.Execute("UPDATE COMPANYGRP SET DELFLAG = :DELFLAG WHERE COMPANYGRPID = :COMPANYGRPID",
				SADataBase.P(Table, "DELFLAG", delFlag),
				SADataBase.P(Table, "COMPANYGRPID", companyGrp.Id));
			companyGrp.IsDeleted = delFlag != 0;
			ModificationManager.CompanyGrpModified();
		}

		private static object ParentId(CompanyGrp companyGrp)
		{
			// The cast to object gives both branches of the conditional one type; a group with no
			// parent writes a null PARENTCOMPANYGRPID.
			return companyGrp.ParentGroup == null ? null : (object)companyGrp.ParentGroup.Id;
		}

		/// <summary>Группа не может быть в самой себе или в своей подгруппе.</summary>
		private static void CheckParent(CompanyGrp companyGrp)
		{
			// The loop walks up from the proposed parent and throws as soon as an ancestor has the
			// group's own id. For example, take A (id 1) under B (id 2), and move B under A: the
			// chain from B reads A (1), then B (2), which matches, so the move throws.
			for (var parent = companyGrp.ParentGroup; parent != null; parent = parent.ParentGroup)
			{
				if (parent.Id == companyGrp.Id)
					throw new ServerPolicyException("Группа не может входить в саму себя.");
			}
		}
	}
}

using System;
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Последние изменения справочников, сделанные шлюзами: презентеры открытых окон получают
	/// извещение (DomainsManager) и вносят изменения в свои списки.
	/// </summary>
	public static partial class ModificationManager
	{
		private static readonly object sync = new object();
		private static readonly List<Company> modifiedCompanies = new List<Company>();
		private static bool companyGrpModified;
		private static readonly List<string> modifiedTables = new List<string>();

		/// <summary>Справочник изменён: извещаются домены его списков и открытые окна.</summary>
		internal static void TableModified(string tableName)
		{
			lock (sync)
			{
				if (!modifiedTables.Contains(tableName))
					modifiedTables.Add(tableName);
			}
			Notify();
		}

		internal static void CompanyModified(Company company)
		{
			lock (sync)
			{
				modifiedCompanies.Add(new Company(company));
			}
			TableModified("COMPANY");
		}

		internal static void CompanyGrpModified()
		{
			lock (sync)
			{
				companyGrpModified = true;
			}
			TableModified("COMPANYGRP");
		}

		/// <summary>Изменён ли справочник с последнего извещения.</summary>
		public static bool IsTableModified(string tableName)
		{
			lock (sync)
			{
				return modifiedTables.Contains(tableName);
			}
		}

		public static bool IsThereAreCompanyGrpModifications()
		{
			lock (sync)
			{
				return companyGrpModified;
			}
		}

		/// <summary>
		/// Вносит изменённых контрагентов в список одной группы: изменённые заменяются, удалённые и
		/// восстановленные убираются (список показывает записи одного вида), новые той же группы
		/// добавляются. Пустой список считается списком действующих записей группы, в которую
		/// добавляли (окно контрагентов одно). true, если список изменился.
		/// </summary>
		public static bool UpdateList(List<Company> companies)
		{
			Company[] changes;
			lock (sync)
			{
				changes = modifiedCompanies.ToArray();
			}
			if (companies == null || changes.Length == 0)
				return false;

			bool listIsDeleted = companies.Count > 0 && companies[0].IsDeleted;
			int? groupId = companies.Count > 0 && companies[0].ParentGroup != null ? companies[0].ParentGroup.Id : (int?)null;
			bool changed = false;
			foreach (Company change in changes)
			{
				int index = companies.FindIndex(c => c.Id == change.Id);
				bool belongs = change.IsDeleted == listIsDeleted &&
					(groupId == null || (change.ParentGroup != null && change.ParentGroup.Id == groupId.Value));
				if (index >= 0)
				{
					if (belongs)
						companies[index] = change;
					else
						companies.RemoveAt(index);
					changed = true;
				}
				else if (belongs || (companies.Count == 0 && !change.IsDeleted))
				{
					companies.Add(change);
					listIsDeleted = companies[0].IsDeleted;
					groupId = companies[0].ParentGroup != null ? companies[0].ParentGroup.Id : (int?)null;
					changed = true;
				}
			}
			return changed;
		}

		private static void Notify()
		{
			try
			{
				DomainsManager.NotifyAboutModifications();
			}
			finally
			{
				lock (sync)
				{
					modifiedCompanies.Clear();
					companyGrpModified = false;
					modifiedTables.Clear();
				}
			}
		}
	}
}

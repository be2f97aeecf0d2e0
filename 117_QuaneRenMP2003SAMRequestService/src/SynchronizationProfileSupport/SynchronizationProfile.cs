/*
 * Represents synchronization permissions and checks requests against them. Each rule allows or
 * denies create, edit and delete for a table or one of its fields, and a profile groups rules
 * under an id. The container merges the rules of all profiles into one list. Each Check method
 * scans the rules whose table name matches ignoring case and refuses as soon as one matching rule
 * denies the action; with no matching rule the action is allowed.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SynchronizationProfileSupport
{
	/// <summary>
	/// Правило профиля синхронизации для таблицы или одного ее поля: можно ли по запросам
	/// с точек создавать, изменять и удалять записи.
	/// </summary>
	[Serializable]
	public class SynchronizationProfileRule
	{
		private string tableName;
		private string fieldName;
		private bool canCreate;
		private bool canEdit;
		private bool canDelete;

		public SynchronizationProfileRule(string tableName, string fieldName, bool canCreate, bool canEdit, bool canDelete)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			this.tableName = tableName;
			// A null field name becomes empty, so the checks can test Length without a null guard;
			// empty means the rule covers the whole table.
			this.fieldName = fieldName == null ? string.Empty : fieldName;
			this.canCreate = canCreate;
			this.canEdit = canEdit;
			this.canDelete = canDelete;
		}

		public string TableName
		{
			get { return tableName; }
		}

		/// <summary>
		/// Пустая строка: правило всей таблицы.
		/// </summary>
		public string FieldName
		{
			get { return fieldName; }
		}

		public bool CanCreate
		{
			get { return canCreate; }
		}

		public bool CanEdit
		{
			get { return canEdit; }
		}

		public bool CanDelete
		{
			get { return canDelete; }
		}
	}

	/// <summary>
	/// Профиль синхронизации: набор правил.
	/// </summary>
	[Serializable]
	public class SynchronizationProfile
	{
		private int profileId;
		private List<SynchronizationProfileRule> rules;

		public SynchronizationProfile(int profileId, IEnumerable<SynchronizationProfileRule> rules)
		{
			if (rules == null)
				throw new ArgumentNullException("rules");
			this.profileId = profileId;
			// Rules are copied into a new list, so later changes to the caller's collection do not
			// alter the profile.
			this.rules = new List<SynchronizationProfileRule>(rules);
		}

		public int ProfileId
		{
			get { return profileId; }
		}

		public IEnumerable<SynchronizationProfileRule> Rules
		{
			get { return rules; }
		}
	}

	/// <summary>
	/// Проверки запросов по всем профилям: действие запрещено, если его запрещает хоть одно
	/// правило таблицы (или поля при изменении); таблица без правил открыта. Изменять можно
	/// только поля, которые в таблице есть.
	/// </summary>
	public class SynchronizationProfileContainer
	{
		private List<SynchronizationProfileRule> rules = new List<SynchronizationProfileRule>();
		private SchemaHolder schemaHolder;

		public SynchronizationProfileContainer(IEnumerable<SynchronizationProfile> profiles, SchemaHolder schemaHolder)
		{
			if (profiles == null)
				throw new ArgumentNullException("profiles");
			if (schemaHolder == null)
				throw new ArgumentNullException("schemaHolder");
			// Profile ids are dropped here; rules from different profiles weigh the same.
			foreach (SynchronizationProfile profile in profiles)
				rules.AddRange(profile.Rules);
			this.schemaHolder = schemaHolder;
		}

		public bool CheckRowCreation(string tableName)
		{
			foreach (SynchronizationProfileRule rule in TableRules(tableName))
			{
				// Only whole-table rules affect creation; a field rule with CanCreate false does
				// not block creating a row.
				if (rule.FieldName.Length == 0 && !rule.CanCreate)
					return false;
			}
			return true;
		}

		public bool CheckRowEditing(string tableName, string fieldName)
		{
			// Tested before any rule, so a field the table lacks is refused even when no rule
			// exists. This may query the database on first use of the table.
			if (!schemaHolder.HasField(tableName, fieldName))
				return false;
			foreach (SynchronizationProfileRule rule in TableRules(tableName))
			{
				// Example: rules (table, "", edit true) and (table, "PRICE", edit false) allow
				// editing NAME but refuse PRICE, and one whole-table rule with edit false refuses
				// every field.
				if (!rule.CanEdit && (rule.FieldName.Length == 0
					|| string.Compare(rule.FieldName, fieldName, StringComparison.OrdinalIgnoreCase) == 0))
					return false;
			}
			return true;
		}

		public bool CheckRowDeleting(string tableName)
		{
			foreach (SynchronizationProfileRule rule in TableRules(tableName))
			{
				if (rule.FieldName.Length == 0 && !rule.CanDelete)
					return false;
			}
			return true;
		}

		/// <summary>
		/// As an iterator, the null check runs when enumeration starts, which here is the foreach
		/// in each Check method.
		/// </summary>
		private IEnumerable<SynchronizationProfileRule> TableRules(string tableName)
		{
			if (tableName == null)
				throw new ArgumentNullException("tableName");
			foreach (SynchronizationProfileRule rule in rules)
			{
				if (string.Compare(rule.TableName, tableName, StringComparison.OrdinalIgnoreCase) == 0)
					yield return rule;
			}
		}
	}
}

using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Gates;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public static partial class ModificationManager
	{
		/// <summary>
		/// Типы счетов изменены (ACCOUNTTYPE): список перечитывается с тем же видом записей (удалённые
		/// или действующие, как первая запись списка; пустой — действующие). true, если список изменился.
		/// </summary>
		public static bool UpdateList(List<AccountType> accountTypes)
		{
			if (accountTypes == null || !IsTableModified("ACCOUNTTYPE"))
				return false;
			bool deleted = accountTypes.Count > 0 && accountTypes[0].IsDeleted;
			List<AccountType> actual = new AccountTypeGate().GetAccountTypeObjects(deleted);
			accountTypes.Clear();
			accountTypes.AddRange(actual);
			return true;
		}
	}
}

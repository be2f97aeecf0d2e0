/*
 * Turns a Permission flag set into yes/no rights, and the create, modify and delete rights hold
 * only when the View flag is also set.
 */
using QuaneRen.MP2003.Globals.UserPermission;

namespace QuaneRen.MP2003.SAManager.Domain.BaseFunctionality
{
	/// <summary>
	/// Права по флагам SAUSERPVG: просмотр, создание, изменение, удаление. Удалённые записи видит
	/// и восстанавливает тот, кто может удалять.
	/// </summary>
	public class Permissions : IPermissions
	{
		private readonly Permission permission;

		public Permissions(Permission permission)
		{
			this.permission = permission;
		}

		public Permission Value
		{
			get { return permission; }
		}

		private bool Has(Permission flag)
		{
			// True only when every bit of flag is set, so a flag made of two bits fails if either
			// bit is missing.
			return (permission & flag) == flag;
		}

		public bool MayView
		{
			get { return Has(Permission.View); }
		}

		public bool MayCreate
		{
			get { return MayView && Has(Permission.Create); }
		}

		public bool MayModify
		{
			get { return MayView && Has(Permission.Modify); }
		}

		public bool MayDelete
		{
			get { return MayView && Has(Permission.Delete); }
		}

		public bool MayBrowseDeleted
		{
			get { return MayDelete; }
		}

		public bool MayRestore
		{
			get { return MayDelete; }
		}
	}
}

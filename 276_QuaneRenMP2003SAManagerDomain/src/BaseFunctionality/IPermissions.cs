namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Права текущего пользователя на один объект (окно, справочник).
	/// </summary>
	public interface IPermissions
	{
		bool MayView { get; }
		bool MayCreate { get; }
		bool MayModify { get; }
		bool MayDelete { get; }
		bool MayBrowseDeleted { get; }
		bool MayRestore { get; }
	}
}

namespace QuaneRen.MP2003.CommonUnits.Permissions
{
	/// <summary>
	/// Проверка прав текущего пользователя.
	/// </summary>
	public interface IPermissionChecker
	{
		/// <summary>
		/// true, если право permission есть.
		/// </summary>
		bool Check(object permission);
	}
}

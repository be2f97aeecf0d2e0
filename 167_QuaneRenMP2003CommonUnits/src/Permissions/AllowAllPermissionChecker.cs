namespace QuaneRen.MP2003.CommonUnits.Permissions
{
	/// <summary>
	/// Разрешает все: для служб, работающих без пользователя.
	/// </summary>
	public class AllowAllPermissionChecker : IPermissionChecker
	{
		public bool Check(object permission)
		{
			return true;
		}
	}
}

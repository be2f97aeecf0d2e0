/*
 * Hands presenters the signed-in user's rights on one permission object, wrapping whatever
 * CurrentSAUser returns in a Permissions object.
 */
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain.Gates
{
	/// <summary>
	/// Права вошедшего пользователя для презентеров.
	/// </summary>
	public class CurrentUserGate
	{
		public IPermissions GetPermissions(PermissionObject permissionObject)
		{
			return new Permissions(CurrentSAUser.Instance.GetPermissions(permissionObject));
		}
	}
}

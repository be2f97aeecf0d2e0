/*
 * Exposes the logged-in user's rights on the settings object. A new Permissions wrapper is built
 * on every read, so each read reflects CurrentSAUser's rights at that moment.
 */
using QuaneRen.MP2003.Globals.UserPermission;
using QuaneRen.MP2003.SAManager.Domain.BaseFunctionality;

namespace QuaneRen.MP2003.SAManager.Domain
{
	public interface ISettingsFormDomain
	{
		/// <summary>Права вошедшего пользователя на настройки.</summary>
		IPermissions IPermissions { get; }
	}

	internal class SettingsFormDomain : ISettingsFormDomain
	{
		public IPermissions IPermissions
		{
			get { return new Permissions(CurrentSAUser.Instance.GetPermissions(PermissionObject.Settngs)); }
		}
	}
}

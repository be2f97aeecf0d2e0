namespace QuaneRen.MP2003.CashDesk.Globals
{
	public partial class CashProfile
	{
		/// <summary>
		/// Делает профиль profile текущим профилем процесса (GetUniqueInstance): его читают драйверы и модули.
		/// </summary>
		public static void SetProfile(CashProfile profile)
		{
			if (profile == null)
				throw new System.ArgumentNullException("profile");
			lock (sync)
			{
				uniqueInstance = profile;
			}
		}
	}
}

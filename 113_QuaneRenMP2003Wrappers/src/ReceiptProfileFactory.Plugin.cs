using QuaneRen.MP2003.CashDesk.Globals;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.Wrappers
{
	public partial class ReceiptProfileFactory
	{
		/// <summary>
		/// The profile of a plug-in that opens its devices itself (155): the sales area and the online profile's
		/// parameters read from dataBase, no devices. Cached like the other GetProfile; the hall is not kept by the
		/// profile, so loadHall changes nothing.
		/// </summary>
		public static CashProfile GetProfile(int cashProfileId, int sareaId, IMPDataBase dataBase, bool loadHall)
		{
			lock (Guard)
			{
				string cashKey = CreateCacheKey(cashProfileId, sareaId);
				if (LoadedProfiles.ContainsKey(cashKey))
					return (CashProfile)LoadedProfiles[cashKey];

				var profile = new CashProfile();
				profile.LoadSettings(dataBase, sareaId, 0, cashProfileId);
				LoadedProfiles[cashKey] = profile;
				return profile;
			}
		}
	}
}

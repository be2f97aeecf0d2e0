using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Профиль процессинговой кассы: онлайн-профиль (параметры, цвета, быстрые клавиши), локальные профили и
	/// текущий из них, параметры торговой области (валюта, клуб лояльности, типы счетов).
	/// </summary>
	[Serializable]
	public class PCashProfile
	{
		private static PCashProfile uniqueInstance;

		private readonly int profileId;
		private readonly string profileName;
		private readonly CashParameters parameters;
		private readonly CashColors colors;
		private readonly CashFastKeys fastKeys;
		private readonly List<LocalProfile> localProfiles;
		private readonly LocalProfile currentLocalProfile;

		private int? currencyId;
		private int? loyaltyClubId;
		private int? accumAccountTypeId;
		private int? bonusAccountTypeId;

		public PCashProfile(int profileId, string profileName, CashParameters parameters, CashColors colors,
			CashFastKeys fastKeys, ICollection<LocalProfile> localProfiles, int currentLocalProfileId)
		{
			this.profileId = profileId;
			this.profileName = profileName ?? string.Empty;
			this.parameters = parameters;
			this.colors = colors;
			this.fastKeys = fastKeys;
			this.localProfiles = new List<LocalProfile>(localProfiles ?? new LocalProfile[0]);
			currentLocalProfile = this.localProfiles.Find(delegate(LocalProfile p) { return p.ProfileId == currentLocalProfileId; });
			// без локальных профилей (профиль КМ веб-шлюза, 011) текущего локального профиля нет
			if (currentLocalProfile == null && this.localProfiles.Count > 0)
			{
				throw new ArgumentException(String.Format("Локальный профиль {0} не найден.", currentLocalProfileId), "currentLocalProfileId");
			}
		}

		/// <summary>
		/// Профиль, с которым работает касса.
		/// </summary>
		public static PCashProfile UniqueInstance
		{
			get { return uniqueInstance; }
		}

		public static void InitUniqueInstance(PCashProfile profile)
		{
			uniqueInstance = profile;
		}

		/// <summary>
		/// Профиль по умолчанию (без параметров, один локальный профиль 1 без устройств); становится текущим,
		/// если текущего нет.
		/// </summary>
		public static PCashProfile GetDefaultProfile()
		{
			LocalProfile local = new LocalProfile(1, new DevicesProfile(1, new Device[0]));
			local.IsActive = true;
			local.SareaId = 1;
			local.CashDeskId = 1;
			local.CashDeskName = "1";
			PCashProfile profile = new PCashProfile(1, string.Empty,
				new CashParameters(new Dictionary<CashPvg, int>(), new Dictionary<CashSPvg, string>(), new Dictionary<CashBPvg, byte[]>()),
				new CashColors(null), new CashFastKeys(null), new LocalProfile[] { local }, 1);
			if (uniqueInstance == null)
			{
				uniqueInstance = profile;
			}
			return profile;
		}

		/// <summary>
		/// Онлайн-профиль (CASHPROFILEID).
		/// </summary>
		public int ProfileId
		{
			get { return profileId; }
		}

		public string ProfileName
		{
			get { return profileName; }
		}

		public CashParameters Parameters
		{
			get { return parameters; }
		}

		public CashColors Colors
		{
			get { return colors; }
		}

		public CashFastKeys FastKeys
		{
			get { return fastKeys; }
		}

		public LocalProfile[] LocalProfiles
		{
			get { return localProfiles.ToArray(); }
		}

		public LocalProfile CurrentLocalProfile
		{
			get { return currentLocalProfile; }
		}

		public int SareaId
		{
			get { return currentLocalProfile.SareaId; }
		}

		/// <summary>
		/// Номер кассы (SYSTEMID).
		/// </summary>
		public int CashDeskId
		{
			get { return currentLocalProfile.CashDeskId; }
		}

		public int? CurrencyId
		{
			get { return currencyId; }
		}

		public int? LoyaltyClubId
		{
			get { return loyaltyClubId; }
		}

		/// <summary>
		/// Тип накопительного счёта клуба лояльности.
		/// </summary>
		public int? AccumAccountTypeId
		{
			get { return accumAccountTypeId; }
		}

		public int? BonusAccountTypeId
		{
			get { return bonusAccountTypeId; }
		}

		/// <summary>
		/// Параметры торговой области, найденные по области, фирме и клубу лояльности.
		/// </summary>
		public void SetExtParameters(int? currencyId, int? loyaltyClubId, int? accumAccountTypeId, int? bonusAccountTypeId)
		{
			this.currencyId = currencyId;
			this.loyaltyClubId = loyaltyClubId;
			this.accumAccountTypeId = accumAccountTypeId;
			this.bonusAccountTypeId = bonusAccountTypeId;
		}
	}
}

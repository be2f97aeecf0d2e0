using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile
{
	/// <summary>
	/// Онлайн-профиль кассы (CASHPROFILE) для выбора в локальном профиле.
	/// </summary>
	[Serializable]
	public class OnlineProfileInfo
	{
		private readonly int profileId;
		private readonly string profileName;

		public OnlineProfileInfo(int profileId, string profileName)
		{
			this.profileId = profileId;
			this.profileName = profileName ?? string.Empty;
		}

		public int ProfileId
		{
			get { return profileId; }
		}

		public string ProfileName
		{
			get { return profileName; }
		}

		public override string ToString()
		{
			return profileName;
		}
	}

	/// <summary>
	/// Локальный профиль кассы (LOCALPROFILE): касса, область, сервер данных, онлайн-профиль, устройства.
	/// </summary>
	[Serializable]
	public class LocalProfile
	{
		private static OnlineProfileInfo[] onlineProfilesInfo = new OnlineProfileInfo[0];

		private readonly int profileId;
		private readonly DevicesProfile devicesProfile;

		public LocalProfile(int profileId, DevicesProfile devicesProfile)
		{
			this.profileId = profileId;
			this.devicesProfile = devicesProfile ?? new DevicesProfile(profileId, new Device[0]);
			ProfileName = profileId.ToString();
			CashDeskName = string.Empty;
			DataServerPath = string.Empty;
		}

		/// <summary>
		/// Онлайн-профили базы (для выбора в настройках).
		/// </summary>
		public static OnlineProfileInfo[] OnlineProfilesInfo
		{
			get { return onlineProfilesInfo; }
			set { onlineProfilesInfo = value ?? new OnlineProfileInfo[0]; }
		}

		public int ProfileId
		{
			get { return profileId; }
		}

		public string ProfileName { get; set; }

		/// <summary>
		/// Текущий профиль кассы (ISCURRENT).
		/// </summary>
		public bool IsActive { get; set; }

		public int SareaId { get; set; }

		public int CashDeskId { get; set; }

		public int? CashDescExtId { get; set; }

		public string CashDeskName { get; set; }

		/// <summary>
		/// Адрес сервера данных (адрес:порт).
		/// </summary>
		public string DataServerPath { get; set; }

		/// <summary>
		/// Онлайн-профиль (CASHPROFILEID); null — профиль по торговой области.
		/// </summary>
		public int? OnlineProfileId { get; set; }

		public string GUIName { get; set; }

		/// <summary>
		/// Выключать компьютер при выходе.
		/// </summary>
		public bool ShotDownComp { get; set; }

		/// <summary>
		/// Касса запускается вместо оболочки (explorer).
		/// </summary>
		public bool AsExplorer { get; set; }

		public bool TrainingMode { get; set; }

		public DevicesProfile DevicesProfile
		{
			get { return devicesProfile; }
		}

		/// <summary>
		/// Копия профиля для правки (устройства копируются).
		/// </summary>
		public LocalProfile Clone()
		{
			LocalProfile copy = new LocalProfile(profileId, devicesProfile.Clone(profileId));
			copy.ProfileName = ProfileName;
			copy.IsActive = IsActive;
			copy.SareaId = SareaId;
			copy.CashDeskId = CashDeskId;
			copy.CashDescExtId = CashDescExtId;
			copy.CashDeskName = CashDeskName;
			copy.DataServerPath = DataServerPath;
			copy.OnlineProfileId = OnlineProfileId;
			copy.GUIName = GUIName;
			copy.ShotDownComp = ShotDownComp;
			copy.AsExplorer = AsExplorer;
			copy.TrainingMode = TrainingMode;
			return copy;
		}

		public override string ToString()
		{
			return ProfileName;
		}
	}
}

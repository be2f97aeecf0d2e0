using System.Collections.Generic;
using QuaneRen.Devices;
using QuaneRen.Globals;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.Gateways
{
	/// <summary>
	/// Локальные профили кассы (LOCALPROFILE, LOCALDEVICE, LOCALDEVICEPARAM, LOCALSUBSYSTEM).
	/// </summary>
	public interface ILocalProfileGateway
	{
		LocalProfile[] LoadProfiles();

		/// <summary>
		/// Сохраняет профиль с его устройствами (заменяя прежние); текущий профиль остаётся единственным текущим.
		/// </summary>
		void SaveProfile(LocalProfile profile);
	}

	/// <summary>
	/// Профиль процессинговой кассы из онлайн-профиля (CASHPROFILE, CASHPROFILEPVG, CASHPROFILESPVG).
	/// </summary>
	public interface IPCashProfileGateway
	{
		PCashProfile Load(int onlineProfileId, ICollection<LocalProfile> localProfiles, int currentLocalProfileId);

		/// <summary>
		/// Профиль по онлайн-профилю торговой области sareaId.
		/// </summary>
		PCashProfile LoadBySarea(int sareaId, ICollection<LocalProfile> localProfiles, int currentLocalProfileId);

		OnlineProfileInfo[] LoadOnlineProfilesInfo();
	}

	/// <summary>
	/// Новые устройства локального профиля.
	/// </summary>
	public interface IDevicesProfileGateway
	{
		Device CreateNewDevice(DeviceInfo deviceInfo);

		/// <summary>
		/// Новое устройство того же вида и драйвера, что device, с параметрами parameters.
		/// </summary>
		Device CreateNewDevice(Device device, Parameter[] parameters);
	}
}

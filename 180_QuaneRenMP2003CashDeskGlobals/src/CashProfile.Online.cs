using System.Collections.Generic;
using System.Data;
using QuaneRen.MP2003.CashDesk.Globals.Exceptions;
using QuaneRen.MP2003.DataProviders;
using L = QuaneRen.MP2003.CashDesk.Globals.LocalDbConst;

namespace QuaneRen.MP2003.CashDesk.Globals
{
	/// <summary>
	/// Профиль кассы без локального профиля в БД: касса, которую обслуживает сервер (киоск сервера
	/// мобильных устройств, веб-шлюз), задана номерами, её параметры - онлайн-профиль.
	/// </summary>
	public partial class CashProfile
	{
		/// <summary>
		/// Профиль кассы cashDeskId торговой точки sareaId (устройств нет) с параметрами онлайн-профиля
		/// cashProfileId. Онлайн-профиля нет - MPProfileException (LocalProfly).
		/// </summary>
		public void LoadSettings(IMPDataBase db, int sareaId, int cashDeskId, int cashProfileId)
		{
			localDB = db;
			LocalProfile local = new LocalProfile();
			local.profileId = 1;
			local.profileName = cashDeskId.ToString();
			local.sareaId = sareaId;
			local.cashDeskId = cashDeskId;
			local.cashDeskExtId = cashDeskId;
			local.cashDeskName = cashDeskId.ToString();
			local.onlineProfileId = cashProfileId;
			profiles = new List<LocalProfile>();
			profiles.Add(local);
			profileId = local.profileId;
			isLocalProfileInit = true;

			onlineProfiles = new List<OnlineProfile>();
			DataTable onlineTable = db.GetDir(new PrepQuery(
				"SELECT " + L.CashProfile.CashProfileId + ", " + L.CashProfile.CashProfileName + " FROM " + L.CashProfile.TableName
				+ " WHERE " + L.CashProfile.DelFlag + " = 0 ORDER BY " + L.CashProfile.CashProfileId, new QueryParamCollection()), false);
			foreach (DataRow row in onlineTable.Rows)
			{
				onlineProfiles.Add(new OnlineProfile(ToInt(row[L.CashProfile.CashProfileId]), ToStr(row[L.CashProfile.CashProfileName])));
			}
			if (!onlineProfiles.Exists(delegate(OnlineProfile o) { return o.ProfileId == cashProfileId; }))
			{
				throw new MPProfileException(MPProfileException.ProfileExceptionType.LocalProfly,
					string.Format(CashDeskStings.GetString(CashDeskStings.OnlineProfileNotFound), cashProfileId));
			}
			LoadOnlineParameters(db, cashProfileId);
			isOnlineProfileLoad = true;
		}
	}
}

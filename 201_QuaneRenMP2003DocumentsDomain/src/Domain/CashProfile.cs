using System;
using System.Collections.Generic;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.Documents.Gateways;
using QuaneRen.MP2003.Documents.Services;

namespace QuaneRen.MP2003.Documents.Domain
{
	/// <summary>
	/// Профиль кассы (запись CASHPROFILE) с его параметрами: числовыми (CASHPROFILEPVG, CashPvg)
	/// и строковыми (CASHPROFILESPVG, CashSPvg).
	/// </summary>
	[Serializable]
	public class CashProfile
	{
		private readonly int cashProfileID;
		private readonly string cashProfileName;
		private readonly CashProfilePvg cashProfilePvg = new CashProfilePvg();
		private readonly CashProfileSPvg cashProfileSPvg = new CashProfileSPvg();

		private CashProfile(ProfileDataSet.CASHPROFILERow row)
		{
			cashProfileID = row.CASHPROFILEID;
			cashProfileName = RowValue.Str(row, QuaneRen.MP2003.Globals.SyncConst.CashProfile.CashProfileName);
		}

		public int CashProfileID
		{
			get { return cashProfileID; }
		}

		public string CashProfileName
		{
			get { return cashProfileName; }
		}

		/// <summary>Числовые параметры профиля.</summary>
		public CashProfilePvg CashProfilePvg
		{
			get { return cashProfilePvg; }
		}

		/// <summary>Строковые параметры профиля.</summary>
		public CashProfileSPvg CashProfileSPvg
		{
			get { return cashProfileSPvg; }
		}

		/// <summary>
		/// Действующий профиль кассы по номеру с его параметрами; нет такого - null.
		/// </summary>
		public static CashProfile Load(int cashProfileID, Session session)
		{
			ProfileDataSet.CASHPROFILEDataTable table = new ProfileDataSet.CASHPROFILEDataTable();
			new CashProfileGateway(session.DataProvider).Load(cashProfileID, table);
			if (table.Count == 0)
				return null;

			CashProfile profile = new CashProfile(table[0]);
			CashProfilePvgGateway gateway = new CashProfilePvgGateway(session.DataProvider);

			ProfileDataSet.CASHPROFILEPVGDataTable pvg = new ProfileDataSet.CASHPROFILEPVGDataTable();
			gateway.Load(cashProfileID, pvg);
			foreach (ProfileDataSet.CASHPROFILEPVGRow row in pvg)
				profile.cashProfilePvg.Set(row.CASHPROFILEPVGKEY, row.CASHPROFILEPVGVALUE);

			ProfileDataSet.CASHPROFILESPVGDataTable spvg = new ProfileDataSet.CASHPROFILESPVGDataTable();
			gateway.Load(cashProfileID, spvg);
			foreach (ProfileDataSet.CASHPROFILESPVGRow row in spvg)
				profile.cashProfileSPvg.Set(row.CASHPROFILESPVGKEY,
					row.IsCASHPROFILESPVGVALUENull() ? "" : row.CASHPROFILESPVGVALUE);
			return profile;
		}

		public override string ToString()
		{
			return cashProfileName;
		}
	}

	/// <summary>
	/// Числовые параметры профиля кассы по ключу CashPvg (1 - да).
	/// </summary>
	[Serializable]
	public class CashProfilePvg
	{
		private readonly Dictionary<int, int> values = new Dictionary<int, int>();

		internal void Set(int key, int value)
		{
			values[key] = value;
		}

		/// <summary>Флаг: параметр задан и не равен нулю.</summary>
		public bool GetBoolParameter(CashPvg key)
		{
			return GetIntParameter(key) != 0;
		}

		/// <summary>Числовой параметр; не задан - 0.</summary>
		public int GetIntParameter(CashPvg key)
		{
			int value;
			return values.TryGetValue((int)key, out value) ? value : 0;
		}
	}

	/// <summary>
	/// Строковые параметры профиля кассы по ключу CashSPvg.
	/// </summary>
	[Serializable]
	public class CashProfileSPvg
	{
		private readonly Dictionary<int, string> values = new Dictionary<int, string>();

		internal void Set(int key, string value)
		{
			values[key] = value;
		}

		/// <summary>Строковый параметр; не задан - пустая строка.</summary>
		public string GetStrParameter(CashSPvg key)
		{
			string value;
			return values.TryGetValue((int)key, out value) && value != null ? value : string.Empty;
		}
	}
}

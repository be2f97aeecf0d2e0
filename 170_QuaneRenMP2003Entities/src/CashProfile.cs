/*
 * Serializable cash register profile with a fixed ID and name; the syslog profile ID is optional
 * and stays null unless set.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Профиль кассы.
	/// </summary>
	[Serializable]
	public class CashProfile
	{
		public CashProfile(int cashProfileID, string cashProfileName)
		{
			CashProfileID = cashProfileID;
			CashProfileName = cashProfileName;
		}

		public int CashProfileID { get; private set; }

		public string CashProfileName { get; private set; }

		public int? SyslogProfileID { get; set; }
	}
}

/*
 * Carries cash-register profile data between storage and screens. It covers the profile row with
 * its optional logging profile, the logging profile with its per-event switches, the logging mode,
 * and the screen colours a profile can set. The RecordWasFound flags tell a loaded row apart from
 * an empty default object.
 */
using System;
using System.Collections.Generic;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>Кассовый профиль (CASHPROFILE) и его профиль журналирования (SYSLOGPROFILEID).</summary>
	public class CashProfileInfo
	{
		/// <summary>
		/// -1 with the null flag set means the profile has no logging profile; the setter is the
		/// only place that changes both together.
		/// </summary>
		private int sysLogProfileId = -1;
		private bool sysLogProfileIdIsNull = true;

		public CashProfileInfo()
		{
			CashProfileName = string.Empty;
		}

		public bool RecordWasFound { get; set; }
		public int CashProfileId { get; set; }
		public string CashProfileName { get; set; }
		public bool Delflag { get; set; }

		public int SysLogProfileId
		{
			get { return sysLogProfileId; }
			set
			{
				sysLogProfileId = value;
				// Any negative value marks the link as absent: setting 5 clears the flag, and
				// setting -1 sets it again.
				sysLogProfileIdIsNull = value < 0;
			}
		}

		public bool IsSysLogProfileIdNull
		{
			get { return sysLogProfileIdIsNull; }
		}
	}
}

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>Что пишет в журнал касса профиля (SYSLOGPROFILE.SYSLOGPROFILETYPE).</summary>
	public enum SysLogProfileType
	{
		Everything = 0,
		/// <summary>
		/// Each pair of names shares one value, so a switch can list only one name of a pair, and a
		/// stored number maps back to either name.
		/// </summary>
		LogEverything = Everything,
		Nothing = 1,
		LogNothing = Nothing,
		Something = 2,
		LogSomething = Something
	}

	/// <summary>Событие кассы (CashDeskEvents) в профиле журналирования: пишется ли оно в журнал.</summary>
	[Serializable]
	public class SysLogEventInfo
	{
		public int EventCode { get; set; }
		public string EventName { get; set; }
		public bool IsLogged { get; set; }
	}

	/// <summary>Профиль журналирования (SYSLOGPROFILE) и его события (SYSLOGPROFILEEVENT).</summary>
	public class SysLogProfileInfo
	{
		public SysLogProfileInfo()
		{
			SysLogProfileName = string.Empty;
			// The event list starts empty rather than null, so callers can add to it or iterate it
			// at once.
			SysLogEvents = new List<SysLogEventInfo>();
		}

		public bool RecordWasFound { get; set; }
		public int SysLogProfileId { get; set; }
		public string SysLogProfileName { get; set; }
		public SysLogProfileType SysLogProfileType { get; set; }
		public List<SysLogEventInfo> SysLogEvents { get; set; }
	}

	/// <summary>Цвета элементов экрана кассы, которые задаёт профиль (CASHPROFILECOLOR): фон и текст парами.</summary>
	public enum UserColors
	{
		/// <summary>
		/// The numbers are what gets stored for each element, so entries must keep their values. Up
		/// to 17, each even number is a background and the next odd number is its text; 18 to 21
		/// have only a background, and 22 and 23 form a pair again.
		/// </summary>
		BACKGROUND_COLOR = 0,
		TEXT_COLOR = 1,
		HEADER_BACKGROUND_COLOR = 2,
		HEADER_TEXT_COLOR = 3,
		DATEGROUP_BACKGROUND_COLOR = 4,
		DATEGROUP_TEXT_COLOR = 5,
		SELLING_BACKGROUND_COLOR = 6,
		SELLING_TEXT_COLOR = 7,
		CURSOR_COLOR = 8,
		CURSOR_TEXT_COLOR = 9,
		NEW_TRANSACTION_BACKGROUND_COLOR = 10,
		NEW_TRANSACTION_TEXT_COLOR = 11,
		PAY_BACKGROUND_COLOR = 12,
		PAY_TEXT_COLOR = 13,
		CANCELLATION_BACKGROUND_COLOR = 14,
		CANCELLATION_TEXT_COLOR = 15,
		FU_BACKGROUND_COLOR = 16,
		FU_TEXT_COLOR = 17,
		COMMA_REFRESH_BACKGROUND_COLOR = 18,
		RECIPIENT_BACKGROUND_COLOR = 19,
		SENDER_BACKGROUND_COLOR = 20,
		TO_CASHIER_BACKGROUND_COLOR = 21,
		REFUSE_BACKGROUND_COLOR = 22,
		REFUSE_TEXT_COLOR = 23
	}
}

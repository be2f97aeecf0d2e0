using System;

namespace QuaneRen.MP2003.Globals
{
	/// <summary>
	/// Коды событий журнала, сгруппированные по серверам и службам комплекса
	/// (вложенные перечисления, каждое в своём диапазоне значений),
	/// и общие коды ошибки, предупреждения и сообщения для роли системы.
	/// </summary>
	public static partial class LogEventCodes
	{
		/// <summary>Начало диапазона общих кодов ролей</summary>
		private const int CommonBase = 900000;
		/// <summary>Шаг диапазона одной роли</summary>
		private const int CommonRoleStep = 10;

		private const int ErrOffset = 1;
		private const int WrnOffset = 2;
		private const int MsgOffset = 3;

		/// <summary>
		/// Общий код ошибки для роли системы
		/// </summary>
		public static int ErrCommon(RoleType roleType)
		{
			return CommonCode(roleType, ErrOffset);
		}

		/// <summary>
		/// Общий код предупреждения для роли системы
		/// </summary>
		public static int WrnCommon(RoleType roleType)
		{
			return CommonCode(roleType, WrnOffset);
		}

		/// <summary>
		/// Общий код сообщения для роли системы
		/// </summary>
		public static int MsgCommon(RoleType roleType)
		{
			return CommonCode(roleType, MsgOffset);
		}

		private static int CommonCode(RoleType roleType, int offset)
		{
			// Роли менеджера весов пишут в диапазоны, которые читают вкладки журналов 120 MainForm:
			// обмен с весами 300-699, закачка 700-1299, менеджер 4500-5099.
			switch (roleType)
			{
				case RoleType.ScaleManager:
				case RoleType.ScaleSyncManager:
				case RoleType.ScaleSyncer:
				case RoleType.SyncScales:
					return 300 + ((int)roleType - (int)RoleType.ScaleManager) * CommonRoleStep + offset;
				case RoleType.PumpManager:
				case RoleType.PSDataPump:
					return 700 + ((int)roleType - (int)RoleType.PumpManager) * CommonRoleStep + offset;
				case RoleType.ScaleMgr:
					return 4600 + offset;
			}
			return CommonBase + (int)roleType * CommonRoleStep + offset;
		}
	}
}

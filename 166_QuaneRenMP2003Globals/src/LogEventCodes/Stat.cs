using System;

namespace QuaneRen.MP2003.Globals
{
	public static partial class LogEventCodes
	{
		/// <summary>
		/// Код события статистики обмена (активность клиентов, передача справочников).
		/// Коды сгруппированы по службам во вложенных классах; приводится к int явно.
		/// </summary>
		[Serializable]
		public sealed class Stat
		{
			private readonly int code;

			private Stat(int code)
			{
				this.code = code;
			}

			public static explicit operator int(Stat stat)
			{
				if (stat == null)
					throw new ArgumentNullException("stat");
				return stat.code;
			}

			public override string ToString()
			{
				return code.ToString();
			}

			public override bool Equals(object obj)
			{
				Stat other = obj as Stat;
				return other != null && other.code == code;
			}

			public override int GetHashCode()
			{
				return code;
			}

			/// <summary>
			/// Статистика службы синхронизации. Диапазон 190001-190999.
			/// </summary>
			public static class DataSync
			{
				public static readonly Stat ClientPing = new Stat(190001);
				public static readonly Stat ClientRegister = new Stat(190002);
				public static readonly Stat ClientSessionStart = new Stat(190003);
				public static readonly Stat DirError = new Stat(190004);
				public static readonly Stat DirFinish = new Stat(190005);
				public static readonly Stat DirOpen = new Stat(190006);
				public static readonly Stat DirTransfer = new Stat(190007);
			}
		}
	}
}

using QuaneRen.MP2003.DBManager.Updater;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Что за база на сервере: её система (MPDBINFO APPL) и версия (MPDBINFO VER).
	/// </summary>
	public class DataBaseInfo
	{
		private readonly SystemType systemType;
		private readonly BaseVersion baseVersion;

		public DataBaseInfo(SystemType systemType, BaseVersion baseVersion)
		{
			this.systemType = systemType;
			this.baseVersion = baseVersion;
		}

		public SystemType SystemType
		{
			get { return systemType; }
		}

		/// <summary>0.0, когда версии в базе нет.</summary>
		public BaseVersion BaseVersion
		{
			get { return baseVersion; }
		}
	}
}

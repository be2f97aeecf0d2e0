using System;

namespace QuaneRen.MP2003.MobileDataServer.Service.Common
{
	/// <summary>
	/// Settings every operation of a session may ask for, kept in the operations' settings under
	/// the full name of this class.
	/// </summary>
	[Serializable]
	public class ServiceSettingsCommon
	{
		private readonly int systemID;

		public ServiceSettingsCommon(int systemId)
		{
			this.systemID = systemId;
		}

		/// <summary>The system (server) ID of this server</summary>
		public int SystemID
		{
			get { return this.systemID; }
		}
	}
}

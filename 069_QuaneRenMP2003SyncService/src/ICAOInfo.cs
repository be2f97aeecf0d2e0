using System;

namespace QuaneRen.MP2003.SyncService
{
	/// <summary>
	/// A client-activated object that knows the address its clients reach it by
	/// (host:port); the tracking handler puts it into the object's URI.
	/// </summary>
	public interface ICAOInfo
	{
		string ServerLocation { get; }
	}
}

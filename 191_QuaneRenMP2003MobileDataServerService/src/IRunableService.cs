using System;
using QuaneRen.Globals.Threads;

namespace QuaneRen.MP2003.MobileDataServer.Service
{
	/// <summary>
	/// The part of a module that runs while the server runs.
	/// </summary>
	public interface IRunableService
	{
		void Start();

		void Stop();

		bool IsRunning { get; }

		/// <summary>Raised when the service ends by itself (with its error, if any)</summary>
		event EventHandler<SafeThread.EndEventArgs> EndService;
	}
}

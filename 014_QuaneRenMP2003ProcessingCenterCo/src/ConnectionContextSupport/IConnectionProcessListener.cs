using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.ConnectionContextSupport
{
	/// <summary>
	/// Defines methods for handling connection context work
	/// </summary>
	public interface IConnectionProcessListener
	{
		/// <summary>
		/// Handles connection context launching
		/// </summary>
		/// <param name="connectionInformation"></param>
		void ConnectionLaunched(ConnectionInformation connectionInformation);
		/// <summary>
		/// Handles connection context finish work
		/// </summary>
		/// <param name="result">If true succesful else connection error</param>
		/// <param name="connectionContext">Context working with plugin on the client</param>
		/// <param name="isUserAbort">Is used os connection abort</param>
		void ConnectionFinished(
			bool result,
			ConnectionContext connectionContext,
			bool isUserAbort);

		/// <summary>
		/// The return value decides whether the connection continues when the service reports a
		/// system type other than the expected one.
		/// </summary>
		bool NeedToProceedDifferentReceivedSystemType(
			SystemType expectedSystemType,
			SystemType receivedSystemType);

		/// <summary>
		/// Called when no plugin can be obtained for the expected system type.
		/// </summary>
		void UnableToGetPluginInstance(SystemType expectedPluginSystemType);

		/// <summary>
		/// Receives exceptions that were not handled elsewhere during the connection process.
		/// </summary>
		void ProceedUnexpectedException(Exception exception);

		void HideView();
	}
}

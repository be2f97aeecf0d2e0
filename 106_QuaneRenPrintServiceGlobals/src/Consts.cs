/*
 * Holds fixed shared names and default numbers; the defaults sit in a nested class, so callers
 * read them as Consts.DefaultParameters.
 */
using System.Data.SqlClient;

namespace QuaneRen.PrintService.Globals
{
	public class Consts
	{
		public static readonly string ServiceName = "PrintServer";
		
		public static readonly string IpcChannelPortName = "QuaneRen.PrintServiceObject";
		
		public static readonly string QueueFilesDirectoryName = "PrinterQueues";

		public class DefaultParameters
		{
			public static readonly int RemoteObjectChannelPort = 2009;
			public static readonly int TaskExpirationPeriod = 60;
		}
	}
}

using System;

namespace QuaneRen.MP2003.MobileDataServer.Service.Documents
{
	/// <summary>
	/// Import of document requests (the plug-in's import/export action). What it imports is not known from the
	/// first commit: until it is, the action says so instead of pretending to have imported anything.
	/// </summary>
	internal static class DocumentRequest
	{
		public static void ImportDocRequests()
		{
			throw new NotSupportedException("DocumentRequest.ImportDocRequests");
		}
	}
}

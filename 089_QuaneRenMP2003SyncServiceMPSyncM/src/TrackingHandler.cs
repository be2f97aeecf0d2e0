using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;

namespace QuaneRen.MP2003.SyncService.MPSyncManager
{
	/// <summary>
	/// Tracking handler class to change URI of right MPSyncManager while in alarms change.
	/// </summary>
	internal class TrackingHandler:System.Runtime.Remoting.Services.ITrackingHandler
	{

		#region ITrackingHandler Members

		public void MarshaledObject(object obj, ObjRef or)
		{
			try
			{
				//get IP ICAO
				ICAOInfo info = obj as ICAOInfo;
				// Only ICAOInfo objects with a non-empty ServerLocation are rewritten. All other
				// objects are marshaled unchanged.
				if (info==null || info.ServerLocation.Length==0 || or.ChannelInfo==null)
					return;	//cannot do anything
				//search http channel, and change uri
				for (int i=or.ChannelInfo.ChannelData.GetLowerBound(0);
						 i<=or.ChannelInfo.ChannelData.GetUpperBound(0);
						 i++)
					if (or.ChannelInfo.ChannelData[i] is ChannelDataStore)
					{
						foreach (string currentUri in ((ChannelDataStore)or.ChannelInfo.ChannelData[i]).ChannelUris)
						{
							// If the URI has no "//", IndexOf gives -1 and pos becomes 1, so only
							// the first character is kept.
							int pos=currentUri.IndexOf("//") + 2;
							string strNewUri=currentUri.Substring(0, pos);
							strNewUri +=info.ServerLocation;
							//assign new IP
							ChannelDataStore newCDS=new ChannelDataStore(
								new string[]{strNewUri});
							// The whole store is replaced with one URI, so if there are several
							// URIs, the last one rewritten is the one kept.
							or.ChannelInfo.ChannelData[i]=newCDS;
							//message
							string strMsg = string.Format(
								CultureString.URIChanged,
								currentUri,
								strNewUri);
							QuaneRen.Globals.Log.Write(strMsg, QuaneRen.Globals.Log.MessageType.msgInformation);
						}
					}
			}
			catch(Exception exc)
			{
				QuaneRen.Globals.Log.Write(exc);
				// The exception is rethrown after logging, so marshaling fails.
				throw;
			}
		}

		public void DisconnectedObject(object obj)
		{
		}

		public void UnmarshaledObject(object obj, ObjRef or)
		{
		}

		#endregion
	}
}

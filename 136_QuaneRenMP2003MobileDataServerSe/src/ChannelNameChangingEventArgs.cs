/*
 * Carries a device channel and its proposed new name to handlers of a name change, and lets a
 * handler ask to cancel it through Cancel.
 */
using System;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	internal class ChannelNameChangingEventArgs : EventArgs
	{
		private string						channelName;
		private TRChannel					deviceChannel;
		private	bool						cancel;

		/// <summary>
		/// Stores both arguments as given, without null or empty checks.
		/// </summary>
		public ChannelNameChangingEventArgs(TRChannel deviceChannel, string channelName)
		{
			this.deviceChannel	= deviceChannel;
			this.channelName	= channelName;
		}

		public string ChannelName
		{
			get
			{
				return channelName;
			}
		}
		public TRChannel DeviceChannel
		{
			get
			{
				return deviceChannel;
			}
		}
		/// <summary>
		/// Starts false and is settable by any handler.
		/// </summary>
		public bool Cancel
		{
			get
			{
				return cancel;
			}
			set
			{
				cancel = value;
			}
		}
	}
}

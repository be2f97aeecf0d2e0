/*
 * Immutable record of display lines to show on a virtual device at a given UTC time. Only the
 * device is checked; messages may be null, and the array is kept by reference, so later changes
 * the caller makes to it show through Messages.
 */
using System;

namespace QuaneRen.MP2003.TSServer.Service
{
	/// <summary>
	/// Сообщение, которое нужно вывести на табло в назначенное время.
	/// </summary>
	internal class OutputActionItem
	{
		public OutputActionItem(VirtualDevice virtualDevice, DateTime utcActionTime, string[] messages)
		{
			if (virtualDevice == null)
				throw new ArgumentNullException("virtualDevice");

			this.virtualDevice = virtualDevice;
			this.utcActionTime = utcActionTime;
			this.messages = messages;
		}

		public VirtualDevice VirtualDevice
		{
			get { return virtualDevice; }
		}

		public DateTime UtcActionTime
		{
			get { return utcActionTime; }
		}

		public string[] Messages
		{
			get { return messages; }
		}

		private readonly VirtualDevice virtualDevice;
		private readonly DateTime utcActionTime;
		private readonly string[] messages;
	}
}

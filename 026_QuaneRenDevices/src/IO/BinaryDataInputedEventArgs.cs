/*
 * Carries the bytes that arrived at a port to IPortMessageNotify.BinaryDataInputed handlers; Data
 * returns the same array passed in.
 */
using System;

namespace QuaneRen.Devices.IO
{
	/// <summary>
	/// Данные, пришедшие в порт.
	/// </summary>
	public class BinaryDataInputedEventArgs : EventArgs
	{
		private readonly byte[] data;

		public BinaryDataInputedEventArgs(byte[] data)
		{
			this.data = data;
		}

		public byte[] Data
		{
			get { return data; }
		}
	}
}

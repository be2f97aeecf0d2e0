/*
 * Event argument classes for kiosk events: scan, sum, basket clear, error, connect, disconnect and
 * server shutdown. All but the shutdown arguments carry the station id given at construction and
 * expose it read-only. KioskScannedEventArgs and KioskSumEventArgs each also have one settable
 * string, HostResponse or SumInfo, that starts empty. As the only writable members, these let a
 * handler pass text back to the code that raised the event.
 */
using System;

namespace QuaneRen.Devices.Kiosks
{
	public class KioskScannedEventArgs : EventArgs
	{
		private string stationID;
		private string barcode;
		private int? numColumns;
		private int? numLines;
		/// <summary>
		/// Starts empty rather than null, so the raiser can read it even when no handler sets it.
		/// </summary>
		private string hostResponse = "";

		public KioskScannedEventArgs (string stationID, string barcode, int? numColumns, int? numLines)
		{
			this.stationID = stationID;
			this.barcode = barcode;
			this.numColumns = numColumns;
			this.numLines = numLines;
		}

		public string StationID{
			get{ return stationID; }
		}
		public string Barcode{
			get{ return barcode; }
		}
		public int? NumColumns{
			get{ return numColumns; }
		}
		public int? NumLines{
			get{ return numLines; }
		}
		public string HostResponse{
			get { return hostResponse; }
			set { hostResponse = value; }
		}
	}

	public class KioskSumEventArgs : EventArgs
	{
		private string stationID;
		/// <summary>
		/// Empty unless the two-argument constructor or the setter supplies a value.
		/// </summary>
		private string sumInfo = "";

		public KioskSumEventArgs (string stationID)
		{
			this.stationID = stationID;
		}
		/// <summary>
		/// Chains to the one-argument constructor for the station id, then replaces the empty
		/// default.
		/// </summary>
		public KioskSumEventArgs (string stationID, string sumInfo):this(stationID)
		{
			this.sumInfo = sumInfo;
		}

		public string StationID {
			get { return stationID; }
		}
		public string SumInfo{
			get{ return sumInfo; }
			set{ sumInfo = value; }
		}
	}
	public class KioskClearBasketEventArgs : EventArgs
	{
		private string stationID;
		public KioskClearBasketEventArgs (string stationID)
		{
			this.stationID = stationID;
		}
		public string StationID {
			get { return stationID; }
		}
	}

	public class KioskServerShutdownEventArgs : EventArgs
	{
		/// <summary>
		/// The only arguments here with no station id; they carry just the error flag and the
		/// exception.
		/// </summary>
		private bool isError;
		private Exception ex;

		public KioskServerShutdownEventArgs (bool isError, Exception ex)
		{
			this.isError = isError;
			this.ex = ex;
		}
		public bool IsError {
			get { return isError; }
		}
		public Exception Exception{
			get{ return ex; }
		}
	}

	public class KioskErrorEventArgs : EventArgs
	{
		private string stationID;
		private Exception ex;

		public KioskErrorEventArgs (string stationID, Exception ex)
		{
			this.stationID = stationID;
			this.ex = ex;
		}
		public string StationID {
			get { return stationID; }
		}
		public Exception Exception {
			get { return ex; }
		}
	}
	
	public class KioskConnectedEventArgs: EventArgs
	{
		private string stationID;
		public KioskConnectedEventArgs (string stationID)
		{
			this.stationID = stationID;
		}
		public string StationID {
			get { return stationID; }
		}
	}
	
	public class KioskDisconnectedEventArgs: EventArgs
	{
		private string stationID;
		public KioskDisconnectedEventArgs (string stationID)
		{
			this.stationID = stationID;
		}
		public string StationID {
			get { return stationID; }
		}
	}
}

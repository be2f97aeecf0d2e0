using System;

namespace QuaneRen.MP2003.MobileDataServer.Service
{
	/// <summary>
	/// A range of event codes of a module (LowBound to HiBound) and its bands of messages,
	/// errors and warnings.
	/// </summary>
	[Serializable]
	public struct ErrorBounds
	{
		private int lowBound;
		private int hiBound;
		private int messageMin;
		private int messageMax;
		private int errorMin;
		private int errorMax;
		private int warningMin;
		private int warningMax;

		public int LowBound { get { return lowBound; } set { lowBound = value; } }
		public int HiBound { get { return hiBound; } set { hiBound = value; } }
		public int MessageMin { get { return messageMin; } set { messageMin = value; } }
		public int MessageMax { get { return messageMax; } set { messageMax = value; } }
		public int ErrorMin { get { return errorMin; } set { errorMin = value; } }
		public int ErrorMax { get { return errorMax; } set { errorMax = value; } }
		public int WarningMin { get { return warningMin; } set { warningMin = value; } }
		public int WarningMax { get { return warningMax; } set { warningMax = value; } }
	}
}

/*
 * Event argument classes that carry a cleaner's error or info text, a progress step, an initial
 * step with a maximum position, and a show flag for the progress display. Each stores its
 * constructor value and exposes it read-only.
 */
using System;

namespace QuaneRen.MP2003.DBManager.Cleaner
{

	public class CleanerErrorEventArgs : EventArgs
	{
		private string errorMsg = "";

		public CleanerErrorEventArgs (string errorMsg)
		{
			this.errorMsg = errorMsg;
		}

		public string ErrorMsg {get {return errorMsg;}}
	}

	public class CleanerInfoEventArgs : EventArgs
	{
		private string infoMsg = "";

		public CleanerInfoEventArgs (string infoMsg)
		{
			this.infoMsg = infoMsg;
		}

		public string InfoMsg {get {return infoMsg;}}
	}

	public class StepProgressEventArgs : EventArgs
	{
		private int step;

		public StepProgressEventArgs (int step)
		{
			this.step = step;
		}

		public int Step {get {return step;}}
	}

	/// <summary>
	/// CleanerBase raises this event with step and maxPos. AvansRecCleaner passes 1 and 1 for its
	/// single delete.
	/// </summary>
	public class InitProgressEventArgs : EventArgs
	{
		private int step;
		private int maxPos;

		public InitProgressEventArgs (int step, int maxPos)
		{
			this.step = step;
			this.maxPos = maxPos;
		}

		public int Step {get {return step;}}
		public int MaxPos {get {return maxPos;}}
	}

	public class ShowProgressEventArgs : EventArgs
	{
		private bool show;

		public ShowProgressEventArgs (bool show)
		{
			this.show = show;
		}

		public bool Show {get {return show;}}
	}
}

/*
 * Base for actions run against a database. ProcessAction times the subclass's ProcessSyncAction
 * and stores the elapsed time, even when that step throws.
 */
using System;
using QuaneRen.MP2003.DataProviders;

namespace QuaneRen.MP2003.ProcessingCenter.Service
{
	#region Internal types
	internal abstract class SyncAction 
	{
		private TimeSpan? processingTime = null;

		public SyncAction()
		{
		}

		public void ProcessAction(IMPDataBase dataBase)
		{
			DateTime processingStartTime = DateTime.Now;
			try
			{
				ProcessSyncAction(dataBase);
			}
			finally
			{
				processingTime = DateTime.Now - processingStartTime;
			}
		}
		
		/// <summary>
		/// Null until ProcessAction has been called once.
		/// </summary>
		public TimeSpan? ProcessingTime
		{
			get{ return processingTime; }
		}

		protected abstract void ProcessSyncAction(IMPDataBase dataBase);
	}
	#endregion
}

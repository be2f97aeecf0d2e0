/*
 * Holds one process-wide manager that owns the refund-receipt online service client.
 * GetUniqueInstance creates the manager lazily. Init must run before RefundRec is read, because
 * the field stays null until then.
 */
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.CashDesk;
using QuaneRen.MP2003.ProcessingCashDesk.Entities.Profile;

namespace QuaneRen.MP2003.ProcessingCashDesk.OnlineServices
{
	public class OnlineServiceManager
	{						
		private RefundRecOnlineService refundRec;

		private static OnlineServiceManager uniqueInstance;

		private OnlineServiceManager()
		{
		}

		public void Init(PCashProfile profile)
		{	
			refundRec = new RefundRecOnlineService(
				profile.CurrentLocalProfile.DataServerPath,
				(int)profile.Parameters.GetIntParameter(CashPvg.OnlineCheckTimeout).Value * 1000);
		}

		public RefundRecOnlineService RefundRec
		{
			get 
			{
				return refundRec;
			}
		}

		/// <summary>
		/// Synchronized on a static method locks the type, so concurrent first calls still create
		/// only one instance.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)] 
		public static OnlineServiceManager GetUniqueInstance()
		{
			if (uniqueInstance == null)
			{					
				uniqueInstance = new OnlineServiceManager();								
			}	

			return uniqueInstance;
		}
	}
}

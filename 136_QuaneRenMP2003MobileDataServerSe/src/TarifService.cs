/*
 * Exposes the tariff service to remote callers. As a MarshalByRefObject it is reached through a
 * remoting proxy, and each member only forwards to the one TarifServiceImpl instance, so all
 * clients share the same state. IsRunning reaches the manager's flag through that instance.
 */
using System;
using System.Windows.Forms;

using QuaneRen.Globals;
using QuaneRen.Globals.Threads;
using static QuaneRen.Globals.Threads.SafeThread;

using QuaneRen.Devices;

using QuaneRen.MP2003.DataProviders;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using static QuaneRen.MP2003.Globals.LogEventCodes;

namespace QuaneRen.MP2003.MobileDataServer.Service.Tariffication
{
	public class TarifService: MarshalByRefObject, ITarifService
	{
		public bool IsRunning
		{
			get
			{
				return TarifServiceImpl.GetUniqueInstance().IsRunning;
			}
		}

		#region ITarifService members

		public void Start(Guid session, int hallId, int placeNumber)
		{
			TarifServiceImpl.GetUniqueInstance().Start(session, hallId, placeNumber);
		}

		public TarifficationInfo Stop(Guid session)
		{
			return TarifServiceImpl.GetUniqueInstance().Stop(session);
		}

		public TarifficationInfo Pause(Guid session)
		{
			return TarifServiceImpl.GetUniqueInstance().Pause(session);
		}

		public TarifficationInfo GetTarifficationInfo(Guid session)
		{
			return TarifServiceImpl.GetUniqueInstance().GetTarifficationInfo(session);
		}

		#endregion ITarifService members
	}
}

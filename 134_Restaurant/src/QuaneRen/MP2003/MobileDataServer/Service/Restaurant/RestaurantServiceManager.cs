/*
 * Holds the running flag of the restaurant service and, when its single instance is created,
 * registers RestaurantService for remoting as a well-known singleton. Start and Stop only toggle
 * the flag, and RestaurantServiceImpl reads it before each operation.
 */
using System;
using System.Runtime.Remoting;

using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.Globals.ServiceInterfaces;
using QuaneRen.Globals.Threads;

namespace QuaneRen.MP2003.MobileDataServer.Service.Restaurant
{
    class RestaurantServiceManager : IRunableService
    {
        private static RestaurantServiceManager restaurantServiceMgr = null;
        private EventHandler<SafeThread.EndEventArgs> serviceEndEvent = null;
        /// <summary>
        /// Stays false until Start is called, so until then every checked operation in
        /// RestaurantServiceImpl throws MPOnlineException.
        /// </summary>
        private bool isRunning = false;

        private RestaurantServiceManager()
        {
            // Runs once, on the first call to GetUniqueInstance. That first call can come from
            // RestaurantServiceImpl.IsRunning.
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(RestaurantService),
                ServiceInterfaceNames.RestaurantService, WellKnownObjectMode.Singleton);
        }

        internal static RestaurantServiceManager GetUniqueInstance()
        {
            lock (typeof(RestaurantServiceManager))
            {
                if (restaurantServiceMgr == null)
                {
                    restaurantServiceMgr = new RestaurantServiceManager();
                }
            }
            return restaurantServiceMgr;
        }

        #region IRunableService Members

        public void Start()
        {
            isRunning = true;
        }

        public void Stop()
        {
            isRunning = false;
        }

        public bool IsRunning
        {
            get
            {
                return isRunning;
            }
        }

        /// <summary>
        /// Subscribers are kept in serviceEndEvent through these explicit accessors.
        /// </summary>
        public event EventHandler<SafeThread.EndEventArgs> EndService
        {
            add
            {
                serviceEndEvent += value;
            }

            remove
            {
                serviceEndEvent -= value;
            }
        }

        #endregion
    }
}

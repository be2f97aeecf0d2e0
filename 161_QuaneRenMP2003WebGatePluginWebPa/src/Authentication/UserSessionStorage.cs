/*
 * Keeps registered user sessions in a dictionary keyed by session GUID and guarded by one lock
 * object, which the lookups, the changes and the timer callback all take. Register stores a new
 * session, lookups by GUID or by user identifier refresh its last-use time, and Unregister removes
 * the session and disposes it. An optional System.Threading.Timer regularly sweeps out sessions
 * that are older than the global life period or idle longer than the usage life period. Both
 * periods are in milliseconds, and a value of zero or less turns that check off. No timer runs
 * until StartTimer is called or TimerLaunched is set to true.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication
{
    using System;
    using System.Collections.Generic;
    using System.Threading;

    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;

    public class UserSessionStorage : IUserSessionStorage, IDisposable
    {
        /// <summary>
        /// Null while no sweep is scheduled; TimerLaunched reports exactly this.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Protected Locker exposes it so subclasses can lock it before they work on Sessions.
        /// </summary>
        private Object locker = new Object();

        /// <summary>
        /// Each session appears once, under its SessionGuid; read or change it only while holding
        /// locker, since Dictionary is not thread-safe.
        /// </summary>
        private volatile Dictionary<Guid, UserSession> sessions = new Dictionary<Guid, UserSession>();

        /// <summary>
        /// Sweep interval in milliseconds; StartTimer refuses zero or less.
        /// </summary>
        private Int32 timerPeriod = 1000;

        /// <summary>
        /// Maximum age since authentication, in milliseconds; the default -1 turns this limit off.
        /// </summary>
        private Int32 sessionGlobalLifePeriod = -1;

        /// <summary>
        /// Maximum idle time in milliseconds before a sweep removes the session.
        /// </summary>
        private Int32 sessionUsageLifePeriod = 1000;

        public UserSessionStorage()
        {
        }

        protected Object Locker
        {
            get { return locker; }
        }

        protected Dictionary<Guid, UserSession> Sessions
        {
            get { return sessions; }
        }

        public Boolean TimerLaunched
        {
            get { return timer != null; }

            // Setting false stops any timer. Setting true starts one only when none exists, so a
            // running timer keeps its schedule, and it throws when TimerPeriod is zero or less.
            set
            {
                lock (locker)
                {
                    if (value == false)
                        StopTimer();
                    else if (timer == null)
                        StartTimer();
                }
            }
        }

        public Int32 TimerPeriod
        {
            get { return timerPeriod; }

            // A running timer is restarted with the new period, but stays stopped if that period
            // is zero or less. A stopped timer is not started here.
            set
            {
                lock (locker)
                {
                    Boolean registered = timer != null;

                    StopTimer();

                    timerPeriod = value;

                    if (registered && timerPeriod > 0)
                        StartTimer();
                }
            }
        }

        public Int32 SessionGlobalLifePeriod
        {
            get { return sessionGlobalLifePeriod; }

            set
            {
                lock (locker)
                    sessionGlobalLifePeriod = value;
            }
        }

        public Int32 SessionUsageLifePeriod
        {
            get { return sessionUsageLifePeriod; }

            set
            {
                lock (locker)
                    sessionUsageLifePeriod = value;
            }
        }

        public Int32 SessionsCount
        {
            get { lock (locker) return sessions.Count; }
        }

        /***************************    SECTOR manage sessions    ****************************/

        #region manage sessions

        protected virtual UserSession CreateNewSession(Int32 userIdentifier)
        {
            return new UserSession(userIdentifier);
        }

        public UserSession Register(Int32 userIdentifier)
        {
            // The session is created outside the lock; Dictionary.Add throws ArgumentException if
            // its GUID is already present, for example when an overridden CreateNewSession returns
            // a session that is already registered.
            UserSession newUserSession = CreateNewSession(userIdentifier);

            lock (locker)
                sessions.Add(newUserSession.SessionGuid, newUserSession);

            return newUserSession;
        }

        public Boolean Unregister(UserSession userSession)
        {
            lock (locker)
            {
                // Only a session that was really removed gets disposed, and the WasDisposed check
                // stops UserSession.Dispose from throwing on a session disposed earlier.
                Boolean result = sessions.Remove(userSession.SessionGuid);

                if (result && userSession.WasDisposed == false)
                    userSession.Dispose();

                return result;
            }
        }

        public Boolean Unregister(Int32 userIdentifier)
        {
            lock (locker)
            {
                UserSession findSession = null;

                // When several sessions share the identifier, the last one enumerated wins, so
                // each call removes just one of them.
                foreach (KeyValuePair<Guid, UserSession> kvPair in sessions)
                    if (kvPair.Value.UserIdentifier == userIdentifier)
                        findSession = kvPair.Value;

                if (findSession == null)
                    return false;

                // The overload takes locker again on the same thread, which Monitor allows.
                return Unregister(findSession);
            }
        }

        public Boolean IsRegistered(UserSession userSession)
        {
            // Unlike TryGetSession, this check leaves the last-use time unchanged.
            lock (locker)
                return sessions.ContainsKey(userSession.SessionGuid);
        }

        public Boolean IsRegistered(Guid sessionGuid)
        {
            lock (locker)
                return sessions.ContainsKey(sessionGuid);
        }

        public Boolean CheckUserSessionByIdentifier(Int32 userIdentifier)
        {
            lock (locker)
            {
                foreach (KeyValuePair<Guid, UserSession> kvPair in sessions)
                    if (kvPair.Value.UserIdentifier == userIdentifier)
                        return true;

                return false;
            }
        }

        public Boolean TryGetSession(Guid sessionGuid, out UserSession userSession)
        {
            lock (locker)
            {
                // A successful lookup refreshes last-use time, so every read lengthens the
                // session's idle life.
                var result = sessions.TryGetValue(sessionGuid, out userSession);

                if (result == true)
                    userSession.ResetLastUseTime();

                return result;
            }
        }

        public Boolean TryGetSession(Int32 userIdentifier, out UserSession userSession)
        {
            lock (locker)
            {
                userSession = null;

                // Returns the first match in dictionary enumeration order when several sessions
                // share the identifier.
                foreach (UserSession session in sessions.Values)
                    if (session.UserIdentifier == userIdentifier)
                    {
                        userSession = session;
                        userSession.ResetLastUseTime();
                        return true;
                    }

                return false;
            }
        }

        /// <summary>
        /// Leaves last-use time unchanged; for example, with outOfUsePeriod 5000, the first session
        /// found idle for 5000 ms or more is returned.
        /// </summary>
        public Boolean TryGetOutOfUseSession(Int32 outOfUsePeriod, out UserSession userSession)
        {
            lock (locker)
            {
                userSession = null;

                foreach (UserSession session in sessions.Values)
                    if (session.OutOfUseTime.TotalMilliseconds >= outOfUsePeriod)
                    {
                        userSession = session;
                        return true;
                    }

                return false;
            }
        }

        #endregion

        /***************************    SECTOR manage timer    ****************************/

        #region manage timer

        public void StartTimer()
        {
            lock (locker)
            {
                if (timerPeriod <= 0)
                    throw new InvalidOperationException(AuthenticationStrings.TimerNegativePeriodValue);

                // The previous timer is disposed first, so at most one timer object exists.
                StopTimer();

                // First tick after one period, then one tick every period.
                timer = new Timer(TimerCallbackMethod, null, timerPeriod, timerPeriod);
            }
        }

        public void StopTimer()
        {
            lock (locker)
            {
                if (timer == null)
                    return;

                timer.Dispose();

                timer = null;
            }
        }

        private void TimerCallbackMethod(Object state)
        {
            lock (locker)
            {
                // Candidates are collected first, because removing entries while enumerating the
                // dictionary would throw.
                List<UserSession> unregeteredSession = new List<UserSession>();

                // For example, a usage period of 1000 puts the usage threshold 1000 ms before now,
                // and a session last used earlier than that is expired. A negative period makes
                // its threshold lie in the future, but the > 0 checks below skip it.
                DateTime globalLifeTimeTreshold = DateTime.Now.AddMilliseconds(-sessionGlobalLifePeriod);
                DateTime usageLifeTimeTreshold = DateTime.Now.AddMilliseconds(-sessionUsageLifePeriod);

                foreach (KeyValuePair<Guid, UserSession> kvPair in sessions)
                {
                    // The global age is tested first; a session caught by it is not tested again
                    // against idle time.
                    if (sessionGlobalLifePeriod > 0 && globalLifeTimeTreshold > kvPair.Value.AuthenticationTime)
                        unregeteredSession.Add(kvPair.Value);
                    else if (sessionUsageLifePeriod > 0 && usageLifeTimeTreshold > kvPair.Value.LastUseTime)
                        unregeteredSession.Add(kvPair.Value);
                }

                foreach (UserSession userSession in unregeteredSession)
                    Unregister(userSession);
            }
        }

        #endregion

        /***************************    SECTOR dispose    ****************************/

        #region dispose

        public virtual void Dispose()
        {
            // Stops only the timer; registered sessions stay in the dictionary and are not
            // disposed.
            lock (locker)
            {
                if (timer != null)
                {
                    timer.Dispose();
                    timer = null;
                }
            }
        }

        #endregion
    }
}

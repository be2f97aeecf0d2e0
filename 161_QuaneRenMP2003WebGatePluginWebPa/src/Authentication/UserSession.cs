/*
 * Represents one authenticated user's session. A new GUID, made in the constructor, identifies it,
 * and equality and hashing use only that GUID, so two sessions for the same user are still
 * different objects. It records when the user authenticated and when the session was last used,
 * which gives its idle time, and it carries any user data object. It can be disposed once, and
 * subclasses add cleanup through ProceedDisposing.
 */
namespace QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication
{
    using System;

    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.ApplicationLayer;
    using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;

    public class UserSession : IDisposable
    {
        private Guid sessionGuid = Guid.Empty;

        private Int32 userIdentifier;

        private Object userData;

        private DateTime authenticationTime;

        private DateTime lastUseTime;

        private Boolean wasDisposed;

        public UserSession(Int32 eUserIdentifier)
        {
            userIdentifier = eUserIdentifier;
            sessionGuid = Guid.NewGuid();
            authenticationTime = DateTime.Now;
            lastUseTime = DateTime.Now;
        }

        public Guid SessionGuid
        {
            get { return sessionGuid; }
        }

        public Int32 UserIdentifier
        {
            get { return userIdentifier; }
        }

        public Object UserData
        {
            get { return userData; }

            set { userData = value; }
        }

        public DateTime AuthenticationTime
        {
            get { return authenticationTime; }
        }

        public DateTime LastUseTime
        {
            get { return lastUseTime; }
        }

        /// <summary>
        /// Idle time measured on the local clock; for example, a last use 5 s ago gives
        /// TotalMilliseconds of about 5000.
        /// </summary>
        public TimeSpan OutOfUseTime
        {
            get { return DateTime.Now - lastUseTime; }
        }

        /// <summary>
        /// UserSessionStorage calls this on each successful TryGetSession, which pushes back expiry
        /// by idle time.
        /// </summary>
        public void ResetLastUseTime()
        {
            lastUseTime = DateTime.Now;
        }

        public override bool Equals(object obj)
        {
            UserSession userSession = obj as UserSession;

            if (userSession == null)
                return false;

            return sessionGuid.Equals(userSession.sessionGuid);
        }

        public override int GetHashCode()
        {
            return sessionGuid.GetHashCode();
        }

        internal Boolean WasDisposed
        {
            get { return wasDisposed; }
        }

        /// <summary>
        /// A second call throws InvalidOperationException. The flag is set before ProceedDisposing
        /// runs, so a session still counts as disposed even if an override throws.
        /// </summary>
        public void Dispose()
        {
            if (wasDisposed == true)
                throw new InvalidOperationException();

            wasDisposed = true;

            ProceedDisposing();
        }

        protected virtual void ProceedDisposing()
        {
        }
    }
}

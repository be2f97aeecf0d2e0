using QuaneRen.MP2003.WebGate.Plugin.WebPartCore.Authentication;

namespace QuaneRen.MP2003.WebGate.Plugin.WebGateCashDeskPlugin.SessionSupport
{
    /// <summary>
    /// Обеспечивает хранение 
    /// сессий пользователей.
    /// </summary>
    class UserSessionStorageImplementation : UserSessionStorage
    {
        #region ctors
        /// <summary>
        /// The limit is a session count, and zero forbids every session. The idle limit is passed
        /// on to TryGetOutOfUseSession.
        /// </summary>
        public UserSessionStorageImplementation(
            int sessionsLimit, 
            bool canCloseSession,
            int sessionOutOfUseLimit)
        {
            this.sessionsLimit = sessionsLimit;
            this.canCloseSession = canCloseSession;
            this.sessionOutOfUseLimit = sessionOutOfUseLimit;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Метод, сигнализирующий о том, что
        /// лицензия не позволяет подключаться
        /// напрямую.
        /// Соответственно, возникнет исключение
        /// LicensesDenyException
        /// </summary>
        public void DenyLicences()
        {
            isLicensesDeny = true;
        }
        /// <summary>
        /// Метод, сигнализирующий о том, что
        /// лицензия позволяет подключаться
        /// напрямую.
        /// </summary>
        public void AllowLicenses()
        {
            isLicensesDeny = false;
        }
        #endregion

        #region Protected methods
        /// <summary>
        /// A licence denial is checked first. It overrides any session limit.
        /// </summary>
        protected override UserSession CreateNewSession(int userIdentifier)
        {
            // Если лицензия не позволяет подключаться напрямую к серверу,
            // то создать сессию невозможно.
            if (isLicensesDeny)
            {
                throw new LicensesDenyException();
            }
            // Если столько подключений нос не допускается
            if (sessionsLimit == 0)
            {
                throw new LicensesNotEnoughException();
            }
            // Если текущее количество сессий
            // больше лимита, то определить
            // необходимо ли запронить доступ
            // или закрыть не использующуюуся,
            // а потом создать объект UserSession.
            // В противном случае, вернуть
            // информацию о заблокированной
            // сессии.
            if (this.SessionsCount >= sessionsLimit)
            {
                // Without permission to close sessions, reaching the limit refuses the new
                // session.
                if (!canCloseSession)
                {
                    throw new LicensesNotEnoughException();
                }
                else
                {
                    UserSession session;
                    // Idle sessions are removed one at a time until the count is below the limit
                    // or none is idle. If none is idle, the session is created anyway, so the
                    // count can go over the limit.
                    do
                    {
                        if (this.TryGetOutOfUseSession(sessionOutOfUseLimit, out session))
                        {
                            this.Unregister(session);
                        }
                        else break;
                    } while (this.SessionsCount >= sessionsLimit);
                    return new UserSessionImplementation(userIdentifier);
                }
            }
            else
            {
                return new UserSessionImplementation(userIdentifier);
            }
        }

        #endregion

        #region private fields
        private int sessionsLimit;

        private bool isLicensesDeny;
        private bool canCloseSession;
        private int sessionOutOfUseLimit;
        #endregion
    }
}

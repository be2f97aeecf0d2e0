namespace QuaneRen.MP2003.SyncService.ScalesSyncManager {

    using System;

    /// <summary>
    /// The scale's driver could not open its port: the scale gets the connect error number
    /// (Scale.ScaleConnectErrorID), not the data one.
    /// </summary>
    internal class ConnectionException : Exception {
        public ConnectionException(string message, Exception innerException)
            : base(message, innerException) {
        }
    }
}

using System;

namespace QuaneRen.MP2003.TSServer.DeviceSupport
{
    /// <summary>
    /// Содержит информацию об изменении состройства.
    /// </summary>
    internal sealed class VirtualDeviceEventArgs : EventArgs
    {
        #region Fields

        /// <summary>
        /// Идентификатор устройства.
        /// </summary>
        private int deviceId;
        
        #endregion

        #region .ctor

        /// <summary>
        /// Инициализирует экземпляр класса <see cref="VirtualDeviceEventArgs"/>.
        /// </summary>
        /// <param name="deviceId">Идентификатор устройства.</param>
        public VirtualDeviceEventArgs(int deviceId)
        {
            // The identifier is read-only after construction, so every handler of one event sees
            // the same value.
            this.deviceId = deviceId;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Возвращает идентификатор устройства.
        /// </summary>
        public int DeviceId
        {
            get
            {
                return deviceId;
            }
        }

        #endregion
    }
}

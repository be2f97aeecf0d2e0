namespace QuaneRen.MP2003.TSServer.Service
{
    /// <summary>
    /// Receives callbacks for device messages and for virtual device connections.
    /// </summary>
    interface IDeviceEventsConsumer
    {
        /// <summary>
        /// Обработчик события выдачи сообщения с устройства
        /// </summary>
        /// <param name="messageData">сообщение</param>
        void OnInputDeviceMessage(InputDeviceMessage messageData);

        /// <summary>
        /// Обработчик события подключения виртуального устройства
        /// </summary>
        /// <param name="virtualDevice">подключившееся устройство</param>
        void OnVirtualDeviceConnected(VirtualDevice virtualDevice);
    }
}

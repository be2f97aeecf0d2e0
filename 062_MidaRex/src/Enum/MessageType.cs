namespace MidaRex.Enum
{
    /// <summary>
    /// WebSocket message kinds; ping and pong keep the connection alive after 60 seconds without
    /// traffic.
    /// </summary>
    public enum MessageType
    {
        send,
        /// <summary>
        /// Обмен информацией о состоянии подключения через вебсокет
        /// Отправляется, если клиент не получил сообщение в течение 60 секунд
        /// </summary>
        ping,
        /// <summary>
        /// Обмен информацией о состоянии подключения через вебсокет
        /// Отправляется, если сервер не получил сообщение в течение 60 секунд
        /// </summary>
        pong,
        error
    }
}

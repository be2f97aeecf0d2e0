namespace QuaneRen.MP2003.ProcessingCenter.Service
{
    /// <summary>
    /// Структура параметров сервиса интегрированного сервиса
    /// </summary>
    internal struct LoyaltyIntegrationParam
    {
        /// <summary>
        /// Таймаут обработки
        /// </summary>
        public int ProcessingPeriod;
        /// <summary>
        /// Размер пакета
        /// </summary>
        public int PacketSize;
		/// <summary>
		/// Caps how many packets are handled per processing pass.
		/// </summary>
		public int MaxPacketsCount;
	}
}

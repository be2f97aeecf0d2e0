using System;

namespace QuaneRen.Globals.Service.CompressProvider.Consts
{
	/// <summary>
	/// Имена свойств и заголовков канальных приемников сжатия (CompressSink).
	/// </summary>
	public sealed class CompressSinkProperties
	{
		private CompressSinkProperties()
		{
		}

		/// <summary>
		/// Ключ в словаре свойств клиентского провайдера приемников: идентификатор
		/// алгоритма сжатия (см. StreamCompressor), которым клиент сжимает запросы.
		/// </summary>
		public const string CompressProviderID = "compressProviderID";

		/// <summary>
		/// Транспортный заголовок, в котором клиент передает идентификатор алгоритма сжатия.
		/// Сервер распаковывает запрос и сжимает ответ тем же алгоритмом только при его наличии,
		/// поэтому клиенты без приемника сжатия работают с тем же каналом без изменений.
		/// </summary>
		internal const string TransportHeader = "X-QuaneRen-Compress";
	}
}

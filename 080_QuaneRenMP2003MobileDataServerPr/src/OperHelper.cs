namespace QuaneRen.MP2003.MobileDataServer.Proxy.DocServiceProxy
{
	using System.Data;

	using QuaneRen.Parsers.Binary.FieldTypes.DataPacketTypes;
	using QuaneRen.Parsers.Binary.PacketBuilder.CommonDataPacket;
	using QuaneRen.Parsers.Binary.PacketBuilder.TableData;

	/// <summary>
	/// Общее для операций сервиса документов: данные запроса из пакета, пакет подтверждения.
	/// </summary>
	internal sealed class OperHelper
	{
		/// <summary>
		/// Кодовая страница строк пакетов с сообщениями (Windows-1251).
		/// </summary>
		public const int DefaultCodePage = 1251;

		/// <summary>
		/// Сколько документов отдаётся на поиск по номеру.
		/// </summary>
		public const int DocTopCount = 100;

		private OperHelper() {}

		/// <summary>
		/// Таблица параметров запроса, которую принёс пакет.
		/// </summary>
		public static DataTable GetQueryData(byte[] packet)
		{
			return TableParser.GetTable(packet);
		}

		/// <summary>
		/// Пакет подтверждения (без данных, последний) в кодировке пакета, на который он отвечает.
		/// </summary>
		public static byte[] CreateConfirmPacket(OperationType operationType, byte[] packet)
		{
			return DataCommonPackParser.CreatePacket(
				operationType,
				new DataType((int)DocReaderDataType.Confirm),
				new PacketCurNumber(0),
				new PacketIsEof(true),
				DataCommonPackParser.GetEncoding(packet),
				0);
		}
	}
}

namespace QuaneRen.Devices.Scales.Tiger
{
	/// <summary>
	/// Сообщения драйвера весов Tiger.
	/// </summary>
	internal enum TigerStringIds
	{
		PortTypeIncorrect,
		PortNotOpen,
		GetWeightError
	}

	/// <summary>
	/// Тексты сообщений драйвера весов Tiger по их идентификаторам.
	/// </summary>
	internal static class TigerStrings
	{
		public static string GetString(TigerStringIds id)
		{
			switch (id)
			{
				case TigerStringIds.PortTypeIncorrect:
					return "Некорректный тип порта.";
				case TigerStringIds.PortNotOpen:
					return "Порт весов не открыт.";
				case TigerStringIds.GetWeightError:
					return "Ошибка получения веса с весов.";
				default:
					return id.ToString();
			}
		}
	}
}

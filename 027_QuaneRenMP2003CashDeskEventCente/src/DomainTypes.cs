namespace QuaneRen.MP2003.CashDesk.CashDeskSys.Domain
{
	// Типы домена кассы, которые читает только журнал событий. Они здесь и внутренние, а не в сборке
	// домена (181): там их короткие имена спорили бы с Entities.Client и с ReportType драйверов у модулей,
	// которые видят оба пространства имён.

	/// <summary>
	/// Вид отчёта кассы.
	/// </summary>
	internal enum ReportType
	{
		/// <summary>X-отчёт (без гашения).</summary>
		X,
		/// <summary>Z-отчёт (закрытие смены).</summary>
		Z
	}

	/// <summary>
	/// Клиент, найденный по карте, когда касса работает без сервера: код карты и имя.
	/// </summary>
	internal class Client
	{
		public Client(string cardCode, string clientName)
		{
			CardCode = cardCode;
			ClientName = clientName;
		}

		public string CardCode { get; private set; }

		public string ClientName { get; private set; }
	}
}

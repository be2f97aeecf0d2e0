using System;

namespace TitanPOS_V2.Dto.Response
{
	/// <summary>
	/// Not marked Serializable; the JSON key "Description" maps to Name and "TypeFlag" to an int
	/// Type.
	/// </summary>
	public class PaymentTypeReportDto
	{
		/// <summary>
		/// Идентификатор типа оплаты
		/// </summary>
		[Newtonsoft.Json.JsonProperty("Description")]
		public string Name { get; set; }

		/// <summary>
		/// Сумма
		/// </summary>
		[Newtonsoft.Json.JsonProperty("Sum")]
		public decimal Sum { get; set; }

		/// <summary>
		/// Тип
		/// </summary>
		[Newtonsoft.Json.JsonProperty("TypeFlag")]
		public int Type { get; set; }
	}
}

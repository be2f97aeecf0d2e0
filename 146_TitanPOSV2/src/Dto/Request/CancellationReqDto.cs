using System;

namespace TitanPOS_V2.Dto.Request
{
	/// <summary>
	/// ПКС аннулирования чека
	/// </summary>
	[Serializable]
	public class CancellationReqDto : RequestDto
	{
		/// <summary>
		/// Информация о чеке
		/// </summary>
		[Newtonsoft.Json.JsonProperty("Sum")]
		public decimal Sum { get; set; }

		/// <summary>
		/// Количество коррекций, привязанных к чеку, что был аннулирован
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CorrectionsCount")]
		public int CorrectionsCount { get; set; }

		/// <summary>
		/// Сумма коррекций, привязанных к чеку, что был аннулирован
		/// </summary>
		[Newtonsoft.Json.JsonProperty("CorrectionsSum")]
		public decimal CorrectionsSum { get; set; }
	}
}

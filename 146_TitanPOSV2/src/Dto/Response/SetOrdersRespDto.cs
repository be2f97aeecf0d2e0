using System;
namespace TitanPOS_V2.Dto.Response
{
	/// <summary>
	/// ПКС настройки параметров заказов.
	/// </summary>
	[Serializable]
	public class SetOrdersRespDto : ResponseDto { }
}

using System;

namespace TitanPOS_V2.Dto.Request
{
	/// <summary>
	/// ПКС проверки сертификата открытого ключа СОК
	/// </summary>
	[Serializable]
	public class CheckCertificateReqDto : RequestDto { }
}

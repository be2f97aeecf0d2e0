/*
 * Reply with no fields beyond ResponseDto's key, status and error.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
	[Serializable]
	public class CloseRespDto : ResponseDto { }
}

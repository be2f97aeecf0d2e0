/*
 * Reply to a cancellation request; carries only ResponseDto's TitanKey, Status and Error.
 */
using System;

namespace TitanPOS_V2.Dto.Response
{
    [Serializable]
    public class CancellationRespDto : ResponseDto { }
}

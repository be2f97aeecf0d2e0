/*
 * Declares no members, so its body is only the inherited TitanKey.
 */
#region using

#endregion

namespace TitanPOS_V2.Dto.Request
{
    public class ResetKeyReqDto : RequestDto
    {
    }
}

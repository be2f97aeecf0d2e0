/*
 * Four numbered item kinds, stored in BaseArtInfo.Type and in the response ReceiptItem.Type.
 */
namespace ScoPlugin.Common.BaseTypes.Enums
{
    public enum ArtType
    {
        Art = 0,
        Package = 1,
        ExtDB = 2,
        Young = 3
    }
}

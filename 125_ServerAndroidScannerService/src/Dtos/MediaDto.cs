/*
 * Base for data objects that carry a media link as a URL string.
 */
namespace ServerAndroidScannerService.Dtos
{
    public class MediaDto
    {
        public string MediaUrl;
    }
}

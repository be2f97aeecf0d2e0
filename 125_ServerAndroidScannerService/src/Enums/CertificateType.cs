/*
 * Two certificate kinds; Offline is value 0, so it is the default.
 */
namespace ServerAndroidScannerService.Enums
{
	public enum CertificateType
	{
		Offline,
        Online
	}
}

/*
 * Describes a certificate by nominal value, balance, type and a textual lock state; the
 * parameterless constructor leaves Type at Offline, the enum default.
 */
using ServerAndroidScannerService.Enums;
using System;

namespace ServerAndroidScannerService.Dtos
{
	public class CertificateDto
	{
		public decimal Nominal;
		public decimal Balance;
        public CertificateType Type;
        public string LockedState;

        public CertificateDto() { }
        public CertificateDto(CertificateType type)
        {
            Type = type;
        }
    }
}

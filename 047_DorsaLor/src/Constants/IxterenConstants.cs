/*
 * Holds shared identifiers: the certificate-number parameter id with its display description, and
 * two fixed GUID keys for receipt entries.
 */
using System;

namespace DorsaLor.Constants;

internal static class IxterenConstants
{
    public const int CertificateNumberParamId = 0;

    public const string CertificateNumberParamDescription = "Номер сертификата";

    public static readonly Guid ReceiptEntriesKey = new Guid("{6D9F2A4C-8E1B-4C7D-9A3E-5F2B8A1C7E9D}");

    public static readonly Guid ReceiptEntriesHandledKey = new Guid("{2E9D8C7B-1A3F-4D6E-8B2C-7F4A9E1D3C5B}");
}

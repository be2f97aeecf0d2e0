/*
 * Carries one payment record as GetPayment parses it from the certificate server's reply: the
 * certificate key, the sum, the time and the ids it was posted under.
 */
using System;
namespace TerminalOnlineCertificates
{
	public class Payment
	{
		public string CertificateKey
		{
			get;
			set;
		}
		public int PaymentSum
		{
			get;
			set;
		}
		public DateTime PaymentDate
		{
			get;
			set;
		}
		public int SareaId
		{
			get;
			set;
		}
		public int CashDeskId
		{
			get;
			set;
		}
		public int SessId
		{
			get;
			set;
		}
		public int SrecNumber
		{
			get;
			set;
		}
	}
}

/*
 * Carries one firm's data as a plain mutable object with no logic of its own: every property reads
 * and writes its backing field directly. The same shape serves an edit window, where the firm
 * fields are filled, and a search by name, where RecordWasFound tells the caller whether the other
 * fields hold a found record.
 */
using System.Collections.Generic;
using QuaneRen.MP2003.SAManager.Domain.Objects;

namespace QuaneRen.MP2003.SAManager.Domain
{
	/// <summary>
	/// Фирма (FIRM) для окна изменения, или результат поиска фирмы по имени (RecordWasFound).
	/// </summary>
	public class FirmInfo
	{
		private bool recordWasFound;
		/// <summary>
		/// Defaults to -1 until a caller sets it, so a fresh object never reports id 0.
		/// </summary>
		private int firmId = -1;
		private bool delflag;
		/// <summary>
		/// Starts as an empty string, while the other text fields start as null.
		/// </summary>
		private string firmName = "";
		private string firmAddress;
		private string docPrefix;
		private string taxIdentNum;
		private string registryNum;
		private string phones;
		private string mailAddr;
		private string certificateNum;
		private Currency currency;
		private LoyaltyClub loyaltyClub;
		/// <summary>
		/// Nullable, so besides true and false it can stay unset, which is its default.
		/// </summary>
		private bool? askPinCode;
		/// <summary>
		/// Starts as an empty list, so Warehouses is non-null unless a caller assigns null through
		/// the setter.
		/// </summary>
		private List<Warehouse> warehouses = new List<Warehouse>();

		public bool RecordWasFound { get { return recordWasFound; } set { recordWasFound = value; } }
		public int FirmId { get { return firmId; } set { firmId = value; } }
		public bool Delflag { get { return delflag; } set { delflag = value; } }
		public string FirmName { get { return firmName; } set { firmName = value; } }
		public string FirmAddress { get { return firmAddress; } set { firmAddress = value; } }
		public string DocPrefix { get { return docPrefix; } set { docPrefix = value; } }
		public string TaxIdentNum { get { return taxIdentNum; } set { taxIdentNum = value; } }
		public string RegistryNum { get { return registryNum; } set { registryNum = value; } }
		public string Phones { get { return phones; } set { phones = value; } }
		public string MailAddr { get { return mailAddr; } set { mailAddr = value; } }
		public string CertificateNum { get { return certificateNum; } set { certificateNum = value; } }
		public Currency Currency { get { return currency; } set { currency = value; } }
		public LoyaltyClub LoyaltyClub { get { return loyaltyClub; } set { loyaltyClub = value; } }
		public bool? AskPinCode { get { return askPinCode; } set { askPinCode = value; } }
		public List<Warehouse> Warehouses { get { return warehouses; } set { warehouses = value; } }
	}
}

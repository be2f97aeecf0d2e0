/*
 * Serializable company record with settable properties for its IDs, names, addresses, registration
 * data, VAT flag and update number. The copy constructor passes every property of the source to
 * the full constructor, which gives a new object with equal values; a null source throws
 * NullReferenceException.
 */
using System;

namespace QuaneRen.MP2003.Entities
{
	/// <summary>
	/// Компания - юридическое лицо клиента (запись таблицы COMPANY).
	/// </summary>
	[Serializable]
	public class Company
	{
		/// <summary>
		/// Leaves every property at its default: zero IDs, null strings and a null PurchPrcLevel,
		/// with PayVAT false.
		/// </summary>
		public Company()
		{
		}

		/// <summary>
		/// Копия другой компании.
		/// </summary>
		public Company(Company source)
			: this(source.DbId, source.GroupId, source.PurchPrcLevel, source.Name, source.SName,
				source.CertificateNumber, source.MailAddress, source.JuridicalAddress, source.Phones,
				source.RegistryNumber, source.TaxNumber, source.PayVAT, source.UpdateNumber)
		{
		}

		/// <summary>
		/// Stores all thirteen values as given, without checks; purchPrcLevel may be null.
		/// </summary>
		public Company(int dbId, int groupId, int? purchPrcLevel, string name, string sName,
			string certificateNumber, string mailAddress, string juridicalAddress, string phones,
			string registryNumber, string taxNumber, bool payVAT, int updateNumber)
		{
			DbId = dbId;
			GroupId = groupId;
			PurchPrcLevel = purchPrcLevel;
			Name = name;
			SName = sName;
			CertificateNumber = certificateNumber;
			MailAddress = mailAddress;
			JuridicalAddress = juridicalAddress;
			Phones = phones;
			RegistryNumber = registryNumber;
			TaxNumber = taxNumber;
			PayVAT = payVAT;
			UpdateNumber = updateNumber;
		}

		public int DbId { get; set; }

		public int GroupId { get; set; }

		public int? PurchPrcLevel { get; set; }

		public string Name { get; set; }

		public string SName { get; set; }

		public string CertificateNumber { get; set; }

		public string MailAddress { get; set; }

		public string JuridicalAddress { get; set; }

		public string Phones { get; set; }

		public string RegistryNumber { get; set; }

		public string TaxNumber { get; set; }

		public bool PayVAT { get; set; }

		public int UpdateNumber { get; set; }
	}
}

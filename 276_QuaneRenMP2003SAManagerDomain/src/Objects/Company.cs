/*
 * Holds one counterparty record: its names, addresses, registration and tax numbers, VAT flag,
 * optional purchase price level and the group it sits in. The copy constructor gives an edit
 * window its own instance to change, and the caller decides whether to write it back. Unlike most
 * records here, it keeps default reference equality, so two loads of the same counterparty are not
 * equal.
 */
using System;

namespace QuaneRen.MP2003.SAManager.Domain.Objects
{
	/// <summary>
	/// Контрагент (COMPANY) в своей группе.
	/// </summary>
	[Serializable]
	public class Company
	{
		private int id;
		private string name;
		private string shortName;
		private string certificateNumber;
		private string mailAddress;
		private string juridicalAddress;
		private string phones;
		private string registryNumber;
		private string taxIdentNumber;
		private bool payVat;
		/// <summary>
		/// Null means no purchase price level is set for this counterparty.
		/// </summary>
		private int? purchasePriceLevel;
		private CompanyGrp parentGroup;
		private bool isDeleted;

		public Company()
		{
		}

		/// <summary>Копия для окна изменения.</summary>
		public Company(Company company)
		{
			id = company.id;
			name = company.name;
			shortName = company.shortName;
			certificateNumber = company.certificateNumber;
			mailAddress = company.mailAddress;
			juridicalAddress = company.juridicalAddress;
			phones = company.phones;
			registryNumber = company.registryNumber;
			taxIdentNumber = company.taxIdentNumber;
			payVat = company.payVat;
			purchasePriceLevel = company.purchasePriceLevel;
			// The group is assigned directly rather than through a copy constructor; reassigning
			// ParentGroup on the copy leaves the original's group unchanged.
			parentGroup = company.parentGroup;
			isDeleted = company.isDeleted;
		}

		public int Id { get { return id; } set { id = value; } }
		public string Name { get { return name; } set { name = value; } }
		public string ShortName { get { return shortName; } set { shortName = value; } }
		public string CertificateNumber { get { return certificateNumber; } set { certificateNumber = value; } }
		public string MailAddress { get { return mailAddress; } set { mailAddress = value; } }
		public string JuridicalAddress { get { return juridicalAddress; } set { juridicalAddress = value; } }
		public string Phones { get { return phones; } set { phones = value; } }
		public string RegistryNumber { get { return registryNumber; } set { registryNumber = value; } }
		public string TaxIdentNumber { get { return taxIdentNumber; } set { taxIdentNumber = value; } }
		public bool PayVat { get { return payVat; } set { payVat = value; } }
		public int? PurchasePriceLevel { get { return purchasePriceLevel; } set { purchasePriceLevel = value; } }
		public CompanyGrp ParentGroup { get { return parentGroup; } set { parentGroup = value; } }
		public bool IsDeleted { get { return isDeleted; } set { isDeleted = value; } }
	}
}

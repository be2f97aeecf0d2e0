using System;

namespace QuaneRen.Devices.BankTerminals
{
	/// <summary>
	/// Дополнительное данное операции терминала (номер сертификата, пин-код...), которое вводит
	/// кассир или передает касса.
	/// </summary>
	[Serializable]
	public class TransactionInfoParameter
	{
		private readonly int id;
		private readonly string name;
		private readonly bool mandatory;
		private readonly bool isPassword;
		private string value = String.Empty;

		/// <param name="id">Номер данного в драйвере.</param>
		/// <param name="name">Подпись для ввода.</param>
		/// <param name="mandatory">Данное обязательно.</param>
		public TransactionInfoParameter(int id, string name, bool mandatory)
			: this(id, name, mandatory, false)
		{
		}

		/// <param name="isPassword">Вводимое значение скрывается (пин-код).</param>
		public TransactionInfoParameter(int id, string name, bool isRequired, bool isPassword = false)
		{
			this.id = id;
			this.name = name;
			this.mandatory = isRequired;
			this.isPassword = isPassword;
		}

		public int Id
		{
			get { return id; }
		}

		public string Name
		{
			get { return name; }
		}

		public bool Mandatory
		{
			get { return mandatory; }
		}

		public bool IsPassword
		{
			get { return isPassword; }
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>
		/// Подпись поля ввода, которую драйвер может сменить между вводами; пусто - Name.
		/// </summary>
		public string Description { get; set; }
	}
}

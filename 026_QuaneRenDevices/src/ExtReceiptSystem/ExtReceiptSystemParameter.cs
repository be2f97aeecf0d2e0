using System;

namespace QuaneRen.Devices.ExtReceiptSystem
{
	/// <summary>
	/// Параметр внешней кассовой системы
	/// </summary>
	public class ExtReceiptSystemParameter
	{
        #region Свойства
		private int id;
		private string description;
		private string value;
		private Boolean needFill;
	    private bool isPassword;
        /// <summary>
        /// Id and NeedFill are fixed here, and Value stays null until set. This overload leaves
        /// IsPassword false.
        /// </summary>
        public ExtReceiptSystemParameter(int id, string description, bool needFill)
        {
            this.id = id;
            this.description = description;
            this.needFill = needFill;
        }

        public ExtReceiptSystemParameter(int id, string description, bool needFill, bool isPassword)
        {
            this.id = id;
            this.description = description;
            this.needFill = needFill;
            this.isPassword = isPassword;
        }

        /// <summary>
        /// Маска ввода
        /// </summary>
        public bool IsPassword
        {
            get { return isPassword; }
        }

		/// <summary>
		/// уникальный интовый id параметра в коде
		/// </summary>
		public int Id		{
			get { return id; }
		}
		/// <summary>
		/// нужно ли вводить данные
		/// </summary>
		public bool NeedFill{
			get { return needFill; }
		}

		/// <summary>
		/// Описание параметра (отображается в форме ввода)
		/// </summary>
		public string Description {
			// Unlike Id and NeedFill, Description can still change after construction.
			get { return description; }
			set { description = value; }
		}
		/// <summary>
		/// устанавливаемое значение
		/// </summary>
		public string Value {
			get { return value; }
			set { this.value = value; }
		}

	    /// <summary>
		/// Значение созданное во внешнем приложении для данного типа определенное соглашением
		/// </summary>
        private object receiptEnvironmentValue;

        /// <summary>
        /// Untyped, so writer and reader must agree on what is stored. It is null until set.
        /// </summary>
        public object ReceiptEnvironmentValue
        {
            get { return receiptEnvironmentValue;}
            set { receiptEnvironmentValue = value; }
        }
        /// <summary>
        /// GUID параметра обмена
        /// </summary>

	    private Guid receiptEnvironmentKey;

        public Guid ReceiptEnvironmentKey
        {
            get { return receiptEnvironmentKey; }
            set { receiptEnvironmentKey = value; }
        }
	    
        #endregion
	}
}

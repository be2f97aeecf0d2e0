using System;

namespace QuaneRen.MP2003.CashDesk.Globals.OnlineArticleServices
{
	/// <summary>
	/// Вид значения параметра онлайн-товара.
	/// </summary>
	public enum ParameterDataType
	{
		String = 0,
		Int = 1,
		DateTime = 2,
		ComboBox = 3,
		QuestionHeadLine = 4
	}

	/// <summary>
	/// Параметр операции онлайн-товара (сертификат, телефон ...), который запрашивается у кассира
	/// и передаётся онлайн-сервису.
	/// </summary>
	[Serializable]
	public partial class OnlineArticleTransactionParameter
	{
		private int id;
		private string description;
		private bool indicatorOut;
		private bool needFill;
		private bool formOut;
		private object value = string.Empty;
		private ParameterDataType dataType = ParameterDataType.String;

		public OnlineArticleTransactionParameter(int id, string description, bool indicatorOut, bool needFill, bool formOut)
		{
			this.id = id;
			this.description = description;
			this.indicatorOut = indicatorOut;
			this.needFill = needFill;
			this.formOut = formOut;
		}

		public OnlineArticleTransactionParameter(int id, string description, bool indicatorOut, bool needFill)
			: this(id, description, indicatorOut, needFill, false)
		{
		}

		/// <summary>
		/// Параметр формы: required - обязателен, enabled - выводится на форму для ввода, isText - текст
		/// (false - число, null - текст).
		/// </summary>
		public OnlineArticleTransactionParameter(int id, string description, bool required, bool enabled, bool? isText)
			: this(id, description, false, required, enabled)
		{
			if (isText == false)
			{
				dataType = ParameterDataType.Int;
			}
		}

		/// <summary>Идентификатор параметра.</summary>
		public int Id { get { return id; } set { id = value; } }

		/// <summary>Описание (подсказка кассиру).</summary>
		public string Description { get { return description; } }

		/// <summary>Выводить на дисплей покупателя.</summary>
		public bool IndicatorOut { get { return indicatorOut; } }

		/// <summary>Обязателен для заполнения.</summary>
		public bool NeedFill { get { return needFill; } set { needFill = value; } }

		/// <summary>Выводить на форму.</summary>
		public bool FormOut { get { return formOut; } }

		/// <summary>Значение.</summary>
		public object Value
		{
			get { return value; }
			set { this.value = value; }
		}

		/// <summary>Вид значения.</summary>
		public ParameterDataType DataType
		{
			get { return dataType; }
			set { dataType = value; }
		}
	}
}

using System;
using System.Globalization;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Настраиваемый параметр драйвера устройства: ключ (номер параметра в драйвере),
	/// тип, значение, описание для пользователя и допустимые значения.
	/// Для хранения значение переводится в строку ToString().
	/// </summary>
	[Serializable]
	public class Parameter : ICloneable
	{
		#region ParametrType
		/// <summary>
		/// Тип параметра (определяет, какое из значений IntValue/StringValue/BoolVal действует).
		/// Несколько имён одного типа - синонимы.
		/// </summary>
		public enum ParametrType
		{
			/// <summary>Строка ограниченной длины (StringValue)</summary>
			String = 0,
			/// <summary>Целое из диапазона (IntValue)</summary>
			Integer = 1,
			Int = Integer,
			/// <summary>Да/нет (BoolVal)</summary>
			Boolean = 2,
			Logical = Boolean,
			/// <summary>Целое из списка значений (IntValue)</summary>
			Enumerator = 3,
			Enum = Enumerator,
			ComboBoxInt = Enumerator,
			/// <summary>Строка из списка значений (StringValue)</summary>
			MultiString = 4,
			ComboBoxString = MultiString,
			/// <summary>Тип устройства (IntValue)</summary>
			DeviceType = 5,
			/// <summary>Пароль-строка (StringValue)</summary>
			Password = 6,
			/// <summary>Пароль-число (IntValue)</summary>
			PasswordInt = 7,
			/// <summary>Шаблон печати (StringValue)</summary>
			Template = 8,
			/// <summary>Имя файла (StringValue)</summary>
			File = 9,
			/// <summary>Символ (StringValue из одного символа)</summary>
			Char = 10
		}
		#endregion

		/// <summary>
		/// Минимальная длина обычного строкового параметра (третий аргумент строкового конструктора).
		/// </summary>
		public const int PARAM_TYPE_STRING = 0;

		private readonly int key;
		private readonly ParametrType type;
		private readonly string description;
		private readonly int minValue;
		private readonly int maxValue;
		private string[] values;
		private int[] intValues;
		private readonly bool visible;

		private string stringValue = String.Empty;
		private int intValue = 0;
		private bool boolVal = false;

		#region Constructors
		/// <summary>
		/// Строковый параметр.
		/// </summary>
		/// <param name="minLength">Минимальная длина строки</param>
		/// <param name="maxLength">Максимальная длина строки</param>
		public Parameter(int key, string value, int minLength, int maxLength, string description)
		{
			this.key = key;
			this.type = ParametrType.String;
			this.stringValue = value == null ? String.Empty : value;
			this.minValue = minLength;
			this.maxValue = maxLength;
			this.description = description;
			this.visible = true;
		}

		/// <summary>
		/// Целый параметр из диапазона [minValue, maxValue].
		/// </summary>
		public Parameter(int key, int value, int minValue, int maxValue, string description)
			: this(key, value, minValue, maxValue, description, true)
		{
		}

		/// <summary>
		/// Целый параметр из диапазона [minValue, maxValue].
		/// </summary>
		/// <param name="visible">Показывать ли параметр пользователю в настройках</param>
		public Parameter(int key, int value, int minValue, int maxValue, string description, bool visible)
		{
			this.key = key;
			this.type = ParametrType.Integer;
			this.intValue = value;
			this.minValue = minValue;
			this.maxValue = maxValue;
			this.description = description;
			this.visible = visible;
		}

		/// <summary>
		/// Строка из списка значений.
		/// </summary>
		public Parameter(int key, string value, string[] values, string description)
		{
			this.key = key;
			this.type = ParametrType.MultiString;
			this.stringValue = value == null ? String.Empty : value;
			this.values = values == null ? new string[0] : (string[])values.Clone();
			this.description = description;
			this.visible = true;
		}

		/// <summary>
		/// Целое из списка значений.
		/// </summary>
		public Parameter(int key, int value, int[] values, string description)
		{
			this.key = key;
			this.type = ParametrType.Enumerator;
			this.intValue = value;
			this.intValues = values == null ? new int[0] : (int[])values.Clone();
			this.description = description;
			this.visible = true;
		}
		#endregion

		#region Properties
		/// <summary>Ключ (номер) параметра в драйвере</summary>
		public int Key
		{
			get { return this.key; }
		}

		/// <summary>Тип параметра</summary>
		public ParametrType Type
		{
			get { return this.type; }
		}

		/// <summary>Описание параметра для пользователя</summary>
		public string Description
		{
			get { return this.description; }
		}

		/// <summary>Минимум: значение целого параметра или длина строкового</summary>
		public int MinValue
		{
			get { return this.minValue; }
		}

		/// <summary>Максимум: значение целого параметра или длина строкового</summary>
		public int MaxValue
		{
			get { return this.maxValue; }
		}

		/// <summary>Допустимые строки (MultiString), иначе null</summary>
		public string[] Values
		{
			get { return this.values; }
		}

		/// <summary>Допустимые числа (Enumerator), иначе null</summary>
		public int[] IntValues
		{
			get { return this.intValues; }
		}

		/// <summary>Показывать ли параметр пользователю в настройках</summary>
		public bool Visible
		{
			get { return this.visible; }
		}

		/// <summary>Значение строкового параметра</summary>
		public string StringValue
		{
			get { return this.stringValue; }
			set { this.stringValue = value == null ? String.Empty : value; }
		}

		/// <summary>Значение целого параметра</summary>
		public int IntValue
		{
			get { return this.intValue; }
			set { this.intValue = value; }
		}

		/// <summary>Значение логического параметра</summary>
		public bool BoolVal
		{
			get { return this.boolVal; }
			set { this.boolVal = value; }
		}
		#endregion

		/// <summary>
		/// Значение параметра строкой для хранения: целые - числом, логические - "1"/"0",
		/// остальные - StringValue.
		/// </summary>
		public override string ToString()
		{
			switch (this.type)
			{
				case ParametrType.Integer:
				case ParametrType.Enumerator:
				case ParametrType.DeviceType:
				case ParametrType.PasswordInt:
					return this.intValue.ToString(CultureInfo.InvariantCulture);
				case ParametrType.Boolean:
					return this.boolVal ? "1" : "0";
				default:
					return this.stringValue;
			}
		}

		/// <summary>
		/// Независимая копия параметра.
		/// </summary>
		public Parameter Copy()
		{
			Parameter copy = (Parameter)this.MemberwiseClone();
			if (this.values != null)
			{
				copy.values = (string[])this.values.Clone();
			}
			if (this.intValues != null)
			{
				copy.intValues = (int[])this.intValues.Clone();
			}
			return copy;
		}

		public object Clone()
		{
			return this.Copy();
		}
	}
}

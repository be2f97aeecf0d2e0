using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Text field of a fixed maximum length in characters. It takes the room that the encoding
	/// needs for that many characters (Encoding.GetMaxByteCount), the text ended by a NUL.
	/// Without an encoding the text is UTF-16 (code page 1200), as in the packet header.
	/// </summary>
	public class FieldString : Field
	{
		/// <summary>
		/// Code page of fields saved or sized without an encoding: UTF-16, little-endian.
		/// </summary>
		public const int DefaultEncoding = 1200;

		private string val;
		private int maxLength;

		public FieldString(int maxLength) : this(maxLength, String.Empty) {}
		public FieldString(int maxLength, String val)
		{
			this.maxLength = maxLength;
			this.Value = val;
		}

		public override object ObjectValue
		{
			get
			{
				return this.Value;
			}
			set
			{
				// There is no flag byte for a string: null is kept as an empty text.
				if(value == null || value is DBNull)
				{
					this.Value = String.Empty;
				}
				else
				{
					this.Value = Convert.ToString(value);
				}
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(byte[] arr, int pos)
		{
			this.SaveBytes(arr, pos, DefaultEncoding);
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			SaveBytes(this.val, arr, pos, strEncoding);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			this.LoadVal(arr, pos, DefaultEncoding);
		}
		public override void LoadVal(byte[] arr, int pos, int strEncoding)
		{
			this.val = LoadValString(arr, pos, this.maxLength, strEncoding);
		}

		public override void SaveBytes(FileStream fileStream, int pos)
		{
			this.SaveBytes(fileStream, pos, DefaultEncoding);
		}
		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding)
		{
			SaveBytes(this.val, fileStream, pos, strEncoding);
		}

		public override void LoadVal(FileStream fileStream, int pos)
		{
			this.LoadVal(fileStream, pos, DefaultEncoding);
		}
		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			this.val = LoadValString(fileStream, pos, this.maxLength, strEncoding);
		}

		/// <summary>
		/// Texts longer than the maximum length throw ArgumentException.
		/// </summary>
		public string Value
		{
			get { return this.val; }
			set
			{
				string newVal = (value == null) ? String.Empty : value;
				CheckMaxLength(newVal, this.maxLength);
				this.val = newVal;
			}
		}

		public int MaxLength
		{
			get { return this.maxLength; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eString; }
		}

		/// <summary>
		/// Room in bytes for length characters in the default encoding (UTF-16).
		/// </summary>
		public static int GetByteSize(int length)
		{
			return GetStringByteSize(length, DefaultEncoding);
		}

		/// <summary>
		/// Room in bytes for length characters in the given code page.
		/// </summary>
		public static int GetByteSize(int length, int encoding)
		{
			return GetStringByteSize(length, encoding);
		}
	}
}

/*
 * Writes and reads a non-nullable Int64 as eight BitConverter bytes in machine byte order, either
 * at an offset in a byte array or at an absolute FileStream position. The strEncoding overloads
 * just call the plain ones.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Summary description for Field64.
	/// </summary>
	public class Field64 : Field
	{
		private Int64 val;

		public Field64() : this(0) {}
		public Field64(Int64 val) 
		{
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
				// Null throws ArgumentException. Otherwise Convert.ToInt64 converts the value,
				// turning the string "12" into 12, and throws FormatException for text it cannot
				// parse.
				if(value == null)
				{
					throw new ArgumentException(CultureStrings.NullNotSupported);
				}

				this.Value = Convert.ToInt64(value);
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			// Needs pos + 8 bytes of room in arr.
			BitConverter.GetBytes(this.val).CopyTo(arr, pos);
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			val = BitConverter.ToInt64(arr, pos);
		}
		public override void LoadVal(Byte[] arr, int pos, int strEncoding)
		{
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos)
		{
			Byte[] valByteArr = BitConverter.GetBytes(this.val);
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(valByteArr, 0, valByteArr.Length);
		}
		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding)
		{
			this.SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos)
		{
			// Eight bytes, the width SaveBytes writes.
			Byte[] valByteArr = new Byte[8];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(valByteArr, 0, 8);					
			this.val = BitConverter.ToInt64(valByteArr, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public Int64 Value
		{
			get { return val; }
			set { val = value; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eInt64; }
		}

		/// <summary>
		/// Returns 8 for offset arithmetic before any instance exists.
		/// </summary>
		public static int GetByteSize()
		{
			return qWordSize;
		}
	}
}

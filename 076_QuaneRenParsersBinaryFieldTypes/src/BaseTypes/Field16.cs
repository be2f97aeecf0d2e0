/*
 * Stores a non-nullable Int16 as two BitConverter bytes in machine byte order, at an offset in an
 * array or a FileStream. The strEncoding overloads forward to the plain ones because no text is
 * involved.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Summary description for Field16.
	/// </summary>
	public class Field16 : Field
	{
		private Int16 val;

		public Field16() : this((Int16)0) {}
		public Field16(Int16 val) 
		{
			this.Value = val;
		}

		public override object ObjectValue
		{
			get { 
				return this.Value;
			}
			set 
			{ 
				// Null is rejected with ArgumentException. Other values go through
				// Convert.ToInt16, which throws OverflowException for out-of-range input such as
				// 40000.
				if(value == null)
				{
					throw new ArgumentException(CultureStrings.NullNotSupported);
				}

				this.Value = Convert.ToInt16(value);
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			// The array must hold pos + 2 bytes or CopyTo throws.
			BitConverter.GetBytes(this.val).CopyTo(arr, pos);
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			val = BitConverter.ToInt16(arr, pos);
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
			// Reads back exactly the two bytes that SaveBytes writes at the same offset.
			Byte[] valByteArr = new Byte[2];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(valByteArr, 0, 2);					
			this.val = BitConverter.ToInt16(valByteArr, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public Int16 Value
		{
			get { return val; }
			set { val = value; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eInt16; }
		}

		/// <summary>
		/// Static, so callers can compute offsets before any instance exists.
		/// </summary>
		public static int GetByteSize()
		{
			return wordSize;
		}
	}
}

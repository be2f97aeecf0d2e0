/*
 * Stores a non-nullable Int32 as four BitConverter bytes in machine byte order, at an offset in an
 * array or a FileStream. The overloads taking strEncoding ignore it and forward to the plain ones.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Summary description for Field32.
	/// </summary>
	public class Field32 : Field
	{
		private Int32 val;

		public Field32() : this(0) {}
		public Field32(Int32 val) 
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
				// Null throws ArgumentException. Other input goes through Convert.ToInt32, which
				// rounds fractions to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
				if(value == null)
				{
					throw new ArgumentException(CultureStrings.NullNotSupported);
				}

				this.Value = Convert.ToInt32(value);
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			// pos + 4 must fit in the array, or CopyTo throws.
			BitConverter.GetBytes(this.val).CopyTo(arr, pos);
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			val = BitConverter.ToInt32(arr, pos);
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
			// Mirrors SaveBytes by seeking to pos and reading the same four bytes back.
			Byte[] valByteArr = new Byte[4];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(valByteArr, 0, 4);					
			this.val = BitConverter.ToInt32(valByteArr, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public Int32 Value
		{
			get { return val; }
			set { val = value; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eInt32; }
		}

		/// <summary>
		/// Static, so record layouts can add up slot widths without creating a field.
		/// </summary>
		public static int GetByteSize()
		{
			return dWordSize;
		}
	}
}

/*
 * Stores one UInt16 as a non-nullable binary field that is written to or read from a byte array or
 * a FileStream at a given offset. Every overload that takes a string encoding ignores it and
 * forwards to the plain one. ObjectValue converts any non-null object through Convert.ToUInt16, so
 * a value that is out of range or cannot be converted throws.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Unsigned 16-bit field, two bytes in machine (little-endian) order from BitConverter.
	/// </summary>
	public class FieldU16 : Field
	{
		private UInt16 val;

		public FieldU16() : this((UInt16)0) {}
		public FieldU16(UInt16 val)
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
				if(value == null)
				{
					throw new ArgumentException(CultureStrings.NullNotSupported);
				}

				// Convert.ToUInt16 accepts other numeric types and numeric strings, e.g. the int
				// 513 becomes 513, while -1 or 70000 throw OverflowException.
				this.Value = Convert.ToUInt16(value);
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			// BitConverter uses the machine's byte order, so on a little-endian host 513 is
			// written as the bytes 01 02; arr must have room for them at pos.
			BitConverter.GetBytes(this.val).CopyTo(arr, pos);
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			val = BitConverter.ToUInt16(arr, pos);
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
			// wordSize comes from Field and is also what GetByteSize reports; if the file ends
			// early, the bytes that were not read stay zero in this new array.
			Byte[] valByteArr = new Byte[wordSize];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(valByteArr, 0, wordSize);
			this.val = BitConverter.ToUInt16(valByteArr, 0);
		}
		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public UInt16 Value
		{
			get { return val; }
			set { val = value; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eUInt16; }
		}

		public static int GetByteSize()
		{
			return wordSize;
		}
	}
}

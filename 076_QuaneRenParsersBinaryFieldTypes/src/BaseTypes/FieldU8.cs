/*
 * Holds one Byte as a non-nullable field that takes exactly one byte in a byte array or a
 * FileStream. The encoding overloads ignore the encoding and forward to the plain ones.
 * ObjectValue rejects null and accepts any object that Convert.ToByte can turn into 0 to 255.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Unsigned byte field, one byte on the wire.
	/// </summary>
	public class FieldU8 : Field
	{
		private Byte val;

		public FieldU8() : this((Byte)0) {}
		public FieldU8(Byte val)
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

				// A value outside 0 to 255, e.g. 256, makes Convert.ToByte throw
				// OverflowException.
				this.Value = Convert.ToByte(value);
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			arr[pos] = this.val;
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			this.val = arr[pos];
		}
		public override void LoadVal(Byte[] arr, int pos, int strEncoding)
		{
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos)
		{
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.WriteByte(this.val);
		}
		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding)
		{
			this.SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos)
		{
			fileStream.Seek(pos, SeekOrigin.Begin);
			int b = fileStream.ReadByte();
			// ReadByte returns -1 at the end of the file; that case loads 0 instead of throwing,
			// so reading past the end gives a zero field.
			this.val = (b < 0) ? (Byte)0 : (Byte)b;
		}
		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public Byte Value
		{
			get { return val; }
			set { val = value; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eByte; }
		}

		public static int GetByteSize()
		{
			return 1;
		}
	}
}

/*
 * Stores a non-nullable SByte in a two-byte slot. The value is widened to Int16 on save and
 * narrowed back on load, so the layout matches Field16 while the range stays -128 to 127.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Summary description for Field8.
	/// </summary>
	public class Field8 : Field
	{
		private SByte val;

		public Field8() : this((SByte)0) {}
		public Field8(SByte val) 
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

				// Convert.ToSByte throws OverflowException outside -128 to 127, for example for
				// 200.
				this.Value = Convert.ToSByte(value);
			}
		}

		public override bool SupportNull
		{
			get { return false; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			// Widening keeps the sign: -5 becomes 0xFFFB and is written as FB FF on a
			// little-endian machine.
			BitConverter.GetBytes((Int16)val).CopyTo(arr, pos);
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			// In the default unchecked context the cast drops the high byte, so a slot holding 300
			// loads as 44.
			val = (SByte)BitConverter.ToInt16(arr, pos);
		}
		public override void LoadVal(Byte[] arr, int pos, int strEncoding)
		{
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos)
		{
			Byte[] valByteArr = BitConverter.GetBytes((Int16)val);
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(valByteArr, 0, valByteArr.Length);
		}
		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding)
		{
			this.SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos)
		{
			Byte[] valByteArr = new Byte[2];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(valByteArr, 0, 2);					
			this.val = (SByte)BitConverter.ToInt16(valByteArr, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public SByte Value
		{
			get { return val; }
			set { val = value; }
		}

		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eInt8; }
		}

		/// <summary>
		/// Returns 2, matching the widened slot rather than the single byte an SByte needs.
		/// </summary>
		public static int GetByteSize()
		{
			return wordSize;
		}
	}
}

/*
 * Keeps a nullable Int32 in five bytes: a flag byte of 0 or 1 at the offset, then four value
 * bytes. The flag is handled before the value. A null flag skips the value bytes in both
 * directions, so the data left in them stays as it was. The constructor calls the Value setter, so
 * a fresh field holds a value, not null.
 */
using System;
using System.IO;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Summary description for Field32Null.
	/// </summary>
	public class Field32Null : Field
	{
		private Int32 val;
		private bool isNull;

		public Field32Null() : this(0) {}
		public Field32Null(Int32 val) 
		{
			this.Value = val;
		}

		public override object ObjectValue
		{
			get 
			{
				if (this.isNull)
				{
					return null;
				}
				else
				{
					return this.Value;
				}
			}
			set 
			{
				// Null or DBNull only sets the flag; val keeps its old contents until IsNull or
				// Value is set.
				if(value == null || value is System.DBNull)
				{
					this.isNull = true;
				}
				else
				{
					this.Value = Convert.ToInt32(value);
				}
			}
		}
		public override bool SupportNull
		{
			get { return true; }
		}

		public override void SaveBytes(Byte[] arr, int pos)
		{
			SetIsNull(arr, pos, this.isNull);
			if (!this.isNull)
			{	
				// The value follows the flag: at pos 10, the flag sits at 10 and the value fills
				// 11 to 14.
				BitConverter.GetBytes(this.val).CopyTo(arr, pos + nullSize);
			}
		}
		public override void SaveBytes(byte[] arr, int pos, int strEncoding)
		{
			this.SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos)
		{
			isNull = LoadIsNull(arr, pos);
			if (!isNull)
			{
				val = BitConverter.ToInt32(arr, pos + nullSize);
			}
		}
		public override void LoadVal(Byte[] arr, int pos, int strEncoding)
		{
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos)
		{
			SetIsNull(fileStream, pos, this.isNull);
			if (this.isNull)
			{
				return;
			}

			Byte[] valByteArr = BitConverter.GetBytes(this.val);
			fileStream.Seek(pos + nullSize, SeekOrigin.Begin);
			fileStream.Write(valByteArr, 0, valByteArr.Length);
		}
		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding)
		{
			this.SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos)
		{
			// LoadIsNull throws on any flag other than 0 or 1. A null flag returns early and keeps
			// the previous val.
			this.isNull = LoadIsNull(fileStream, pos);
			if (this.isNull)
			{
				return;
			}

			Byte[] valByteArr = new Byte[4];
			fileStream.Seek(pos + nullSize, SeekOrigin.Begin);
			fileStream.Read(valByteArr, 0, 4);					
			this.val = BitConverter.ToInt32(valByteArr, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding)
		{
			LoadVal(fileStream, pos);
		}

		public Int32 Value
		{
			get 
			{ 
				// Reading a null field throws ParserException, while ObjectValue returns null for
				// the same state.
				if (this.isNull)
				{
					throw new ParserException(CultureStrings.RequestedFieldIsNull);
				}
				else
				{
					return val;
				}
			}
			set 
			{ 
				val = value;
				this.isNull = false;
			}
		}
		public override FieldTypeEnum FieldType
		{
			get { return FieldTypeEnum.eInt32Null; }
		}
		
		public bool IsNull
		{
			get {return this.isNull;}
			set
			{
				// Always zeroes val, so setting IsNull to false gives a value of 0.
				this.isNull = value;
				this.val = 0;
			}
		}

		public static int GetByteSize()
		{
			return dWordNullSize;
		}
	}
}

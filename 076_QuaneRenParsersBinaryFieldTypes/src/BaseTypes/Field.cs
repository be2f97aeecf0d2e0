/*
 * Serves as the base for fixed-layout binary fields. Each subclass writes or reads its value at a
 * caller-given offset, either in a byte array or at an absolute position in a FileStream. The
 * protected static helpers do three jobs: they store strings as encoded text plus a NUL inside a
 * worst-case byte slot, they keep a one-byte null flag ahead of nullable values, and they reject
 * over-long strings. The size constants let subclasses report slot widths through GetByteSize, so
 * callers can place fields back to back.
 */
using System;
using System.IO;
using System.Text;

namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes
{
	/// <summary>
	/// Summary description for Field.
	/// </summary>
	public abstract class Field
	{
		protected const int boolStringLength	= 5;
		protected const int byteStringLength	= 4;
		protected const int wordStringLength	= 6;
		protected const int dWordStringLength	= 11;
		protected const int qWordStringLength	= 20;
		protected const int singleStringLength	= 12; //-3.402823E38
		protected const int doubleStringLength	= 21; ////-1.79769313486232E308
		protected const int decimalStringLength	= 30; //-79228162514264337593543950335

		/// <summary>
		/// These are the byte widths of each value in the layout. Each nullable variant adds the
		/// one-byte null flag in front, so wordNullSize is 2 + 1 = 3 and decimalNullSize is 16 + 1
		/// = 17.
		/// </summary>
		protected const int boolSize = 1;
		protected const int wordSize = 2;
		protected const int dWordSize = 4;
		protected const int qWordSize = 8;
		protected const int singleSize = 4;
		protected const int doubleSize = 8;
		protected const int decimalSize = 16;
		protected const int nullSize = 1;
		protected const int boolNullSize = boolSize + nullSize;
		protected const int wordNullSize = wordSize + nullSize;
		protected const int dWordNullSize = dWordSize + nullSize;
		protected const int qWordNullSize = qWordSize + nullSize;
		protected const int singleNullSize = singleSize + nullSize;
		protected const int doubleNullSize = doubleSize + nullSize;
		protected const int decimalNullSize = decimalSize + nullSize;

		/// <summary>
		/// This is a single NUL character, encoded with the field's own code page, so its byte
		/// width follows that encoding, for example two bytes in UTF-16.
		/// </summary>
		private const string stringTerminator = "\0";

		public abstract FieldTypeEnum FieldType {get;}

		public abstract object ObjectValue {get; set;}

		public abstract bool SupportNull {get;}

		/// <summary>
		/// Overloads taking strEncoding pass it as a code page number to Encoding.GetEncoding in
		/// the string helpers below. The numeric fields here ignore it.
		/// </summary>
		public abstract void SaveBytes(byte[] arr, int pos);

		public abstract void SaveBytes(byte[] arr, int pos, int strEncoding);

		public abstract void LoadVal(byte[] arr, int pos);

		public abstract void LoadVal(byte[] arr, int pos, int strEncoding);

		public abstract void SaveBytes(FileStream fileStream, int pos);

		public abstract void SaveBytes(FileStream fileStream, int pos, int strEncoding);

		public abstract void LoadVal(FileStream fileStream, int pos);

		public abstract void LoadVal(FileStream fileStream, int pos, int strEncoding);

		/// <summary>
		/// Puts the encoded NUL right after the last text byte and leaves the rest of the slot as
		/// it was. The array must have room for both the text and the NUL, or Encoding.GetBytes
		/// throws ArgumentException.
		/// </summary>
		protected static void SaveBytes(string val, byte[] arr, int pos, int encoding)
		{
			Encoding enc = Encoding.GetEncoding(encoding);

			// запишем символы в массив
			int byteCount = enc.GetBytes(val, 0, val.Length, arr, pos);

			// запишем терминационный ноль
			enc.GetBytes(stringTerminator, 0, stringTerminator.Length, arr, pos + byteCount);
		}

		/// <summary>
		/// Decodes the whole worst-case slot for length characters, not just the stored text.
		/// Anything after the first NUL is dropped, so leftover bytes from an earlier, longer value
		/// do no harm.
		/// </summary>
		protected static string LoadValString(byte[] arr, int pos, int length, int encoding)
		{
			Encoding enc = Encoding.GetEncoding(encoding);

			// преобразуем кол-во байтов заявленное для строки
			int fieldByteCount = GetStringByteSize(length, encoding);
			string strBuf = enc.GetString(arr, pos, fieldByteCount);

			// находим заявленный конец строки
			int len = strBuf.IndexOf(stringTerminator);

			return strBuf.Substring(0, len); // строка до терминатора
		}

		protected static void SaveBytes(string val, FileStream fileStream, int pos, int encoding)
		{
			Encoding enc = Encoding.GetEncoding(encoding);

			// запишем символы в массив
			Byte[] byteArr = enc.GetBytes(val);

			// The terminator write below carries on from where this text write ends, so no second
			// seek is needed.
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(byteArr, 0, byteArr.Length);

			// запишем терминационный ноль
			byteArr = enc.GetBytes(stringTerminator);
			fileStream.Write(byteArr, 0, byteArr.Length);
		}

		protected static string LoadValString(FileStream fileStream, int pos, int length, int encoding)
		{
			Encoding enc = Encoding.GetEncoding(encoding);

			// преобразуем кол-во байтов заявленное для строки
			int fieldByteCount = GetStringByteSize(length, encoding);
			Byte[] byteArr = new Byte[fieldByteCount];

			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(byteArr, 0, fieldByteCount);

			// преобразуем в строку
			string strBuf = enc.GetString(byteArr, 0, fieldByteCount);

			// находим заявленный конец строки
			int len = strBuf.IndexOf(stringTerminator);

			return strBuf.Substring(0, len); // строка до терминатора
		}

		/// <summary>
		/// Takes the worst case from GetMaxByteCount, so a string slot has the same width whatever
		/// it holds. Readers rely on this fixed width to find the following field.
		/// </summary>
		protected static int GetStringByteSize(int fieldLength, int encoding)
		{
			Encoding enc = Encoding.GetEncoding(encoding);
			return enc.GetMaxByteCount(fieldLength);
		}

		protected static void SetIsNull(byte[] arr, int pos, bool isNull)
		{
			if (isNull)
			{
				arr[pos] = 1;
			}
			else
			{
				arr[pos] = 0;
			}
		}
		protected static void SetIsNull(FileStream fileStream, int pos, bool isNull)
		{
			fileStream.Seek(pos, SeekOrigin.Begin);
			Byte[] byteArr = new Byte[1];
			if (isNull)
			{
				byteArr[0] = 1;
			}
			else
			{
				byteArr[0] = 0;
			}
			fileStream.Write(byteArr, 0, byteArr.Length);
		}

		/// <summary>
		/// Only 0 and 1 are accepted. Any other byte throws ParserException, which exposes a flag
		/// read at the wrong offset.
		/// </summary>
		protected static bool LoadIsNull(byte[] arr, int pos)
		{
			if (arr[pos] == 0)
			{
				return false;
			}
			else if (arr[pos] == 1)
			{
				return true;
			}
			else
			{
				throw new ParserException(CultureStrings.InvalidNullFlag);
			}
		}
		protected static bool LoadIsNull(FileStream fileStream, int pos)
		{
			Byte[] byteArr = new Byte[1];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(byteArr, 0, byteArr.Length);
			if (byteArr[0] == 0)
			{
				return false;
			}
			else if (byteArr[0] == 1)
			{
				return true;
			}
			else
			{
				throw new ParserException(CultureStrings.InvalidNullFlag);
			}
		}

		/// <summary>
		/// Counts characters, not bytes: with maxLength 20, a 20-character string passes and a
		/// 21-character one throws ArgumentException.
		/// </summary>
		protected static void CheckMaxLength(string val, int maxLength)
		{
			if (val.Length > maxLength )
			{
				string msg = string.Format(CultureStrings.StringValueTooLong, val, maxLength);
				throw new ArgumentException(msg);
			}
		}
	}
}

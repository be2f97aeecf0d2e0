/*
 * Holds a variable-length byte array capped at maxLength and moves it to and from a byte array or
 * FileStream at an offset. The layout is a 4-byte BitConverter length followed by exactly that
 * many data bytes. The stored size therefore follows the current value, not maxLength. GetByteSize
 * and GetLength convert between data length and stored size: 10 data bytes take 14, and
 * GetLength(14) gives back 10. The strEncoding overloads forward without using the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldBin : Field {
		/// <summary>
		/// May be shorter than maxLength; its own Length is what gets written as the prefix.
		/// </summary>
		private byte[] val;
		private int maxLength;

		/// <summary>
		/// Starts as maxLength zero bytes, so saving before any assignment writes a full
		/// zero-filled buffer.
		/// </summary>
		public FieldBin(int maxLength) {
			val = new byte[maxLength];
			this.maxLength = maxLength;
		}

		/// <summary>
		/// The cap becomes the given array's length, and this instance keeps a reference to that
		/// same array.
		/// </summary>
		public FieldBin(byte[] val) {
			this.val = val;
			this.maxLength = val.Length;
		}

		public override object ObjectValue {
			get { return Value; }
			set { 
				// Null and DBNull become an empty array, which saves as a zero length prefix with
				// no data bytes.
				if (value == null || value is DBNull) {
					val = new byte[0];
					return;
				}

				// A value that is not a byte[] throws InvalidCastException here, before the length
				// check.
				byte[] tmp = (byte[])value;
				if (tmp.Length > maxLength) {
					string msg = string.Format(CultureStrings.BinValueTooLong, maxLength);
					throw new ArgumentException(msg);
				}
				Value = tmp;
				
			}
		}

		public override bool SupportNull { get { return true; } }

		public override void SaveBytes(byte[] arr, int pos) {
			BitConverter.GetBytes(val.Length).CopyTo(arr, pos);
			Array.Copy(val, 0, arr, pos + 4, val.Length);
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			int dataLength = BitConverter.ToInt32(arr, pos);
			// Copies into a new val buffer of dataLength bytes, so DataLength reports dataLength
			// afterwards.
			val = new byte[dataLength];
			Array.Copy(arr, pos + 4, val, 0, dataLength);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos) {
			byte[] dataLength = BitConverter.GetBytes(val.Length);
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(dataLength, 0, dataLength.Length);
			// After the length write the stream already sits at pos + 4, so the data follows with
			// no extra seek.
			fileStream.Write(val, 0, val.Length);
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			byte[] dataLength = new byte[4];
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(dataLength, 0, 4);
			int length = BitConverter.ToInt32(dataLength, 0);
			// Continues from pos + 4 into a new val buffer of length bytes.
			val = new byte[length];
			fileStream.Read(val, 0, length);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}

		public byte[] Value {
			get { return val; }
			set {
				// Enforces the cap: arrays up to maxLength bytes, including empty ones, are
				// accepted.
				if (value.Length > maxLength) {
					string msg = string.Format(CultureStrings.BinValueTooLong, maxLength);
					throw new ArgumentException(msg);
				}
				val = value;
			}
		}

		public int DataLength { get { return val.Length; } }

		public int MaxLength { get { return maxLength; } }

		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eBin; } }

		//Size is in bytes
		public static int GetByteSize(int length) { return 4 + length; }
		
		//Size is in bytes + 4
		public static int GetLength(int byteSize) { return byteSize - 4; }
	}

}

/*
 * Holds a non-nullable bool and moves it to and from one byte in a byte array or FileStream at a
 * given offset. BitConverter handles the conversion in both directions. The strEncoding overloads
 * forward to the plain ones and ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldBool : Field {
		private bool val;

		public FieldBool() : this(false) {}
		
		public FieldBool(bool val) {
			Value = val;
		}

		public override object ObjectValue {
			get { return Value; }
			set { 
				// Null is rejected here. Other values go through Convert.ToBoolean, so 1 or the
				// string "true" give true, while DBNull throws InvalidCastException inside the
				// conversion.
				if (value == null) throw new ArgumentException(CultureStrings.NullNotSupported);
				Value = Convert.ToBoolean(value); 
			}
		}

		public override bool SupportNull { get { return false; } }

		public override void SaveBytes(byte[] arr, int pos) {
			BitConverter.GetBytes(val).CopyTo(arr, pos);
		}

		public override void SaveBytes(byte[] arr, int pos, int strEncoding) {
			SaveBytes(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos) {
			// BitConverter.ToBoolean treats any non-zero byte as true, so a stored 0x02 loads as
			// true.
			val = BitConverter.ToBoolean(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}

		public override void SaveBytes(FileStream fileStream, int pos) {
			byte[] bytesToWrite = BitConverter.GetBytes(val);

			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			// BitConverter.GetBytes(bool) produces a single byte, matching GetByteSize and this
			// one-byte read.
			byte[] bytesToRead = new byte[1];
			
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, bytesToRead.Length);
			val = BitConverter.ToBoolean(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public bool Value {
			get { return val; }
			set {  val = value; }
		}

		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eBoolean; } }

		public static int GetByteSize() { return 1; }

	}
}

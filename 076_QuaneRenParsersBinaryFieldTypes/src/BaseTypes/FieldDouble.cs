/*
 * Holds a non-nullable double and moves it to and from its 8 BitConverter bytes, in the machine's
 * byte order, within a byte array or FileStream at a given offset. The strEncoding overloads
 * forward to the plain ones without using the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldDouble : Field {
		private double val;
		
		public FieldDouble() : this(0) {}
		
		public FieldDouble(double val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { return Value; }
			set { 
				if (value == null) throw new ArgumentException(CultureStrings.NullNotSupported);
				Value = Convert.ToDouble(value); 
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
			val = BitConverter.ToDouble(arr, pos);
		}

		public override void LoadVal(byte[] arr, int pos, int strEncoding) {
			LoadVal(arr, pos);
		}
        
		public override void SaveBytes(FileStream fileStream, int pos) {
			byte[] bytesToWrite = BitConverter.GetBytes(val);
			// Seeks to the absolute offset first, so the write does not depend on the stream's
			// current position.
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Write(bytesToWrite, 0, bytesToWrite.Length);
		}

		public override void SaveBytes(FileStream fileStream, int pos, int strEncoding) {
			SaveBytes(fileStream, pos);
		}

		public override void LoadVal(FileStream fileStream, int pos) {
			byte[] bytesToRead = new byte[8];
			fileStream.Seek(pos, SeekOrigin.Begin);
			// Reads exactly the 8 bytes that GetByteSize reports.
			fileStream.Read(bytesToRead, 0, 8);
			val = BitConverter.ToDouble(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public double Value {
			get { return val; }
			set {  val = value; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eDouble; } }

		public static int GetByteSize() {return 8; }
	}
}

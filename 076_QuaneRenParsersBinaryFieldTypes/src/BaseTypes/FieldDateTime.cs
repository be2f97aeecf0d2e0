/*
 * Holds a non-nullable DateTime as its tick count in a long and moves it to and from 8
 * BitConverter bytes in a byte array or FileStream at a given offset. Only ticks are stored, so
 * DateTimeKind is dropped and a loaded value comes back as Unspecified. The strEncoding overloads
 * ignore the encoding.
 */
namespace QuaneRen.Parsers.Binary.FieldTypes.BaseTypes {
	using System;
	using System.IO;

	public class FieldDateTime : Field {
		/// <summary>
		/// The tick count as returned by DateTime.Ticks.
		/// </summary>
		private long val;

		/// <summary>
		/// A default instance carries the current local time rather than DateTime.MinValue.
		/// </summary>
		public FieldDateTime() : this(DateTime.Now) {}
		
		public FieldDateTime(DateTime val) {
			Value = val;
		}

		public override object ObjectValue { 
			get { return Value; }	
			set { 
				if (value == null) throw new ArgumentException(CultureStrings.NullNotSupported);
				// This is an unbox, so only a boxed DateTime is accepted; a string or DBNull
				// throws InvalidCastException.
				Value = (DateTime)value; 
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
			val = BitConverter.ToInt64(arr, pos);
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
			byte[] bytesToRead = new byte[8];
			
			fileStream.Seek(pos, SeekOrigin.Begin);
			fileStream.Read(bytesToRead, 0, 8);
			val = BitConverter.ToInt64(bytesToRead, 0);
		}

		public override void LoadVal(FileStream fileStream, int pos, int strEncoding) {
			LoadVal(fileStream, pos);
		}
		
		public DateTime Value {
			// The DateTime constructor throws ArgumentOutOfRangeException if the loaded bytes give
			// ticks outside the DateTime range.
			get { return new DateTime(val); }
			set { val = value.Ticks; }
		}
		
		public override FieldTypeEnum FieldType { get { return FieldTypeEnum.eDateTime; } }

		public static int GetByteSize() { return 8; } 
	}
}

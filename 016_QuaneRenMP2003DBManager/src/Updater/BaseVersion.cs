/*
 * Holds a two-part version number such as 2.15 and orders versions by the first part, then the
 * second. The string constructor and the Ver setter parse text split at a dot, and the Ver getter
 * formats it back. Equals, GetHashCode, the operators and CompareTo all work from the two ushort
 * parts.
 */
using System;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DBManager.Updater
{
	public class BaseVersion : IComparable
	{
		#region Constructors & Destructors

		public BaseVersion(ushort hi, ushort low)
		{
			hiVer = hi;
			lowVer = low;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="val"></param>
		public BaseVersion(string val)
		{
			Ver = val;
		}

		#endregion

		#region Properties

		public ushort HiVer
		{
			get{ return hiVer; }
			set{ hiVer = value; }
		}

		public ushort LowVer
		{
			get{ return lowVer; }
			set{ lowVer = value; }
		}

		public string Ver
		{
			get{ return string.Format("{0}{1}{2}", hiVer, delimiter, lowVer); }
			set
			{
				string formatError = CultureStrings.VersionFormatInvalid;
				// Surrounding spaces are trimmed first. "3" gives 3 and 0, "2.15" gives 2 and 15,
				// and "1.2.3" throws FormatException.
				string[] t = value.Trim().Split(delimiter);
				if ( t.Length == 0 || t.Length > 2 )
					throw new FormatException(formatError);
				if ( !StringHelper.IsNumeric(t[0]) )
					throw new FormatException(formatError);
				if ( t.Length == 2 ) 
				{
					if ( !StringHelper.IsNumeric(t[1]) )
						throw new FormatException(formatError);
					// A part that passes IsNumeric but exceeds 65535 makes Convert.ToUInt16 throw
					// OverflowException. A part such as "05" becomes 5, so "2.05" reads back as
					// "2.5".
					lowVer = Convert.ToUInt16(t[1]);
				}
				else
					lowVer = 0;
				hiVer = Convert.ToUInt16(t[0]);
				
			}
		}

		#endregion

		#region Paif

		const char delimiter = '.';
		private ushort hiVer = 1;
		private ushort lowVer;

		#endregion

		#region Object overrided methods

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return this.Ver;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override bool Equals(object obj)
		{
			if ( obj == null )
				return false;

			// Requires the exact same runtime type, so an instance of a derived class never equals
			// a plain BaseVersion.
			if ( this.GetType() != obj.GetType() )
				return false;

			BaseVersion v = (BaseVersion)obj;
			if ( this.HiVer != v.HiVer || this.LowVer != v.LowVer )
				return false;

			return true;
		}
		#endregion

		#region Version comparisons

		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		public static bool operator == (BaseVersion obj1, BaseVersion obj2)
		{
			// Handles null on either side without calling Equals on a null reference; two nulls
			// count as equal.
			if ( ReferenceEquals(obj1, null) )
				return ReferenceEquals(obj2, null);
			return obj1.Equals(obj2);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		public static bool operator != (BaseVersion obj1, BaseVersion obj2)
		{
			return !(obj1 == obj2);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		public static bool operator > (BaseVersion obj1, BaseVersion obj2)
		{
			// Parts compare as numbers, so 2.10 is greater than 2.9 because 10 > 9. This operator
			// and the other ordering operators dereference both operands, so both must be
			// non-null.
			if ( obj1.HiVer > obj2.HiVer )
				return true;
			if ( obj1.HiVer == obj2.HiVer && obj1.LowVer > obj2.LowVer )
				return true;
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		public static bool operator < (BaseVersion obj1, BaseVersion obj2)
		{
			if ( obj1.HiVer < obj2.HiVer )
				return true;
			if ( obj1.HiVer == obj2.HiVer && obj1.LowVer < obj2.LowVer )
				return true;
			return false;
		}
		
		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		public static bool operator >= (BaseVersion obj1, BaseVersion obj2)
		{
			if ( obj1.HiVer > obj2.HiVer )
				return true;
			if ( obj1.HiVer == obj2.HiVer && obj1.LowVer >= obj2.LowVer )
				return true;
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="obj1"></param>
		/// <param name="obj2"></param>
		/// <returns></returns>
		public static bool operator <= (BaseVersion obj1, BaseVersion obj2)
		{
			if ( obj1.HiVer < obj2.HiVer )
				return true;
			if ( obj1.HiVer == obj2.HiVer && obj1.LowVer <= obj2.LowVer )
				return true;
			return false;
		}
		#endregion

		#region IComparable Members

		public override int GetHashCode()
		{
			// Equal versions format to the same Ver text, so hashing that string stays consistent
			// with Equals.
			return this.Ver.GetHashCode();
		}

		/// <summary>
		/// IComparable interface
		/// </summary>
		public int CompareTo(object obj)
		{
			BaseVersion obj2 = obj as BaseVersion;
			// The overloaded == returns true for a null reference, so both a null argument and a
			// non-BaseVersion argument throw ArgumentException.
			if ( obj2 == null )
				throw new ArgumentException("object is not a BaseVersion");

			if ( this > obj2 )
				return 1;
			if ( this < obj2 )
				return -1;
			return 0;
		}

		#endregion
	}
}

using System;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Операции с массивами.
	/// </summary>
	public sealed class ArrayHelper
	{
		private ArrayHelper()
		{
		}

		/// <summary>
		/// Побайтное сравнение массивов (по 8 байт за шаг). Два null равны, null и массив - нет.
		/// </summary>
		public static unsafe bool UnsafeCompare(byte[] a1, byte[] a2)
		{
			if (a1 == a2)
			{
				return true;
			}
			if (a1 == null || a2 == null || a1.Length != a2.Length)
			{
				return false;
			}
			fixed (byte* p1 = a1, p2 = a2)
			{
				byte* x1 = p1;
				byte* x2 = p2;
				int l = a1.Length;
				for (int i = 0; i < l / 8; i++, x1 += 8, x2 += 8)
				{
					if (*((long*)x1) != *((long*)x2))
					{
						return false;
					}
				}
				for (int i = 0; i < l % 8; i++, x1++, x2++)
				{
					if (*x1 != *x2)
					{
						return false;
					}
				}
				return true;
			}
		}
	}
}

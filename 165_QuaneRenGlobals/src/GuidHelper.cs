using System;

namespace QuaneRen.Globals
{
	/// <summary>
	/// Хранение Guid в базе двумя числами Int64: первые и последние 8 байт Guid.ToByteArray().
	/// </summary>
	public sealed class GuidHelper
	{
		private GuidHelper()
		{
		}

		/// <summary>
		/// Разложить Guid на две части.
		/// </summary>
		public static void ToInt64(Guid guid, out long part1, out long part2)
		{
			byte[] bytes = guid.ToByteArray();
			part1 = BitConverter.ToInt64(bytes, 0);
			part2 = BitConverter.ToInt64(bytes, 8);
		}

		/// <summary>
		/// Разложить Guid на две части в уже существующие переменные (прежние значения
		/// не используются); null даёт две нулевые части.
		/// </summary>
		public static void ToInt64(Guid? guid, ref long part1, ref long part2)
		{
			if (!guid.HasValue)
			{
				part1 = 0;
				part2 = 0;
				return;
			}
			ToInt64(guid.Value, out part1, out part2);
		}

		/// <summary>
		/// Собрать Guid из двух частей, полученных ToInt64.
		/// </summary>
		public static Guid ToGuid(long part1, long part2)
		{
			byte[] bytes = new byte[16];
			Array.Copy(BitConverter.GetBytes(part1), 0, bytes, 0, 8);
			Array.Copy(BitConverter.GetBytes(part2), 0, bytes, 8, 8);
			return new Guid(bytes);
		}
	}
}

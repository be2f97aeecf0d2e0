using System;

namespace QuaneRen.MP2003.SyncService.DataSync
{
	/// <summary>
	/// Разбор параметров из таблиц сервера синхронизации
	/// </summary>
	public sealed class ParamParser
	{
		private ParamParser()
		{
		}

		/// <summary>
		/// Тип блокировки из поля BLOCKTYPE: число (сумма флагов) или имена через запятую
		/// ("Client, Server"). Пустое значение - NotBlocked.
		/// </summary>
		public static BlockType StringToBlockType(string blockType)
		{
			if (blockType == null || blockType.Trim().Length == 0)
				return BlockType.NotBlocked;
			return (BlockType)Enum.Parse(typeof(BlockType), blockType.Trim(), true);
		}
	}
}

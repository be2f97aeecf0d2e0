using System;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.CommonUnits.DataAccess
{
	/// <summary>
	/// Общие для мапперов поля таблиц и преобразование флагов: в базе флаг - число 1 или 0.
	/// </summary>
	public static class DataMapperHelper
	{
		/// <summary>
		/// Поле признака удаления (0 - запись действующая).
		/// </summary>
		public const string DelFlag = SyncConst.DelFlagField;

		/// <summary>
		/// Поле номера обновления.
		/// </summary>
		public const string UpdateNum = SyncConst.UpdateNumField;

		/// <summary>
		/// Значение флага для записи в базу: 1 для true, 0 для false.
		/// </summary>
		public static int BoolToDbData(bool value)
		{
			return value ? 1 : 0;
		}

		/// <summary>
		/// Флаг из значения поля: любое ненулевое число - true. DBNull не допускается
		/// (InvalidCastException).
		/// </summary>
		public static bool DbDataToBool(object value)
		{
			return Convert.ToInt32(value) != 0;
		}
	}
}

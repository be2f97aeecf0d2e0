/*
 * Holds the NUMPROPERTY table name, its column names and the numeric keys stored in
 * NUMPROPERTYKEY. The keys are an enum in which several names share one number.
 */
namespace QuaneRen.MP2003.Globals
{
	public static partial class SyncConst
	{
		/// <summary>
		/// Таблица NUMPROPERTY: имя таблицы и имена её полей.
		/// </summary>
		public static class NumProperty
		{
			public const string TableName = "NUMPROPERTY";
			public const string NumberID = "NUMBERID";
			public const string NumPropertyKey = "NUMPROPERTYKEY";
			public const string PropertyGrpID = "PROPERTYGRPID";

			/// <summary>
			/// Ключи свойств (поле NUMPROPERTYKEY).
			/// </summary>
			public enum PropertyKey
			{
				/// <summary>
				/// Names with the same number are aliases. Converting a value such as 14 back to a
				/// name may give any one of them.
				/// </summary>
				FreepackIsgroup = 13,
				NumProp13 = 13,
				Age = 14,
				AgeLimit = 14,
				AgeLimitYears = 14,
				MinAge = 14,
				NumProp14 = 14,
				/// <summary>
				/// The numbers skip between 14, 22 and 24, so a cast from an unlisted key such as
				/// 23 has no name.
				/// </summary>
				NumProp22 = 22,
				IsLightArt = 24,
				NumProp24 = 24,
				PriceCalcByArtScale = 24,
				IsNotArtWeighting = 25,
				NumProp25 = 25,
				PriceCalcByArtScaleAbsence = 25,
				IsInaccurateWeighting = 26,
				NumProp26 = 26,
				PriceCalcByWeightControlDeviceAbsence = 26,
				DisplayPromoIcon = 27,
				IsPromotion = 27,
				NumProp27 = 27,
				NumProp30 = 30,
				ScaleErrorAbsolute = 30,
				/// <summary>
				/// From 31 onward each number has a single name, except 31, which has two.
				/// </summary>
				BaseEventTime = 31,
				CalcmassTbn = 31,
				QuantStep = 32,
				ARTB_COEFF = 33,
				KKMPrintType = 34,
				IsPrintLabel = 35,
				IsExpDateFormSet = 36,
				LabelTypeByStandard = 37
			}
		}
	}
}

/*
 * Writes a value into a device parameter, taken either from a string or from another parameter,
 * choosing the field by the parameter's type. Boolean goes to BoolVal, Enumerator and DeviceType
 * to IntValue, String and MultiString to StringValue. Any other type returns without changing
 * anything.
 */
using System;
using QuaneRen.Globals;

namespace QuaneRen.MP2003.DeviceSupport.Entities {
	/// <summary>
	/// Хэлпер для параметров
	/// </summary>
	public static class ParameterHelper {
		/// <summary>
		/// Установить значение параметра.
		/// </summary>
		/// <param name="parameter">Параметр</param>
		/// <param name="value">Значение</param>
		public static void SetParameterValue(Parameter parameter, String value) {
			if (parameter == null) throw new ArgumentNullException("parameter");
			if (value == null) throw new ArgumentNullException("value");
			
			if (parameter.Type == Parameter.ParametrType.Boolean) {
				Int32 intValue;
				// Booleans are stored as numbers: "1" sets true, any other integer such as "0" or
				// "2" sets false, and text that is not an integer throws ArgumentException.
				if (Int32.TryParse(value, out intValue) == false) throw new ArgumentException();
				parameter.BoolVal = intValue == 1;
				return;
			}
			if (parameter.Type == Parameter.ParametrType.Enumerator || parameter.Type == Parameter.ParametrType.DeviceType) {
				Int32 intValue;
				if (Int32.TryParse(value, out intValue) == false) throw new ArgumentException();
				parameter.IntValue = intValue;
				return;
			}
			if (parameter.Type == Parameter.ParametrType.String || parameter.Type == Parameter.ParametrType.MultiString) {
				parameter.StringValue = value;
				return;
			}
		}

		/// <summary>
		/// Установить значение параметра.
		/// </summary>
		/// <param name="parameterToSet">Устанавливаемый параметр</param>
		/// <param name="etalonParameter">Параметр, из которого устанавливается значение</param>
		public static void SetParameterValue(Parameter parameterToSet, Parameter etalonParameter) {
			if (parameterToSet == null) throw new ArgumentNullException("parameterToSet");
			if (etalonParameter == null) throw new ArgumentNullException("etalonParameter");
			// Both parameters must have the same type, or the field read from the source would not
			// be the one the target uses.
			if (parameterToSet.Type != etalonParameter.Type) throw new ArgumentException();
			
			if (parameterToSet.Type == Parameter.ParametrType.Boolean) {
				parameterToSet.BoolVal = etalonParameter.BoolVal;
				return;
			}
			if (parameterToSet.Type == Parameter.ParametrType.Enumerator || parameterToSet.Type == Parameter.ParametrType.DeviceType) {
				parameterToSet.IntValue = etalonParameter.IntValue;
				return;
			}
			if (parameterToSet.Type == Parameter.ParametrType.String || parameterToSet.Type == Parameter.ParametrType.MultiString) {
				parameterToSet.StringValue = etalonParameter.StringValue;
				return;
			}
		}
	}
}

/*
 * Produces one constructor argument for ConstructorBasedReflectionMapper from a single named field
 * of a row. The field's raw value goes through each custom converter in order, and then
 * ConvertCustomParameter turns the result into an Int32 or DateTime using the invariant culture.
 */
using System;
using System.Data;
using System.Globalization;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.Converters;
using QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreators;

namespace QuaneRen.MP2003.CommonUnits.ConstructorBasedMapping.ParameterCreatorse
{
	/// <summary>
	/// Параметр из одного поля строки: значение поля проходит конвертеры по порядку, затем
	/// ConvertCustomParameter (по умолчанию - приведение к dataType).
	/// </summary>
	public class SingleFieldParameterCreator : IParameterCreator
	{
		private string fieldName;
		private DataType dataType;
		private CustomConverter[] customConverters;

		public SingleFieldParameterCreator(string fieldName, DataType dataType)
			: this(fieldName, dataType, new CustomConverter[0])
		{
		}

		public SingleFieldParameterCreator(string fieldName, DataType dataType, params CustomConverter[] customConverters)
		{
			if (fieldName == null)
			{
				throw new ArgumentNullException("fieldName");
			}
			this.fieldName = fieldName;
			this.dataType = dataType;
			// A null params array is replaced by an empty one, so the loop in CreateParameter runs
			// zero times and the raw value goes straight to ConvertCustomParameter.
			this.customConverters = customConverters ?? new CustomConverter[0];
		}

		public object CreateParameter(DataRow row)
		{
			object value = row[fieldName];
			foreach (CustomConverter converter in customConverters)
			{
				// Each converter gets the previous converter's output, so converters A then B give
				// B(A(row[fieldName])).
				value = converter.Convert(value);
			}
			return ConvertCustomParameter(row, value);
		}

		/// <summary>
		/// Приводит значение к dataType (числа и даты в инвариантной культуре).
		/// </summary>
		protected virtual object ConvertCustomParameter(DataRow row, object covertedValue)
		{
			switch (dataType)
			{
				case DataType.Int32:
					return Convert.ToInt32(covertedValue, CultureInfo.InvariantCulture);
				// Any dataType other than Int32 ends up in the DateTime conversion.
				default:
					return Convert.ToDateTime(covertedValue, CultureInfo.InvariantCulture);
			}
		}
	}
}

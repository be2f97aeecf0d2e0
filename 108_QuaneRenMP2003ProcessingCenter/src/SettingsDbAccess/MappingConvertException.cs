using System;

namespace QuaneRen.MP2003.ProcessingCenter.SettingsDbAccess
{
	/// <summary>
	/// Occurs when one of values that has been read from DataBase couldn't be converted to POCO. 
	/// </summary>
	internal class MappingConvertException :Exception
	{
		/// <summary>
		/// Key value of setting item causes an error.
		/// </summary>
		private int keyValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="MappingConvertException"/> class.
		/// </summary>
		/// <param name="keyValue">Key value of setting item causes an error.</param>
		public MappingConvertException(int keyValue) : base()
		{
			this.keyValue = keyValue;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="MappingConvertException"/> class.
		/// </summary>
		/// <param name="keyValue">Key value of setting item causes an error.</param>
		/// <param name="innerException">Inner exception.</param>
		public MappingConvertException(int keyValue, Exception innerException)
			: base(string.Empty, innerException)
		{
			// The message is empty, so the key is the only detail, apart from the inner exception,
			// that says which setting failed to convert.
			this.keyValue = keyValue;
		}

		/// <summary>
		/// Gets key value.
		/// </summary>
		public int KeyValue
		{
			get
			{
				return this.keyValue;
			}
		}
	}
}

namespace QuaneRen.Parsers.Binary.FieldTypes {
	/// <summary>
	///   A strongly-typed resource class, for looking up localized strings, etc.
	/// </summary>
	internal class CultureStrings {
		private static global::System.Resources.ResourceManager resourceMan;
		private static global::System.Globalization.CultureInfo resourceCulture;

		internal CultureStrings() {
		}

		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					resourceMan = new global::System.Resources.ResourceManager("QuaneRen.Parsers.Binary.FieldTypes.CultureStrings", typeof(CultureStrings).Assembly);
				}
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		///   Looks up a localized string similar to The binary value is longer than {0} bytes..
		/// </summary>
		internal static string BinValueTooLong {
			get { return ResourceManager.GetString("BinValueTooLong", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to Invalid null flag of a field..
		/// </summary>
		internal static string InvalidNullFlag {
			get { return ResourceManager.GetString("InvalidNullFlag", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The field does not accept null..
		/// </summary>
		internal static string NullNotSupported {
			get { return ResourceManager.GetString("NullNotSupported", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The requested field is null..
		/// </summary>
		internal static string RequestedFieldIsNull {
			get { return ResourceManager.GetString("RequestedFieldIsNull", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The value '{0}' is longer than {1} characters..
		/// </summary>
		internal static string StringValueTooLong {
			get { return ResourceManager.GetString("StringValueTooLong", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to Unsupported field type: {0}..
		/// </summary>
		internal static string UnsupportedFieldType {
			get { return ResourceManager.GetString("UnsupportedFieldType", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to Unsupported type of a field value: {0}..
		/// </summary>
		internal static string UnsupportedType {
			get { return ResourceManager.GetString("UnsupportedType", resourceCulture); }
		}
	}
}

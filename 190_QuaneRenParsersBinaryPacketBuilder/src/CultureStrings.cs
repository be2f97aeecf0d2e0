namespace QuaneRen.Parsers.Binary.PacketBuilder {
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
					resourceMan = new global::System.Resources.ResourceManager("QuaneRen.Parsers.Binary.PacketBuilder.CultureStrings", typeof(CultureStrings).Assembly);
				}
				return resourceMan;
			}
		}

		internal static global::System.Globalization.CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		/// <summary>
		///   Looks up a localized string similar to The record has {0} fields, the field list {1}..
		/// </summary>
		internal static string FieldPropsMismatch {
			get { return ResourceManager.GetString("FieldPropsMismatch", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to Invalid number of fields in a table packet: {0}..
		/// </summary>
		internal static string InvalidFieldCount {
			get { return ResourceManager.GetString("InvalidFieldCount", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to Invalid packet length: {0}..
		/// </summary>
		internal static string InvalidPacketLength {
			get { return ResourceManager.GetString("InvalidPacketLength", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to Invalid number of records in a table packet: {0}..
		/// </summary>
		internal static string InvalidRecordCount {
			get { return ResourceManager.GetString("InvalidRecordCount", resourceCulture); }
		}

		/// <summary>
		///   Looks up a localized string similar to The packet is shorter than its header..
		/// </summary>
		internal static string PacketTooShort {
			get { return ResourceManager.GetString("PacketTooShort", resourceCulture); }
		}
	}
}

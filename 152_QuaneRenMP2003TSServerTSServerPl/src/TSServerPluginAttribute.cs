/*
 * Gives the plugin its display name, description, small bitmap and icon from localized strings and
 * image resources. It also passes the TS server manager system type to the base attribute.
 */
using System.Drawing;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;
using QuaneRen.MP2003.TSServer.TSServerPlugin;

namespace QuaneRen.MP2003.TSServer.TSServerPlugin {
	/// <summary>
	/// Marks the assembly as the plugin for SystemType.TsServerManager and supplies its name, description
	/// and images.
	/// </summary>
	sealed class TSServerPluginAttribute : PluginAssemblyAttribute {
		#region Constructors

		public TSServerPluginAttribute() : base(SystemType.TsServerManager) {}

		#endregion Constructors

		#region Properties

		public override string Name {
			get { return CultureStrings.PluginName; }
		}

		public override string Description {
			get { return CultureStrings.PluginDescription; }
		}

		public override Image Image16x16Bmp {
			get { return Images.TSServerImage16x16; }
		}

		/// <summary>
		/// Icon returns the full-size TS server image, while Image16x16Bmp returns its 16x16
		/// bitmap.
		/// </summary>
		public override Icon Icon {
			get { return Images.TSServerImage; }
		}

		#endregion Properties
	}
}

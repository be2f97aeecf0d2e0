using System;
using System.Drawing;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ProcessingCenter.ServicePluginBase
{
	/// <summary>
	/// Marks an assembly as a console plug-in of one kind of service. A plug-in assembly derives
	/// its own attribute from this one and applies it to itself
	/// (<c>[assembly: MyPluginAttribute]</c>); the console looks for it in the assemblies of its
	/// folder and creates the public class of that assembly that implements
	/// <see cref="IServicePlugin"/>.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = true)]
	public abstract class PluginAssemblyAttribute : Attribute
	{
		private SystemType systemType;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="systemType">Kind of service the plug-in serves</param>
		protected PluginAssemblyAttribute(SystemType systemType)
		{
			this.systemType = systemType;
		}

		/// <summary>
		/// Kind of service the plug-in serves
		/// </summary>
		public SystemType SystemType
		{
			get { return systemType; }
		}

		/// <summary>
		/// Plug-in name
		/// </summary>
		public abstract string Name
		{
			get;
		}

		/// <summary>
		/// Plug-in description
		/// </summary>
		public abstract string Description
		{
			get;
		}

		/// <summary>
		/// Plug-in image 16x16
		/// </summary>
		public abstract Image Image16x16Bmp
		{
			get;
		}

		/// <summary>
		/// Plug-in icon
		/// </summary>
		public abstract Icon Icon
		{
			get;
		}
	}
}

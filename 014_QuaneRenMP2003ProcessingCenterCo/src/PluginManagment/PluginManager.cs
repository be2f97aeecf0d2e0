using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.Globals;
using QuaneRen.MP2003.Globals;
using QuaneRen.MP2003.ProcessingCenter.ServicePluginBase;

namespace QuaneRen.MP2003.ProcessingCenter.ConsoleBase.PluginManagment
{
	/// <summary>
	/// Finds the plug-ins in a folder: the assemblies marked with a
	/// <see cref="PluginAssemblyAttribute"/> and their public class implementing
	/// <see cref="IServicePlugin"/>.
	/// </summary>
	public class PluginManager : IPluginManager
	{
		private static readonly string contractAssemblyName = typeof(IServicePlugin).Assembly.GetName().Name;

		private string folder;
		private PluginManagerItemCollection items;

		/// <summary>
		/// Constructs object
		/// </summary>
		/// <param name="folder">Folder with plug-in assemblies</param>
		public PluginManager(string folder)
		{
			if (folder == null)
				throw new ArgumentNullException("folder");

			this.folder = folder;
		}

		/// <summary>
		/// Found plug-ins (the folder is searched on the first call)
		/// </summary>
		public PluginManagerItemCollection PluginManagerItems
		{
			get
			{
				if (items == null)
					items = new PluginManagerItemCollection(FindPlugins());
				return items;
			}
		}

		/// <summary>
		/// Creates the plug-in of the system type; null if there is none or it fails
		/// </summary>
		public IServicePlugin CreatePluginInstance(SystemType systemType)
		{
			foreach (PluginManagerItem item in PluginManagerItems)
				if (item.PluginAttribute.SystemType == systemType)
					return item.CreatePlugin();

			return null;
		}

		private List<PluginManagerItem> FindPlugins()
		{
			List<PluginManagerItem> found = new List<PluginManagerItem>();
			if (!Directory.Exists(folder))
				return found;

			foreach (string file in Directory.GetFiles(folder, "*.dll"))
			{
				try
				{
					PluginManagerItem item = TryLoadPlugin(file);
					if (item != null)
						found.Add(item);
				}
				catch (Exception ex)
				{
					// An assembly that cannot be loaded is not a plug-in; the others still load.
					Log.Write(new Exception(file, ex), Log.MessageType.Warning, this);
				}
			}

			return found;
		}

		private PluginManagerItem TryLoadPlugin(string file)
		{
			// Only assemblies built against the plug-in contract can hold a plug-in.
			Assembly assembly = Assembly.LoadFrom(file);
			bool referencesContract = false;
			foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
				if (reference.Name == contractAssemblyName)
				{
					referencesContract = true;
					break;
				}
			if (!referencesContract)
				return null;

			object[] attributes = assembly.GetCustomAttributes(typeof(PluginAssemblyAttribute), false);
			if (attributes.Length == 0)
				return null;

			foreach (Type type in assembly.GetExportedTypes())
				if (!type.IsAbstract && typeof(IServicePlugin).IsAssignableFrom(type))
					return new PluginManagerItem(assembly, type, (PluginAssemblyAttribute)attributes[0]);

			return null;
		}
	}
}

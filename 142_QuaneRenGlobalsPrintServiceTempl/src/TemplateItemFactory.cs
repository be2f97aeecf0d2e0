/*
 * Keeps a registry of toolbox items keyed by component name and creates template items by that
 * name. ParseAssembly finds every exported type marked with TemplateEditorComponentAttribute,
 * creates one instance of each and yields its ToolboxItem. LoadComponents then replaces the
 * registry with those items, and CreateComponent and GetComponentGroup look names up in it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace QuaneRen.Globals.PrintService.Templates
{
    public class TemplateItemFactory
    {
        private IDictionary<string, IToolboxItem> components =
            new Dictionary<string, IToolboxItem>();

        /// <summary>
        /// Clears the registry first, so each call replaces its contents rather than merging. A
        /// duplicate name makes Dictionary.Add throw ArgumentException, leaving only the items
        /// added before it.
        /// </summary>
        internal void LoadComponents(IEnumerable<IToolboxItem> items)
        {
            if (items == null)
                throw new ArgumentNullException("items");
            UnloadComponents();
            foreach (IToolboxItem item in items)
                components.Add(item.ToolboxComponentName, item);
        }

        internal void UnloadComponents()
        {
            components.Clear();
        }

        /// <summary>
        /// An unknown name throws TemplateEditorException. Lookups are exact and case-sensitive,
        /// because the dictionary uses the default comparer.
        /// </summary>
        internal TemplateItem CreateComponent(string componentName)
        {
            if (!TemplateExists(componentName))
                throw new TemplateEditorException(CultureStrings.TemplateNotFound);
            return components[componentName].CreateInstance();
        }

        internal IEnumerable<string> ComponentsNames
        {
            get
            {
                foreach (IToolboxItem item in components.Values)
                    yield return item.ToolboxComponentName;
            }
        }

        internal bool TemplateExists(string componentName)
        {
            return components.ContainsKey(componentName);
        }

        internal TemplateGroup GetComponentGroup(string componentName) 
        {
            if (!TemplateExists(componentName))
                throw new TemplateEditorException(CultureStrings.TemplateNotFound);
            return components[componentName].Group;
        }

        /// <summary>
        /// This is an iterator, so the null check and the scan run only when the result is
        /// enumerated, not when the method is called. Activator.CreateInstance needs a public
        /// parameterless constructor on each marked type.
        /// </summary>
        internal static IEnumerable<IToolboxItem> ParseAssembly(Assembly asm)
        {
            if (asm == null)
                throw new ArgumentNullException("asm");
            foreach (Type t in asm.GetExportedTypes())
            {
                // Try to pull metadata from the assembly.
                object[] metadata = t.GetCustomAttributes(
                    typeof(TemplateEditorComponentAttribute), false);
                if (metadata.Length > 0)
                    yield return (Activator.CreateInstance(t) as TemplateItem)
                        .ToolboxItem;
            }
        }
    }
}

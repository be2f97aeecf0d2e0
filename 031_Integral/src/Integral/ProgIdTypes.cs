/*
 * Resolves a ProgID to a Type and remembers each result for the life of the process.
 * GetTypeFromProgID first tries the runtime's COM registry. When that finds nothing, or the
 * platform has no COM activation, it falls back to FindInFolder, which loads every .NET assembly
 * in the application folder and scans their exported classes for a matching ProgIdAttribute. All
 * lookups run under one lock on the cache, so two concurrent first lookups never scan the folder
 * at the same time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Integral
{
    /// <summary>
    /// Finds a COM class by its ProgID. Where there is no COM (Mono refuses Type.GetTypeFromProgID with
    /// "Unmanaged activation is not supported"), the class marked [ProgId] is looked up in the assemblies of the
    /// program's folder.
    /// </summary>
    internal static class ProgIdTypes
    {
        /// <summary>
        /// Keys compare without case, so "A.B" and "a.b" share one entry. Failures are never
        /// stored, so a ProgID that was not found is searched again on every call.
        /// </summary>
        private static readonly Dictionary<string, Type> _found = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

        public static Type GetTypeFromProgID(string progId)
        {
            lock (_found)
            {
                Type type;
                if (_found.TryGetValue(progId, out type))
                {
                    return type;
                }

                try
                {
                    type = Type.GetTypeFromProgID(progId);
                }
                catch (NotImplementedException)
                {
                    type = null;
                }
                catch (PlatformNotSupportedException)
                {
                    type = null;
                }

                if (type == null)
                {
                    type = FindInFolder(progId);
                }

                if (type == null)
                {
                    throw new TypeLoadException($"COM-класс \"{progId}\" не найден.");
                }

                _found[progId] = type;
                return type;
            }
        }

        private static Type FindInFolder(string progId)
        {
            // Starts from the assemblies already loaded, so a DLL already in memory is matched by
            // full name and not loaded a second time.
            List<Assembly> assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll"))
            {
                try
                {
                    AssemblyName name = AssemblyName.GetAssemblyName(file);
                    if (!assemblies.Exists(a => a.FullName == name.FullName))
                    {
                        assemblies.Add(Assembly.LoadFrom(file));
                    }
                }
                catch (Exception)
                {
                    // не сборка .NET или не загружается
                }
            }

            foreach (Assembly assembly in assemblies)
            {
                Type[] types;
                try
                {
                    // Dynamic assemblies cannot list exported types, so they are skipped.
                    if (assembly.IsDynamic)
                    {
                        continue;
                    }
                    types = assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                    continue;
                }

                foreach (Type type in types)
                {
                    ProgIdAttribute attribute = (ProgIdAttribute) Attribute.GetCustomAttribute(type, typeof(ProgIdAttribute), false);
                    // The first match wins, in assembly order and then type order. Interfaces and
                    // other non-class types that carry the attribute are passed over.
                    if (attribute != null && type.IsClass && string.Equals(attribute.Value, progId, StringComparison.OrdinalIgnoreCase))
                    {
                        return type;
                    }
                }
            }

            return null;
        }
    }
}

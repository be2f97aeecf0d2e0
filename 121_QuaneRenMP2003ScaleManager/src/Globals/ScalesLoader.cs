/*
 * Finds scale drivers by scanning every DLL in the application base directory, loading it, and
 * creating an instance of each exported type that implements ILabelPrintScale. Nothing is cached,
 * so the ScaleModelList property and GetScale rescan the directory and build new instances on
 * every call. Failures while loading a file or creating a type are swallowed, and that item is
 * skipped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using QuaneRen.Devices;
using QuaneRen.Devices.Scales;
using QuaneRen.MP2003.Globals;

namespace QuaneRen.MP2003.ScaleManager.Globals
{
    public class ScalesLoader
    {
        public static ILabelPrintScale[] ScaleModelList { get { return LoadSuppScales(); } }

        public static ILabelPrintScale GetScale(string modelName)
        {
            ILabelPrintScale[] scales = LoadSuppScales();
            foreach (ILabelPrintScale scale in scales)
            {
                // The match is an exact, case-sensitive string comparison, and the first matching
                // driver is returned. If a driver does not implement IDevice, this cast throws.
                if (((IDevice)scale).DeviceName == modelName) return scale;
            }
            throw new MPException(string.Format(CultureStrings.ScaleDrvNotFound, modelName));
        }

        private static ILabelPrintScale[] LoadSuppScales()
        {
            List<ILabelPrintScale> res = new List<ILabelPrintScale>();
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            FileInfo[] dlls = d.GetFiles("*.dll");
            if (dlls.Length != 0)
            {
                foreach (FileInfo dll in dlls)
                {
                    try
                    {
                        // Files that are not .NET assemblies throw here and are skipped by the
                        // outer catch.
                        Assembly asm = Assembly.LoadFile(dll.FullName);
                        Type[] types = asm.GetExportedTypes();
                        foreach (Type t in types)
                        {
                            try
                            {
                                // GetInterface matches by simple interface name, so an unrelated
                                // interface with the same name also passes. The cast below then
                                // fails, and the inner catch skips that type.
                                if (t.GetInterface(typeof(ILabelPrintScale).Name) != null)
                                {
                                    // CreateInstance needs a public parameterless constructor.
                                    // Abstract types, or types without such a constructor, throw
                                    // and are skipped.
                                    ILabelPrintScale drv = (ILabelPrintScale)Activator.CreateInstance(t);
                                    res.Add(drv);
                                }
                            }
                            catch (Exception) { }
                        }
                    }
                    catch (Exception) { }
                }
            }
            return res.ToArray();
        }
    }
}

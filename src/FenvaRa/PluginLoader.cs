/*
 * Manages plugin assemblies in a Plugins folder under the current directory: queued requests to
 * delete or update plugins, loading of IPlugin implementations, and a version check on them.
 * DeletePendingPlugins and ExtractPendingPlugins act on their list file only when isAdmin is true.
 * Otherwise they call ExecuteAsAdmin and return false, leaving the list for a later run.
 * LoadPlugins loads every DLL, collects concrete IPlugin types and creates one instance of each,
 * keeping those whose gcsVersion passes isPluginCompatible against the MainView ProductVersion.
 * ExtractToDirectory unpacks update archives with overwriting and checks that each entry stays
 * under the destination.
 */
using DarkUI.Forms;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;

namespace FenvaRa
{
    /// <summary>
    /// One record per assembly loaded by LoadPlugins; the file name is rebuilt from the assembly
    /// name plus ".dll", and the version is the assembly version as text.
    /// </summary>
    public class PluginInfo
    {
        public string PluginFileName { get; set; }
        public string PluginVersion { get; set; }
    }

    public class PluginLoader
    {
        /// <summary>
        /// Null until LoadPlugins runs, then replaced by a new list on each call. Every assembly
        /// that loaded gets a record, including ones with no plugin types, ones whose types could
        /// not be read and ones whose plugins fail the version check.
        /// </summary>
        public static List<PluginInfo> InstalledPluginsInfo;

        public static Tuple<int,int,int> splitVersion(string version)
        {
            try
            {
                if (version.Split('.').Length < 3) throw new Exception("Application version is not full.");
                int major = int.Parse(version.Split('.')[0]);
                int minor = int.Parse(version.Split('.')[1]);
                int build = int.Parse(version.Split('.')[2]);

                return new Tuple<int, int, int>(major, minor, build);
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Compares major, then minor, then build, and decides at the first part that differs.
        /// 2.0.0 against a minimum of 1.9.9 passes on major, 1.4.2 against 1.4.3 fails on build,
        /// and equal versions pass. A string that splitVersion cannot parse makes the plugin
        /// incompatible.
        /// </summary>
        public static bool isPluginCompatible(string gcsVersion, string minVersion)
        {
            Tuple<int, int, int> gcsSplitVersion = splitVersion(gcsVersion);
            Tuple<int, int, int> minSplitVersion = splitVersion(minVersion);

            if (gcsSplitVersion == null) return false;
            if (minSplitVersion == null) return false;

            if (gcsSplitVersion.Item1 != minSplitVersion.Item1)
                return gcsSplitVersion.Item1 > minSplitVersion.Item1;
            if (gcsSplitVersion.Item2 != minSplitVersion.Item2)
                return gcsSplitVersion.Item2 > minSplitVersion.Item2;
            return gcsSplitVersion.Item3 >= minSplitVersion.Item3;
        }

        /// <summary>
        /// Each line of to_be_deleted.txt is a plugin name without extension, resolved to
        /// Plugins/&lt;name&gt;.dll under the current directory, and names whose file is absent are
        /// skipped. Returns true both after the work is done and when there is no list file.
        /// </summary>
        public static bool DeletePendingPlugins(bool isAdmin)
        {
            string pendingDelPluginsFile = @"to_be_deleted.txt";
            if (File.Exists(pendingDelPluginsFile))
            {
                if (!isAdmin)
                {
                    torsaFen.MainView.GetInstance().ExecuteAsAdmin();
                    return false;
                }

                using (StreamReader reader = File.OpenText(pendingDelPluginsFile))
                {
                    try
                    {
                        string line = "";
                        while ((line = reader.ReadLine()) != null)
                        {
                            var pluginpath = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "Plugins", line + ".dll");
                            if(File.Exists(pluginpath))
                                File.Delete(pluginpath);
                        }
                    }
                    catch 
                    {
                        // The first failing delete ends the loop, so later names are not tried,
                        // and the list file is still deleted below.
                        Console.WriteLine("Failed to delete .dll");
                    }
                }
                File.Delete(pendingDelPluginsFile);
            }
            return true;
        }

        /// <summary>
        /// Each line is a path to a zip archive that is unpacked over the current directory and
        /// then deleted. Without admin rights this behaves as DeletePendingPlugins does.
        /// </summary>
        public static bool ExtractPendingPlugins(bool isAdmin)
        {
            string pendingUpdPluginsFile = @"to_be_updated.txt";
            if (File.Exists(pendingUpdPluginsFile))
            {
                if (!isAdmin)
                {
                    torsaFen.MainView.GetInstance().ExecuteAsAdmin();
                    return false;
                }

                using (StreamReader reader = File.OpenText(pendingUpdPluginsFile))
                {
                    try
                    {
                        string line = "";
                        while ((line = reader.ReadLine()) != null)
                        {
                            // Listed archives that no longer exist are skipped. An archive whose
                            // extraction fails, including one stopped by the path check in
                            // ExtractToDirectory, is still deleted, so it is not tried again on
                            // the next run.
                            if (File.Exists(line))
                            {
                                try
                                {
                                    using (FileStream fs = System.IO.File.OpenRead(line))
                                    {

                                        using (ZipArchive zip = new ZipArchive(fs))
                                        {
                                            ExtractToDirectory(zip, Directory.GetCurrentDirectory(), true);
                                        }
                                    }
                                }
                                catch { }
                                File.Delete(line);
                            }
                        }
                    }
                    catch 
                    {
                    }
                }
                File.Delete(pendingUpdPluginsFile);
            }
            return true;
        }

        /// <summary>
        /// Returns null, not an empty collection, when the folder does not exist. It works in three
        /// passes: load each DLL as an assembly, gather the concrete types that implement IPlugin,
        /// then create each type and keep the instance only if it is compatible.
        /// </summary>
        public static ICollection<IPlugin> LoadPlugins(string path = "Plugins")
        {            
            InstalledPluginsInfo = new List<PluginInfo>();

            if (Directory.Exists(path))
            {
                string[] dllFileNames = Directory.GetFiles(path, "*.dll");

                ICollection<Assembly> assemblies = new List<Assembly>(dllFileNames.Length);
                foreach (string dllFile in dllFileNames)
                {
                    var an = AssemblyName.GetAssemblyName(dllFile);
                    try
                    {
                        var assembly = Assembly.Load(an);
                        assemblies.Add(assembly);
                    }
                    catch
                    {
                        DarkMessageBox.ShowError("Plugin "+ an.Name  +" is not compatible with current GCS version.", "Plugin not compatible");
                    }
                }

                Type pluginType = typeof(IPlugin);
                ICollection<Type> pluginTypes = new List<Type>();
                foreach (Assembly assembly in assemblies)
                {
                    if (assembly != null)
                    {
                        try
                        {
                            Type[] types = assembly.GetTypes();
                            foreach (Type type in types)
                            {
                                if (type.IsInterface || type.IsAbstract)
                                {
                                    continue;
                                }
                                else
                                {
                                    // The interface is matched by its full name. Abstract types
                                    // and interfaces are skipped above because
                                    // Activator.CreateInstance cannot create them.
                                    if (type.GetInterface(pluginType.FullName) != null)
                                        pluginTypes.Add(type);
                                }
                            }
                        }
                        catch { Trace.WriteLine("Unable to load plugins."); }
                        // Recorded even when GetTypes threw, in which case the assembly adds no
                        // plugin types.
                        PluginInfo pluginInfo = new PluginInfo() { PluginFileName = assembly.GetName().Name + ".dll", PluginVersion = assembly.GetName().Version.ToString() };
                        InstalledPluginsInfo.Add(pluginInfo);
                    }
                }

                ICollection<IPlugin> plugins = new List<IPlugin>(pluginTypes.Count);
                foreach (Type type in pluginTypes)
                {
                    // Activator.CreateInstance needs a public parameterless constructor. The
                    // instance has to exist before the check because gcsVersion is read from it,
                    // and an incompatible instance is dropped without any message.
                    IPlugin plugin = (IPlugin)Activator.CreateInstance(type);
                    if(isPluginCompatible(torsaFen.MainView.GetInstance().ProductVersion,plugin.gcsVersion))
                        plugins.Add(plugin);
                }

                return plugins;
            }
            else
                return null;



        }

        /// <summary>
        /// Without overwrite, the framework extractor is used as is and fails when a target file
        /// already exists. With overwrite, the entries are written one at a time, each after its
        /// full path is checked against the destination.
        /// </summary>
        public static void ExtractToDirectory(ZipArchive archive, string destinationDirectoryName, bool overwrite)
        {
            if (!overwrite)
            {
                archive.ExtractToDirectory(destinationDirectoryName);
                return;
            }

            string destinationRoot = Path.GetFullPath(destinationDirectoryName);
            // The trailing separator makes the prefix test exact: with root C:\app\, an entry
            // resolving to C:\app2\x.dll is rejected, which a bare C:\app prefix would let
            // through.
            if (!destinationRoot.EndsWith(Path.DirectorySeparatorChar.ToString()))
                destinationRoot += Path.DirectorySeparatorChar;

            foreach (ZipArchiveEntry file in archive.Entries)
            {
                string completeFileName = Path.GetFullPath(Path.Combine(destinationRoot, file.FullName));
                // An entry such as ../x.dll resolves outside the root and stops extraction with an
                // IOException; entries written before it stay on disk.
                if (!completeFileName.StartsWith(destinationRoot, StringComparison.OrdinalIgnoreCase))
                    throw new IOException("Archive entry " + file.FullName + " lies outside the destination directory.");
                string directory = Path.GetDirectoryName(completeFileName);

                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);

                // Entries with an empty Name are directory entries and only need the directory
                // created above; file entries replace any existing file.
                if (file.Name != "")
                    file.ExtractToFile(completeFileName, true);
            }
        }
    }
}
